using System;
using System.Globalization;
using System.Text;
using bravelia.Helpers;

namespace bravelia.Comm
{
    /// <summary>
    /// Base of all frames sent or received on a bus: the data bytes, their direction and the
    /// time they were seen (seconds on the TimeBase clock).
    /// </summary>
    public abstract class Frame
    {
        /// <summary>
        /// Seconds since the TimeBase clock started.
        /// </summary>
        public readonly double Timestamp;
        /// <summary>
        /// True for a frame this side sent, false for a received one.
        /// </summary>
        public readonly bool IsTx;
        public byte[] Data;

        protected Frame(byte[] data, bool isTx)
        {
            Timestamp = TimeBase.Elapsed.TotalSeconds;
            Data = data ?? new byte[0];
            IsTx = isTx;
        }

        /// <summary>
        /// The time in seconds relative to offset (e.g. the time the log was cleared).
        /// </summary>
        public string getTimeStr(double offset = 0)
        {
            return (Timestamp - offset).ToString("F" + ASAP2.Properties.Settings.Default.LogTimeDecimalCount, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// The data bytes as hex, separated by blanks, e.g. "01 A2 FF".
        /// </summary>
        public string getDataStr()
        {
            return BitConverter.ToString(Data).Replace('-', ' ');
        }

        /// <summary>
        /// The data bytes as printable characters; any other byte shows as replacement, which '\0'
        /// drops.
        /// </summary>
        public string getDataASCIIStr(char replacement = '.')
        {
            var sb = new StringBuilder(Data.Length);
            foreach (byte b in Data)
            {
                if (b >= 0x20 && b < 0x7F)
                    sb.Append((char)b);
                else if (replacement != '\0')
                    sb.Append(replacement);
            }
            return sb.ToString();
        }

        public override string ToString()
        {
            return getTimeStr() + (IsTx ? " Tx " : " Rx ") + Data.Length + " " + getDataStr();
        }
    }
}
