using System;
using System.Collections.Generic;
using bravelia.ASAP2;
using bravelia.ASAP2.Values;
using bravelia.Comm.XCP;
using bravelia.Helpers;

namespace bravelia.Comm.ECUSimulator
{
    public partial class Program
    {
        /// <summary>
        /// Makes up the measurement values the simulator sends in its DAQ lists, after the curve
        /// Settings.DataAlgorithm names. SwapBytes is set when the master's byte order differs from
        /// the host's: the values are then swapped.
        /// </summary>
        private sealed partial class Randomizer
        {
            private static double[] Samples;

            private uint Counter;

            private bool SwapBytes;

            internal Randomizer(bool swapBytes)
            {
                SwapBytes = swapBytes;
                Initialize();
            }

            private static readonly System.Random Rng = new System.Random(System.Environment.TickCount);

            /// <summary>
            /// Samples of one period of the curve, each between 0 and 1.
            /// </summary>
            private void Initialize()
            {
                const int count = 100;
                var samples = new double[count];
                for (int i = 0; i < count; i++)
                {
                    switch (global::ECUSimulator.Properties.Settings.Default.DataAlgorithm)
                    {
                        case WaveformType.Constant: samples[i] = 0.5; break;
                        case WaveformType.Random: samples[i] = Rng.NextDouble(); break;
                        case WaveformType.SineCurve: samples[i] = (Math.Sin(2 * Math.PI * i / count) + 1) / 2; break;
                        case WaveformType.SawTooth: samples[i] = (double)i / count; break;
                    }
                }
                Samples = samples;
            }

            /// <summary>
            /// One DAQ period has passed: the next sample is due.
            /// </summary>
            internal void nextSample()
            {
                Counter++;
            }

            /// <summary>
            /// Appends the bytes of the ODT's entries with the current values.
            /// </summary>
            internal void appendValues(ODT odt, List<byte> data)
            {
                int n = 0;
                foreach (ODTElement element in odt.Elements)
                {
                    byte[] value = getValue(element.Measurement.DataType, Samples[(Counter + n++) % Samples.Length]);
                    for (int i = 0; i < element.Size; i++)
                    {
                        int index = element.ByteOffset + i;
                        data.Add(index < value.Length ? value[index] : (byte)0);
                    }
                }
            }

            /// <summary>
            /// Gives the measurements that lie in the data file a value of the curve, so the memory
            /// the master reads holds values and not what the file held.
            /// </summary>
            internal static void fillDataFile(IDataFile dataFile)
            {
                var randomizer = new Randomizer(swapEndianness);
                foreach (KeyValuePair<uint, A2LMEASUREMENT> entry in measurementsByAddress)
                {
                    MemorySegment segment = dataFile.findMemSeg(entry.Key);
                    byte[] value = randomizer.getValue(entry.Value.DataType, Samples[entry.Key % Samples.Length]);
                    if (segment != null && segment.contains(entry.Key, value.Length))
                        segment.setDataBytes(value, entry.Key);
                }
            }

            /// <summary>
            /// The raw value of sample (0..1) over the data type's range, in the master's byte order.
            /// </summary>
            byte[] getValue(DATA_TYPE dataType, double sample)
            {
                byte[] value;
                switch (dataType)
                {
                    case DATA_TYPE.UBYTE: value = new[] { (byte)(sample * byte.MaxValue) }; break;
                    case DATA_TYPE.SBYTE: value = new[] { (byte)(sbyte)(sample * byte.MaxValue + sbyte.MinValue) }; break;
                    case DATA_TYPE.UWORD: value = BitConverter.GetBytes((ushort)(sample * ushort.MaxValue)); break;
                    case DATA_TYPE.SWORD: value = BitConverter.GetBytes((short)(sample * ushort.MaxValue + short.MinValue)); break;
                    case DATA_TYPE.ULONG: value = BitConverter.GetBytes((uint)(sample * uint.MaxValue)); break;
                    case DATA_TYPE.SLONG: value = BitConverter.GetBytes((int)(sample * uint.MaxValue + int.MinValue)); break;
                    case DATA_TYPE.A_UINT64: value = BitConverter.GetBytes((ulong)(sample * ulong.MaxValue)); break;
                    case DATA_TYPE.A_INT64: value = BitConverter.GetBytes((long)(sample * ulong.MaxValue + long.MinValue)); break;
                    case DATA_TYPE.FLOAT32_IEEE: value = BitConverter.GetBytes((float)sample); break;
                    case DATA_TYPE.FLOAT64_IEEE: value = BitConverter.GetBytes(sample); break;
                    default: value = new byte[Math.Max(1, dataType.getSizeInByte())]; break;
                }
                if (SwapBytes)
                    Array.Reverse(value);
                return value;
            }
        }
    }
}
