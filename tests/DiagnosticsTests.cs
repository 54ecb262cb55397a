/*
 * Exercises the diagnostics stack end to end: an ODX parser, ISO-TP segmentation over a simulated
 * CAN bus, DoIP frame building, parsing and entity discovery, and a UDS client driven against
 * scripted ECUs. The ODX tests write a constant document to a temporary file and check variants,
 * comparams, services, DTCs and value decoding. The bus tests pair SimulatorCAN ends opened with
 * the same channel number and call join before any traffic. Several tests change process-wide
 * state (IsoTp.FrameTimeout, the DoIP broadcast setting, DoIPClient's entity table and event), and
 * each one restores it in a finally block.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using bravelia.Comm.CAN;
using bravelia.Diagnose.Comm;
using bravelia.Diagnose.Comm.DoIp;
using bravelia.Diagnose.Comm.UDS;
using bravelia.Diagnose.ODX;
using Stubs.Bus;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Groups the ODX, ISO-TP, DoIP and UDS tests; each test builds its own endpoints and opens a
    /// channel number of its own.
    /// </summary>
    public class DiagnosticsTests
    {
        #region ODX
        /// <summary>
        /// A protocol with its CAN comparams, a base variant on it with sessions, security
        /// access, an identifier and DTCs, and an ECU variant that drops one session, overrides
        /// one DTC and moves the request ID.
        /// </summary>
        private const string MinimalOdx = @"<?xml version='1.0' encoding='UTF-8'?>
<ODX MODEL-VERSION='2.2.0' xmlns:xsi='http://www.w3.org/2001/XMLSchema-instance'>
 <DIAG-LAYER-CONTAINER ID='DLC'>
  <SHORT-NAME>Test</SHORT-NAME>
  <COMPANY-DATAS><COMPANY-DATA ID='C1'><SHORT-NAME>ACME</SHORT-NAME>
   <TEAM-MEMBERS><TEAM-MEMBER ID='TM1'><SHORT-NAME>Tester</SHORT-NAME></TEAM-MEMBER></TEAM-MEMBERS></COMPANY-DATA></COMPANY-DATAS>
  <PROTOCOLS><PROTOCOL ID='P1'><SHORT-NAME>UDS_CAN</SHORT-NAME><COMPARAM-REFS>
   <COMPARAM-REF ID-REF='ISO_15765_2.CP_UniqueRespIdTable'><COMPLEX-VALUE><SIMPLE-VALUE>0</SIMPLE-VALUE><SIMPLE-VALUE>1792</SIMPLE-VALUE><SIMPLE-VALUE>0</SIMPLE-VALUE><SIMPLE-VALUE>0</SIMPLE-VALUE><SIMPLE-VALUE>1800</SIMPLE-VALUE></COMPLEX-VALUE></COMPARAM-REF>
   <COMPARAM-REF ID-REF='ISO_15765_2.CP_CanFuncReqId'><SIMPLE-VALUE>417018865</SIMPLE-VALUE></COMPARAM-REF>
   <COMPARAM-REF ID-REF='ISO_11898_2_DWCAN.CP_Baudrate'><SIMPLE-VALUE>250000</SIMPLE-VALUE></COMPARAM-REF>
   <COMPARAM-REF ID-REF='ISO_15765_2.CP_CanFillerByte'><SIMPLE-VALUE>85</SIMPLE-VALUE></COMPARAM-REF>
   <COMPARAM-REF ID-REF='ISO_15765_2.CP_CanFillerByteHandling'><SIMPLE-VALUE>1</SIMPLE-VALUE></COMPARAM-REF>
   <COMPARAM-REF ID-REF='ISO_14229_3.CP_P2Max'><SIMPLE-VALUE>100000</SIMPLE-VALUE></COMPARAM-REF>
  </COMPARAM-REFS></PROTOCOL></PROTOCOLS>
  <BASE-VARIANTS><BASE-VARIANT ID='BV'><SHORT-NAME>Engine</SHORT-NAME>
   <DIAG-DATA-DICTIONARY-SPEC>
    <DTC-DOPS><DTC-DOP ID='DTCDOP'><SHORT-NAME>DTCs</SHORT-NAME><DTCS>
     <DTC ID='D1'><SHORT-NAME>P0100</SHORT-NAME><TROUBLE-CODE>4352</TROUBLE-CODE><DISPLAY-TROUBLE-CODE>P0100</DISPLAY-TROUBLE-CODE><TEXT>Air flow</TEXT></DTC>
     <DTC ID='D2'><SHORT-NAME>P0200</SHORT-NAME><TROUBLE-CODE>8704</TROUBLE-CODE><DISPLAY-TROUBLE-CODE>P0200</DISPLAY-TROUBLE-CODE><TEXT>Injector</TEXT></DTC>
    </DTCS></DTC-DOP></DTC-DOPS>
    <DATA-OBJECT-PROPS><DATA-OBJECT-PROP ID='DOP_V'><SHORT-NAME>Voltage</SHORT-NAME>
     <COMPU-METHOD><CATEGORY>LINEAR</CATEGORY><COMPU-INTERNAL-TO-PHYS><COMPU-SCALES><COMPU-SCALE><COMPU-RATIONAL-COEFFS>
      <COMPU-NUMERATOR><V>-1</V><V>0.5</V></COMPU-NUMERATOR><COMPU-DENOMINATOR><V>1</V></COMPU-DENOMINATOR></COMPU-RATIONAL-COEFFS></COMPU-SCALE></COMPU-SCALES></COMPU-INTERNAL-TO-PHYS></COMPU-METHOD>
     <DIAG-CODED-TYPE BASE-DATA-TYPE='A_UINT32' xsi:type='STANDARD-LENGTH-TYPE'><BIT-LENGTH>16</BIT-LENGTH></DIAG-CODED-TYPE>
     <PHYSICAL-TYPE BASE-DATA-TYPE='A_FLOAT64'/><UNIT-REF ID-REF='U_V'/></DATA-OBJECT-PROP></DATA-OBJECT-PROPS>
    <UNIT-SPEC><UNITS><UNIT ID='U_V'><SHORT-NAME>Volt</SHORT-NAME><DISPLAY-NAME>V</DISPLAY-NAME></UNIT></UNITS></UNIT-SPEC>
   </DIAG-DATA-DICTIONARY-SPEC>
   <DIAG-COMMS>
    <DIAG-SERVICE ID='S_Default'><SHORT-NAME>DefaultSession</SHORT-NAME><REQUEST-REF ID-REF='R_Default'/></DIAG-SERVICE>
    <DIAG-SERVICE ID='S_Extended'><SHORT-NAME>ExtendedSession</SHORT-NAME><REQUEST-REF ID-REF='R_Extended'/></DIAG-SERVICE>
    <DIAG-SERVICE ID='S_Seed'><SHORT-NAME>RequestSeed</SHORT-NAME><REQUEST-REF ID-REF='R_Seed'/></DIAG-SERVICE>
    <DIAG-SERVICE ID='S_Key'><SHORT-NAME>SendKey</SHORT-NAME><REQUEST-REF ID-REF='R_Key'/></DIAG-SERVICE>
    <DIAG-SERVICE ID='S_Volt'><SHORT-NAME>ReadVoltage</SHORT-NAME><REQUEST-REF ID-REF='R_Volt'/><POS-RESPONSE-REFS><POS-RESPONSE-REF ID-REF='PR_Volt'/></POS-RESPONSE-REFS></DIAG-SERVICE>
   </DIAG-COMMS>
   <REQUESTS>
    <REQUEST ID='R_Default'><SHORT-NAME>R1</SHORT-NAME><PARAMS>
     <PARAM xsi:type='CODED-CONST' SEMANTIC='SERVICE-ID'><SHORT-NAME>SID</SHORT-NAME><BYTE-POSITION>0</BYTE-POSITION><CODED-VALUE>16</CODED-VALUE><DIAG-CODED-TYPE BASE-DATA-TYPE='A_UINT32' xsi:type='STANDARD-LENGTH-TYPE'><BIT-LENGTH>8</BIT-LENGTH></DIAG-CODED-TYPE></PARAM>
     <PARAM xsi:type='CODED-CONST'><SHORT-NAME>Type</SHORT-NAME><BYTE-POSITION>1</BYTE-POSITION><CODED-VALUE>1</CODED-VALUE><DIAG-CODED-TYPE BASE-DATA-TYPE='A_UINT32' xsi:type='STANDARD-LENGTH-TYPE'><BIT-LENGTH>8</BIT-LENGTH></DIAG-CODED-TYPE></PARAM></PARAMS></REQUEST>
    <REQUEST ID='R_Extended'><SHORT-NAME>R3</SHORT-NAME><PARAMS>
     <PARAM xsi:type='CODED-CONST'><SHORT-NAME>SID</SHORT-NAME><BYTE-POSITION>0</BYTE-POSITION><CODED-VALUE>16</CODED-VALUE><DIAG-CODED-TYPE BASE-DATA-TYPE='A_UINT32' xsi:type='STANDARD-LENGTH-TYPE'><BIT-LENGTH>8</BIT-LENGTH></DIAG-CODED-TYPE></PARAM>
     <PARAM xsi:type='CODED-CONST'><SHORT-NAME>Type</SHORT-NAME><BYTE-POSITION>1</BYTE-POSITION><CODED-VALUE>3</CODED-VALUE><DIAG-CODED-TYPE BASE-DATA-TYPE='A_UINT32' xsi:type='STANDARD-LENGTH-TYPE'><BIT-LENGTH>8</BIT-LENGTH></DIAG-CODED-TYPE></PARAM></PARAMS></REQUEST>
    <REQUEST ID='R_Seed'><SHORT-NAME>R27_1</SHORT-NAME><PARAMS>
     <PARAM xsi:type='CODED-CONST'><SHORT-NAME>SID</SHORT-NAME><BYTE-POSITION>0</BYTE-POSITION><CODED-VALUE>39</CODED-VALUE><DIAG-CODED-TYPE BASE-DATA-TYPE='A_UINT32' xsi:type='STANDARD-LENGTH-TYPE'><BIT-LENGTH>8</BIT-LENGTH></DIAG-CODED-TYPE></PARAM>
     <PARAM xsi:type='CODED-CONST'><SHORT-NAME>Level</SHORT-NAME><BYTE-POSITION>1</BYTE-POSITION><CODED-VALUE>1</CODED-VALUE><DIAG-CODED-TYPE BASE-DATA-TYPE='A_UINT32' xsi:type='STANDARD-LENGTH-TYPE'><BIT-LENGTH>8</BIT-LENGTH></DIAG-CODED-TYPE></PARAM></PARAMS></REQUEST>
    <REQUEST ID='R_Key'><SHORT-NAME>R27_2</SHORT-NAME><PARAMS>
     <PARAM xsi:type='CODED-CONST'><SHORT-NAME>SID</SHORT-NAME><BYTE-POSITION>0</BYTE-POSITION><CODED-VALUE>39</CODED-VALUE><DIAG-CODED-TYPE BASE-DATA-TYPE='A_UINT32' xsi:type='STANDARD-LENGTH-TYPE'><BIT-LENGTH>8</BIT-LENGTH></DIAG-CODED-TYPE></PARAM>
     <PARAM xsi:type='CODED-CONST'><SHORT-NAME>Level</SHORT-NAME><BYTE-POSITION>1</BYTE-POSITION><CODED-VALUE>2</CODED-VALUE><DIAG-CODED-TYPE BASE-DATA-TYPE='A_UINT32' xsi:type='STANDARD-LENGTH-TYPE'><BIT-LENGTH>8</BIT-LENGTH></DIAG-CODED-TYPE></PARAM></PARAMS></REQUEST>
    <REQUEST ID='R_Volt'><SHORT-NAME>R22</SHORT-NAME><PARAMS>
     <PARAM xsi:type='CODED-CONST'><SHORT-NAME>SID</SHORT-NAME><BYTE-POSITION>0</BYTE-POSITION><CODED-VALUE>34</CODED-VALUE><DIAG-CODED-TYPE BASE-DATA-TYPE='A_UINT32' xsi:type='STANDARD-LENGTH-TYPE'><BIT-LENGTH>8</BIT-LENGTH></DIAG-CODED-TYPE></PARAM>
     <PARAM xsi:type='CODED-CONST'><SHORT-NAME>DID</SHORT-NAME><BYTE-POSITION>1</BYTE-POSITION><CODED-VALUE>61840</CODED-VALUE><DIAG-CODED-TYPE BASE-DATA-TYPE='A_UINT32' xsi:type='STANDARD-LENGTH-TYPE'><BIT-LENGTH>16</BIT-LENGTH></DIAG-CODED-TYPE></PARAM></PARAMS></REQUEST>
   </REQUESTS>
   <POS-RESPONSES><POS-RESPONSE ID='PR_Volt'><SHORT-NAME>PR22</SHORT-NAME><PARAMS>
     <PARAM xsi:type='CODED-CONST'><SHORT-NAME>SID</SHORT-NAME><BYTE-POSITION>0</BYTE-POSITION><CODED-VALUE>98</CODED-VALUE><DIAG-CODED-TYPE BASE-DATA-TYPE='A_UINT32' xsi:type='STANDARD-LENGTH-TYPE'><BIT-LENGTH>8</BIT-LENGTH></DIAG-CODED-TYPE></PARAM>
     <PARAM xsi:type='MATCHING-REQUEST-PARAM'><SHORT-NAME>DID</SHORT-NAME><BYTE-POSITION>1</BYTE-POSITION><REQUEST-BYTE-POS>1</REQUEST-BYTE-POS><BYTE-LENGTH>2</BYTE-LENGTH></PARAM>
     <PARAM xsi:type='VALUE'><SHORT-NAME>Battery</SHORT-NAME><BYTE-POSITION>3</BYTE-POSITION><DOP-REF ID-REF='DOP_V'/></PARAM></PARAMS></POS-RESPONSE></POS-RESPONSES>
   <PARENT-REFS><PARENT-REF ID-REF='P1' xsi:type='PROTOCOL-REF'/></PARENT-REFS>
  </BASE-VARIANT></BASE-VARIANTS>
  <ECU-VARIANTS><ECU-VARIANT ID='EV'><SHORT-NAME>Engine_V2</SHORT-NAME>
   <DIAG-DATA-DICTIONARY-SPEC><DTC-DOPS><DTC-DOP ID='DTCDOP2'><SHORT-NAME>DTCs2</SHORT-NAME><DTCS>
    <DTC ID='D3'><SHORT-NAME>P0200b</SHORT-NAME><TROUBLE-CODE>8704</TROUBLE-CODE><DISPLAY-TROUBLE-CODE>P0200</DISPLAY-TROUBLE-CODE><TEXT>Injector 1</TEXT></DTC>
   </DTCS></DTC-DOP></DTC-DOPS></DIAG-DATA-DICTIONARY-SPEC>
   <COMPARAM-REFS><COMPARAM-REF ID-REF='ISO_15765_2.CP_CanPhysReqId'><SIMPLE-VALUE>1793</SIMPLE-VALUE><PROTOCOL-SNREF SHORT-NAME='UDS_CAN'/></COMPARAM-REF></COMPARAM-REFS>
   <PARENT-REFS><PARENT-REF ID-REF='BV' xsi:type='BASE-VARIANT-REF'>
    <NOT-INHERITED-DIAG-COMMS><NOT-INHERITED-DIAG-COMM><DIAG-COMM-SNREF SHORT-NAME='ExtendedSession'/></NOT-INHERITED-DIAG-COMM></NOT-INHERITED-DIAG-COMMS>
   </PARENT-REF></PARENT-REFS>
  </ECU-VARIANT></ECU-VARIANTS>
 </DIAG-LAYER-CONTAINER>
</ODX>";

        /// <summary>
        /// ODXFile.open only takes a path, so the constant is written to a temporary file first;
        /// the file is deleted as soon as open returns, and callers go on using the returned object
        /// after that.
        /// </summary>
        private static ODXFile openMinimalOdx()
        {
            // The GUID in "N" format (32 hex digits, no hyphens) gives each call its own file
            // name, so tests running at the same time never write to the same file.
            string path = Path.Combine(Path.GetTempPath(), "DiagnosticsTests_" + Guid.NewGuid().ToString("N") + ".odx");
            File.WriteAllText(path, MinimalOdx);
            try
            {
                return ODXFile.open(path);
            }
            finally
            {
                // The finally block removes the file even when open throws, so failed parses leave
                // nothing behind in the temp folder.
                File.Delete(path);
            }
        }

        /// <summary>
        /// The minimal ODX file opens with its variants, the protocol's CAN comparams, the
        /// services by SID and the DTCs.
        /// </summary>
        [Fact]
        public void MinimalOdxOpensWithVariantsProtocolsServicesAndDTCs()
        {
            var odx = openMinimalOdx().ODX;
            Assert.Equal("2.2.0", odx.MODEL_VERSION);
            Assert.Equal("Tester", odx.DIAG_LAYER_CONTAINER.COMPANY_DATAS.Single().TEAM_MEMBERS.Single().SHORT_NAME);

            // Passing true returns the base variant together with the ECU variant, in document
            // order; the call with false further down returns only the ECU variant.
            var variants = odx.getVariants(true);
            Assert.Equal(new[] { "Engine", "Engine_V2" }, variants.Select(v => v.SHORT_NAME));
            Assert.IsType<BaseVariant>(variants[0]);
            // The protocol is reached through the base variant's PARENT-REF of type PROTOCOL-REF
            // to P1.
            Assert.Equal("UDS_CAN", ((BaseVariant)variants[0]).Protocols.Single().SHORT_NAME);

            var protocol = variants[0].getSupportedProtocols().Single();
            // The CP_UniqueRespIdTable entries 1792 and 1800 are 0x700 and 0x708; the assertions
            // show the second entry becomes the physical request ID and the fifth the physical
            // response ID.
            Assert.Equal(0x700u, protocol.PhysReqCANId);
            Assert.Equal(0x708u, protocol.PhysRespCANId);
            // CP_CanFuncReqId 417018865 is 0x18DB33F1; the expected value also carries the
            // CANProvider.EXT_ID flag.
            Assert.Equal(0x18DB33F1u | CANProvider.EXT_ID, protocol.FuncReqCANId);
            Assert.Equal(CANBaudrate._250kBit, protocol.Baudrate);
            Assert.True(protocol.CANFillerByteHandling);
            Assert.Equal(0x55, protocol.CANFillerByte);
            // CP_P2Max of 100000 comes out as a P2Client of 100, a factor of 1000 between the
            // comparam and the property.
            Assert.Equal(100u, protocol.P2Client);

            // Both session services use SID 0x10 (coded value 16); their Type parameters 1 and 3
            // become the subfunctions.
            Assert.Equal(new byte[] { 1, 3 }, odx.getServices(0x10, "Engine", true).Select(s => s.Subfunction));
            Assert.Equal(new byte[] { 1, 2 }, odx.getSecurityAccessRequests("Engine").Select(s => s.Subfunction));
            // The keys are the TROUBLE-CODE values 4352 (0x1100) and 8704 (0x2200); OrderBy keeps
            // the assertion independent of the dictionary's enumeration order.
            Assert.Equal(new[] { 4352, 8704 }, odx.getDTCs("Engine").Keys.OrderBy(k => k));
            // A null variant name still finds the DTC defined in the base variant.
            Assert.Equal("P0100", odx.getDTC(4352, null).DISPLAY_TROUBLE_CODE);
        }

        /// <summary>
        /// An ECU variant inherits its base variant's services except those it does not take,
        /// its own DTCs win over inherited ones, and its comparams move the protocol's IDs.
        /// </summary>
        [Fact]
        public void EcuVariantInheritsFromItsBaseVariant()
        {
            var odx = openMinimalOdx().ODX;
            // ExtendedSession is listed under NOT-INHERITED-DIAG-COMMS, so only DefaultSession is
            // inherited.
            Assert.Equal(new[] { "DefaultSession" }, odx.getServices(0x10, "Engine_V2", true).Select(s => s.SHORT_NAME));
            // The ECU variant declares no DIAG-COMMS of its own, so without inherited services the
            // list is empty.
            Assert.Empty(odx.getServices(0x10, "Engine_V2", false));
            // Subfunction 3 belonged to the service that was not inherited, so this lookup finds
            // nothing.
            Assert.Null(odx.getService(0x10, "Engine_V2", 3, 0xFFFF, true));
            // D3 reuses trouble code 8704 from D2, and the ECU variant's own text replaces the
            // inherited "Injector".
            Assert.Equal("Injector 1", odx.getDTC(8704, "Engine_V2").TEXT);
            // Trouble code 4352 exists only in the base variant, so it is inherited unchanged.
            Assert.Equal("Air flow", odx.getDTC(4352, "Engine_V2").TEXT);
            // The ECU variant's CP_CanPhysReqId of 1793 (0x701) overrides the request ID, while
            // the response ID 0x708 still comes from the protocol's table.
            var protocol = odx.getVariants(false).Single().getSupportedProtocols().Single();
            Assert.Equal(0x701u, protocol.PhysReqCANId);
            Assert.Equal(0x708u, protocol.PhysRespCANId);
        }

        /// <summary>
        /// A 0x22 service lists its identifier, and the value of its response is decoded with
        /// the DOP's position, length, conversion and unit.
        /// </summary>
        [Fact]
        public void IdentifierResponseIsDecodedByItsDataObjectProp()
        {
            var odx = openMinimalOdx().ODX;
            // 0xF190 is the DID's coded value 61840; the service is found in the ECU variant
            // through inheritance from the base variant.
            var service = odx.getService(0x22, "Engine_V2", 0, 0xF190, true);
            var record = service.Identifiers.Single();
            Assert.Equal(0xF190, record.Identifier);
            // Only the VALUE parameter Battery is listed; the SID constant and the
            // MATCHING-REQUEST-PARAM produce no entry, since Single would fail otherwise.
            var value = record.ResponseParamInfo.Single();
            Assert.Equal("V", value.Unit);
            Assert.Equal(16, value.BitLength);
            // The value starts at byte 3 and is 16 bits wide, giving 0x001A = 26; the LINEAR
            // conversion (-1 + 0.5 * x) / 1 yields -1 + 13 = 12.
            value.decode(new byte[] { 0x62, 0xF1, 0x90, 0x00, 0x1A });
            Assert.Equal(12.0, value.Value);
            // Only one byte follows position 3, which is too short for 16 bits, so decode leaves
            // the value null.
            value.decode(new byte[] { 0x62, 0xF1, 0x90, 0x00 });
            Assert.Null(value.Value);
        }
        #endregion

        #region ISO-TP
        /// <summary>
        /// Waits until frames pass both ways between the two ends (the bus stand-in's relay
        /// takes an end in a moment after it connects).
        /// </summary>
        private static void join(SimulatorCAN a, SimulatorCAN b)
        {
            // The probe runs in both directions, first a to b and then b to a, because receiving
            // in one direction does not prove the other works.
            foreach (var pair in new[] { Tuple.Create(a, b), Tuple.Create(b, a) })
            {
                var seen = new ManualResetEvent(false);
                EventHandler<CANEventArgs> handler = (s, e) => seen.Set();
                // The probe uses ID 0x7FF, which no test in this class uses for traffic; the
                // handler is removed afterwards so later frames do not reach it.
                pair.Item2.registerClient(0x7FF, handler);
                // Each try waits at most 100 ms, so one direction waits for about 5 s at most;
                // after 50 tries the loop ends without raising an error.
                for (int i = 0; i < 50 && !seen.WaitOne(0); i++)
                {
                    pair.Item1.send(0x7FF, new byte[] { 0 }, true);
                    seen.WaitOne(100);
                }
                pair.Item2.unregisterClient(handler);
            }
        }

        /// <summary>
        /// One side of an ISO-TP link on the bus stand-in.
        /// </summary>
        private sealed class Endpoint : IDisposable
        {
            /// <summary>
            /// Each end owns its bus instance, and Dispose closes only that instance.
            /// </summary>
            internal readonly SimulatorCAN Bus = new SimulatorCAN();
            internal readonly IsoTp IsoTp;

            /// <summary>
            /// cmdId is the ID this end sends on and rspId the ID it listens on; the two ends of a
            /// link pass the same pair in swapped order.
            /// </summary>
            internal Endpoint(int channel, bool fd, uint cmdId, uint rspId)
            {
                // The data-phase bitrate is set to 2 MBit only for CAN FD; classic links pass
                // NotUsed.
                Bus.open(new CANConfiguration { Channel = channel, Baudrate = CANBaudrate._500kBit, BaudrateFD = fd ? CANFDBaudrate._2MBit : CANFDBaudrate.NotUsed });
                // The test that pads single frames shows 0xCC as the filler byte used on the wire.
                IsoTp = new IsoTp(cmdId, rspId, fd, 1000, 0, true, 0xCC) { Provider = Bus };
                // Frames arriving on rspId go into the ISO-TP layer, which is where receive and
                // sendRequest get their incoming frames.
                Bus.registerClient(rspId, (s, e) => IsoTp.onReceived(e.Frame));
            }

            public void Dispose()
            {
                Bus.Dispose();
            }
        }

        /// <summary>
        /// A long message goes in first and consecutive frames paced by the receiver's block
        /// size; the short answer goes back in a single frame; classic CAN and CAN FD.
        /// </summary>
        [Theory]
        [InlineData(false, 20)]
        [InlineData(true, 22)]
        public void IsoTpSegmentsLongMessagesWithFlowControl(bool fd, int channel)
        {
            // The tester sends on 0x7E0 and listens on 0x7E8; the ECU end is the mirror image on
            // the same channel.
            using (var tester = new Endpoint(channel, fd, 0x7E0, 0x7E8))
            using (var ecu = new Endpoint(channel, fd, 0x7E8, 0x7E0))
            {
                join(tester.Bus, ecu.Bus);
                // BlockSize and STmin are set on the receiving side because its flow control
                // frames set how fast the sender may go.
                ecu.IsoTp.BlockSize = 3;
                ecu.IsoTp.STmin = 1;
                var frames = new List<CANFrame>();
                // This extra client sees only the tester's frames on 0x7E0; the ECU's flow control
                // frames on 0x7E8 are not recorded.
                ecu.Bus.registerClient(0x7E0, (s, e) => { lock (frames) frames.Add(e.Frame); });
                byte[] request = Enumerable.Range(0, 300).Select(i => (byte)i).ToArray();
                var received = new List<byte>();
                // ecuState starts as Timeout, so it stays Timeout if the thread never records a
                // result.
                MsgState ecuState = MsgState.Timeout;
                // The ECU must be waiting in receive on its own thread while the tester's
                // sendRequest blocks for both the flow control and the answer.
                var ecuThread = new Thread(() =>
                {
                    ecuState = ecu.IsoTp.receive(received, 5000);
                    if (ecuState == MsgState.Success)
                        ecu.IsoTp.sendRequest(ecu.Bus, new byte[] { 0x71, 0x01, 0xFF, 0x00 }, null, true);
                });
                ecuThread.Start();
                var answer = new List<byte>();
                // Passing a list and false makes sendRequest collect the ECU's reply into answer.
                Assert.Equal(MsgState.Success, tester.IsoTp.sendRequest(tester.Bus, request, answer, false));
                ecuThread.Join();
                Assert.Equal(MsgState.Success, ecuState);
                Assert.Equal(request, received);
                Assert.Equal(new byte[] { 0x71, 0x01, 0xFF, 0x00 }, answer);
                lock (frames)
                {
                    // Every frame except the last must be full: 8 bytes on classic CAN and 64 on
                    // CAN FD.
                    int frameLength = fd ? 64 : 8;
                    // The first frame's PCI byte holds 0x1 in its high nibble and the top four
                    // bits of the 12-bit length in its low nibble: 300 >> 8 = 1, giving 0x11.
                    Assert.Equal(0x10 | (300 >> 8), frames[0].Data[0]);
                    Assert.All(frames.Take(frames.Count - 1), f => Assert.Equal(frameLength, f.Data.Length));
                    // The consecutive frames count 0x21, 0x22, 0x23; after these three (the block
                    // size) the sender has to wait for the next flow control.
                    Assert.Equal(new byte[] { 0x21, 0x22, 0x23 }, frames.Skip(1).Take(3).Select(f => f.Data[0]));
                    // 300 bytes: classic first frame 6 + 42 x 7; FD 62 + 4 x 63 (the last padded).
                    Assert.Equal(fd ? 5 : 43, frames.Count);
                }
            }
        }

        /// <summary>
        /// Without flow control the sender gives up; a short message on classic CAN is padded
        /// with the filler byte.
        /// </summary>
        [Fact]
        public void IsoTpTimesOutWithoutFlowControlAndPadsSingleFrames()
        {
            // The listener has no ISO-TP layer, so nothing on the bus ever answers the tester's
            // first frame with flow control.
            using (var tester = new Endpoint(24, false, 0x7E0, 0x7E8))
            using (var listener = new SimulatorCAN())
            {
                listener.open(new CANConfiguration { Channel = 24, Baudrate = CANBaudrate._500kBit });
                join(tester.Bus, listener);
                var frames = new List<CANFrame>();
                var got = new ManualResetEvent(false);
                listener.registerClient(0x7E0, (s, e) => { lock (frames) frames.Add(e.Frame); got.Set(); });
                // Two bytes fit into a single frame, and with no answer list the call returns
                // Success as soon as the frame is sent.
                Assert.Equal(MsgState.Success, tester.IsoTp.sendRequest(tester.Bus, new byte[] { 0x3E, 0x80 }, null, true));
                // Frames arrive on the listener's bus, so the test waits up to 5 s for the first
                // one before looking at it.
                Assert.True(got.WaitOne(5000));
                lock (frames)
                    Assert.Equal(new byte[] { 0x02, 0x3E, 0x80, 0xCC, 0xCC, 0xCC, 0xCC, 0xCC }, frames[0].Data);
                // FrameTimeout is static and shared by every IsoTp instance; lowering it keeps the
                // wait short, and the finally block puts it back to 1000 for the other tests.
                IsoTp.FrameTimeout = 300;
                try
                {
                    // Twenty bytes exceed the 7 a classic single frame can carry, so a first frame
                    // goes out and the wait for flow control runs out.
                    Assert.Equal(MsgState.Timeout, tester.IsoTp.sendRequest(tester.Bus, new byte[20], null, true));
                }
                finally
                {
                    IsoTp.FrameTimeout = 1000;
                }
            }
        }
        #endregion

        #region DoIP
        /// <summary>
        /// A diagnostic message is built with its generic header and addresses and parsed back;
        /// an incomplete buffer waits for more, a broken header is refused, and a routing
        /// activation response and an announcement read their fields.
        /// </summary>
        [Fact]
        public void DoIPFramesAreBuiltAndParsed()
        {
            // 13400 is the DoIP port; here the endpoint only labels the frames, and no socket is
            // opened.
            var sender = new IPEndPoint(IPAddress.Loopback, 13400);
            var message = new SrcDstFrame(ProtocolVersion.Iso_13400_2_2019, DoIPType.DiagnosticMessage, 0x0E00, 0x1000, SocketType.Stream, sender, new byte[] { 0x22, 0xF1, 0x90 }, true);
            byte[] bytes = message.ToArray();
            // The generic header is version 0x03, its bitwise inverse 0xFC, payload type 0x8001
            // and a 4-byte length of 7 (two 2-byte addresses plus 3 data bytes), followed by the
            // source and target addresses and the data.
            Assert.Equal(new byte[] { 0x03, 0xFC, 0x80, 0x01, 0, 0, 0, 7, 0x0E, 0x00, 0x10, 0x00, 0x22, 0xF1, 0x90 }, bytes);

            int consumed;
            // consumed reports how many bytes of the buffer one frame used, so a stream reader can
            // move on to the next frame.
            var parsed = (SrcDstFrame)BaseFrame.parse(bytes, 0, bytes.Length, SocketType.Stream, sender, out consumed);
            Assert.Equal(bytes.Length, consumed);
            Assert.Equal(DoIPType.DiagnosticMessage, parsed.Type);
            Assert.Equal(0x0E00, parsed.SrcAdr);
            Assert.Equal(0x1000, parsed.DstAdr);
            Assert.Equal(new byte[] { 0x22, 0xF1, 0x90 }, parsed.Data);
            // Building the acknowledgment from the parsed frame swaps the addresses (0x1000 then
            // 0x0E00) and appends the code 0; Skip(8) drops the generic header.
            var ack = new SrcDstFrame(parsed, DoIPType.DiagnosticMessagePositiveAcknowledgment, SocketType.Stream, sender, new byte[] { 0 });
            Assert.Equal(new byte[] { 0x10, 0x00, 0x0E, 0x00, 0x00 }, ack.ToArray().Skip(8));

            // One byte short of the declared length, parse returns null instead of a frame, so the
            // caller waits for more data.
            Assert.Null(BaseFrame.parse(bytes, 0, bytes.Length - 1, SocketType.Stream, sender, out consumed));
            // 0xFD is no longer the inverse of version 0x03, so the header check fails and parse
            // throws.
            bytes[1] = 0xFD;
            Assert.Throws<FormatException>(() => BaseFrame.parse(bytes, 0, bytes.Length, SocketType.Stream, sender, out consumed));

            // The payload byte 0x10 after the two addresses is read as ActivationCode.Success, and
            // EntityAdr is taken from the second address field, 0x1000.
            byte[] activation = new SrcDstFrame(ProtocolVersion.Iso_13400_2_2019, DoIPType.RoutingActivationResponse, 0x0E00, 0x1000, SocketType.Stream, sender, new byte[] { 0x10, 0, 0, 0, 0 }, true).ToArray();
            var response = new RoutingActivationResponse((SrcDstFrame)BaseFrame.parse(activation, 0, activation.Length, SocketType.Stream, sender, out consumed));
            Assert.Equal(ActivationCode.Success, response.ActivationResult);
            Assert.Equal(0x1000, response.EntityAdr);

            // The announcement payload is the 17-character VIN, logical address 0x1001, a 6-byte
            // EID, a 6-byte GID (the nines), a further-action byte 0x00 and the synchronization
            // status 0x10.
            var payload = new List<byte>(System.Text.Encoding.ASCII.GetBytes("WVWZZZ1JZXW000001"));
            payload.AddRange(new byte[] { 0x10, 0x01, 1, 2, 3, 4, 5, 6, 9, 9, 9, 9, 9, 9, 0x00, 0x10 });
            byte[] announcement = new BaseFrame(ProtocolVersion.Iso_13400_2_2019, DoIPType.VehicleIdentificationResponse, SocketType.Dgram, sender, payload.ToArray(), true).ToArray();
            // SocketType.Dgram marks the frame as coming over UDP, the way announcements are
            // received.
            var vehicle = new VehicleIdResponse(BaseFrame.parse(announcement, 0, announcement.Length, SocketType.Dgram, sender, out consumed));
            Assert.Equal("WVWZZZ1JZXW000001", vehicle.VIN);
            Assert.Equal(0x1001, vehicle.LogicalAdr);
            Assert.Equal(new byte[] { 1, 2, 3, 4, 5, 6 }, vehicle.EID);
            Assert.Equal(SynchStatus.VinGidNotSynchronized, vehicle.SynchronizationStatus);
        }

        /// <summary>
        /// A DoIP entity (logical address 0x1000) answering identification, entity status,
        /// routing activation and diagnostic messages; a diagnostic message gets the
        /// acknowledgment, a response pending and the positive response.
        /// </summary>
        private sealed class TestEntity : DoIPBase
        {
            /// <summary>
            /// One object serves both transports: a broadcast-capable UDP socket and a TCP listener
            /// on the same endpoint.
            /// </summary>
            internal TestEntity(IPEndPoint endPoint)
                : base(ProtocolVersion.Iso_13400_2_2019)
            {
                mComms.Add(new Communicator(createBroadcastSocket(AddressFamily.InterNetwork), receive, endPoint, false));
                mListener = new TcpListener(endPoint);
                mListener.Start();
                // A single accept is started and accept does not start another, so the entity
                // takes only one TCP connection.
                mListener.BeginAcceptTcpClient(accept, null);
            }

            /// <summary>
            /// Runs on a callback thread; once Dispose has stopped the listener, EndAcceptTcpClient
            /// throws ObjectDisposedException, which is ignored.
            /// </summary>
            private void accept(IAsyncResult result)
            {
                try
                {
                    var client = mListener.EndAcceptTcpClient(result);
                    // mComms is locked because this callback can run at the same time as other
                    // code that uses the list.
                    lock (mComms)
                        mComms.Add(new Communicator(client.Client, receive, (IPEndPoint)client.Client.RemoteEndPoint, false));
                }
                catch (ObjectDisposedException)
                {
                }
            }

            public override void OnResponseReceived(Communicator aCom, EndPoint aPto, BaseFrame aData)
            {
                // The socket's own address is used as the sender of every reply.
                var local = (IPEndPoint)aCom.Socket.LocalEndPoint;
                switch (aData.Type)
                {
                    case DoIPType.VehicleIdentificationRequest:
                        var vehicle = new List<byte>(System.Text.Encoding.ASCII.GetBytes("TESTVIN0000000001"));
                        // The reply advertises logical address 0x1000, which the client later uses
                        // as its target address.
                        vehicle.AddRange(new byte[] { 0x10, 0x00, 1, 2, 3, 4, 5, 6, 1, 2, 3, 4, 5, 6, 0, 0 });
                        aCom.sendTo(new BaseFrame(mVersion, DoIPType.VehicleIdentificationResponse, SocketType.Dgram, local, vehicle.ToArray(), true), aPto);
                        break;
                    case DoIPType.EntityStatusRequest:
                        // The client test reads the first byte, 0, as NodeType.Gateway.
                        aCom.sendTo(new BaseFrame(mVersion, DoIPType.EntityStatusResponse, SocketType.Dgram, local, new byte[] { 0, 4, 1 }, true), aPto);
                        break;
                    case DoIPType.RoutingActivationRequest:
                        // The response goes to the requester's own source address, with the
                        // entity's 0x1000 and code 0x10 (success).
                        aCom.sendTo(new SrcDstFrame(mVersion, DoIPType.RoutingActivationResponse, ((SrcFrame)aData).SrcAdr, 0x1000, SocketType.Stream, local, new byte[] { 0x10, 0, 0, 0, 0 }, true), aPto);
                        break;
                    case DoIPType.DiagnosticMessage:
                        var request = (SrcDstFrame)aData;
                        // Each diagnostic message is answered in order: a positive acknowledgment,
                        // a negative response 0x7F with code 0x78 (response pending), a 100 ms
                        // pause, and then the positive response.
                        aCom.sendTo(new SrcDstFrame(request, DoIPType.DiagnosticMessagePositiveAcknowledgment, SocketType.Stream, local, new byte[] { 0 }), aPto);
                        aCom.sendTo(new SrcDstFrame(request, DoIPType.DiagnosticMessage, SocketType.Stream, local, new byte[] { 0x7F, request.Data[0], 0x78 }), aPto);
                        Thread.Sleep(100);
                        // The positive response sets bit 0x40 on the request's SID and echoes its
                        // second byte, so a 0x10 0x02 request gets 0x50 0x02.
                        aCom.sendTo(new SrcDstFrame(request, DoIPType.DiagnosticMessage, SocketType.Stream, local, new byte[] { (byte)(request.Data[0] | 0x40), request.Data[1] }), aPto);
                        break;
                }
            }

            /// <summary>
            /// The listener is stopped before the base class is disposed, which ends the pending
            /// accept through the ignored exception.
            /// </summary>
            public override void Dispose()
            {
                mListener.Stop();
                base.Dispose();
            }
        }

        /// <summary>
        /// The client finds the entity by a vehicle identification request to the broadcast
        /// address of the settings, reads its status, activates routing and runs UDS over it.
        /// </summary>
        [Fact]
        public void DoIPClientFindsEntityActivatesRoutingAndCarriesUds()
        {
            // The setting is process-wide and is changed below, so its old value is kept for the
            // finally block.
            var broadcast = bravelia.ASAP2.Properties.Settings.Default.DoIPV4BroadcastMask;
            var announced = new AutoResetEvent(false);
            EventHandler<AnnoncementEventArgs> onAnnounced = (s, e) => announced.Set();
            DoIPClient.EntityAnnounced += onAnnounced;
            using (new TestEntity(new IPEndPoint(IPAddress.Parse("127.0.0.3"), 13400)))
            {
                try
                {
                    bravelia.ASAP2.Properties.Settings.Default.DoIPV4BroadcastMask = "127.0.0.3";
                    DoIPClient.StartListenToEntityAnnouncement(IPAddress.Parse("127.0.0.4"), 13400);
                    DoIPClient.VehicleIdRequest(ProtocolVersion.Iso_13400_2_2019, 13400);
                    EntityData entity = null;
                    // Polls for up to about 5 s until the entity appears and its status request
                    // has also been answered.
                    for (int i = 0; i < 50 && (entity == null || entity.EntityStatus == null); i++)
                    {
                        announced.WaitOne(100);
                        // Entities is locked on every access because DoIPClient fills it from
                        // other threads.
                        lock (DoIPClient.Entities)
                            entity = DoIPClient.Entities.Values.SingleOrDefault();
                    }
                    Assert.Equal("TESTVIN0000000001", entity.VehicleId.VIN);
                    Assert.Equal(NodeType.Gateway, entity.EntityStatus.NodeType);
                    // The target address comes from the logical address 0x1000 in the
                    // identification response.
                    Assert.Equal(0x1000, entity.Client.DstAdr);

                    RoutingActivationResponse activation;
                    Assert.Equal(ResponseState.Ok, entity.Client.RoutingActivation(out activation));
                    Assert.Equal(ActivationCode.Success, activation.ActivationResult);

                    // UDS requests now travel as DoIP diagnostic messages to address 0x1000.
                    var client = new UDSClient(entity.Client, entity.Client.DstAdr, 500, null);
                    try
                    {
                        RespSession session;
                        // The entity sends a response pending before the final answer, so Success
                        // with error code 0 shows that the pending message was waited out.
                        Assert.Equal(MsgState.Success, client.DiagnosticSessionControl(out session, DiagnosticSessionType.ProgrammingSession, true));
                        Assert.Equal(0, session.ErrorCode);
                        Assert.Equal((byte)DiagnosticSessionType.ProgrammingSession, client.CurrentDiagSession);
                    }
                    finally
                    {
                        client.Dispose();
                    }
                }
                finally
                {
                    // DoIPClient's event, the settings, the announcement listener and the entity
                    // table are static, so all four are reset here to keep later tests
                    // independent.
                    DoIPClient.EntityAnnounced -= onAnnounced;
                    bravelia.ASAP2.Properties.Settings.Default.DoIPV4BroadcastMask = broadcast;
                    DoIPClient.StopListenToEntityAnnouncement();
                    lock (DoIPClient.Entities)
                    {
                        foreach (var entity in DoIPClient.Entities.Values)
                            entity.Dispose();
                        DoIPClient.Entities.Clear();
                    }
                }
            }
        }
        #endregion

        #region UDS
        /// <summary>
        /// An ECU on the bus stand-in that answers each request with the messages answer gives
        /// (a pause of 100 ms before each further one).
        /// </summary>
        private sealed class FakeEcu : IDisposable
        {
            /// <summary>
            /// The fake ECU sends on 0x708 and listens on 0x700, the reverse of the tester's pair.
            /// </summary>
            internal readonly Endpoint mEndpoint;
            private readonly Thread mThread;
            /// <summary>
            /// mStop is volatile because Dispose sets it on the test thread while the worker thread
            /// reads it.
            /// </summary>
            private volatile bool mStop;

            internal FakeEcu(int channel, Func<byte[], byte[][]> answer)
            {
                mEndpoint = new Endpoint(channel, false, 0x708, 0x700);
                // receive waits at most 100 ms per call, so the loop checks mStop at least that
                // often and Dispose does not hang.
                mThread = new Thread(() =>
                {
                    var request = new List<byte>();
                    while (!mStop)
                    {
                        if (mEndpoint.IsoTp.receive(request, 100) != MsgState.Success)
                            continue;
                        // The callback returns the full list of messages to send for one request;
                        // an empty array sends nothing, which the client sees as a timeout.
                        byte[][] answers = answer(request.ToArray());
                        for (int i = 0; i < answers.Length; i++)
                        {
                            // The 100 ms pause comes between answers, never before the first.
                            if (i > 0)
                                Thread.Sleep(100);
                            mEndpoint.IsoTp.sendRequest(mEndpoint.Bus, answers[i], null, true);
                        }
                    }
                }) { IsBackground = true };
                mThread.Start();
            }

            public void Dispose()
            {
                mStop = true;
                // The thread is joined before the endpoint is disposed, so the worker never sends
                // on a closed bus.
                mThread.Join();
                mEndpoint.Dispose();
            }
        }

        /// <summary>
        /// A response pending is waited out to the final answer, a negative answer gives its
        /// code and text, a missing one a timeout, and DTC records are read from the answer.
        /// </summary>
        [Fact]
        public void UdsClientHandlesPendingNegativeAndMissingAnswers()
        {
            Func<byte[], byte[][]> answers = request =>
            {
                switch (request[0])
                {
                    case 0x10:
                        // Two response-pending messages come before the final answer; its bytes
                        // 0x0032 and 0x01F4 are the P2 and P2* fields, which the client reads as
                        // 50 and 5000 (500 × 10).
                        return new[] { new byte[] { 0x7F, 0x10, 0x78 }, new byte[] { 0x7F, 0x10, 0x78 }, new byte[] { 0x50, 0x03, 0x00, 0x32, 0x01, 0xF4 } };
                    case 0x27:
                        // NRC 0x33 is SecurityAccessDenied.
                        return new[] { new byte[] { 0x7F, 0x27, 0x33 } };
                    case 0x19:
                        // After SID 0x59, subfunction 0x02 and availability mask 0xFF, each record
                        // is a 3-byte DTC plus a status byte: 0x001100 with 0x09 and 0x002200 with
                        // 0x08.
                        return new[] { new byte[] { 0x59, 0x02, 0xFF, 0x00, 0x11, 0x00, 0x09, 0x00, 0x22, 0x00, 0x08 } };
                    default:
                        // Every other SID gets no answer, which is how EcuReset below ends in a
                        // timeout.
                        return new byte[0][];
                }
            };
            using (var ecu = new FakeEcu(26, answers))
            using (var provider = new SimulatorCAN())
            {
                provider.open(new CANConfiguration { Channel = 26, Baudrate = CANBaudrate._500kBit });
                join(provider, ecu.mEndpoint.Bus);
                // The tester sends on 0x700 and listens on 0x708, mirroring the fake ECU on the
                // same channel.
                var client = new UDSClient(provider, 0x700, 0x708, false, 500, 0, true, 0xAA, null);
                try
                {
                    RespSession session;
                    Assert.Equal(MsgState.Success, client.DiagnosticSessionControl(out session, DiagnosticSessionType.ExtendedDiagnosticSession, true));
                    Assert.Equal(0, session.ErrorCode);
                    Assert.Equal(50u, session.P2Server);
                    Assert.Equal(5000u, session.P2StarServer);
                    Assert.Equal((byte)DiagnosticSessionType.ExtendedDiagnosticSession, client.CurrentDiagSession);

                    RespSecurityAccess access;
                    MsgState state = client.SecurityAccessRequestSeed(out access, 1, null);
                    // A negative answer still counts as a delivered message, so the state is
                    // Success and the code is carried in ErrorCode.
                    Assert.Equal(MsgState.Success, state);
                    Assert.Equal((byte)NegRespCode.SecurityAccessDenied, access.ErrorCode);
                    Assert.Equal("SecurityAccessDenied", client.getNegResCode(access.ErrorCode));
                    // NRC maps the state back to the last negative code received, here 0x33.
                    Assert.Equal(NegRespCode.SecurityAccessDenied, client.NRC(state));

                    RespDTCRecords dtcs = null;
                    Assert.Equal(MsgState.Success, client.ReadDTCInformationRecords(ref dtcs, ReportDTCType.reportDTCByStatusMask, DTCStatusMaskType.all));
                    Assert.Equal(new uint[] { 0x1100, 0x2200 }, dtcs.DTCs.Select(d => d.DTC));
                    // Status 0x09 is bit 0x01 (testFailed) together with bit 0x08 (confirmedDTC).
                    Assert.Equal(DTCStatusMaskType.testFailed | DTCStatusMaskType.confirmedDTC, dtcs.DTCs[0].StatusOfDTC);

                    RespReset reset;
                    state = client.EcuReset(out reset, ResetType.HardReset, true);
                    Assert.Equal(MsgState.Timeout, state);
                    // With no answer at all, NRC turns the Timeout state into GeneralReject.
                    Assert.Equal(NegRespCode.GeneralReject, client.NRC(state));
                }
                finally
                {
                    client.Dispose();
                }
            }
        }

        /// <summary>
        /// A download goes in TransferData blocks with counters from 1 after RequestDownload and
        /// ends with RequestTransferExit, reporting the bytes sent; an upload joins the blocks
        /// the ECU answers.
        /// </summary>
        [Fact]
        public void UdsClientDownloadsAndUploadsInTransferDataBlocks()
        {
            // The log is locked because the fake ECU's worker thread adds to it while the test
            // thread reads it.
            var requests = new List<byte[]>();
            Func<byte[], byte[][]> answers = request =>
            {
                lock (requests)
                    requests.Add(request);
                switch (request[0])
                {
                    case 0x34:
                    case 0x35:
                        // Length format 0x20 announces a 2-byte maximum block length, 0x0012,
                        // which requestUpload returns as 0x12.
                        return new[] { new byte[] { (byte)(request[0] | 0x40), 0x20, 0x00, 0x12 } };
                    case 0x36:
                        // Upload blocks of 16 bytes counting up from the block counter.
                        return new[] { new byte[] { 0x76, request[1] }.Concat(request.Length > 2 ? new byte[0] : Enumerable.Range(request[1] * 16, 16).Select(i => (byte)i)).ToArray() };
                    case 0x37:
                        // 0x77 is the positive response to RequestTransferExit (0x37).
                        return new[] { new byte[] { 0x77 } };
                    default:
                        return new byte[0][];
                }
            };
            using (var ecu = new FakeEcu(28, answers))
            using (var provider = new SimulatorCAN())
            {
                provider.open(new CANConfiguration { Channel = 28, Baudrate = CANBaudrate._500kBit });
                join(provider, ecu.mEndpoint.Bus);
                var client = new UDSClient(provider, 0x700, 0x708, false, 500, 0, true, 0xAA, null);
                try
                {
                    // The segment is 40 bytes at 0x8000, filled with the values 0 to 39.
                    var segment = new bravelia.ASAP2.MemorySegment(0x8000, 40, bravelia.ASAP2.MEMORYPRG_TYPE.CODE);
                    segment.setDataBytes(Enumerable.Range(0, 40).Select(i => (byte)i).ToArray(), 40);
                    var sent = new List<long>();
                    Assert.Equal(NegRespCode.PositiveResponse, client.NRC(client.requestDownload(segment, false)));
                    // With blocks of 16 bytes, 40 bytes go out as 16 + 16 + 8, and each progress
                    // event reports the running total.
                    Assert.Equal(NegRespCode.PositiveResponse, client.NRC(client.download(segment, 16, SID.TransferData, (s, e) => sent.Add(e.BytesTransferred))));
                    Assert.Equal(new long[] { 16, 32, 40 }, sent);
                    lock (requests)
                    {
                        // The request is 0x34, data format 0x00, then 0x44 (4-byte address, 4-byte
                        // size), the address 0x00008000 and the size 40.
                        Assert.Equal(new byte[] { 0x34, 0x00, 0x44, 0, 0, 0x80, 0, 0, 0, 0, 40 }, requests[0]);
                        Assert.Equal(new byte[] { 0x36, 0x36, 0x36, 0x37 }, requests.Skip(1).Select(r => r[0]));
                        // The block counters of the three TransferData requests start at 1.
                        Assert.Equal(new byte[] { 1, 2, 3 }, requests.Skip(1).Take(3).Select(r => r[1]));
                        // The third block carries the last 8 bytes of the segment, 32 to 39.
                        Assert.Equal(Enumerable.Range(32, 8).Select(i => (byte)i), requests[3].Skip(2));
                        requests.Clear();
                    }

                    uint maxBlock;
                    byte[] data;
                    // Returns true on a positive 0x75 and passes out the ECU's maximum block
                    // length.
                    Assert.True(client.requestUpload(0x8000, 20, out maxBlock));
                    Assert.Equal(0x12u, maxBlock);
                    Assert.True(client.uploadMemory(0x8000, 20, out data, null));
                    // The fake ECU answers counter 1 with bytes 16 to 31 and counter 2 with bytes
                    // 32 to 47; the joined result is cut to the 20 requested bytes, 16 to 35.
                    Assert.Equal(Enumerable.Range(16, 20).Select(i => (byte)i), data);
                    lock (requests)
                        Assert.Equal(new byte[] { 0x35, 0x36, 0x36, 0x37 }, requests.Select(r => r[0]));
                }
                finally
                {
                    client.Dispose();
                }
            }
        }
        #endregion
    }
}
