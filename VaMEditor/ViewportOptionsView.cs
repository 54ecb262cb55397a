/*
 * Builds a two-column grid with a format combo box, a seconds field and three check boxes, and
 * fills them from the shared Settings.Default when constructed. The options host calls apply to
 * write the controls back into the settings, and reset to return to defaults. The value format
 * moves between the enum and its description text through EnumDescConverter in both directions.
 */
using System;
using System.Windows.Forms;
using AppBase;
using bravelia.Helpers;
using bravelia.VaMEditor.Properties;

namespace bravelia.VaMEditor
{
    /// <summary>
    /// The visualization options page: value format of the tables, chart and table of value
    /// blocks, curves and maps shown, dark chart background, width of the time window.
    /// </summary>
    public sealed class ViewportOptionsView : UserControl, IOptionView
    {
        readonly ComboBox cboValueFormat;
        readonly CheckBox chkShowChart;
        readonly CheckBox chkShowDataGrid;
        readonly CheckBox chkDarkBackground;
        readonly NumericUpDown nudOsciSeconds;

        public ViewportOptionsView()
        {
            var layout = new TableLayoutPanel { Dock = DockStyle.Fill, ColumnCount = 2, AutoSize = true };
            cboValueFormat = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Width = 200 };
            cboValueFormat.Items.AddRange(EnumDescConverter.GetDescriptions<ValueObjectFormat>());
            chkShowChart = new CheckBox { Text = nameof(Settings._3DShowChart), AutoSize = true };
            chkShowDataGrid = new CheckBox { Text = nameof(Settings._3DShowDataGrid), AutoSize = true };
            chkDarkBackground = new CheckBox { Text = nameof(Settings._3DDarkBackground), AutoSize = true };
            // The window width is kept in hundredths of a second and shown in seconds.
            nudOsciSeconds = new NumericUpDown { DecimalPlaces = 2, Minimum = 0.01m, Maximum = 3600m, Increment = 0.5m, Width = 80 };
            layout.Controls.Add(new Label { Text = nameof(Settings.ValueFormat), AutoSize = true, Anchor = AnchorStyles.Left }, 0, 0);
            layout.Controls.Add(cboValueFormat, 1, 0);
            layout.Controls.Add(new Label { Text = nameof(Settings.OsciXSeconds), AutoSize = true, Anchor = AnchorStyles.Left }, 0, 1);
            layout.Controls.Add(nudOsciSeconds, 1, 1);
            layout.Controls.Add(chkShowChart, 0, 2);
            layout.Controls.Add(chkShowDataGrid, 0, 3);
            layout.Controls.Add(chkDarkBackground, 0, 4);
            Controls.Add(layout);
            load();
        }

        void load()
        {
            Settings s = Settings.Default;
            // The items are description strings, so the stored enum value is selected by its
            // description text rather than by the enum itself.
            cboValueFormat.SelectedItem = EnumDescConverter.GetDescription(s.ValueFormat);
            chkShowChart.Checked = s._3DShowChart;
            chkShowDataGrid.Checked = s._3DShowDataGrid;
            chkDarkBackground.Checked = s._3DDarkBackground;
            // Stored hundredths are divided by 100 and clamped to 0.01..3600, because setting
            // Value outside Minimum..Maximum throws. For example, the default 500 shows as 5.00
            // and a stored 0 shows as 0.01.
            nudOsciSeconds.Value = Math.Max(nudOsciSeconds.Minimum, Math.Min(nudOsciSeconds.Maximum, s.OsciXSeconds / 100m));
        }

        bool IOptionView.RequiresRestart => false;

        void IOptionView.apply()
        {
            Settings s = Settings.Default;
            // With nothing selected, the stored format is left as it was instead of being
            // overwritten.
            if (cboValueFormat.SelectedItem is string format)
                s.ValueFormat = EnumDescConverter.GetValue<ValueObjectFormat>(format);
            s._3DShowChart = chkShowChart.Checked;
            s._3DShowDataGrid = chkShowDataGrid.Checked;
            s._3DDarkBackground = chkDarkBackground.Checked;
            // This is the inverse of load: 2.50 seconds is stored as 250.
            s.OsciXSeconds = (int)Math.Round(nudOsciSeconds.Value * 100);
        }

        void IOptionView.reset()
        {
            // Reset returns every property of Settings.Default to its default, not only the ones
            // on this page; load then shows those defaults in the controls.
            Settings.Default.Reset();
            load();
        }
    }
}
