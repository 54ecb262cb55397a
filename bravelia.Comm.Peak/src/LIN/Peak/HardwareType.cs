namespace bravelia.Comm.LIN.Peak
{
  /// <summary>
  /// Peak hardware types.
  /// </summary>
  public enum HardwareType : ushort
  {
    /// <summary>
    /// Undefined
    /// </summary>
    Undefined = 0,
    /// <summary>
    /// PCAN-USB Pro LIN
    /// </summary>
    [System.ComponentModel.Description("PCAN-USB Pro LIN")]
    USB_PRO = 1,
    /// <summary>
    /// PCAN-USB Pro FD LIN
    /// </summary>
    [System.ComponentModel.Description("PCAN-USB Pro FD LIN")]
    USB_PRO_FD = 2,
    /// <summary>
    /// PLIN-USB
    /// </summary>
    [System.ComponentModel.Description("PLIN-USB")]
    PLIN_USB = 3
  }
}
