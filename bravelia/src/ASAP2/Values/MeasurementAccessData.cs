using System;
using System.Collections.Generic;
using bravelia.Helpers;

namespace bravelia.ASAP2.Values
{
    /// <summary>
    /// The simulated ECU memory of measurements: one zeroed block per measurement (its data type
    /// size times its array size), found by address.
    /// </summary>
    public sealed class MeasurementAccessData
    {
        readonly SortedList<uint, byte[]> mMemory = new SortedList<uint, byte[]>();

        public MeasurementAccessData(List<A2LMEASUREMENT> measurements)
        {
            foreach (A2LMEASUREMENT measurement in measurements)
            {
                int size = measurement.DataType.getSizeInByte() * Math.Max(1, measurement.getArraySize());
                byte[] block;
                if (!mMemory.TryGetValue(measurement.Address, out block) || block.Length < size)
                    mMemory[measurement.Address] = new byte[size];
            }
        }

        /// <summary>
        /// Up to count bytes of measurement memory from address (fewer at the end of a
        /// measurement's block); null if no measurement holds address.
        /// </summary>
        public byte[] getData(uint address, int count)
        {
            foreach (KeyValuePair<uint, byte[]> block in mMemory)
            {
                if (block.Key > address)
                    break;
                long offset = address - block.Key;
                if (offset < block.Value.Length)
                {
                    var data = new byte[Math.Min(count, block.Value.Length - offset)];
                    Array.Copy(block.Value, offset, data, 0, data.Length);
                    return data;
                }
            }
            return null;
        }
    }
}
