using System;

namespace bravelia.Diagnose.PRM {
    public sealed class MsgEventArgs : EventArgs {
        public readonly MsgType Type;
        public readonly string Message;

        public enum MsgType { Warning, Error, Message, Help }

        /// <summary>
        /// Message always ends with Environment.NewLine unless addLF is false, so callers can append
        /// messages directly.
        /// </summary>
        public MsgEventArgs(string msg, MsgType t = MsgType.Message, bool addLF = true) {
            this.Type = t;
            this.Message = msg + (addLF ? Environment.NewLine : string.Empty);
        }
    }
}
