using System.Collections.Generic;
using bravelia.MDF;
using bravelia.VaMEditor.Properties;

namespace bravelia.VaMEditor.Controls
{
    /// <summary>
    /// The scope of a measurement file: the channels added are drawn over time, each in the color
    /// of its place (ChartSubControlGL.getColor(getIndex(channel))) and its own value range; the
    /// selected one labels the value axis. The window ends at CurrentMSec and is OsciXSeconds wide.
    /// </summary>
    public class OsciCtrl : ChartSubControlGL
    {
        readonly List<ICNBLOCK> mChannels = new List<ICNBLOCK>();
        readonly List<LineSeries> mSeries = new List<LineSeries>();
        int mCurrent;

        /// <summary>The file the channels belong to.</summary>
        public MDFReader MDFFile { get; set; }

        /// <summary>
        /// The end of the window in ten-thousandths of a second (1.5 s is 15000), as the scroll
        /// bar and the cursor give it.
        /// </summary>
        public int CurrentMSec
        {
            get => mCurrent;
            set
            {
                mCurrent = value;
                XMax = value / 10000.0;
                XMin = XMax - Settings.Default.OsciXSeconds / 100.0;
                Invalidate();
            }
        }

        protected override IList<LineSeries> getSeries() => mSeries;

        /// <summary>Draws channel (once) and selects it.</summary>
        public void add(ICNBLOCK channel)
        {
            if (mChannels.Contains(channel))
                return;
            string name = string.IsNullOrEmpty(channel.Unit) ? channel.Name : channel.Name + " [" + channel.Unit + "]";
            var series = new LineSeries(name, channel.Description, new List<double>(channel.CGBlock.getTimes()), new List<double>(channel.getPhysValues()),
                DataDrawMode.Line, 0, 0, 3, 0, 0) { Tag = channel };
            mChannels.Add(channel);
            mSeries.Add(series);
            select(channel);
        }

        /// <summary>Stops drawing the channels; the others keep their order (and colors move up).</summary>
        public void remove(params ICNBLOCK[] channels)
        {
            foreach (ICNBLOCK channel in channels)
            {
                int index = mChannels.IndexOf(channel);
                if (index < 0)
                    continue;
                mChannels.RemoveAt(index);
                mSeries.RemoveAt(index);
            }
            SelectedIndex = System.Math.Min(SelectedIndex, mSeries.Count - 1);
            Invalidate();
        }

        /// <summary>Labels the value axis with channel's range, if it is drawn.</summary>
        public void select(ICNBLOCK channel)
        {
            int index = getIndex(channel);
            if (index < 0)
                return;
            SelectedIndex = index;
            Invalidate();
        }

        /// <summary>The place of channel among those drawn, -1 if it is not drawn.</summary>
        public int getIndex(ICNBLOCK channel) => mChannels.IndexOf(channel);
    }
}
