using System;
using System.Globalization;
using System.IO.Ports;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

using bravelia.Comm.CAN;
using bravelia.Comm.CAN.ELM327;

/// <summary>
/// Serial port communication state of an <see cref="Elm327Link"/>.
/// </summary>
internal enum ElmState
{
    Closed,
    /// <summary>The adapter answers commands, each answer ending with the prompt '&gt;'.</summary>
    Command,
    /// <summary>The adapter prints the bus traffic (AT MA) until any character is sent.</summary>
    Monitor,
}

/// <summary>
/// The serial side of the link: connect with the init commands, commands with their answers, CAN
/// frames sent by header (AT SH) plus data, and every frame line the adapter prints queued for
/// the provider.
/// </summary>
internal sealed partial class Elm327Link
{
    /// <summary>
    /// Opens the port (baud rate from the first field of COMPortConfig, else 38400), sends the init
    /// commands and the protocol, reads voltage, version and name and starts monitoring if
    /// configured. False if the port fails or the adapter does not answer.
    /// </summary>
    internal bool Connect(CANConfiguration cfg)
    {
        Close();
        configuration = cfg;
        protocol = (ELM327Protocols)cfg.ELM327Protocol;
        int baud;
        if (!int.TryParse(cfg.COMPortConfig?.Split(',')[0], out baud))
            baud = 38400;
        try
        {
            port = new SerialPort(cfg.COMPort, baud, Parity.None, 8, StopBits.One) { ReadTimeout = 100, WriteTimeout = Math.Max(cfg.ELM327CmdTimeout, 100) };
            port.Open();
        }
        catch (Exception)
        {
            port = null;
            return false;
        }
        isOpen = true;
        state = ElmState.Command;
        stopEvent.Reset();
        readerTask = Task.Factory.StartNew(ReadLoop, TaskCreationOptions.LongRunning);
        // The adapter may still be printing its power-on text, so the first command is retried.
        for (retryCount = 0; retryCount < 3 && SendElmCommand(initCommands[0], false) == null; retryCount++) ;
        if (retryCount == 3 || initCommands.Skip(1).Any(cmd => SendElmCommand(cmd, false) == null)
            || SendElmCommand("ATSP" + ((int)Math.Max(0, (int)protocol)).ToString("X"), false) == null)
        {
            Close();
            return false;
        }
        voltage = SendElmCommand("ATRV", false);
        version = SendElmCommand("ATI", false);
        elmName = SendElmCommand("AT@1", false);
        if (cfg.ELM327Monitor)
            StartMonitor();
        return true;
    }

    internal void Close()
    {
        if (!isOpen)
            return;
        isOpen = false;
        stopEvent.Set();
        readerTask?.Wait(1000);
        port.Close();
        port = null;
        state = ElmState.Closed;
    }

    internal string GetVoltage() { return voltage; }

    internal string GetVersion() { return version; }

    internal string GetName() { return elmName; }

    internal ELM327Protocols GetInitProtocol() { return protocol; }

    internal void FlushInputStream()
    {
        if (!isOpen)
            return;
        port.DiscardInBuffer();
        lock (responseBuilder)
            responseBuilder.Clear();
    }

    /// <summary>
    /// Sends a command and waits up to ELM327CmdTimeout for the prompt; monitoring is stopped
    /// before and started again after. Returns the answer lines without the echo (all of them
    /// when allLines, else the last one), or null without an answer.
    /// </summary>
    internal string SendElmCommand(string cmd, bool allLines)
    {
        if (!isOpen)
            return null;
        bool monitor = state == ElmState.Monitor;
        if (monitor)
            Exchange(string.Empty);
        var answer = Exchange(cmd);
        if (monitor)
            StartMonitor();
        if (answer == null)
            return null;
        return allLines ? string.Join(Environment.NewLine, answer) : answer.LastOrDefault() ?? string.Empty;
    }

    /// <summary>
    /// Sends a frame: the header (3 hex digits, or 8 for an extended ID with bit 31 set), then the
    /// data bytes. Returns the data length, 0 if the adapter did not answer.
    /// </summary>
    internal int SendMessage(uint id, byte[] data)
    {
        string header = (id & 0x80000000) != 0 ? (id & 0x1FFFFFFF).ToString("X8") : id.ToString("X3");
        if (SendElmCommand("ATSH" + header, false) == null)
            return 0;
        return SendElmCommand(string.Concat(data.Select(b => b.ToString("X2"))), false) == null ? 0 : data.Length;
    }

    internal bool ReadMessage(out CANFrame frame)
    {
        queueLock.EnterWriteLock();
        try
        {
            frame = frameQueue.Count > 0 ? frameQueue.Dequeue() : null;
            return frame != null;
        }
        finally
        {
            queueLock.ExitWriteLock();
        }
    }

    private void StartMonitor()
    {
        port.Write("ATMA\r");
        state = ElmState.Monitor;
    }

    private string[] Exchange(string cmd)
    {
        lock (lines)
            lines.Clear();
        responseEvent.Reset();
        try
        {
            port.Write(cmd + "\r");
        }
        catch (Exception)
        {
            return null;
        }
        if (!responseEvent.WaitOne(Math.Max(configuration.ELM327CmdTimeout, 10)))
            return null;
        state = ElmState.Command;
        lock (lines)
            return lines.Where(l => l.Length > 0 && l != cmd).ToArray();
    }

    private void ReadLoop()
    {
        var buffer = new byte[256];
        while (!stopEvent.WaitOne(0))
        {
            int n;
            try
            {
                n = port.Read(buffer, 0, buffer.Length);
            }
            catch (TimeoutException)
            {
                continue;
            }
            catch (Exception)
            {
                return;
            }
            lock (responseBuilder)
            {
                responseBuilder.Append(Encoding.ASCII.GetString(buffer, 0, n));
                foreach (var line in EnumerateLines(responseBuilder, commandBuilder))
                {
                    lock (lines)
                        lines.Add(line.Trim());
                    QueueFrame(line);
                }
                // The prompt ends an answer.
                int prompt = responseBuilder.ToString().IndexOf('>');
                if (prompt >= 0)
                {
                    responseBuilder.Remove(0, prompt + 1);
                    responseEvent.Set();
                }
            }
        }
    }

    /// <summary>
    /// A frame line is hex fields only, after an optional "[ n ms]" time: the ID (3 digits for
    /// 11 bit, more for 29 bit) and up to 8 data bytes.
    /// </summary>
    private void QueueFrame(string line)
    {
        int time = line.IndexOf(']');
        var fields = line.Substring(time + 1).Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
        uint id;
        if (fields.Length < 2 || fields.Length > 9 || fields[0].Length < 3 || fields[0].Length > 8
            || !uint.TryParse(fields[0], NumberStyles.HexNumber, CultureInfo.InvariantCulture, out id)
            || fields.Skip(1).Any(f => f.Length != 2 || !byte.TryParse(f, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out _)))
            return;
        if (fields[0].Length > 3)
            id |= 0x80000000;
        var data = fields.Skip(1).Select(f => byte.Parse(f, NumberStyles.HexNumber, CultureInfo.InvariantCulture)).ToArray();
        var frame = new CANFrame(ref configuration.BusId, id, data, false, FrameType.CAN20B);
        queueLock.EnterWriteLock();
        try
        {
            frameQueue.Enqueue(frame);
            frameCounter++;
        }
        finally
        {
            queueLock.ExitWriteLock();
        }
        dataReady.Set();
    }
}
