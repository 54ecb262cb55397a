/*
 * Builds a filter bar from a text box, two button-style toggles and an info label, all docked in
 * one padded panel, and reports changes through FilterChanged. Text edits are debounced: each
 * keystroke restarts a 300 ms timer, and only its tick raises the event, while toggling either
 * check box raises it at once. Every path goes through raise, which stops the timer first, so a
 * pending text change and a toggle give one event. Handlers read Filtertext, CaseSensitive and
 * ContainsOnly and may show a count with setInfo.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace AppBase
{
    /// <summary>
    /// A filter bar: the filter text, toggles for case-sensitive and contains-only search, and
    /// an info text (e.g. "12 of 40"). FilterChanged follows a change after a short pause.
    /// </summary>
    public class FilterCtrl : UserControl
    {
        public enum Part
        {
            Text,
            Case,
            Contains,
            Info,
        }

        private readonly ExTextBox text = new ExTextBox { Dock = DockStyle.Fill, PromptText = "Filter" };
        private readonly CheckBox caseSensitive = new CheckBox { Appearance = Appearance.Button, AutoSize = true, Dock = DockStyle.Right, Text = "Aa" };
        private readonly CheckBox containsOnly = new CheckBox { Appearance = Appearance.Button, AutoSize = true, Dock = DockStyle.Right, Text = "*a*" };
        private readonly Label info = new Label { AutoSize = true, Dock = DockStyle.Right, TextAlign = System.Drawing.ContentAlignment.MiddleRight };
        /// <summary>
        /// Interval in milliseconds; typing "abc" quickly raises one event 300 ms after the "c",
        /// not three.
        /// </summary>
        private readonly Timer delay = new Timer { Interval = 300 };

        /// <summary>
        /// The filter changed; a handler that applied it sets Handled.
        /// </summary>
        public event EventHandler<HandledEventArgs> FilterChanged;

        public FilterCtrl()
        {
            var panel = new Panel { Dock = DockStyle.Fill, Padding = new Padding(2) };
            panel.Controls.Add(text);
            panel.Controls.Add(caseSensitive);
            panel.Controls.Add(containsOnly);
            panel.Controls.Add(info);
            panel.Height = text.Height + 6;
            Controls.Add(panel);
            Height = panel.Height;
            // Stop then Start resets the countdown, so the timer ticks only after 300 ms with no
            // further edit.
            text.TextChanged += (s, e) => { delay.Stop(); delay.Start(); };
            caseSensitive.CheckedChanged += (s, e) => raise();
            containsOnly.CheckedChanged += (s, e) => raise();
            delay.Tick += (s, e) => raise();
        }

        /// <summary>
        /// One line high, whatever the docked panel reports, so an auto-sized bar keeps its height.
        /// </summary>
        public override System.Drawing.Size GetPreferredSize(System.Drawing.Size proposedSize) => new System.Drawing.Size(Width, text.Height + 6);

        public string Filtertext => text.Text;

        public bool CaseSensitive
        {
            get => caseSensitive.Checked;
            set => caseSensitive.Checked = value;
        }

        public bool ContainsOnly
        {
            get => containsOnly.Checked;
            set => containsOnly.Checked = value;
        }

        /// <summary>
        /// Part.Text and any value outside the enum fall to the default and return the text box.
        /// </summary>
        public Control getControl(Part part)
        {
            switch (part)
            {
                case Part.Case: return caseSensitive;
                case Part.Contains: return containsOnly;
                case Part.Info: return info;
                default: return text;
            }
        }

        public void setInfo(string infoText) => info.Text = infoText;

        private void raise()
        {
            // Stopping here keeps a pending tick from raising a second event after a toggle
            // already reported the new text.
            delay.Stop();
            FilterChanged?.Invoke(this, new HandledEventArgs());
        }

        protected override void Dispose(bool disposing)
        {
            // The timer is not among Controls, so the base disposal does not reach it.
            if (disposing)
                delay.Dispose();
            base.Dispose(disposing);
        }
    }
}
