using System;
using bravelia.Logging;

namespace bravelia.Comm
{
    /// <summary>
    /// The log a communication task writes its lines and failures to (the application's log).
    /// </summary>
    public sealed class LogFile
    {
        public enum logTypes { Info, Warning, Error }

        readonly ILog mLog;

        public LogFile(Type owner)
        {
            mLog = LogManager.GetLogger(owner);
        }

        public void LogLine(string text, logTypes type)
        {
            switch (type)
            {
                case logTypes.Info: mLog.Info(text); break;
                case logTypes.Warning: mLog.Warn(text); break;
                default: mLog.Error(text); break;
            }
        }

        public void LogException(Exception ex)
        {
            mLog.Error(ex.Message, ex);
        }
    }
}
