using System.Threading.Tasks;
using System.Windows.Forms;
using AppBase;
using bravelia.ASAP2;
using bravelia.Comm;

namespace ASAP2Demo.XCP
{
    /// <summary>
    /// Base of the dialogs that work on the connected ECU in a background task (activate); closing
    /// waits until the task has finished.
    /// </summary>
    class CommDialogForm : DialogForm
    {
        protected A2LMODULE module;
        protected CommMaster comm;
        protected Task activate;
        /// <summary>
        /// Progress text in the footer, shown only when the dialog asks for it.
        /// </summary>
        protected readonly Label labelProgress = new Label { Dock = DockStyle.Bottom, Height = 18, Padding = new Padding(10, 0, 0, 0) };

        protected CommDialogForm(ButtonsType buttons, bool showProgress)
            : base(buttons)
        {
            labelProgress.Visible = showProgress;
            Controls.Add(labelProgress);
        }
        protected CommDialogForm(ButtonsType buttons, A2LMODULE m, CommMaster c, bool showProgress)
            : this(buttons, showProgress)
        {
            module = m;
            comm = c;
        }

        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            base.OnFormClosing(e);
            // The task itself closes the dialog with OK when it is done.
            if (activate != null && !activate.IsCompleted && DialogResult != DialogResult.OK)
                e.Cancel = true;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && activate != null && activate.IsCompleted)
                activate.Dispose();
            base.Dispose(disposing);
        }
    }
}
