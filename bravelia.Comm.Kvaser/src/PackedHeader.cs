/*
 * Mirrors a native record that is passed by ref to SecondaryNativeLibrary.ReadData, using
 * sequential, 1-byte-packed layout.
 */
using System;
using System.Runtime.InteropServices;

[StructLayout(LayoutKind.Sequential, Pack = 1)]
internal sealed class PackedHeader  {
  UInt64 timestamp;
  UInt64 breakLength;
  UInt64 frameLength;
  UInt64 bitrate;
  Byte checksum;
  Byte parity;
  UInt16 reserved;
  /// <summary>
  /// With both arrays inline, the packed size is 32 + 4 + 32 + 64 = 132 bytes.
  /// </summary>
  [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
  UInt64[] edgeTimes = new UInt64[4];
  [MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
  UInt64[] byteTimes = new UInt64[1 << 3];
}
