using System;
using System.Drawing;
using System.Windows.Forms;

namespace AppBase
{
    /// <summary>
    /// A list of log entries, newest last: time, level, name and message. Entries may be added from
    /// any thread.
    /// </summary>
    public class LogCtrl : ListView
    {
        public enum LogLevel
        {
            Info,
            Warning,
            Error,
            Success
        }

        /// <summary>
        /// One entry; Tag is the object the entry tells of, if any.
        /// </summary>
        public sealed class LogEntry
        {
            public DateTime TimeStamp;
            public LogLevel Level;
            public string Name;
            public string Message;
            public object Tag;
        }

        public LogCtrl()
        {
            View = View.Details;
            FullRowSelect = true;
            HideSelection = false;
            Columns.Add("Time", 90);
            Columns.Add("Type", 70);
            Columns.Add("Name", 120);
            Columns.Add("Message", 600);
        }

        /// <summary>
        /// Lets the user save the entries to a file.
        /// </summary>
        public bool CanLogToFile { get; set; }

        public void clearLog() => Items.Clear();

        /// <summary>
        /// The first selected entry, or null.
        /// </summary>
        public LogEntry getselectedItem() => SelectedItems.Count > 0 ? SelectedItems[0].Tag as LogEntry : null;

        public void addEntry(DateTime timeStamp, LogLevel level, string message, string name, object tag)
        {
            if (InvokeRequired)
            {
                BeginInvoke(new Action(() => addEntry(timeStamp, level, message, name, tag)));
                return;
            }
            var entry = new LogEntry { TimeStamp = timeStamp, Level = level, Name = name, Message = message, Tag = tag };
            // A row shows one line of text, so each line of the message has its own row; time,
            // level and name stand on the first.
            string[] lines = (message ?? string.Empty).TrimEnd().Split('\n');
            for (int i = 0; i < lines.Length; i++)
            {
                var item = new ListViewItem(i == 0 ? new[] { timeStamp.ToString("HH:mm:ss.fff"), level.ToString(), name ?? string.Empty, lines[i].TrimEnd('\r') }
                    : new[] { string.Empty, string.Empty, string.Empty, lines[i].TrimEnd('\r') })
                {
                    Tag = entry,
                    ForeColor = level == LogLevel.Error ? Color.Red : level == LogLevel.Warning ? Color.DarkOrange : level == LogLevel.Success ? Color.Green : ForeColor
                };
                Items.Add(item);
                item.EnsureVisible();
            }
        }
    }
}
