/*
 * Runs a background worker for each tab page, from construction until Shutdown, and sends
 * BigInteger payloads as CAN FD frames through the configured provider. Derived pages implement
 * RunWorker and share stopSignal and accessLock with it.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using System.Numerics;
using System.Windows.Forms;
using bravelia.Comm.CAN;
using ASAP2Demo;

internal abstract class BackgroundTabPage : TabPage
{
    private const FrameType SendFrameType = FrameType.FD | FrameType.BRS;

    private protected CANProviderConfiguration providerConfiguration = null;

    private Task _TxTask = null;

    private bool _sending = false;

    private protected ManualResetEvent stopSignal = new ManualResetEvent(false);

    private protected ReaderWriterLockSlim accessLock = new ReaderWriterLockSlim();

    private protected abstract void RunWorker();

    protected BackgroundTabPage()
    {
        // RunWorker is queued on the thread pool from the base constructor, so it starts as soon
        // as a derived page is created.
        _TxTask = Task.Factory.StartNew(new Action(RunWorker));
    }

    internal virtual bool GetSending()
    {
        return _sending;
    }

    internal virtual void SetSending(bool value)
    {
        _sending = value;
    }

    internal void SetProviderConfiguration(CANProviderConfiguration config)
    {
        providerConfiguration = config;
    }

    private protected void SendBigInteger(uint id, ref BigInteger bi, int dlc)
    {
        // The provider sets the frame length for the DLC. The BigInteger's little-endian bytes
        // fill the frame from the start: zero-padded if short, truncated if long. For example,
        // 0x1234 into 8 bytes gives 34 12 00 00 00 00 00 00.
        byte[] data = new byte[CANProvider.getSendMsgLen(dlc, 0)];
        byte[] temp = bi.ToByteArray();
        Buffer.BlockCopy(temp, 0, data, 0, Math.Min(data.Length, temp.Length));

        providerConfiguration.Provider.send(id, data, SendFrameType);
    }

    internal virtual void Shutdown(FormClosingEventArgs e)
    {
        SetSending(false);
        // The worker is signalled and awaited before the event and lock are disposed. Nulling the
        // fields makes a second call skip the wait and disposal.
        stopSignal?.Set();

        _TxTask?.Wait();
        _TxTask?.Dispose();
        _TxTask = null;

        stopSignal?.Dispose();
        stopSignal = null;
        accessLock?.Dispose();
        accessLock = null;
    }
}
