using System;
using System.Collections.Generic;
using System.Text;
using bravelia.ASAP2;
using bravelia.Helpers;

namespace bravelia.Comm
{
    public abstract partial class CommMaster
    {
        /// <summary>
        /// The A2L node of the interface this master talks through (log messages name it).
        /// </summary>
        public A2LNODE Interface { get; protected set; }

        /// <summary>
        /// Puts the measurements into DAQ lists and writes them into the ECU. The measurements
        /// that found a place are removed from the list, the ones left could not be configured.
        /// </summary>
        public abstract void configureMeasurements(IList<DAQMeasurement> measurements);

        /// <summary>
        /// Makes the ECU keep the downloaded data (store it in its non-volatile memory).
        /// </summary>
        protected abstract bool persistData();

        /// <summary>
        /// Writes the segments into the ECU, then asks it to persist them when persist is set.
        /// Throws when a segment cannot be written.
        /// </summary>
        public void DownloadData(IEnumerable<MemorySegment> segments, bool persist)
        {
            foreach (var segment in segments)
            {
                if (!download(0, segment.Address, segment.Data))
                    throw new InvalidOperationException(string.Format("0x{0:X8}", segment.Address));
            }
            if (persist && !persistData())
                throw new InvalidOperationException();
        }

        /// <summary>
        /// Writes the memory of characteristic as held in dataFile into the ECU's working page.
        /// </summary>
        public bool writeCharacteristic(IDataFile dataFile, A2LRECORD_LAYOUT_REF characteristic, bool sync, EventHandler<ProgressArgs> progress = null)
        {
            if (!CanWrite)
                return false;
            int size = characteristic.getMemorySize();
            var segment = dataFile.findMemSeg(characteristic.Address);
            if (segment == null || size <= 0)
                return false;
            return download(characteristic.AddressExtension, characteristic.Address, segment.getDataBytes(characteristic.Address, (uint)size));
        }

        /// <summary>
        /// Reads the EPK from the ECU and compares it with the one of the description file.
        /// </summary>
        public EPKCheckResult epkCheck(A2LMOD_PAR modPar, out string epk)
        {
            epk = null;
            string expected = modPar?.EPK?.Trim('"');
            if (string.IsNullOrEmpty(expected) || modPar.EPKAddress == uint.MaxValue || !Connected)
                return EPKCheckResult.NotAvailable;
            if (!upload(0, modPar.EPKAddress, Encoding.Default.GetByteCount(expected), out byte[] data))
                return EPKCheckResult.Error;
            epk = Encoding.Default.GetString(data).Trim(mStrTrimmer);
            return epk == expected.Trim(mStrTrimmer) ? EPKCheckResult.Equal : EPKCheckResult.Differ;
        }

        /// <summary>
        /// The last received raw value of element arrayIndex of measurement (sample scalarIndex,
        /// -1 the newest); NaN if there is none.
        /// </summary>
        public bool getDAQRawValue(A2LMEASUREMENT measurement, out double value, int scalarIndex, int arrayIndex)
        {
            return getDAQValue(measurement, out value, scalarIndex, arrayIndex, ValueObjectFormat.Raw);
        }

        public bool getDAQPhysValue(A2LMEASUREMENT measurement, out double value, int scalarIndex, int arrayIndex)
        {
            return getDAQValue(measurement, out value, scalarIndex, arrayIndex, ValueObjectFormat.Physical);
        }

        bool getDAQValue(A2LMEASUREMENT measurement, out double value, int scalarIndex, int arrayIndex, ValueObjectFormat format)
        {
            value = double.NaN;
            var point = new DataPoint();
            lock (DAQs)
            {
                var entry = DAQs.getODTEntry(measurement, Math.Max(0, arrayIndex));
                if (entry == null || !entry.getValue(scalarIndex < 0 ? -1 : scalarIndex, format, ref point))
                    return false;
            }
            value = point.Y;
            return true;
        }
    }
}
