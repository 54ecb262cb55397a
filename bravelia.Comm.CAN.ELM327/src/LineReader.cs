/*
 * Splits buffered text into lines ended by a carriage return, yielding each line through an
 * enumerator that resumes scanning where the previous line ended. When the buffer is exhausted,
 * the consumed lines are removed from it, leaving only an unterminated tail.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Text;
using System.Threading;

internal sealed partial class LineReader : IDisposable
{
    private sealed partial class LineEnumerator : IDisposable, IEnumerator<string>, IEnumerable<string>, IEnumerator, IEnumerable
    {
        private int state;

        private string current;

        private int initialThreadId;

        private StringBuilder chars;

        private StringBuilder what;

        private int index;

        private int removeCount;

        [DebuggerHidden]
        public LineEnumerator(int state)
        {
            this.state = state;
            initialThreadId = Thread.CurrentThread.ManagedThreadId;
        }

        bool IEnumerator.MoveNext()
        {
            switch (this.state)
            {
                case 0:
                    this.state = -1;
                    chars.Clear();
                    index = 0;
                    // A value of -1 means no line end has been found, so nothing is removed from
                    // the buffer.
                    removeCount = -1;
                    break;
                case 1:
                    this.state = -1;
                    chars.Clear();
                    break;
                default:
                    return false;
            }
            while (index < what.Length)
            {
                char c = what[index++];
                if (c == '\r')
                {
                    removeCount = index;
                    current = chars.ToString();
                    this.state = 1;
                    return true;
                }
                // Only '\r' ends a line, so a following '\n' becomes the first character of the
                // next line.
                chars.Append(c);
            }
            // For "AB\rC", the first call yields "AB" and sets removeCount to 3. The next call
            // reaches the end, removes those 3 characters and leaves "C".
            if (removeCount >= 0)
            {
                what.Remove(0, removeCount);
            }
            return false;
        }
    }
}
