using System;
using System.Threading.Tasks;
using AppBase;
using bravelia.ASAP2;
using bravelia.Comm;

namespace ASAP2Demo.XCP
{
    /// <summary>
    /// Base of the dialogs that write into the ECU (download, programming); failures show in the
    /// header and go to the log.
    /// </summary>
    class DownloadDialogBase : CommDialogForm
    {
        protected readonly LogFile aLog;

        protected DownloadDialogBase(ButtonsType buttons, bool showProgress)
            : base(buttons, showProgress)
        {
            aLog = new LogFile(GetType());
            // The cancel button starts the transfer (renamed) or closes the dialog itself.
            if (getButton(ButtonsType.Cancel) is System.Windows.Forms.Button b)
                b.DialogResult = System.Windows.Forms.DialogResult.None;
        }
        protected DownloadDialogBase(ButtonsType buttons, A2LMODULE m, CommMaster c, bool showProgress)
            : this(buttons, showProgress)
        {
            module = m;
            comm = c;
        }

        protected CommMaster commMaster => comm;

        protected Task downloadTask
        {
            get => activate;
            set => activate = value;
        }

        /// <summary>
        /// Shows the failure in the header; callable from the background task.
        /// </summary>
        protected void SetError(string title, string description)
        {
            BeginInvoke(new Action(() =>
            {
                HeaderText = title;
                DescriptionText = description;
                HeaderImage = System.Drawing.SystemIcons.Error.ToBitmap();
            }));
        }
    }
}
