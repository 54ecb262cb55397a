using System;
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
