// The rest of MemoryChecksumDialog.SegmentRow (MemoryChecksumDialog.cs).
internal sealed partial class MemoryChecksumDialog
{
  private sealed partial class SegmentRow
  {
    /// <summary>
    /// True when other covers the same memory (address extension, address and size), e.g. the
    /// file's segment and its RAM or Flash page.
    /// </summary>
    public bool checkSegment(SegmentRow other)
    {
      return this.AddressExtension == other.AddressExtension && this.Address == other.Address && this.Size == other.Size;
    }
  }
}
