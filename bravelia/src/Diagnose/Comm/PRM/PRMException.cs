using System;

namespace bravelia.Diagnose.Comm.PRM
{
    /// <summary>
    /// Exception thrown on PRM errors.
    /// </summary>
	public sealed class PrmException : Exception
	{
		/// <summary>
		/// When innerEx is omitted, InnerException stays null; only the message is carried.
		/// </summary>
		public PrmException(string msg, Exception innerEx = null) : base(msg, innerEx)
		{
        }
	}
}
