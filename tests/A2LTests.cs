/*
 * Tests the A2L parser against the test.a2l fixture and against files written from it or built
 * inline. Most tests go through parse, which routes every ParserMessage into mMessages, and then
 * check the typed tree, its dictionaries, the IF_DATA nodes, the conversions, the writers and the
 * error reporting. xUnit builds a new instance for each test, so each test gets its own mDir and
 * its own message list. The constructor creates the directory and Dispose removes it.
 * assertSameTree is the shared comparison behind the round-trip test.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using bravelia.ASAP2;
using bravelia.ASAP2.CCP;
using bravelia.ASAP2.Helpers;
using bravelia.ASAP2.XCP;
using bravelia.Comm.XCP;
using bravelia.Helpers;
using Xunit;

namespace Tests
{
    public class A2LTests : IDisposable
    {
        /// <summary>
        /// The fixture sits under the test output directory; the parser reads it from there and
        /// does not need to copy it.
        /// </summary>
        static readonly string Source = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "A2L", "test.a2l");
        /// <summary>
        /// The Guid in "N" format has no hyphens, so each test instance gets a distinct, flat temp
        /// directory and parallel tests never share written files.
        /// </summary>
        readonly string mDir = Path.Combine(Path.GetTempPath(), "a2l" + Guid.NewGuid().ToString("N"));
        /// <summary>
        /// This list collects messages from every parser a test creates through parse. It is
        /// cleared only where a test calls Clear, so a later assertion can also see messages left
        /// over from an earlier parse.
        /// </summary>
        readonly List<ParserEventArgs> mMessages = new List<ParserEventArgs>();

        public A2LTests() { Directory.CreateDirectory(mDir); }
        /// <summary>
        /// The recursive delete also removes every file the writers placed in mDir.
        /// </summary>
        public void Dispose() { Directory.Delete(mDir, true); }

        /// <summary>
        /// The return value of parser.parse is dropped here. Tests that need to know whether
        /// parsing succeeded call parse on their own parser, as the strict cases do.
        /// </summary>
        A2LParser parse(string path, bool strict = false)
        {
            // StrictParsing has to be set before parse, because it decides how parse treats bad
            // input.
            var parser = new A2LParser { StrictParsing = strict };
            // The handler is attached before parsing starts, so messages raised during the parse
            // are captured.
            parser.ParserMessage += (s, e) => mMessages.Add(e);
            parser.parse(path, false, Encoding.UTF8, true);
            // The caller owns the returned parser and disposes it with a using block.
            return parser;
        }

        static A2LMODULE module(A2LParser parser) => parser.Project.getNode<A2LMODULE>();

        /// <summary>
        /// The file (with its /include) is read into the typed tree; objects find the nodes they
        /// name, and lines point into the parser's copy of the text.
        /// </summary>
        [Fact]
        public void FileIsReadIntoTreeWithReferences()
        {
            // The parse result is not checked here; any failure shows up as a non-Info message or
            // as a missing node further down.
            using (A2LParser parser = parse(Source))
            {
                // Only Info messages are allowed, so any warning or error in the fixture or its
                // /include fails the test.
                Assert.Empty(mMessages.Where(m => m.Type != MessageType.Info));
                A2LPROJECT project = parser.Project;
                A2LMODULE mod = module(parser);
                Assert.Equal("Engine", mod.Name);
                Assert.Equal(6, project.MeasDict.Count);
                // The dotted name is the key of an instanced measurement, which gets its own
                // dictionary entry and address.
                A2LMEASUREMENT instanced = project.MeasDict["sInlet.filtered"];
                Assert.True(instanced.IsInstanced);
                Assert.Equal(0xD0003004u, instanced.Address);
                Assert.Equal("%5.1", instanced.Format);
                Assert.Equal(6, project.CharDict.Count);
                Assert.Equal("1/min", project.UnitDict["U_rpm"].Display);
                Assert.Contains("\"XCP\" struct", mod.getNode<A2LA2ML>().Text);

                A2LMEASUREMENT speed = project.MeasDict["nEngine"];
                Assert.Equal(DATA_TYPE.UWORD, speed.DataType);
                Assert.Equal(0xD0001000u, speed.Address);
                Assert.Equal("rpm", speed.Unit);
                Assert.Equal(1, speed.DecimalCount);
                Assert.Same(project.CompDict["CM_Linear"], speed.RefCompuMethod);
                A2LMEASUREMENT temps = project.MeasDict["aTemps"];
                Assert.Equal(new[] { 2, 3 }, temps.MatrixDim);
                // The array size is the product of the matrix dimensions: 2 × 3 = 6.
                Assert.Equal(6, temps.getArraySize());
                Assert.Equal(BYTEORDER_TYPE.MSB_FIRST, temps.ByteOrder);
                Assert.Equal(4ul, project.MeasDict["bFlag"].BitMask);

                var gain = (A2LCHARACTERISTIC)project.CharDict["kGain"];
                Assert.Equal(CHAR_TYPE.VALUE, gain.CharType);
                Assert.Equal(-10, gain.LowerLimitEx);
                Assert.Equal(DATA_TYPE.UWORD, gain.RefRecordLayout.FncValues.DataType);
                Assert.Same(project.FuncDict["F_Ignition"], gain.getDefCharacteristicFunction());
                var map = (A2LCHARACTERISTIC)project.CharDict["mapIgn"];
                // The expected element count for the map is written as the product 3 × 2.
                Assert.Equal(3 * 2, map.getNumberOfElements());
                Assert.Same(speed, map.getNodeList<A2LAXIS_DESCR>()[0].RefMeasurement);
                Assert.Equal(1 + 4 + 1 + 4 * 2, ((A2LCHARACTERISTIC)project.CharDict["crvTemp"]).getMemorySize());
                Assert.Equal(16, ((A2LCHARACTERISTIC)project.CharDict["txtName"]).getNumberOfElements());
                Assert.True(((A2LCHARACTERISTIC)project.CharDict["blkVal"]).isReadOnly());

                // The order matters here: ReferencedNodes must list the nodes in this exact
                // sequence.
                Assert.Equal(new[] { "mapIgn", "kGain", "nEngine", "F_Sub" }, project.FuncDict["F_Ignition"].ReferencedNodes.Select(n => n.Name));
                Assert.True(project.GroupDict["G_Root"].Root);
                Assert.Equal(new[] { "F_Ignition" }, ((A2LNODE)gain).getRefFunctions().Select(f => f.Name));
                // Assert.Subset takes the superset first. It passes when all three names appear
                // among the nodes referencing CM_Ident, whatever other nodes are also listed.
                Assert.Subset(new HashSet<string>(project.CompDict["CM_Ident"].getRefNodes().Select(n => n.Name)), new HashSet<string> { "crvTemp", "aTemps", "mapIgn" });

                A2LMOD_PAR modPar = mod.RefModPar;
                Assert.Equal("EPK_TEST_1.0", modPar.EPK);
                Assert.Equal(0x80000000u, modPar.EPKAddress);
                A2LMEMORY_SEGMENT cal = modPar.getNodeList<A2LMEMORY_SEGMENT>()[0];
                Assert.Equal(MEMORYPRG_TYPE.DATA, cal.PrgType);
                Assert.Equal(0xD0010000u, cal.RelativeAddress);
                Assert.Equal(2, cal.getNodeList<A2LXCP_PAGE>(true).Count);
                // 0xD0010004 lies 4 bytes past the segment's RelativeAddress 0xD0010000, and the
                // mapped result keeps that offset: 0x80010004.
                Assert.Equal(0x80010004u, modPar.mapAddress(0xD0010004, true, true));
                Assert.Equal(BYTEORDER_TYPE.MSB_LAST, mod.RefModCommon.BYTE_ORDER);

                // The lines are read zero-based from the parser's own copy of the text, so
                // StartLine and EndLine index straight into this array.
                string[] lines = File.ReadAllLines(parser.TmpFileName);
                Assert.Contains("/begin MEASUREMENT nEngine", lines[speed.StartLine]);
                Assert.Contains("/end MEASUREMENT", lines[speed.EndLine]);
                // A line inside the measurement's block maps back to the same node.
                Assert.Same(speed, project.findNode(speed.StartLine + 1));
                // nIncluded comes from the included part file, so this shows that /include content
                // can be found by name.
                Assert.Equal("nIncluded", project.findNode<A2LMEASUREMENT>("nIncluded").Name);
            }
        }

        /// <summary>
        /// XCP and CCP IF_DATA are read into their typed nodes: each transport's settings fall
        /// back to the IF_DATA's common blocks, DAQ lists meet their events, CCP pages translate.
        /// </summary>
        [Fact]
        public void IfDataXcpAndCcpAreTyped()
        {
            using (A2LParser parser = parse(Source))
            {
                A2LMODULE mod = module(parser);
                IList<A2LXCP_MEDIA> media = mod.getXCPInterfaces();
                var tcp = (A2LXCP_ON_TCP_IP)media.Single(m => m is A2LXCP_ON_TCP_IP);
                var can = (A2LXCP_ON_CAN)media.Single(m => m is A2LXCP_ON_CAN);
                Assert.Equal(5555, tcp.Port);
                Assert.Equal("127.0.0.1", tcp.Address);

                // Settings the TCP transport lacks are taken from the IF_DATA's common blocks, so
                // all five outputs describe the effective configuration.
                tcp.getSettings(out A2LXCP_PROTOCOL_LAYER pl, out A2LXCP_CHECKSUM checksum, out A2LXCP_PAG pag, out A2LXCP_DAQ daq, out A2LXCP_PGM pgm);
                Assert.Equal(1000, pl.Timings[0]);
                Assert.Equal(BYTEORDER_TYPE.MSB_LAST, pl.ByteOrder);
                Assert.Contains("SET_CAL_PAGE", pl.OptionalCmds);
                Assert.Equal(CommMode.Slave_Block_Mode | CommMode.Master_Block_Mode, pl.CommModesSupported.CommMode);
                Assert.Equal(0x20, pl.CommModesSupported.MaxBS);
                Assert.Equal(ChecksumType.ADD_44, checksum.CheckSum);
                // No PAG block applies to the TCP transport, so pag comes back null and the null
                // is asserted rather than skipped.
                Assert.Null(pag);
                Assert.Equal(8, pgm.MaxCTO);
                Assert.Equal(XCP_ID_FIELD_TYPE.RELATIVE_BYTE, daq.IDField);
                Assert.Equal(XCP_TIMESTAMP_RESOLUTION.XCP_TIMESTAMP_1_US, daq.getNode<A2LXCP_TIMESTAMP_SUPPORTED>().Resolution);
                Assert.Equal(XCP_TIMESTAMP_SIZE.SIZE_WORD, daq.getNode<A2LXCP_TIMESTAMP_SUPPORTED>().Size);
                Assert.Equal("100ms", daq.DAQAndEvtMap[0].Evt.NameShort);
                Assert.Equal(XCP_DAQ_LIST_TYPE.DAQ_STIM, daq.DAQAndEvtMap[1].DAQList.DAQListType);
                Assert.Equal("10 ms", A2LXCP_NODE.getCycleTime(6, 10));

                // The same out variables are reused for the CAN transport. Its byte order differs
                // from TCP's, so the settings are resolved per transport.
                can.getSettings(out pl, out checksum, out pag, out daq, out pgm);
                Assert.Equal(BYTEORDER_TYPE.MSB_FIRST, pl.ByteOrder);
                Assert.Equal(CommModeBasic.BYTE_ORDER | CommModeBasic.AddressGranularity1, pl.CommModeBasic);
                Assert.Equal(0x200u, can.CANIDCmd);
                Assert.Equal(500000u, can.Baudrate);
                Assert.Equal(64, can.getNode<A2LXCP_CAN_FD>().MaxDLC);
                Assert.Equal(0x210u, can.enumChildNodes<A2LXCP_DAQ_LIST_CAN_ID>().Single().CANId);
                // A node built with the copy constructor keeps the original's Parent.
                Assert.Same(can.Parent, new A2LXCP_ON_CAN(can).Parent);

                A2LCCP_TP_BLOB ccp = mod.getCCPInterface();
                Assert.Equal(0x7E0u, ccp.CANIDCmd);
                Assert.Equal(0x1234, ccp.StationAddress);
                Assert.Equal(BYTEORDER_TYPE.MSB_LAST, ccp.ByteOrder);
                Assert.Equal(new byte[] { 0x11, 0x18 }, ccp.OptionalCmds.ToArray());
                Assert.Equal(ChecksumType.CCP_ADD_12, ccp.getNode<A2LCCP_CHECKSUM_PARAM>().ChecksumType);
                Assert.Equal("Working page", ccp.getPages(CCP_MEMORY_PAGE_TYPE.RAM_INIT_BY_TOOL).Single().Name);
                // Translation works both ways: 0x8010 maps to 0x18010 for the RAM page, and with
                // ECUPage.NotSet it maps back to 0x8010.
                Assert.Equal(0x18010u, ccp.computeAddress(0, 0x8010, ECUPage.RAM));
                Assert.Equal(0x8010u, ccp.computeAddress(0, 0x18010, ECUPage.NotSet));
                // 0x18004 falls inside the working page, and the offset returned is 4 bytes from
                // its start.
                Assert.Equal("Working page", ccp.findCALPage(0, 0x18004, 4, out uint offset).Name);
                Assert.Equal(4u, offset);
                SourceAndRaster sr = ccp.SourceAndRasterMap[0];
                Assert.Equal(0x7E2u, sr.Source.getNode<A2LCCP_QP_BLOB>().CANId);
                Assert.Equal("10ms", sr.Raster.NameShort);
            }
        }

        /// <summary>
        /// Each kind of conversion turns raw values into physical ones and back.
        /// </summary>
        [Fact]
        public void CompuMethodsConvert()
        {
            using (A2LParser parser = parse(Source))
            {
                Dictionary<string, A2LCOMPU_METHOD> cm = parser.Project.CompDict;
                // Each method is checked in both directions where it has an inverse, so
                // toRaw(toPhysical(x)) returns to x.
                Assert.Equal(7, cm["CM_Ident"].toPhysical(7));
                // CM_Linear maps raw 100 to 60, and toRaw(60) must give 100 back.
                Assert.Equal(60, cm["CM_Linear"].toPhysical(100));
                Assert.Equal(100, cm["CM_Linear"].toRaw(60));
                Assert.Equal(2.5, cm["CM_RatFunc"].toPhysical(250));
                Assert.Equal(250, cm["CM_RatFunc"].toRaw(2.5));
                Assert.Equal(27, cm["CM_Formula"].toPhysical(100));
                // The formula's inverse is computed in floating point, so it is compared to 9
                // decimal places instead of exactly.
                Assert.Equal(100, cm["CM_Formula"].toRaw(27), 9);
                Assert.Equal(6.25, cm["CM_TabIntp"].toPhysical(150));
                // Raw 150 and raw 300 give 6.25 and 7.5, checking the interpolating table at two
                // points.
                Assert.Equal(7.5, cm["CM_TabIntp"].toPhysical(300));
                Assert.Equal(150, cm["CM_TabIntp"].toRaw(6.25));
                Assert.Equal(2.5, cm["CM_TabNoIntp"].toPhysical(2));
                // Unlike raw 2, which gives 2.5, raw 1.5 makes the non-interpolating table return
                // -1.
                Assert.Equal(-1, cm["CM_TabNoIntp"].toPhysical(1.5));
                Assert.Equal(1.23, cm["CM_Linear"].toPhysical(-17.54, 2));

                var vtab = (A2LCOMPU_VTAB)cm["CM_Verb"].RefCompuTab;
                Assert.Equal("On", vtab.toPhysical(1));
                // A raw value without an entry in the verbal table yields the text "invalid".
                Assert.Equal("invalid", vtab.toPhysical(5));
                Assert.Equal(0, vtab.toRaw("Off"));
                var range = (A2LCOMPU_VTAB_RANGE)cm["CM_Range"].RefCompuTab;
                // The expected text contains escaped quotes, so quotes inside the verb string
                // survive parsing.
                Assert.Equal("high \"x\"", range.toPhysical(100));
                Assert.Equal(0, range.toRaw("low"));
                Assert.Equal("On", A2LCONVERSION_REF.toStringValue(1, ValueObjectFormat.Physical, DATA_TYPE.UBYTE, cm["CM_Verb"], 0));
                // The physical value 60 is formatted with the one decimal passed as the last
                // argument, giving "60.0".
                Assert.Equal("60.0", A2LCONVERSION_REF.toStringValue(60, ValueObjectFormat.Physical, DATA_TYPE.UWORD, cm["CM_Linear"], 1));
            }
        }

        /// <summary>
        /// Two trees are equal when each node's CLR type, keyword and tokens match and the children
        /// match one for one in order. Names are checked only through the tokens.
        /// </summary>
        static void assertSameTree(A2LNODE expected, A2LNODE actual)
        {
            Assert.Equal(expected.GetType(), actual.GetType());
            Assert.Equal(expected.Keyword, actual.Keyword);
            Assert.Equal(expected.Tokens, actual.Tokens);
            // A null Childs counts as an empty list, so a node whose Childs is null still matches
            // one with an empty list.
            var e = expected.Childs ?? new List<A2LNODE>();
            var a = actual.Childs ?? new List<A2LNODE>();
            Assert.Equal(e.Count, a.Count);
            for (int i = 0; i < e.Count; i++)
                assertSameTree(e[i], a[i]);
        }

        /// <summary>
        /// The tree written as A2L, as XML for an .xml name, and as XML inside an .a2lz, reads back
        /// to the same tree; the optimized A2L drops what nothing names.
        /// </summary>
        [Fact]
        public void WrittenFilesReadBackToSameTree()
        {
            using (A2LParser parser = parse(Source))
            {
                string a2l = Path.Combine(mDir, "out.a2l");
                // WriterSortMode.None keeps the source order, so assertSameTree can compare
                // children by position.
                Assert.True(parser.write(a2l, WriterSortMode.None, false, false, true));
                // The written file begins with the version header shown here.
                Assert.StartsWith("ASAP2_VERSION 1 61", File.ReadAllText(a2l));
                using (A2LParser again = parse(a2l))
                {
                    // mMessages still holds whatever the first parse reported, so this checks both
                    // parses at once.
                    Assert.Empty(mMessages.Where(m => m.Type != MessageType.Info));
                    assertSameTree(parser.Project, again.Project);
                }

                string xmlFile = Path.Combine(mDir, "out.xml");
                // Only the .xml extension differs from the A2L write above, and the parser reads
                // the result back with readFromXML.
                Assert.True(parser.write(xmlFile, WriterSortMode.None, false, false, true));
                using (var xml = new A2LParser())
                {
                    Assert.True(xml.readFromXML(xmlFile));
                    assertSameTree(parser.Project, xml.Project);
                }

                string a2lz = Path.Combine(mDir, "out.a2lz");
                // A zip archive is built by hand around writeToXML, so readFromXML is tested on an
                // .a2lz with an XML entry inside.
                using (var fs = File.Create(a2lz))
                using (var zip = new System.IO.Compression.ZipArchive(fs, System.IO.Compression.ZipArchiveMode.Create))
                using (Stream s = zip.CreateEntry("out.a2lz").Open())
                    parser.writeToXML(s, WriterSortMode.None, false, false);
                using (var xml = new A2LParser())
                {
                    xml.ParserMessage += (s, e) => mMessages.Add(e);
                    // Any parser messages are joined into the failure text, so a failed read shows
                    // why it failed.
                    Assert.True(xml.readFromXML(a2lz), string.Join("\n", mMessages.Select(m => m.Message)));
                    assertSameTree(parser.Project, xml.Project);
                    // The rational function read back from the XML must still convert values,
                    // beyond having matching tokens.
                    Assert.Equal(250, xml.Project.CompDict["CM_RatFunc"].toRaw(2.5));
                }

                string optimized = Path.Combine(mDir, "opt.a2l");
                // This write sorts by name and drops unreferenced nodes, so the tree cannot be
                // compared position by position and single facts are checked instead.
                Assert.True(parser.write(optimized, WriterSortMode.ByName, true, true, false), string.Join("\n", mMessages.Select(m => m.Message)));
                using (A2LParser again = parse(optimized))
                {
                    Assert.False(again.Project.CompDict.ContainsKey("CM_Unused"));
                    Assert.True(again.Project.CompDict.ContainsKey("CM_Verb"));
                    // The optimized file is written with version "1 71", while the plain write
                    // keeps "1 61".
                    Assert.Equal("1 71", again.Asap2Version);
                    // Sorting by name puts CM_Formula first among the module's named children.
                    Assert.Equal("CM_Formula", module(again).Childs.OfType<A2LNAMEDNODE>().First().Name);
                }
            }
        }

        /// <summary>
        /// A broken file gives parser messages, never an exception; strict parsing refuses it.
        /// </summary>
        [Fact]
        public void BrokenFileGivesMessages()
        {
            string path = Path.Combine(mDir, "broken.a2l");
            // Each inline line breaks one rule: a measurement with too few parameters, an unknown
            // keyword, a /begin GROUP closed by /end FUNCTION, a missing include and an unclosed
            // string, with no /end PROJECT at all.
            File.WriteAllText(path, "ASAP2_VERSION 1 71\n/begin PROJECT P \"\"\n /begin MODULE M \"\"\n"
                + "  /begin MEASUREMENT m1 \"too few\" UBYTE /end MEASUREMENT\n"
                + "  /begin CHARACTERISTIC c1 \"\" VALUE 0x100 RL CM 0 0 1 UNKNOWN_KW 3 /end CHARACTERISTIC\n"
                + "  /begin GROUP g \"open\" /end FUNCTION\n"
                + "  /include \"missing.a2l\"\n"
                + "  /begin COMPU_VTAB v \"unclosed TAB_VERB 1 0 \"x\n /end MODULE\n");
            using (A2LParser lenient = parse(path))
            {
                // The lenient parse still produces a project, which lets the messages be checked
                // against it.
                Assert.NotNull(lenient.Project);
                Assert.True(lenient.CountErrors > 0);
                Assert.True(lenient.CountWarnings > 0);
                Assert.Contains(mMessages, m => m.Message.Contains("missing.a2l"));
                Assert.Contains(mMessages, m => m.Message.Contains("UNKNOWN_KW"));
                Assert.Contains(mMessages, m => m.Message.Contains("/end PROJECT missing"));
            }
            var strict = new A2LParser { StrictParsing = true };
            // This strict parser has no message handler; only its false return is checked.
            Assert.False(strict.parse(path, false));
            // A file that does not exist makes parse return false; no exception is thrown.
            Assert.False(new A2LParser().parse(Path.Combine(mDir, "none.a2l"), false));
        }

        /// <summary>
        /// A token that is not a number where the format has one is an error with its line under
        /// strict parsing, which refuses the file, else a warning.
        /// </summary>
        [Fact]
        public void NonNumbersInNumberParametersAreReported()
        {
            string path = Path.Combine(mDir, "sim.a2l");
            // The copy of sim.a2l has non-numbers put into number slots of one measurement and one
            // characteristic.
            File.WriteAllText(path, File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Simulator", "sim.a2l"))
                .Replace("UBYTE CM_Ident 0 0 0 255", "UBYTE CM_Ident @@@ garbage").Replace("RL_UWORD 0 CM_Ident", "RL_UWORD xyz CM_Ident"));
            var strict = new A2LParser { StrictParsing = true };
            strict.ParserMessage += (s, e) => mMessages.Add(e);
            Assert.False(strict.parse(path, false));
            // Each error names the line and the node and quotes the offending token.
            Assert.Contains(mMessages, m => m.Type == MessageType.Error && m.Message.StartsWith("Line 63: MEASUREMENT tOil") && m.Message.Contains("'@@@'"));
            Assert.Contains(mMessages, m => m.Type == MessageType.Error && m.Message.StartsWith("Line 66: CHARACTERISTIC kGain") && m.Message.Contains("'xyz'"));
            // Clearing the list here makes the warning check below see only what the lenient parse
            // reported.
            mMessages.Clear();
            using (A2LParser lenient = parse(path))
            {
                // Without strict parsing the same bad tokens produce no errors at all, only
                // warnings.
                Assert.Equal(0, lenient.CountErrors);
                Assert.Contains(mMessages, m => m.Type == MessageType.Warning && m.Message.Contains("'garbage'"));
            }
        }

        /// <summary>
        /// Added, renamed and deleted nodes keep the dictionaries and the ModelChanged listeners
        /// up to date.
        /// </summary>
        [Fact]
        public void ModelChangesUpdateDictionaries()
        {
            using (A2LParser parser = parse(Source))
            {
                A2LPROJECT project = parser.Project;
                var changes = new List<A2LChangedType>();
                project.ModelChanged += (s, e) => changes.Add(e.Type);
                var meas = new A2LMEASUREMENT { Name = "nNew", Conversion = "CM_Linear" };
                ((A2LNODE)module(parser)).addChild(meas, true);
                Assert.Same(meas, project.MeasDict["nNew"]);
                // Renaming moves the dictionary entry: the old key disappears and the new one
                // points at the same object.
                meas.Name = "nRenamed";
                Assert.False(project.MeasDict.ContainsKey("nNew"));
                Assert.Same(meas, project.MeasDict["nRenamed"]);
                meas.ChangedType = A2LChangedType.Changed;
                // The copy is never added to the model, so it stays out of MeasDict and raises no
                // event.
                var copy = new A2LMEASUREMENT(meas, meas.Parent);
                Assert.Equal(meas.Tokens, copy.Tokens);
                A2LNODE.deleteFromModel(meas);
                Assert.False(project.MeasDict.ContainsKey("nRenamed"));
                // Exactly three events are expected in this order, so neither the rename nor the
                // copy may raise a ModelChanged event.
                Assert.Equal(new[] { A2LChangedType.Added, A2LChangedType.Changed, A2LChangedType.Removed }, changes.ToArray());
            }
        }
    }
}
