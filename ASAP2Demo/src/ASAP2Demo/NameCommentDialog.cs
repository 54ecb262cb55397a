/*
 * Dialog for a new DBC object's name and comment, laid out as a two-column table: labels in an
 * auto-sized column, text boxes filling the rest. Each edit of the name re-runs the identifier
 * check, and the dialog's OK button follows its result. Callers read both texts through the
 * getters after the dialog closes.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace ASAP2Demo
{
    /// <summary>
    /// Asks for the name and comment of a new DBC object; OK stays disabled until the name passes
    /// the DBC identifier check (valid and not yet used in the file).
    /// </summary>
    sealed class NameCommentDialog : AppBase.DialogForm
    {
        readonly bravelia.DBC.DBCFile Source;
        readonly TextBox tbName = new TextBox { Dock = DockStyle.Fill };
        readonly TextBox tbComment = new TextBox { Dock = DockStyle.Fill, Multiline = true, ScrollBars = ScrollBars.Vertical };

        internal NameCommentDialog(bravelia.DBC.DBCFile source)
        {
            Source = source;
            Text = "dbc-Editor";
            ShowHeader = false;
            Icon = Icon.FromHandle(AppBase.Properties.Resources.New.GetHicon());
            var panel = new TableLayoutPanel { Dock = DockStyle.Fill, ColumnCount = 2, RowCount = 2, Padding = new Padding(10), BackColor = SystemColors.Window };
            panel.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));
            panel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            panel.RowStyles.Add(new RowStyle(SizeType.AutoSize));
            panel.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
            panel.Controls.Add(new Label { Text = "Name:", AutoSize = true, Margin = new Padding(3, 6, 3, 0) }, 0, 0);
            panel.Controls.Add(tbName, 1, 0);
            panel.Controls.Add(new Label { Text = "Comment:", AutoSize = true, Margin = new Padding(3, 6, 3, 0) }, 0, 1);
            panel.Controls.Add(tbComment, 1, 1);
            ClientSize = new Size(320, 160);
            Controls.Add(panel);
            // Child index 0 brings the panel to the front of the z-order; docking runs from back
            // to front, so the Fill panel takes only the space left by the form's other docked
            // controls.
            Controls.SetChildIndex(panel, 0);
            // The name starts empty, so OK starts disabled; only the TextChanged handler below
            // enables it.
            getButton(ButtonsType.OK).Enabled = false;
            tbName.TextChanged += (sender, e) =>
            {
                bool isValid = false;
                try
                {
                    isValid = bravelia.DBC.DBCFile.checkIdentifier(Source, null, tbName.Text);
                }
                catch (ApplicationException)
                { }
                getButton(ButtonsType.OK).Enabled = isValid;
            };
        }

        /// <summary>
        /// The text is returned as typed, without trimming.
        /// </summary>
        internal string GetName() { return tbName.Text; }

        internal string GetComment() { return tbComment.Text; }
    }
}
