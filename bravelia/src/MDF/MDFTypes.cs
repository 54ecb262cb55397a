using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace bravelia.MDF
{
    /// <summary>
    /// MDF version the recorder writes. The options page lists the descriptions in this order and
    /// stores the index, so V3 (no compression) stays first.
    /// </summary>
    public enum MDFType
    {
        [Description("MDF 3.30")]
        V3,
        [Description("MDF 4.10")]
        V4,
    }

    /// <summary>
    /// File extension of a recording; the recorder appends the member name.
    /// </summary>
    public enum MDFFileExtension
    {
        [Description("*.mdf")]
        mdf,
        [Description("*.mf4")]
        mf4,
    }

    /// <summary>
    /// Channel type, values as MDF 4 cn_type (MDF 3 data channels are FIXED_LENGTH, its time
    /// channels MASTER).
    /// </summary>
    public enum ChannelType
    {
        FIXED_LENGTH,
        VLSD,
        MASTER,
        VIRTUAL_MASTER,
        SYNC,
        MLSD,
        VIRTUAL_DATA,
    }

    /// <summary>
    /// Signal data type without byte order. The numeric types come first: up to REAL a channel
    /// has numeric values.
    /// </summary>
    public enum SignalType
    {
        UNSIGNED,
        SIGNED,
        REAL,
        STRING,
        BYTE_ARRAY,
        MIME_SAMPLE,
        MIME_STREAM,
        CANOPEN_DATE,
        CANOPEN_TIME,
    }

    /// <summary>
    /// Conversion rule of a CC block: the MDF 4 types first, then the ones only MDF 3 has.
    /// </summary>
    public enum ConversionType
    {
        IDENTITY,
        LINEAR,
        RATIONAL,
        ALGEBRAIC,
        TAB_INTP,
        TAB,
        RANGE_TAB,
        TEXT_TAB,
        RANGE_TEXT_TAB,
        TEXT_TO_VALUE,
        TEXT_TO_TEXT,
        BITFIELD_TEXT,
        POLYNOMIAL,
        EXPONENTIAL,
        LOGARITHMIC,
        DATE,
        TIME,
    }

    /// <summary>
    /// Any block of the file; Name is what the block tree shows.
    /// </summary>
    public interface IMDFBlock
    {
        string Name { get; }
    }

    /// <summary>
    /// Header block: start of the measurement and its data groups.
    /// </summary>
    public interface IHDBLOCK : IMDFBlock
    {
        IList<IDGBLOCK> DGBlocks { get; }
        DateTime RecordingTime { get; }
        string Author { get; }
        string Organization { get; }
        string Project { get; }
        string Subject { get; }
        string Comment { get; }
    }

    public interface IDGBLOCK : IMDFBlock
    {
        IList<ICGBLOCK> CGBlocks { get; }
    }

    /// <summary>
    /// Channel group: the channels of one record layout and the number of records.
    /// </summary>
    public interface ICGBLOCK : IMDFBlock
    {
        IList<ICNBLOCK> CNBlocks { get; }
        ulong RecordCount { get; }
        string Comment { get; }
        /// <summary>
        /// Time of each record in seconds (the master channel's physical values), the record
        /// index where the group has no master channel.
        /// </summary>
        double[] getTimes();
    }

    /// <summary>
    /// Channel: one signal of its group's records.
    /// </summary>
    public interface ICNBLOCK : IMDFBlock
    {
        string Unit { get; }
        string Description { get; }
        /// <summary>
        /// Sampling rate in seconds, 0 when unknown.
        /// </summary>
        double Rate { get; }
        ChannelType ChannelType { get; }
        SignalType SignalType { get; }
        ICGBLOCK CGBlock { get; }
        ICCBLOCK CCBlock { get; }
        IMDFBlock CEBlock { get; }
        IMDFBlock CDBlock { get; }
        IList<ICNBLOCK> CNBlocks { get; }
        /// <summary>
        /// Raw value of each record, NaN where the signal is not numeric.
        /// </summary>
        double[] getRawValues();
        /// <summary>
        /// Raw values converted by the channel's numeric conversion; text conversions keep the
        /// raw value.
        /// </summary>
        double[] getPhysValues();
        /// <summary>
        /// Physical value of each record as text: the conversion's text, the string of a text
        /// channel or the number.
        /// </summary>
        string[] getTextValues();
    }

    /// <summary>
    /// Conversion from raw to physical values.
    /// </summary>
    public interface ICCBLOCK : IMDFBlock
    {
        ConversionType ConversionType { get; }
        string Unit { get; }
        double toPhys(double raw);
        /// <summary>
        /// Text of a text conversion for the raw value, null for numeric conversions.
        /// </summary>
        string toText(double raw);
    }

    /// <summary>
    /// A text placed at a point of the measurement's time.
    /// </summary>
    public sealed class Annotation
    {
        public double Seconds { get; }
        public string Text { get; }

        public Annotation(double seconds, string text)
        {
            Seconds = seconds;
            Text = text;
        }

        public override string ToString() => Text;
    }
}
