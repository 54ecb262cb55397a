using System;

namespace bravelia.Diagnose.Comm.PRM {
    public sealed class MsgEventArgs : EventArgs {
        public readonly MsgType Type;
        public readonly string Msg;

        public enum MsgType { Warn, Error, Message }

        /// <summary>
        /// Msg always ends with Environment.NewLine unless addLF is false, so callers can append
        /// messages directly.
        /// </summary>
        public MsgEventArgs(string msg, MsgType t = MsgType.Message, bool addLF = true) {
            this.Type = t;
            this.Msg = msg + (addLF ? Environment.NewLine : string.Empty);
        }
    }
}
