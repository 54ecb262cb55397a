/*
 * Wraps two native libraries. Each wrapper loads a library whose name comes from StringPool and
 * binds its exported functions to delegate fields through createDelegate. Callers invoke the
 * internal delegate fields directly. Each class keeps its own static count of live instances. The
 * native initializer runs when the first instance is built, and the native shutdown runs when the
 * last live instance is disposed.
 */
using System;

using bravelia.Helpers;

internal sealed partial class PrimaryNativeLibrary : DLLWrapper {
  /// <summary>
  /// A repeated call on the same instance does nothing. The native shutdown runs before
  /// base.Dispose.
  /// </summary>
  public override void Dispose() {
    if (disposed) {
      return;
    }
    // The flag is set before shutdown, so if shutdown throws, a later Dispose still returns early
    // instead of decrementing the count a second time.
    disposed = true;
    // Clamped at zero so the count cannot go negative; a repeated Dispose of the same instance
    // returns early and does not touch the count.
    refCount = Math.Max(refCount - 1, 0);
    // With two live instances the count is 2. Disposing one leaves 1 and skips shutdown; disposing
    // the other leaves 0 and calls shutdown.
    if (refCount == 0) {
      shutdown();
    }
    base.Dispose();
  }

  /// <summary>
  /// All exports are bound before initialize is called. If a binding throws, the count is not
  /// incremented.
  /// </summary>
  internal PrimaryNativeLibrary() : base(StringPool.LoadString(-487489615)) {
    initialize   = createDelegate<InitializeCallback>  (StringPool.LoadString(-487489630));
    shutdown     = createDelegate<ShutdownCallback>    (StringPool.LoadString(-487489657));
    SetMode      = createDelegate<SetModeCallback>     (StringPool.LoadString(-487489540));
    Open         = createDelegate<OpenCallback>        (StringPool.LoadString(-487489557));
    // Close and Flush reuse OpenCallback because they take the same single Int32 and return
    // CanStatus.
    Close        = createDelegate<OpenCallback>        (StringPool.LoadString(-487489576));
    Flush        = createDelegate<OpenCallback>        (StringPool.LoadString(-487489591));
    WriteBlock   = createDelegate<WriteBlockCallback>  (StringPool.LoadString(-487489735));
    ReadBlock    = createDelegate<ReadBlockCallback>   (StringPool.LoadString(-487489746));
    Seek         = createDelegate<SeekCallback>        (StringPool.LoadString(-487489764));
    GetStatus    = createDelegate<GetStatusCallback>   (StringPool.LoadString(-487489784));
    Configure    = createDelegate<ConfigureCallback>   (StringPool.LoadString(-487489690));
    lockChannel  = createDelegate<LockCallback>        (StringPool.LoadString(-487489698));
    Probe        = createDelegate<ProbeCallback>       (StringPool.LoadString(-487489859));
    // Post-increment compares the old value. The first instance sees 0, calls initialize and
    // leaves 1; later instances see a nonzero value and skip initialize.
    if (refCount++ == 0) {
      initialize();
    }
  }

  /// <summary>
  /// Static, so it is shared by every instance of this class and is separate from
  /// SecondaryNativeLibrary's count.
  /// </summary>
  static private Int32 refCount;

  private bool disposed;
  /// <summary>
  /// Private, so initialize and shutdown are reached only through the constructor and Dispose,
  /// which keeps them paired with the count.
  /// </summary>
  readonly InitializeCallback initialize;
  readonly ShutdownCallback shutdown;
  internal readonly SetModeCallback SetMode;
  internal readonly OpenCallback Open;
  internal readonly OpenCallback Close;
  internal readonly OpenCallback Flush;
  internal readonly WriteBlockCallback WriteBlock;
  internal readonly ReadBlockCallback ReadBlock;
  internal readonly SeekCallback Seek;
  internal readonly GetStatusCallback GetStatus;
  internal readonly ConfigureCallback Configure;
  internal readonly ProbeCallback Probe;
  readonly LockCallback lockChannel;

  internal delegate CanStatus ProbeCallback(Int32 p1, UInt32 p2);
  private delegate CanStatus ShutdownCallback();
  private delegate CanStatus LockCallback(ref Int32 p1);
  /// <summary>
  /// Unlike the other callbacks here, it returns a raw Int32 rather than CanStatus.
  /// </summary>
  internal delegate Int32 SetModeCallback(Int32 p1, CanOpenFlags p2);
  internal delegate CanStatus OpenCallback(Int32 p1);
  private delegate void InitializeCallback();
  internal delegate CanStatus ReadBlockCallback(Int32 p1, out UInt32 p2, Byte[] p3, out UInt32 p4, out BlockInfo p5, out UInt32 p6);
  internal delegate CanStatus SeekCallback(Int32 p1, Int32 p2);
  internal delegate CanStatus ConfigureCallback(Int32 p1, Int32 p2, Int32 p3, Int32 p4, Int32 p5);
  internal delegate CanStatus GetStatusCallback(Int32 p1, Int32 p2, Int32 p3, Int32 p4, Int32 p5, Int32 p6, Int32 p7);
  internal delegate CanStatus WriteBlockCallback(Int32 p1, UInt32 p2, Byte[] p3, UInt32 p4, BlockInfo p5);
}

/// <summary>
/// Follows the same load, bind and count pattern as PrimaryNativeLibrary, with LinStatus results
/// and its own separate instance count.
/// </summary>
internal sealed class SecondaryNativeLibrary : DLLWrapper {
  public override void Dispose() {
    if (disposed) {
      return;
    }
    disposed = true;
    // Clamped at zero; a repeated Dispose of the same instance returns early above.
    refCount = Math.Max(refCount - 1, 0);
    if (refCount == 0) {
      shutdown();
    }
    base.Dispose();
  }

  internal SecondaryNativeLibrary() : base(StringPool.LoadString(-487490072)) {
    initialize   = createDelegate<LifecycleCallback>(StringPool.LoadString(-487490085));
    shutdown     = createDelegate<LifecycleCallback>(StringPool.LoadString(-487490244));
    SetOption    = createDelegate<SetOptionCallback>(StringPool.LoadString(-487490283));
    Reset        = createDelegate<ResetCallback>(StringPool.LoadString(-487490304));
    // Start, Stop and Pause share CommandCallback because each takes one Int32 and returns
    // LinStatus.
    Start        = createDelegate<CommandCallback>(StringPool.LoadString(-487490180));
    Stop         = createDelegate<CommandCallback>(StringPool.LoadString(-487490195));
    Pause        = createDelegate<CommandCallback>(StringPool.LoadString(-487490222));
    WriteData    = createDelegate<WriteDataCallback>(StringPool.LoadString(-487490238));
    GetInfo      = createDelegate<GetInfoCallback>(StringPool.LoadString(-487490376));
    ReadData     = createDelegate<ReadDataCallback>(StringPool.LoadString(-487490416));
    SendData     = createDelegate<SendDataCallback>(StringPool.LoadString(-487490417));
    SetTimeout   = createDelegate<SetTimeoutCallback>(StringPool.LoadString(-487490332));
    SetThreshold = createDelegate<SetThresholdCallback>(StringPool.LoadString(-487490346));
    Calibrate    = createDelegate<CalibrateCallback>(StringPool.LoadString(-487490355));
    // The first instance calls initialize; later ones only raise the count.
    if (refCount++ == 0) {
      initialize();
    }
  }

  /// <summary>
  /// Kept apart from PrimaryNativeLibrary's count, so each library's initialize and shutdown are
  /// tracked on their own.
  /// </summary>
  static private Int32 refCount;

  private bool disposed;
  readonly LifecycleCallback initialize;
  readonly LifecycleCallback shutdown;
  internal readonly SetOptionCallback SetOption;
  internal readonly ResetCallback Reset;
  internal readonly CommandCallback Start;
  internal readonly CommandCallback Stop;
  internal readonly CommandCallback Pause;
  internal readonly WriteDataCallback WriteData;
  internal readonly GetInfoCallback GetInfo;
  internal readonly ReadDataCallback ReadData;
  internal readonly SendDataCallback SendData;
  internal readonly SetTimeoutCallback SetTimeout;
  internal readonly SetThresholdCallback SetThreshold;
  internal readonly CalibrateCallback Calibrate;
  internal delegate LinStatus CalibrateCallback(Int32 p1, UInt32 p2);
  internal delegate LinStatus CommandCallback(Int32 p1);
  /// <summary>
  /// Returns a raw Int32, unlike the LinStatus callbacks around it.
  /// </summary>
  internal delegate Int32 SetOptionCallback(Int32 p1, Config p2);
  /// <summary>
  /// p6 carries a PackedHeader, whose field order and packing must match the native side.
  /// </summary>
  internal delegate LinStatus ReadDataCallback(Int32 p1, out UInt32 p2, Byte[] p3, out UInt32 p4, out LinFrameFlags p5, ref PackedHeader p6);
  private delegate void LifecycleCallback();
  internal delegate LinStatus GetInfoCallback(Int32 p1, UInt32 p2);
  internal delegate LinStatus ResetCallback(Int32 p1, UInt32 p2);
  internal delegate LinStatus SetTimeoutCallback(Int32 p1, UInt32 p2, UInt32 p3);
  internal delegate LinStatus SendDataCallback(Int32 p1, UInt32 p2, Byte[] p3, UInt32 p4);
  internal delegate LinStatus WriteDataCallback(Int32 p1, UInt32 p2, Byte[] p3, UInt32 p4);
  internal delegate LinStatus SetThresholdCallback(Int32 p1, UInt32 p2, UInt32 p3);
}
