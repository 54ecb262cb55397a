using System;

namespace bravelia.Diagnose.PRM
{
    /// <summary>
    /// PRM exceptions.
    /// Thrown when error occure in reading PRM data or
    /// accessing PRM data.
    /// </summary>
    public sealed class PrmException : Exception
    {
        /// <summary>Just pass a meaningful <paramref name="msg"/> as string to put it on one Line</summary>
        public PrmException(string msg, Exception innerEx = null) : base(msg, innerEx) { }
    }
}
