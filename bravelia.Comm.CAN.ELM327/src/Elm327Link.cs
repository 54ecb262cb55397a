using System;
using System.Collections.Generic;
using System.Threading;

using bravelia.Comm.CAN;
using bravelia.Comm.CAN.ELM327;

/// <summary>
/// Access to ELM327 OBD2 interface chips (and lookalikes).<br></br>
/// A typical output of the interface looks like this:<br></br>
/// atsp0<br></br>OK<br></br>atecho0<br></br>OK<br></br>atds0<br></br>OK<br></br>
/// atsh8000f19db016<br></br>OK<br></br>atfff1<br></br>OK<br></br>atma<br></br>...<br></br>
/// [ 745 ms]  8000F1 15 63 00 16 00 A2<br></br>[   1 ms]  8000F1 15 61 1A 07 28<br></br>
/// [ 184 ms]  8000F1 15 61 1A 08 50<br></br>[ 537 ms]  8000F1 15 61 1A 07 28<br></br>
/// [ 173 ms]  8000F1 15 61 1A 08 50
/// </summary>
internal sealed partial class Elm327Link : IDisposable
{
    #region Fields

    /// <summary>
    /// Kept from the last connect and reused when reconnecting.
    /// </summary>
    private CANConfiguration configuration;

    /// <summary>
    /// This is the provider's event, not owned here, so Dispose does not release it.
    /// </summary>
    private readonly AutoResetEvent dataReady;

    #endregion Fields

    #region Constructors

    /// <summary>
    /// Constructor of a new ELM327 object.
    /// </summary>
    /// <param name="rx"></param>
    internal Elm327Link(AutoResetEvent rx)
    {
        // Dispose releases only the events and lock created in this class.
        this.dataReady = rx;
    }

    #endregion Constructors

    #region Methods

    #region BACKGROUND PROCESSOR

    private readonly System.Threading.ManualResetEvent stopEvent = new System.Threading.ManualResetEvent(false);
    /// <summary>
    /// Guarded by queueLock, because the reader task fills it while callers take frames out.
    /// </summary>
    private readonly System.Collections.Generic.Queue<CANFrame> frameQueue = new System.Collections.Generic.Queue<CANFrame>();

    private System.Threading.Tasks.Task readerTask;

    #endregion

    #region SERIAL PORT

    private System.IO.Ports.SerialPort port;

    #endregion

    /// <summary>
    /// ELM327 configuration.
    /// </summary>
    private ELM327Protocols protocol = ELM327Protocols.AUTO;

    /// <summary>
    /// Tracks whether the port is open, so closing an already closed link can be detected.
    /// </summary>
    private bool isOpen;

    /// <summary>
    /// Serial port communication state.
    /// </summary>
    private volatile ElmState state;

    private System.Int32 retryCount;

    private uint frameCounter;

    private string voltage;

    private string version;

    private string elmName;

    // mutex
    private readonly System.Threading.ReaderWriterLockSlim queueLock = new System.Threading.ReaderWriterLockSlim(System.Threading.LockRecursionPolicy.SupportsRecursion);

    // waitEvent
    private readonly System.Threading.ManualResetEvent responseEvent = new System.Threading.ManualResetEvent(false);
    /// <summary>
    /// Holds the lines of one command response; it is filled while responseEvent is used to wait
    /// for the reply.
    /// </summary>
    private readonly System.Collections.Generic.IList<String> lines = new System.Collections.Generic.List<String>();
    /// <summary>
    /// Gathers raw serial input until complete carriage-return lines can be split off.
    /// </summary>
    private readonly System.Text.StringBuilder responseBuilder = new System.Text.StringBuilder();
    private readonly System.Text.StringBuilder commandBuilder = new System.Text.StringBuilder();

    /// <summary>
    /// Sent in array order during connect; the order matters because each command changes adapter
    /// state for the commands that follow it.
    /// </summary>
    private static readonly string[] initCommands = new string[]
    {
        StringTable.Get(-1205219157), StringTable.Get(-1205219168), StringTable.Get(-1205219147),
        StringTable.Get(-1205219189), StringTable.Get(-1205219200), StringTable.Get(-1205219179),
        StringTable.Get(-1205219094), StringTable.Get(-1205219073), StringTable.Get(-1205219084),
        StringTable.Get(-1205219129), StringTable.Get(-1205219108)
    };

    /// <summary>
    /// Releases all managed and unmanaged resources.
    /// </summary>
    public void Dispose()
    {
        // Close runs before the events and lock are disposed, because shutting down may still wait
        // on or signal them.
        Close();
        queueLock.Dispose();
        responseEvent.Dispose();
        stopEvent.Dispose();
    }

    /// <summary>
    /// Reads ELM327 output lines terminated by a carriage return.
    /// </summary>
    /// <returns>Returns each complete line; the consumed characters are removed from the source.</returns>
    private static System.Collections.Generic.IEnumerable<System.String> EnumerateLines(System.Text.StringBuilder source, System.Text.StringBuilder lineBuilder)
    {
        // Only the text after the last carriage return is kept in the builder; it is the start of
        // a line that has not arrived yet.
        lineBuilder.Clear();
        int position = 0;
        // Stays -1 when no carriage return is seen, so the partial line in source is left
        // untouched.
        int consumed = -1;
        while (position < source.Length)
        {
            char c = source[position++];
            if (c == '\r')
            {
                // Points just past the carriage return. For "OK\r>" this is 3, so only "OK\r" is
                // removed and ">" remains.
                consumed = position;
                // The method is lazy. Source is trimmed only after the caller has read every line;
                // stopping early leaves all lines in source to be read again.
                yield return lineBuilder.ToString();
                // Two carriage returns in a row produce an empty string, so callers must expect
                // blank lines.
                lineBuilder.Clear();
                continue;
            }
            lineBuilder.Append(c);
        }
        if (consumed >= 0)
            source.Remove(0, consumed);
    }
    #endregion Methods
}
