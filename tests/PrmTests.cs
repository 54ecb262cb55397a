using System;
using System.Diagnostics;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using bravelia.Comm.CAN;
using bravelia.Diagnose.PRM;
using bravelia.Helpers;
using Stubs.Bus;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The ECU simulator's start takes the machine for a moment: these tests run on their own.
    /// </summary>
    [CollectionDefinition(nameof(PrmTests), DisableParallelization = true)]
    public class PrmCollection { }

    [Collection(nameof(PrmTests))]
    public class PrmTests
    {
        /// <summary>
        /// Writes script to a file, opens and runs it; gives the messages as "Type: text".
        /// </summary>
        static List<string> run(string script, ICANProvider provider, out bool result, string dataFile = null, string args = null, Action<PRMFile> whileRunning = null)
        {
            string path = Path.GetTempFileName();
            try
            {
                File.WriteAllText(path, script);
                PRMFile prm = PRMFile.open(path);
                var messages = new List<string>();
                prm.OnMessage += (s, e) => { lock (messages) messages.Add(e.Type + ": " + e.Message.TrimEnd()); };
                bool ok = false;
                Task task = Task.Run(() => prm.compileAndExecute(provider, args, out ok, dataFile, BYTEORDER_TYPE.MSB_LAST));
                whileRunning?.Invoke(prm);
                Assert.True(task.Wait(20000));
                result = ok;
                return messages;
            }
            finally
            {
                File.Delete(path);
            }
        }

        /// <summary>
        /// Runs the ECU simulator with args on channel ch of the bus stand-in while test runs
        /// with a provider on channel ch + 1, once a probe on reqId gets an answer on rspId.
        /// </summary>
        static void withSimulator(string args, int ch, uint reqId, uint rspId, byte[] probe, Action<SimulatorCAN> test)
        {
            string exe = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ECUSimulator.exe");
            using (var tool = new SimulatorCAN())
            using (Process sim = Process.Start(new ProcessStartInfo("mono", "\"" + exe + "\" " + args) { UseShellExecute = false }))
            {
                try
                {
                    Assert.True(tool.open(new CANConfiguration { Channel = ch + 1, Baudrate = CANBaudrate._500kBit }));
                    var answered = new ManualResetEvent(false);
                    EventHandler<CANEventArgs> onAnswer = (s, e) => answered.Set();
                    tool.registerClient(rspId, onAnswer);
                    for (int i = 0; i < 100 && !answered.WaitOne(0); i++)
                    {
                        tool.sendMsg(reqId, probe, true, 8, 0);
                        answered.WaitOne(200);
                    }
                    tool.unregisterClient(onAnswer);
                    Assert.True(answered.WaitOne(0));
                    Thread.Sleep(100);
                    test(tool);
                }
                finally
                {
                    sim.Kill();
                }
            }
        }

        /// <summary>
        /// A script connects to the ECU simulator over UDS (the ECU of Simulator/sim.odx), reads
        /// and writes an identifier.
        /// </summary>
        [Fact]
        public void ScriptReadsAndWritesTheSimulatorsIdentifier()
        {
            string odx = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Simulator", "sim.odx");
            withSimulator("UDS:simulator:20 \"" + odx + "\"", 20, 0x700, 0x708, new byte[] { 2, 0x3E, 0 }, tool =>
            {
                var messages = run(string.Join("\n",
                    "INIT_FLASH_PROGRAMMING(0, 2, \"BAUDRATE=500000;REQID=0x700;RSPID=0x708\")",
                    "UDSB_INIT_COMMUNICATION()",
                    "UDS_DIAGNOSTIC_SESSION_CONTROL(3)",
                    "UDS_READ_DATA_BY_IDENTIFIER(\"F190\")",
                    "UDS_WRITE_DATA_BY_IDENTIFIER(0xF190, \"12 34\")"), tool, out bool result);
                Assert.True(result);
                Assert.Equal(new[] { "Message: Programming ECU 0x0 (PowerUp)", "Message: UDS on 0x700/0x708", "Message: Session 0x03",
                    "Message: DID 0xF190: 41 42", "Message: DID 0xF190 written: 12 34" }, messages);
            });
        }

        /// <summary>
        /// A CCP ECU (command 0x6F0, response 0x6F1, station 0x20) with erase, program and
        /// diagnostic services, its memory 16 bytes at 0x1000 as in Hex.
        /// </summary>
        const string A2l = @"ASAP2_VERSION 1 61
/begin PROJECT P """"
  /begin MODULE Ecu """"
    /begin MOD_PAR """"
      /begin MEMORY_SEGMENT Cal """" DATA FLASH INTERN 0x1000 0x10 -1 -1 -1 -1 -1 /end MEMORY_SEGMENT
    /end MOD_PAR
    /begin IF_DATA ASAP1B_CCP
      /begin TP_BLOB 0x201 0x205 0x6F0 0x6F1 0x20 1
        OPTIONAL_CMD 0x10
        OPTIONAL_CMD 0x18
        OPTIONAL_CMD 0x20
      /end TP_BLOB
    /end IF_DATA
  /end MODULE
/end PROJECT";
        const string Hex = ":101000000102030405060708090A0B0C0D0E0F1058\n:00000001FF\n";

        /// <summary>
        /// A script flashes the data file into the ECU simulator over CCP.
        /// </summary>
        [Fact]
        public void ScriptFlashesTheSimulatorOverCCP()
        {
            string a2l = Path.GetTempFileName(), hex = a2l + ".hex";
            File.WriteAllText(a2l, A2l);
            File.WriteAllText(hex, Hex);
            try
            {
                withSimulator("CCP:simulator:22 \"" + a2l + "\" \"" + hex + "\"", 22, 0x6F0, 0x6F1, new byte[] { 0x05, 0, 0x20, 0 }, tool =>
                {
                    var messages = run(string.Join("\n",
                        "INIT_FLASH_PROGRAMMING(0x20, 1, \"BAUDRATE=500000\")",
                        "CCPB_SET_CANIDS(0x6F0, 0x6F1, 0x20)",
                        "CCPX_START_ECU_COMMUNICATION()",
                        "CCPX_DIAG_SERVICE(0x1234, 1, 2)",
                        "CCPX_ERASE_MEMORY(0, 1000)",
                        "CCPX_PROGRAM_MEMORY(#_DATAFILE, 0, 0, 1, 1000)",
                        "CCP_DISCONNECT(1)"), tool, out bool result, hex);
                    Assert.True(result);
                    Assert.Equal(new[] { "Message: Programming ECU 0x20 (MCD)", "Message: Connected to station 0x0020", "Message: DIAG_SERVICE 0x1234: done",
                        "Message: Erased 0x10 bytes at 0x00001000", "Message: Programmed 0x10 bytes at 0x00001000", "Message: Disconnected from station 0x0020" }, messages);
                });
            }
            finally
            {
                File.Delete(a2l);
                File.Delete(hex);
            }
        }

        /// <summary>
        /// An unknown command and a wrong argument count are reported with their lines before
        /// anything runs.
        /// </summary>
        [Fact]
        public void UnknownCommandReportsAnError()
        {
            var messages = run("DISPLAY_MESSAGE(\"start\", 0)\nFLASH_EVERYTHING(1)\nWAIT(1, 2)\n", null, out bool result);
            Assert.False(result);
            Assert.Equal(new[] { "Error: Line 2: unknown command FLASH_EVERYTHING", "Error: Line 3: WAIT takes 1 arguments" }, messages);
        }

        /// <summary>
        /// Variables from the run's arguments, CALL with its return code, and a failing command
        /// that goes on at the re-entry label; Mode and Cnf come from INIT_FLASH_PROGRAMMING.
        /// </summary>
        [Fact]
        public void ProceduresVariablesAndReEntry()
        {
            string script = string.Join("\n",
                "INIT_FLASH_PROGRAMMING(0x10, 1, \"BAUDRATE=250000\")   // CCP",
                "#GREETING = \"hello\"",
                "DISPLAY_MESSAGE(#GREETING, 0)",
                "DISPLAY_MESSAGE(#NAME, 0);",
                "CALL(SUB)",
                "EXTENDED_MESSAGE(#_STATE)",
                "SET_RE_ENTRY(RECOVER)",
                "GET_VARIABLE(7)",
                "DISPLAY_MESSAGE(\"not reached\", 0)",
                "RECOVER:",
                "GET_VARIABLE(7)",
                "RETURN",
                "SUB:",
                "SET_VARIABLE(3, 42)",
                "GET_VARIABLE(3)",
                "RETURN");
            string path = Path.GetTempFileName();
            File.WriteAllText(path, script);
            PRMFile prm = PRMFile.open(path);
            File.Delete(path);
            Assert.Equal(Mode.MCD, prm.Mode);
            Assert.Equal(250000u, prm.Cnf.Baudrate);
            Assert.Equal(new[] { "GREETING", "RECOVER", "SUB" }, prm.GetCommands().OrderBy(n => n));

            var messages = run(script, null, out bool result, null, "NAME=ECU1");
            Assert.False(result);
            Assert.Equal(new[] { "Message: Programming ECU 0x10 (MCD)", "Message: hello", "Message: ECU1", "Help: Message 42",
                "Warning: Line 8: variable 7 not set", "Error: Line 11: variable 7 not set" }, messages);
        }

        /// <summary>
        /// Cancel ends a running script within its WAIT.
        /// </summary>
        [Fact]
        public void CancelStopsTheScript()
        {
            var messages = run("WAIT(10000)\nDISPLAY_MESSAGE(\"not reached\", 0)\n", null, out bool result, whileRunning: prm => { Thread.Sleep(200); prm.Cancel(); });
            Assert.False(result);
            Assert.Equal(new[] { "Warning: Canceled" }, messages);
        }
    }
}
