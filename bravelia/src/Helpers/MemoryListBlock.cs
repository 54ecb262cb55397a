/*
 * Holds half-open address ranges; MemoryRangeList sorts, merges and optionally splits them so
 * lookups can bisect. Add clears the reduced flag, and findRangeIndex reduces before searching.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace bravelia.Helpers
{
    /// <summary>
    /// Memory range [Start, Next)
    /// </summary>
    public sealed class MemoryRange
    {
        public uint Start;
        public uint Next;
        public MemoryRange(uint start, uint next) 
        {
            this.Start = start;
            this.Next = next;
        } 
        /// <summary>
        /// Next - Start as an int: [0x100, 0x180) gives 0x80.
        /// </summary>
        public int Size => (int)(Next - Start);
    }

    public sealed class MemoryRangeList : List<MemoryRange>
    {
        /// <summary>
        /// Set by reduce and cleared by Add; while it is set, reduce returns at once, so a later
        /// call with other arguments has no effect.
        /// </summary>
        private bool _bReduced;

        public MemoryRangeList() {}

        /// <summary>
        /// Sorts by Start, then merges a range into its predecessor when the gap between them is at
        /// most minGapSize: [0x10, 0x20) and [0x24, 0x30) with gap 4 give [0x10, 0x30). With a
        /// maxBlockSize, ranges are then cut into pieces of that size: [0, 10) with 4 gives [0, 4),
        /// [4, 8), [8, 10).
        /// </summary>
        public void reduce(int minGapSize = 0, int maxBlockSize = 0)
        {
            if (_bReduced)
            {
                return;
            }

            Sort((a, b) => a.Start.CompareTo(b.Start));
            // Iterates forwards so that each merged item can be removed while the predecessor
            // keeps growing.
            for (int i = 1; i < this.Count; i++)
            {
                MemoryRange predecessor = this[i - 1];
                MemoryRange item = this[i];
                if (predecessor.Next + minGapSize >= item.Start)
                {
                    predecessor.Start = Math.Min(predecessor.Start, item.Start);
                    predecessor.Next = Math.Max(predecessor.Next, item.Next);
                    this.RemoveAt(i);
                    // Stepping back compares the grown predecessor with the range now at index i.
                    i--;
                }
            }
            _bReduced = true;

            if (maxBlockSize == 0)
            {
                return;
            }

            for (int i = 0; i < this.Count; i++)
            {
                MemoryRange item = this[i];
                if (item.Size > maxBlockSize)
                {
                    uint iNextStart = (uint)(item.Start + maxBlockSize);
                    int iSize = item.Size;
                    item.Next = iNextStart;
                    // The remainder is visited next, so it is cut again if it is still too large.
                    this.Insert(i + 1, new MemoryRange(iNextStart, iNextStart + (uint)(iSize - maxBlockSize)));
                }
            }
        }

        public int Size => this.Sum(mr => mr.Size);

        public void Add(MemoryRange range)
        {
            base.Add(range);
            _bReduced = false;
        }

        /// <summary>
        /// Returns the index of the range holding all of [address, address + size), or -1.
        /// Bisection finds the first range starting above address and takes the one before it. With
        /// [0x10, 0x20) and [0x30, 0x40), address 0x34 with size 4 gives 1, while 0x24 gives -1.
        /// </summary>
        public int findRangeIndex(uint address, int size)
        {
            reduce();

            if (Count == 0)
            {
                return -1;
            }
            
            if (address < this[0].Start)
            {
                return -1;
            }

            // last block
            if (address >= this[Count - 1].Next)
            {
                return -1;
            }

            // bisection
            int a = 0;
            int b = Count;
            while(a < b)
            {
                int m = a + (b - a) / 2;
                if (this[m].Start <= address)
                {
                    a = m + 1; // search right
                }
                else
                {
                    b = m; // search left
                }
            }
            int candidate = Math.Max(a - 1, 0);
            return this[candidate].Next >= address + size ? candidate : -1;
        }
    }
}
