namespace bravelia.Comm.CAN.Peak
{
  /// <summary>
  /// CAN device type.
  /// </summary>
  public enum PeakHWType : int
  {
    /// <summary>
    /// ISA interface
    /// </summary>
    [System.ComponentModel.Description("ISA interface")]
    ISABUS = 0x21,
    /// <summary>
    /// Dongle/LPT interface
    /// </summary>
    [System.ComponentModel.Description("Dongle/LPT interface")]
    DNGBUS = 0x31,
    /// <summary>
    /// PCI interface
    /// </summary>
    [System.ComponentModel.Description("PCI interface")]
    PCIBUS = 0x41,
    /// <summary>
    /// USB interface
    /// </summary>
    [System.ComponentModel.Description("USB interface")]
    USBBUS = 0x51,
    /// <summary>
    /// PCC interface
    /// </summary>
    [System.ComponentModel.Description("PC Card interface")]
    PCCBUS = 0x61,
    /// <summary>
    /// PCAN_VIRTUAL. NOT USED WITHIN PCAN-Basic API
    /// </summary>
    [System.ComponentModel.Description("PCAN Virtual hardware. NOT USED WITHIN PCAN-Basic API")]
    PCAN_VIRTUAL = 0x701,
    /// <summary>
    /// LAN interface
    /// </summary>
    [System.ComponentModel.Description("LAN interface")]
    LANBUS = 0x801
  }
}
