namespace bravelia.ASAP2.XCP
{
    /// <summary>
    /// Transport header layout of an XCP packet: none on CAN (the default), LEN and CTR words on
    /// Ethernet, the A2L XCP_ON_SxI HEADER_LEN_* choice on SxI.
    /// </summary>
    public enum XCP_HEADER_LEN
    {
        NONE,
        HEADER_LEN_BYTE,
        HEADER_LEN_CTR_BYTE,
        HEADER_LEN_FILL_BYTE,
        HEADER_LEN_WORD,
        HEADER_LEN_CTR_WORD,
        HEADER_LEN_FILL_WORD,
    }
}
