/*
 * Round-trips a DBC database and a BLF log through the bravelia parsers and writers. xUnit builds
 * a new class instance for each test, so each test gets its own temporary directory from the
 * constructor, and Dispose deletes it. The DBC tests open the shared DBC text through OpenTestDbc.
 * CheckContent asserts the same parsed content for the file as read and for a copy that is saved
 * and read back. Other tests cover raw encoding in both byte orders, broken or missing files,
 * identifier checks, and BLF frames of three kinds written and read back.
 */
using System;
using System.IO;
using System.Linq;
using bravelia.BLF;
using bravelia.DBC;
using bravelia.Helpers;
using Xunit;

namespace Tests
{
    public class DbcBlfTests : IDisposable
    {
        /// <summary>
        /// Holds nodes, a value table, a standard message with a little-endian signal and a signed
        /// big-endian signal, an extended multiplexed message, and the independent-signal message.
        /// It also holds transmitters, an environment variable, comments, attribute definitions and
        /// values, value descriptions and a float value type, each of which CheckContent asserts.
        /// </summary>
        const string DBC = @"VERSION ""1.0""

NS_ :
	NS_DESC_
	CM_
	BA_DEF_

BS_:

BU_: ECU1 ECU2

VAL_TABLE_ Gear 0 ""P"" 1 ""R"" 3 ""D"" ;

BO_ 256 Engine: 8 ECU1
 SG_ Speed : 0|16@1+ (0.1,0) [0|6553.5] ""km/h"" ECU2
 SG_ Temp : 23|12@0- (0.5,-40) [-40|215] ""degC"" ECU2,ECU1

BO_ 2147484160 Mux: 8 ECU2
 SG_ Sel M : 0|8@1+ (1,0) [0|255] """" ECU1
 SG_ A m0 : 8|16@1+ (1,0) [0|65535] """" ECU1
 SG_ B m1 : 15|8@0- (1,0) [-128|127] """" ECU1

BO_ 3221225472 VECTOR__INDEPENDENT_SIG_MSG: 0 Vector__XXX
 SG_ Free : 0|1@1+ (1,0) [0|1] """" Vector__XXX

BO_TX_BU_ 256 : ECU1,ECU2;

EV_ EnvX: 0 [0|100] """" 5 1 DUMMY_NODE_VECTOR8003 ECU1;

CM_ ""net"";
CM_ BO_ 256 ""engine data"";
CM_ SG_ 256 Speed ""vehicle \""speed\"""";
BA_DEF_ BO_ ""GenMsgCycleTime"" INT 0 10000;
BA_DEF_ ""BusType"" STRING ;
BA_DEF_ SG_ ""Kind"" ENUM ""a"",""b"";
BA_DEF_DEF_ ""GenMsgCycleTime"" 100;
BA_ ""BusType"" ""CAN"";
BA_ ""GenMsgCycleTime"" BO_ 256 20;
VAL_ 2147484160 Sel 0 ""ModeA"" 1 ""ModeB"" ;
SIG_VALTYPE_ 256 Speed : 1;
";

        readonly string dir = Path.Combine(Path.GetTempPath(), "DbcBlfTests" + Guid.NewGuid().ToString("N"));

        public DbcBlfTests() { Directory.CreateDirectory(dir); }
        public void Dispose() { Directory.Delete(dir, true); }

        DBCFile OpenTestDbc()
        {
            string path = Path.Combine(dir, "test.dbc");
            File.WriteAllText(path, DBC);
            return DBCFile.open(path);
        }

        static void CheckContent(DBCFile dbc)
        {
            // Sources is keyed by the transmitting node. Vector__XXX appears because it sends the
            // independent-signal message, even though BU_ does not list it.
            Assert.Equal(new[] { "ECU1", "ECU2", "Vector__XXX" }, dbc.Sources.Keys.OrderBy(k => k));
            DBCFile.MsgType engine = dbc.Sources["ECU1"].Messages.Single();
            Assert.Equal(256u, engine.ID);
            Assert.False(engine.IsExtended);
            Assert.Equal("engine data", engine.Comment);
            // The BA_ value 20 for message 256 overrides the default of 100, and that default
            // stays on the definition, as asserted further down.
            Assert.Equal(20.0, engine.Attributes["GenMsgCycleTime"]);

            DBCFile.SignalType speed = engine.Signals[0], temp = engine.Signals[1];
            Assert.True(speed.IsLittleEndian);
            // The line SIG_VALTYPE_ 256 Speed : 1 is what marks Speed as a float.
            Assert.Equal(DBCFile.SignalValueType.Float, speed.ValueType);
            Assert.Equal("vehicle \"speed\"", speed.Comment);
            Assert.Equal(0.1, speed.Factor);
            Assert.Equal("km/h", speed.Unit);
            Assert.False(temp.IsLittleEndian);
            Assert.True(temp.IsSigned);
            Assert.Equal(23, temp.Start);
            Assert.Equal(12, temp.Len);
            Assert.Equal(-40.0, temp.Offset);
            // Receivers keep the order written in the file (ECU2,ECU1); they are not sorted.
            Assert.Equal(new[] { "ECU2", "ECU1" }, temp.Receivers);
            // The 12-bit Temp gets BITFIELD, while the 8-bit signed B below gets SBYTE.
            Assert.Equal(DATA_TYPE.BITFIELD, temp.DataType);

            DBCFile.MsgType mux = dbc.Sources["ECU2"].Messages.Single();
            // The id 2147484160 is 0x80000200: the top bit marks the frame as extended, and CANId
            // keeps only the identifier 0x200.
            Assert.True(mux.IsExtended);
            Assert.Equal(0x200u, mux.CANId);
            DBCFile.SignalType sel = mux.getMultiplexSignal();
            Assert.Equal("Sel", sel.Name);
            Assert.Equal("ModeB", sel.Values.Enum[1]);
            DBCFile.SignalType b = mux.Signals.Single(s => s.Name == "B");
            Assert.True(b.IsMultiplexed);
            Assert.False(b.IsMultiplexSignal);
            Assert.Equal(1ul, b.MultiplexValue);
            Assert.Equal(DATA_TYPE.SBYTE, b.DataType);
            // The independent-signal message, with id 3221225472 and length 0, is still read but
            // is reported as not valid.
            Assert.False(dbc.Sources["Vector__XXX"].Messages.Single().IsValid);

            Assert.Equal("D", dbc.ValueTables["Gear"].Enum[3]);
            Assert.Equal(DBCFile.AttribDefObjectType.Message, dbc.AttributeDefinitions["GenMsgCycleTime"].ObjectType);
            Assert.Equal(100.0, dbc.AttributeDefinitions["GenMsgCycleTime"].Default);
            Assert.Equal(new[] { "a", "b" }, dbc.AttributeDefinitions["Kind"].EnumValues);
            Assert.Equal(DBCFile.AttribDefValueType.STRING, dbc.AttributeDefinitions["BusType"].DataType);
            Assert.Equal("CAN", dbc.Attributes["BusType"]);
            Assert.Equal("net", dbc.Comment);
            DBCFile.EnvironmentType env = dbc.Environments["EnvX"];
            // The digits after DUMMY_NODE_VECTOR in the EV_ line come back as the access type
            // 0x8003.
            Assert.Equal(0x8003u, env.AccessType);
            Assert.Equal(5.0, env.InitialValue);
        }

        [Fact]
        public void ReadsMessagesSignalsAndDefinitions()
        {
            CheckContent(OpenTestDbc());
        }

        [Fact]
        public void WritesAndRereads()
        {
            DBCFile dbc = OpenTestDbc();
            // A value table is added in code with a negative key, to check that save writes new
            // tables and that negative values survive the reread.
            dbc.ValueTables["Mode"] = new DBCFile.ValueTable("Mode");
            dbc.ValueTables["Mode"].Enum[-1] = "off";
            string path = Path.Combine(dir, "copy.dbc");
            dbc.save(path);
            DBCFile copy = DBCFile.open(path);
            CheckContent(copy);
            Assert.Equal("off", copy.ValueTables["Mode"].Enum[-1]);
            // The transmitter list is written back in the same form in which it was read.
            Assert.Contains("BO_TX_BU_ 256 : ECU1,ECU2;", File.ReadAllText(path));
        }

        [Fact]
        public void EncodesAndDecodesBothByteOrders()
        {
            DBCFile dbc = OpenTestDbc();
            DBCFile.MsgType engine = dbc.getMessage(256);
            DBCFile.SignalType temp = engine.Signals[1];
            byte[] data = new byte[8];
            // -42.5 degC = raw -5 = 0xFFB in 12 bits from bit 23 of byte 2 down into byte 3
            long raw = temp.toRaw(-42.5);
            // toRaw inverts raw * 0.5 - 40: (-42.5 + 40) / 0.5 = -5.
            Assert.Equal(-5, raw);
            temp.encode(data, raw);
            // The top eight bits of 0xFFB fill byte 2 as 0xFF, and the low nibble B lands in the
            // high half of byte 3.
            Assert.Equal(new byte[] { 0, 0, 0xFF, 0xB0, 0, 0, 0, 0 }, data);
            // decode sign-extends the 12-bit 0xFFB back to -5.
            Assert.Equal(-5, temp.decode(data));
            Assert.Equal(16, temp.GetLsbStart());

            // Signals[2] is B: start bit 15 in big-endian order with 8 bits, which is exactly byte
            // 1.
            DBCFile.SignalType b = dbc.getMessage(0x80000200).Signals[2];
            b.encode(data, 0x81);
            Assert.Equal(0x81, data[1]);
            Assert.Equal(8, b.GetLsbStart());

            // update stores this frame for message 256. Speed reads bytes 0 and 1 little-endian,
            // 0xD2 then 0x04, giving 0x04D2. Temp sees the same 0xFF 0xB0 bytes that were encoded
            // above.
            Assert.True(dbc.update(256, new byte[] { 0xD2, 0x04, 0xFF, 0xB0, 0, 0, 0, 0 }, DateTime.Now));
            Assert.Equal("-42.5", temp.toStringValue(ValueObjectFormat.Physical, 1, true).Replace(',', '.'));
            // RawHex shows the 12-bit raw pattern, not the sign-extended value.
            Assert.Equal("0xFFB", temp.toStringValue(ValueObjectFormat.RawHex, 0, true));
            Assert.True(engine.Signals[0].getRawValue(out long speed, out DateTime time));
            Assert.Equal(0x04D2, speed);
        }

        [Fact]
        public void ReadsWithoutNodesAndGivesNullForBrokenFile()
        {
            string path = Path.Combine(dir, "plain.dbc");
            // An empty BU_ line and a transmitter XXX that is not declared as a node are still
            // accepted.
            File.WriteAllText(path, "VERSION \"\"\nBU_:\nBO_ 513 DATA: 3 XXX\n SG_ S : 7|6@0+ (1,0) [0|63] \"\" XXX\n");
            Assert.Equal("S", DBCFile.open(path).getMessage(513).Signals.Single().Name);
            // CANSimulatorForm tells the user and drops the file when open gives null
            File.WriteAllText(path, DBC.Replace("0|16@1+", "0|16@1"));
            // A signal whose byte-order field lacks its sign character gives null rather than an
            // exception, and so does a file that does not exist.
            Assert.Null(DBCFile.open(path));
            Assert.Null(DBCFile.open(Path.Combine(dir, "missing.dbc")));
        }

        [Fact]
        public void ChecksIdentifiers()
        {
            DBCFile dbc = OpenTestDbc();
            Assert.True(DBCFile.checkIdentifier(dbc, null, "New_1"));
            // Gear is already the name of a value table, so it is refused at file level.
            Assert.False(DBCFile.checkIdentifier(dbc, null, "Gear"));
            // Speed already names a signal of message 256, so it is refused within that message.
            Assert.False(DBCFile.checkIdentifier(dbc, dbc.getMessage(256), "Speed"));
            // A leading digit or a hyphen throws instead of returning false.
            Assert.Throws<ApplicationException>(() => DBCFile.checkIdentifier(dbc, null, "1abc"));
            Assert.Throws<ApplicationException>(() => DBCFile.checkIdentifier(dbc, null, "a-b"));
        }

        [Fact]
        public void WritesAndReadsBlfFramesOverSeveralContainers()
        {
            string path = Path.Combine(dir, "log.blf");
            // 3000 objects spread the log over several containers.
            const int n = 3000;
            using (BLFFile w = BLFFile.create(path, ObjectFlagsType.TimeTenMics, "test run"))
            {
                for (int i = 0; i < n; i++)
                {
                    TimeSpan t = TimeSpan.FromMilliseconds(i);
                    // Cycles through the three frame kinds, so frame i has kind i % 3. Kind 0 is
                    // classic CAN, kind 1 is CAN FD with DLC 9 (12 bytes), and kind 2 is a 64-byte
                    // CAN FD frame with DLC 15.
                    switch (i % 3)
                    {
                        case 0: w.add(new CANMessage { Channel = 1, Id = 0x100, Dlc = 2, Data = new byte[] { (byte)i, 2 } }, t); break;
                        case 1: w.add(new CANFDMessage { Channel = 2, Id = 0x80000200, Dlc = 9, ValidDataBytes = 12, FDFlags = CANFDMessage.EDL, Data = Enumerable.Repeat((byte)i, 12).ToArray() }, t); break;
                        case 2: w.add(new CANFDManaged { Channel = 3, Id = 0x300, Dlc = 15, Data = Enumerable.Repeat((byte)i, 64).ToArray() }, t); break;
                    }
                }
            }
            BLFFile blf = BLFFile.open(path);
            // The count is one more than the frames because it includes the AppText object holding
            // "test run".
            Assert.Equal((uint)n + 1, blf.Header.ObjectCount);
            Assert.Equal(2, blf.Header.Compression);
            // The header's FileSize must match the length on disk once the writer has been
            // disposed.
            Assert.Equal((ulong)new FileInfo(path).Length, blf.Header.FileSize);
            // CAN_DATA_FRAMES leaves out the AppText object, so exactly n frames come back.
            var frames = blf.enumObjects(BLFFile.CAN_DATA_FRAMES).ToList();
            Assert.Equal(n, frames.Count);
            CANMessage m = Assert.IsType<CANMessage>(frames[0]);
            Assert.Equal(new byte[] { 0, 2 }, m.Data.Take(m.Dlc));
            // Frame 1000 has 1000 % 3 = 1, the CAN FD kind. Its bytes hold 1000 % 256, and its
            // time of 1000 ms reads back as 1.0 second.
            CANFDMessage fd = Assert.IsType<CANFDMessage>(frames[1000]);
            Assert.Equal(0x80000200u, fd.Id);
            Assert.Equal(1000 % 256, fd.Data[11]);
            Assert.Equal(1.0, fd.getTimestamp(), 6);
            // The last frame, number 2999, has 2999 % 3 = 2, the 64-byte kind.
            CANFDManaged fd64 = Assert.IsType<CANFDManaged>(frames[n - 1]);
            Assert.Equal(3, fd64.Channel);
            Assert.Equal(64, fd64.Data.Length);
            Assert.Equal((n - 1) % 256, fd64.Data[63]);
            Assert.Equal("test run", ((AppText)blf.enumObjects(ObjectType.APP_TEXT).Single()).Text);
            blf.Dispose();
        }
    }
}
