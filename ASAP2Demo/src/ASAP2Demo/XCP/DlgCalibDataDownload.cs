/*
 * Shows a dialog that either downloads calibration data segments from one of the project's data
 * files to the device, or programs a given data file with clear and verify options. The
 * constructor used picks the mode: it shows one of two parameter panels and relabels the single
 * button, and the click handler reads that label back to decide which background task to start.
 * Each task disables the controls, runs one blocking call on the comm master, and closes the
 * dialog with OK on success or reports an error and re-enables the controls on failure.
 * Programming options are restored from application settings on open and written back on closing.
 */
using bravelia.ASAP2;
using bravelia.ASAP2.XCP;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using AppBase;
using bravelia.Comm;
using ASAP2Demo.Properties;
using bravelia.Comm.XCP;
using bravelia.Helpers;
using bravelia.VaMEditor;
using System.IO;
using static bravelia.Comm.LogFile;

namespace ASAP2Demo.XCP
{
    internal sealed partial class DlgCalibDataDownload : DownloadDialogBase
    {
        readonly A2LView view;
        readonly IDataFile dataFile;

        DlgCalibDataDownload() : base(ButtonsType.Cancel, false)
        {
            InitializeComponent();
        }
        /// <summary>
        /// Programming mode; when no programming description is given, the options panel is hidden
        /// and the form shrinks by its height, so the button programs the file with no option rows
        /// shown.
        /// </summary>
        internal DlgCalibDataDownload(A2LMODULE m, CommMaster c, IDataFile d, A2LXCP_PGM prg = null) : base(ButtonsType.Cancel, m, c, false)
        {
            InitializeComponent();
            Text = Properties.Resources.strPrgData;
            HeaderText = Properties.Resources.strPrgDataDesc;
            dataFile = d;
            HeaderImage = Properties.Resources.Memory;
            Button b = getButton(ButtonsType.Cancel);
            b.Enabled = true;
            b.Text = Properties.Resources.strDataProgram;
            tlpParams.Visible = tlpParams.Enabled = false;
            tlpPrg.Visible = tlpPrg.Enabled = true;
            if (prg is null)
            {
                tlpPrg.Visible = false;
                Height -= tlpPrg.Height;
                return;
            }
            // Bit 0 of the mode offers Absolute and bit 1 offers Functional, added in that order;
            // the selected item is later mapped back to its ProgramClearMode.
            if (((int)prg.Mode & 1) > 0)
            {
                cbPrgMode.Items.Add(EnumDescConverter.GetDescription(ProgramClearMode.Absolute));
            }
            if (((int)prg.Mode & 2) > 0)
            {
                cbPrgMode.Items.Add(EnumDescConverter.GetDescription(ProgramClearMode.Functional));
            }
            // The saved mode index is clamped to the offered items, e.g. a saved index of 1 with
            // only one mode offered selects index 0.
            if (cbPrgMode.Items.Count > 0)
                cbPrgMode.SelectedIndex = Math.Min(cbPrgMode.Items.Count - 1, Settings.Default.XCPProgramMode);
            cbPrgVerifyMode.Items.AddRange(EnumDescConverter.GetDescriptions<ProgramVerifyMode>());
            cbPrgVerifyMode.SelectedIndex = Settings.Default.XCPProgramVerifyMode;
            // The two hexadecimal inputs and their label only apply to CRC verification, so they
            // start enabled only when that mode is the restored one.
            lPrgVeruficationValue.Enabled = nupPrgVeruficationType.Enabled = nupPrgVeruficationValue.Enabled = Settings.Default.XCPProgramVerifyMode == (int)ProgramVerifyMode.ProgramVerifyCRC;
            nupPrgVeruficationType.Maximum = ushort.MaxValue;
            nupPrgVeruficationType.Value = Settings.Default.XCPProgramVerifyType;
            nupPrgVeruficationValue.Maximum = uint.MaxValue;
            nupPrgVeruficationValue.Value = Settings.Default.XCPProgramVerifyValue;
        }
        /// <summary>
        /// Download mode; canPersist decides whether the persist checkbox is shown at all, which
        /// also gates whether persisting is requested on download.
        /// </summary>
        internal DlgCalibDataDownload(A2LView a, A2LMODULE m, CommMaster c, bool canPersist) : base(ButtonsType.Cancel, m, c, false)
        {
            InitializeComponent();
            this.view = a;
            Text = Properties.Resources.strWrCalData;
            HeaderText = Properties.Resources.strWrCalDataDesc;
            chkPersist.Checked = Settings.Default.PersistDataOnDownload;
            chkPersist.Visible = canPersist;
            HeaderImage = Properties.Resources.moveRight;
            Button b = getButton(ButtonsType.Cancel);
            b.Enabled = true;
            b.Text = Properties.Resources.strDataDownload;
            tlpPrg.Visible = tlpPrg.Enabled = false;
            tlpParams.Visible = tlpParams.Enabled = true;
            IList<IDataFile> l = ((ProjectTag)m.Parent.Tag).DataFiles;
            try
            {
                cbDataFile.BeginUpdate();
                // Items are added in the same order as the project's data file list, so a combo
                // index is also an index into that list.
                foreach (IDataFile d in l)
                {
                    cbDataFile.Items.Add(Path.GetFileName(d.SourceFilename));
                }
                if (cbDataFile.Items.Count > 0)
                {
                    cbDataFile.SelectedIndex = 0;
                }
                else b.Text = AppBase.Properties.Resources.strCancel;
            }
            finally
            {
                cbDataFile.EndUpdate();
            }
            ttpDev.SetToolTip(chkPersist, Properties.Resources.strTTPersistOnDevice);
        }
        /// <summary>
        /// Relies on the combo and the project's data file list sharing order; needs a selected
        /// item.
        /// </summary>
        internal string GetSelectedSourceFile()
        {
            return ((ProjectTag)module.Parent.Tag).DataFiles[cbDataFile.SelectedIndex].SourceFilename;
        }
        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            base.OnFormClosing(e);
            // Settings are only saved when the base class did not veto the close.
            if (e.Cancel) return;
            // Only programming mode writes these settings; download mode stores its persist choice
            // as the checkbox changes.
            if (tlpPrg.Visible)
            {
                Settings.Default.XCPProgramMode = cbPrgMode.SelectedIndex;
                Settings.Default.XCPProgramVerifyMode = cbPrgVerifyMode.SelectedIndex;
                Settings.Default.XCPProgramVerifyType = (ushort)nupPrgVeruficationType.Value;
                Settings.Default.XCPProgramVerifyValue = (uint)nupPrgVeruficationValue.Value;
            }
        }
        /// <summary>
        /// Called from the worker task, so the change is posted to the UI thread instead of
        /// touching controls directly.
        /// </summary>
        void setControlsEnabled(bool enabled)
        {
            BeginInvoke(new Action(() =>
            {
                getButton(ButtonsType.Cancel).Enabled = chkPersist.Enabled = cbDataFile.Enabled = enabled;
            }));
        }
        /// <summary>
        /// The new task replaces the reference to the previous one, which is disposed first.
        /// </summary>
        void startDlDataThread(IEnumerable<MemorySegment> items, bool persist)
        {
            if (downloadTask != null) downloadTask.Dispose();
            downloadTask = Task.Factory.StartNew(() =>
            {
                setControlsEnabled(false);
                try
                {
                    commMaster.DownloadData(items, persist);
                    // Setting DialogResult on the UI thread closes the modal dialog with OK.
                    BeginInvoke(new Action(() => DialogResult = DialogResult.OK));
                }
                catch (OperationCanceledException)
                {
                    // A cancelled download is logged as a warning but reported to the user with
                    // the same error text as any other failure.
                    aLog.LogLine("Downloading aborted", logTypes.Warning);
                    SetError(Resources.strDataDownloadFailed, Resources.strDataDownloadFailedDesc);
                }
                catch (Exception ex)
                {
                    aLog.LogException(ex);
                    SetError(Resources.strDataDownloadFailed, Resources.strDataDownloadFailedDesc);
                }
                // Reached after either failure path, letting the user retry; after success the
                // dialog is already closing.
                setControlsEnabled(true);
            });
        }
        /// <summary>
        /// Same flow as the download task, but the single call programs the data file using the
        /// chosen clear and verify options.
        /// </summary>
        void startPrgDataDataThread(XCPPrgParams pP)
        {
            if (downloadTask != null) downloadTask.Dispose();
            downloadTask = Task.Factory.StartNew(() =>
            {
                setControlsEnabled(false);
                try
                {
                    commMaster.PrgData(pP);
                    BeginInvoke(new Action(() => DialogResult = DialogResult.OK));
                }
                catch (OperationCanceledException)
                {
                    aLog.LogLine("Downloading aborted", logTypes.Warning);
                    SetError(Resources.strDataDownloadFailed, Resources.strDataDownloadFailedDesc);
                }
                catch (Exception ex)
                {
                    aLog.LogException(ex);
                    SetError(Resources.strDataDownloadFailed, Resources.strDataDownloadFailedDesc);
                }
                setControlsEnabled(true);
            });
        }
        void DlgCalibDataDownload_ButtonClicked(object sender, EventArgs e)
        {
            // The dialog's only button carries the Cancel type, so its text, not its type, tells
            // which action is meant.
            if ((DialogForm.ButtonsType)((Button)sender).Tag == DialogForm.ButtonsType.Cancel)
            {
                Button b = getButton(DialogForm.ButtonsType.Cancel);
                if (b.Text == Properties.Resources.strDataDownload)
                {
                    // Only segments with a nonzero size and a DATA program type from the selected
                    // file are sent; the query is re-evaluated when enumerated.
                    IEnumerable<MemorySegment> selMemorySegments = from l in ((ProjectTag)module.Parent.Tag).DataFiles[cbDataFile.SelectedIndex].SegmentList where l.Size > 0 && l.PrgType == MEMORYPRG_TYPE.DATA select l;
                    if (!selMemorySegments.Any())
                    {
                        MessageBox.Show(this, Resources.strNoDataSectionsSelected);
                        return;
                    }
                    // Controls are disabled here, before the task starts, so a second click cannot
                    // start another download before setControlsEnabled(false) runs.
                    b.Enabled = chkPersist.Enabled = cbDataFile.Enabled = false;
                    commMaster.resetLastError();
                    // Persisting is requested only when the checkbox is both visible and checked,
                    // so a hidden but checked box has no effect.
                    startDlDataThread(selMemorySegments, chkPersist.Visible && chkPersist.Checked);
                }
                else if (b.Text == Properties.Resources.strDataProgram)
                {
                    b.Enabled = false;
                    commMaster.resetLastError();
                    // The Functional entry is matched by its description text because its index is
                    // 0 or 1 depending on whether Absolute was also offered; any other selection
                    // is cast from its index.
                    startPrgDataDataThread(new XCPPrgParams(Equals(cbPrgMode.SelectedItem, EnumDescConverter.GetDescription(ProgramClearMode.Functional)) ? ProgramClearMode.Functional : (ProgramClearMode)cbPrgMode.SelectedIndex,
                        (ProgramVerifyMode)cbPrgVerifyMode.SelectedIndex,(ushort)nupPrgVeruficationType.Value, (uint)nupPrgVeruficationValue.Value, dataFile));
                }
                else Close();
            }
        }
        /// <summary>
        /// Keeps the CRC inputs in step with the verify mode chosen by the user.
        /// </summary>
        void cbPrgVerifyMode_SelectionChangeCommitted(object sender, EventArgs e)
        {
            lPrgVeruficationValue.Enabled = nupPrgVeruficationType.Enabled = nupPrgVeruficationValue.Enabled = cbPrgVerifyMode.SelectedIndex == (int)ProgramVerifyMode.ProgramVerifyCRC;
        }
        void xcpMaster_PrgDataProgress(object sender, ProgressArgs e)
        {
            // Progress arrives off the UI thread, so the bar and message are updated through
            // BeginInvoke.
            BeginInvoke(new Action(() =>
            {
                if (e.ReadCount < e.TotalCount)
                {
                    pb.Value = e.ReadCount = e.WriteCount;
                }
                else
                {
                    pb.Value = e.ReadCount;
                }
                // The section length is shown in hexadecimal, e.g. 4096 bytes displays as 0x1000.
                lMsg.Text = $"Sectionname:{e.Name},Length:0x{e.Data.Length:X}";
            }));
        }
        /// <summary>
        /// The persist choice is stored immediately on each change, so it is kept even if the
        /// dialog is cancelled.
        /// </summary>
        void chkPersist_CheckedChanged(object sender, EventArgs e)
        {
            Settings.Default.PersistDataOnDownload = chkPersist.Checked;
        }
    }
}
