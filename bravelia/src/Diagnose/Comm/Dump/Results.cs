namespace bravelia.Diagnose.Comm.Dump
{
    /// <summary>
    /// Outcome of a memory segment's transfer; a failed one shows its negative response code
    /// instead.
    /// </summary>
    public enum Results
    {
        Unknown,
        Ok,
    }
}
