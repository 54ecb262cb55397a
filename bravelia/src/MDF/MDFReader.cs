using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using bravelia.Helpers;

namespace bravelia.MDF
{
    /// <summary>
    /// Identification block at the start of every MDF file (same 64 bytes in MDF 3 and 4).
    /// </summary>
    public sealed class IDBLOCK : IMDFBlock
    {
        public string FileIdentifier { get; }
        public string FormatIdentifier { get; }
        public string ProgramIdentifier { get; }
        [Description("MDF 3: 0 = little endian")]
        public ushort ByteOrder { get; }
        [Description("MDF 3: 0 = IEEE 754")]
        public ushort FloatingPointFormat { get; }
        public ushort Version { get; }
        [Description("MDF 3.30: code page of the texts, 0 = not set")]
        public ushort CodePage { get; }
        public ushort StandardFlags { get; }
        public ushort CustomFlags { get; }
        [Browsable(false)]
        public string Name => "ID";

        internal IDBLOCK(BinaryReader r)
        {
            FileIdentifier = Samples.Latin1.GetString(r.ReadBytes(8)).TrimEnd(' ', '\0');
            FormatIdentifier = Samples.Latin1.GetString(r.ReadBytes(8)).TrimEnd(' ', '\0');
            ProgramIdentifier = Samples.Latin1.GetString(r.ReadBytes(8)).TrimEnd(' ', '\0');
            ByteOrder = r.ReadUInt16();
            FloatingPointFormat = r.ReadUInt16();
            Version = r.ReadUInt16();
            CodePage = r.ReadUInt16();
            r.ReadBytes(28);
            StandardFlags = r.ReadUInt16();
            CustomFlags = r.ReadUInt16();
            if (Version >= 400)
                ByteOrder = FloatingPointFormat = CodePage = 0;
        }

        public override string ToString() => FileIdentifier + " " + FormatIdentifier;
    }

    /// <summary>
    /// Opens an MDF 3.x or 4.x file: its block tree, channels, values, annotations and the
    /// messages of the parser. The file stays open until Dispose.
    /// </summary>
    public sealed class MDFReader : IDisposable
    {
        internal readonly BinaryReader BR;
        internal readonly Encoding TextEncoding;
        /// <summary>
        /// Blocks read so far by file position; links between blocks resolve through it.
        /// </summary>
        internal readonly Dictionary<long, object> Blocks = new Dictionary<long, object>();

        public string SourceFile { get; }
        public IDBLOCK ID { get; }
        public IHDBLOCK Header { get; }
        /// <summary>
        /// Messages of the parser, oldest first.
        /// </summary>
        public List<ParserEventArgs> ParserEvents { get; } = new List<ParserEventArgs>();
        /// <summary>
        /// All channels of the file (nested ones included), in file order.
        /// </summary>
        public List<ICNBLOCK> OpenChannels { get; } = new List<ICNBLOCK>();

        /// <summary>
        /// Opens the file and reads its block tree. Throws on a file that is no MDF file.
        /// </summary>
        public MDFReader(string path)
        {
            SourceFile = path;
            BR = new BinaryReader(new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.Read), Samples.Latin1);
            try
            {
                ID = new IDBLOCK(BR);
                if (!ID.FileIdentifier.StartsWith("MDF") && !ID.FileIdentifier.StartsWith("UnFinMF"))
                    throw new InvalidDataException(string.Format("{0}: no MDF file", path));
                if (ID.ByteOrder != 0)
                    throw new NotSupportedException(string.Format("{0}: big endian MDF 3 files are not supported", path));
                addEvent(ID, MessageType.Info, string.Format("MDF {0}, written by {1}", ID.FormatIdentifier, ID.ProgramIdentifier));
                TextEncoding = Samples.Latin1;
                try
                {
                    if (ID.CodePage != 0)
                        TextEncoding = Encoding.GetEncoding(ID.CodePage);
                }
                catch (Exception ex) when (ex is ArgumentException || ex is NotSupportedException)
                {
                    addEvent(ID, MessageType.Warning, string.Format("code page {0} unknown, texts read as Latin-1", ID.CodePage));
                }
                if (ID.Version >= 400)
                {
                    if (ID.StandardFlags != 0 || ID.FileIdentifier.StartsWith("UnFin"))
                        addEvent(ID, MessageType.Warning, "file is not finalized");
                    Header = new V4.HDBLOCKV4(this, 64);
                }
                else
                    Header = new V3.HDBLOCK(this, 64);
                foreach (var dg in Header.DGBlocks)
                    foreach (var cg in dg.CGBlocks)
                        addChannels(cg.CNBlocks);
            }
            catch
            {
                BR.Dispose();
                throw;
            }
        }

        private void addChannels(IList<ICNBLOCK> cns)
        {
            foreach (var cn in cns)
            {
                OpenChannels.Add(cn);
                addChannels(cn.CNBlocks);
            }
        }

        internal void addEvent(object source, MessageType type, string message)
        {
            ParserEvents.Add(new ParserEventArgs(source, type, message));
        }

        /// <summary>
        /// The block at pos, read once.
        /// </summary>
        internal T getBlock<T>(long pos, Func<long, T> read) where T : class
        {
            if (pos <= 0 || pos >= BR.BaseStream.Length)
                return null;
            if (Blocks.TryGetValue(pos, out object b))
                return b as T;
            T res = read(pos);
            Blocks[pos] = res;
            return res;
        }

        private IEnumerable<ICGBLOCK> groups() => Header.DGBlocks.SelectMany(dg => dg.CGBlocks);

        /// <summary>
        /// Annotations: the events of an MDF 4 file, the texts of the string channels of an
        /// MDF 3 file.
        /// </summary>
        public Annotation[] getAnnotations()
        {
            if (Header is V4.HDBLOCKV4 hd)
                return hd.Events.Select(ev => new Annotation(ev.Seconds, ev.Name)).ToArray();
            var res = new List<Annotation>();
            foreach (var cn in OpenChannels.Where(c => c.SignalType == SignalType.STRING))
            {
                double[] t = cn.CGBlock.getTimes();
                string[] s = cn.getTextValues();
                for (int i = 0; i < s.Length; i++)
                    res.Add(new Annotation(t[i], s[i]));
            }
            return res.OrderBy(a => a.Seconds).ToArray();
        }

        /// <summary>
        /// Time of the last record in seconds; NaN when the file has no records with a time.
        /// </summary>
        public double getLength()
        {
            double res = double.NaN;
            foreach (var cg in groups())
            {
                if (cg.RecordCount == 0 || !cg.CNBlocks.Any(c => c.ChannelType == ChannelType.MASTER))
                    continue;
                double[] t = cg.getTimes();
                if (t.Length > 0 && !(t[t.Length - 1] <= res))
                    res = t[t.Length - 1];
            }
            return res;
        }

        /// <summary>
        /// Number of values of all data channels.
        /// </summary>
        public ulong getSamplePointCount()
        {
            ulong res = 0;
            foreach (var cg in groups())
                res += cg.RecordCount * (ulong)cg.CNBlocks.Count(c => c.ChannelType != ChannelType.MASTER);
            return res;
        }

        /// <summary>
        /// Writes channels to a CSV file: a time column with the given decimal places, then one
        /// column per channel; a row per time, a channel's cell is empty at the times of other groups.
        /// </summary>
        /// <param name="channels">channels to write, null for all data channels</param>
        /// <param name="progress">told the percentage written; setting Cancel stops the export</param>
        public void ToCSV(string path, int decimals, IEnumerable<ICNBLOCK> channels, EventHandler<ProgressArgs> progress)
        {
            var cns = (channels ?? OpenChannels).Where(c => c.ChannelType != ChannelType.MASTER && c.ChannelType != ChannelType.VIRTUAL_MASTER).ToList();
            var cgs = cns.Select(c => c.CGBlock).Distinct().ToList();
            var times = cgs.Select(cg => cg.getTimes()).ToList();
            var values = cns.Select(c => c.getTextValues()).ToList();
            var column = cns.Select(c => cgs.IndexOf(c.CGBlock)).ToList();
            var next = new int[cgs.Count];
            long total = times.Sum(t => (long)t.Length), done = 0;
            int percent = -1;
            string fmt = "F" + decimals;

            using (var w = new StreamWriter(path, false, Encoding.UTF8))
            {
                w.WriteLine(string.Join(";", new[] { "time [s]" }.Concat(cns.Select(c => string.IsNullOrEmpty(c.Unit) ? c.Name : c.Name + " [" + c.Unit + "]"))));
                var cells = new string[cns.Count];
                while (true)
                {
                    // The next row takes the earliest time left; groups whose next time rounds to
                    // it give their values to it.
                    double tmin = double.MaxValue;
                    for (int g = 0; g < cgs.Count; g++)
                        if (next[g] < times[g].Length)
                            tmin = Math.Min(tmin, times[g][next[g]]);
                    if (tmin == double.MaxValue)
                        break;
                    string ts = tmin.ToString(fmt, CultureInfo.InvariantCulture);
                    var rowOf = new int[cgs.Count];
                    for (int g = 0; g < cgs.Count; g++)
                    {
                        rowOf[g] = -1;
                        if (next[g] < times[g].Length && times[g][next[g]].ToString(fmt, CultureInfo.InvariantCulture) == ts)
                        {
                            rowOf[g] = next[g]++;
                            done++;
                        }
                    }
                    for (int c = 0; c < cns.Count; c++)
                        cells[c] = rowOf[column[c]] >= 0 ? values[c][rowOf[column[c]]] : string.Empty;
                    w.WriteLine(ts + ";" + string.Join(";", cells));

                    if (progress != null && (int)(done * 100 / total) != percent)
                    {
                        var e = new ProgressArgs(percent = (int)(done * 100 / total));
                        progress(this, e);
                        if (e.Cancel)
                            break;
                    }
                }
            }
        }

        public void Dispose()
        {
            BR.Dispose();
        }
    }
}
