using System;
using System.Collections.Generic;
using System.IO;
using bravelia.ASAP2.Values;

namespace bravelia.ASAP2
{
    /// <summary>
    /// A calibration data file (Intel-HEX or Motorola S-record) held in memory as segments.
    /// </summary>
    public interface IDataFile : ICloneable
    {
        /// <summary>The file's path, or the name it was created under.</summary>
        string SourceFilename { get; }
        /// <summary>True when the data changed since it was loaded or saved.</summary>
        bool IsDirty { get; set; }
        MemorySegmentList SegmentList { get; }
        /// <summary>The characteristics and axes changed since the file was loaded or saved.</summary>
        ICollection<A2LRECORD_LAYOUT_REF> ChangedValues { get; }

        /// <summary>True if the file holds epk as ASCII text at address.</summary>
        bool checkEPK(uint address, string epk);
        /// <summary>Writes epk as ASCII text at address.</summary>
        void setEPK(uint address, string epk);
        /// <summary>
        /// Saves to path in the file's format; afterwards SourceFilename is path and the file is no
        /// longer dirty. onlyInitialized leaves out segments that got no data.
        /// </summary>
        void save(string path, bool onlyInitialized, int bytesPerLine);
        void save(Stream stream, bool onlyInitialized, int bytesPerLine);
        /// <summary>Reads the file from SourceFilename again, dropping all changes.</summary>
        void reLoad();
        /// <summary>Writes the values into the file's data.</summary>
        void import(IEnumerable<ICharValue> values);
        /// <summary>Copies the data of segments (e.g. uploaded from the ECU) into this file's segments.</summary>
        void setSegmentsData(IEnumerable<MemorySegment> segments);
        /// <summary>The segment holding address, or null.</summary>
        MemorySegment findMemSeg(uint address);
    }
}
