/*
 * Lets the user pick which data file an upload belongs to, then reads every nonempty data segment
 * of the module from the ECU on a background task. The Cancel button is renamed to start the
 * upload. Once started, the base's closing check keeps the dialog open until the task sets OK,
 * which it does only after storing the filled segments in Segments. On failure the error goes to
 * the log and the header, and the controls are enabled again for another try.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using System.Windows.Forms;
using bravelia.ASAP2;
using bravelia.Comm;
using Resources = ASAP2Demo.Properties.Resources;

namespace ASAP2Demo.XCP
{
    /// <summary>
    /// Reads the module's data segments from the ECU (Segments) for the data file chosen by name;
    /// the last entry names a new file.
    /// </summary>
    sealed class DlgCalibDataUpload : DownloadDialogBase
    {
        readonly ComboBox cbDataFile = new ComboBox { Dock = DockStyle.Top, DropDownStyle = ComboBoxStyle.DropDownList };

        /// <summary>
        /// Set only after every segment has been read; it stays null when the dialog ends without
        /// success.
        /// </summary>
        internal MemorySegmentList Segments { get; private set; }

        internal DlgCalibDataUpload(A2LMODULE m, CommMaster c) : base(ButtonsType.Cancel, m, c, true)
        {
            Text = HeaderText = Resources.strDataUpload;
            HeaderImage = Resources.moveLeft;
            ClientSize = new System.Drawing.Size(408, 140);
            var panel = new Panel { Dock = DockStyle.Fill, Padding = new Padding(10) };
            panel.Controls.Add(cbDataFile);
            Controls.Add(panel);
            panel.BringToFront();
            foreach (IDataFile d in ((ProjectTag)m.Parent.Tag).DataFiles)
                cbDataFile.Items.Add(Path.GetFileName(d.SourceFilename));
            // The last entry stands for a new file, so the list is never empty and index 0 always
            // exists.
            cbDataFile.Items.Add(Resources.strUploadedFile);
            cbDataFile.SelectedIndex = 0;
            getButton(ButtonsType.Cancel).Text = Resources.strDataUpload;
            ButtonClicked += onButtonClicked;
        }

        internal string GetSelectedDataFile() => (string)cbDataFile.SelectedItem;

        void onButtonClicked(object sender, EventArgs e)
        {
            // Only the renamed Cancel button starts the upload; any other button just closes,
            // which the base refuses while a read is running.
            if (((Button)sender).Text != Resources.strDataUpload)
            {
                Close();
                return;
            }
            // The dialog stays open while reading; the task closes it on success.
            SetButtonState(ButtonsType.Cancel, false);
            cbDataFile.Enabled = false;
            MemorySegmentList segments = module.createInitialMemorySegments(true);
            downloadTask = Task.Factory.StartNew(() =>
            {
                try
                {
                    foreach (MemorySegment s in segments)
                    {
                        // Segments that are not data segments, and empty data segments, are
                        // skipped.
                        if (!s.IsDataSegment || s.Size == 0)
                            continue;
                        // Progress and every other UI change go through BeginInvoke, because this
                        // code runs off the UI thread.
                        BeginInvoke(new Action(() => labelProgress.Text = string.Format("0x{0:X8}", s.Address)));
                        if (!commMaster.upload(0, s.Address, s.Size, out byte[] data))
                            throw new InvalidOperationException(string.Format("0x{0:X8}", s.Address));
                        s.setDataBytes(data, s.Address);
                    }
                    Segments = segments;
                    // OK is the one result the base lets close the form while the task is still
                    // running.
                    BeginInvoke(new Action(() => DialogResult = DialogResult.OK));
                }
                catch (Exception ex)
                {
                    aLog.LogException(ex);
                    SetError(Resources.strFailedToReqUpld, ex.Message);
                    BeginInvoke(new Action(() =>
                    {
                        SetButtonState(ButtonsType.Cancel, true);
                        cbDataFile.Enabled = true;
                    }));
                }
            });
        }
    }
}
