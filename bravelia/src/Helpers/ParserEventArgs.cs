/*
 * Event data for a parser message: what raised it, its severity and its text, stamped with the
 * local time at creation. Every property has a private setter and is assigned only in the
 * constructor, so an instance does not change after it is built.
 */
using System;
using System.ComponentModel;

namespace bravelia.Helpers
{
    /// <summary>
    /// Message type enum
    /// </summary>
    public enum MessageType
    {
        Info,
        Warning,
        Error
    }

    /// <summary>
    /// Holds information about a parse error
    /// </summary>
    [TypeConverter(typeof(ExpandableObjectConverter))]
    public sealed class ParserEventArgs : EventArgs
    {
        #region Private Members

        private DateTime timestamp;
        private object source;
        private MessageType type;
        private string message;

        #endregion // Private Members

        #region Public Members

        public ParserEventArgs(object source, MessageType type, string message)
        {
            // DateTime.Now gives local wall-clock time, so stamps can jump when the system clock
            // or daylight saving changes.
            this.TimeStamp = DateTime.Now;
            this.Source = source;
            this.Type = type;
            this.Message = message;
        }

        public DateTime TimeStamp
        {
            get { return timestamp; }
            private set { timestamp = value; }
        }

        public object Source
        {
            get { return source; }
            private set { source = value; }
        }

        public MessageType Type
        {
            get { return type; }
            private set { type = value; }
        }

        public string Message
        {
            get { return message; }
            private set { message = value; }
        }

        #endregion
    }
}
