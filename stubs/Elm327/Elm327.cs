// Stand-in for an ELM327 OBD-II adapter, the serial device behind the ELM327 CAN interface. It runs
// on the far end of a pseudo-terminal pair, reading the adapter's commands on standard input and
// answering on standard output, and passes CAN frames to and from the bus stand-in (SimulatorCAN
// on the given channel, 0 if none), so the program's ELM327 interface reaches the ECU simulator:
//   socat pty,raw,echo=0,link=/dev/ttyUSB-ELM327 EXEC:"mono Elm327.exe [channel]"
// Commands (spaces and case ignored, each ended by a carriage return): AT Z (reset), AT SP h
// (protocol), AT RV (voltage), AT I (version), AT @1 (description), AT SH hhh or hhhhhhhh (the ID
// of the frames to send, 11 or 29 bit), AT MA (print every bus frame until any character
// arrives; the rest of that character's line is dropped) and hex data (send one frame and print
// the frames that answer it); any other command answers "?". The command is echoed, each answer
// ends with the prompt '>', and frames are printed with their ID as the adapter does with headers
// on: "7E8 03 41 0D 00".
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using bravelia.Comm.CAN;

namespace Stubs.Bus
{
    internal static class Elm327
    {
        private const string Version = "ELM327 v1.5";
        private static readonly object mOutLock = new object();
        private static readonly List<CANFrame> mAnswers = new List<CANFrame>();
        private static Stream mOut;
        private static bool mMonitor, mWaiting;
        private static uint mHeader;

        private static int Main(string[] args)
        {
            mOut = Console.OpenStandardOutput();
            using (var input = Console.OpenStandardInput())
            using (var bus = new SimulatorCAN())
            {
                bus.open(new CANConfiguration { Channel = args.Length > 0 ? int.Parse(args[0]) : 0 });
                bus.registerClient(onFrame);
                reset();
                var line = new StringBuilder();
                bool drop = false;
                int c;
                while ((c = input.ReadByte()) >= 0)
                {
                    lock (mOutLock)
                    {
                        if (mMonitor)
                        {
                            // The line of the character that stops the monitor is dropped.
                            mMonitor = false;
                            drop = c != '\r';
                            write("STOPPED\r\r>");
                            continue;
                        }
                    }
                    if (c != '\r')
                    {
                        if (c > ' ' && !drop)
                            line.Append(char.ToUpperInvariant((char)c));
                        continue;
                    }
                    if (drop)
                    {
                        drop = false;
                        continue;
                    }
                    string cmd = line.ToString();
                    line.Clear();
                    lock (mOutLock)
                        write(cmd + "\r");
                    string answer = execute(cmd, bus);
                    lock (mOutLock)
                    {
                        if (answer != null)
                            write(answer + "\r\r>");
                        else
                            mMonitor = true;
                    }
                }
            }
            return 0;
        }

        private static void reset()
        {
            mHeader = 0x7DF;
        }

        /// <summary>
        /// The answer to one command; null starts the monitor.
        /// </summary>
        private static string execute(string cmd, SimulatorCAN bus)
        {
            uint header;
            if (cmd == "ATZ")
            {
                reset();
                return "\r" + Version;
            }
            if (cmd == "ATI")
                return Version;
            if (cmd == "AT@1")
                return "OBDII to RS232 Interpreter";
            if (cmd == "ATRV")
                return "12.0V";
            if (cmd == "ATMA")
                return null;
            if (cmd.StartsWith("ATSP") && cmd.Length == 5 && isHex(cmd.Substring(4)))
                return "OK";
            if (cmd.StartsWith("ATSH") && (cmd.Length == 7 || cmd.Length == 12)
                && uint.TryParse(cmd.Substring(4), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out header))
            {
                mHeader = cmd.Length == 7 ? header & 0x7FF : (header & 0x1FFFFFFF) | CANProvider.EXT_ID;
                return "OK";
            }
            if (cmd.StartsWith("AT") || cmd.Length == 0 || cmd.Length > 16 || cmd.Length % 2 != 0 || !isHex(cmd))
                return "?";
            byte[] data = Enumerable.Range(0, cmd.Length / 2).Select(i => byte.Parse(cmd.Substring(2 * i, 2), NumberStyles.HexNumber)).ToArray();
            lock (mAnswers)
            {
                mAnswers.Clear();
                mWaiting = true;
            }
            bus.send(mHeader, data, FrameType.CAN20B);
            lock (mAnswers)
            {
                // Waits up to 100 ms for the first answer, then as long as more follow within 20 ms.
                for (int count = -1; count != mAnswers.Count;)
                {
                    count = mAnswers.Count;
                    Monitor.Wait(mAnswers, count == 0 ? 100 : 20);
                }
                mWaiting = false;
                return mAnswers.Count == 0 ? "NO DATA" : string.Join("\r", mAnswers.Select(format));
            }
        }

        private static void onFrame(object sender, CANEventArgs e)
        {
            lock (mOutLock)
            {
                if (mMonitor)
                {
                    write(format(e.Frame) + "\r");
                    return;
                }
            }
            lock (mAnswers)
            {
                if (!mWaiting)
                    return;
                mAnswers.Add(e.Frame);
                Monitor.PulseAll(mAnswers);
            }
        }

        private static string format(CANFrame frame)
        {
            string id = (frame.ID & CANProvider.EXT_ID) != 0 ? (frame.ID & 0x1FFFFFFF).ToString("X8") : frame.ID.ToString("X3");
            return id + string.Concat(frame.Data.Select(b => " " + b.ToString("X2")));
        }

        private static bool isHex(string text)
        {
            return text.All(Uri.IsHexDigit);
        }

        private static void write(string text)
        {
            byte[] bytes = Encoding.ASCII.GetBytes(text);
            mOut.Write(bytes, 0, bytes.Length);
            mOut.Flush();
        }
    }
}
