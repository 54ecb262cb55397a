/*
 * Carries out actions on an A2L node for a tab's user control. It reaches the communication master
 * through the parser's project tag, logs through the view, and sets the tab page's image from EPK
 * check results. Calibration data moves through modal dialogs. Uploaded segments either go into a
 * loaded data file with the same file name, or into a new S19 or Hex file that is added to the
 * project. The transmission-rate text is built from the master each time it is requested.
 */
using System.Windows.Forms;
using AppBase;
using ASAP2Demo;
using ASAP2Demo.XCP;
using bravelia.ASAP2;
using bravelia.ASAP2.XCP;
using bravelia.Comm;
using bravelia.Helpers;
using bravelia.VaMEditor;

internal sealed class A2LNodeTabHelper
{
    readonly A2LNODE mNode;
    readonly UserControl mInterface;
    readonly A2LView mExtender;
    readonly TabPage mPage;

    internal A2LNodeTabHelper(UserControl ctrl, A2LView view, TabPage page, A2LNODE node)
    {
        mInterface = ctrl;
        mExtender = view;
        mPage = page;
        mNode = node;
    }
    /// <summary>
    /// Casts the project's Tag to ProjectTag on every call, so a Tag of another type throws here.
    /// The master is looked up fresh each time rather than cached.
    /// </summary>
    private CommMaster getMaster() { return ((ProjectTag)mExtender.GetParser().Project.Tag).Master; }

    internal void ShowMessage(MessageType type, string szText, string szDetail)
    {
        mExtender.LogMessage(mNode, type, szText, szDetail);
    }
    internal string CheckEpk(A2LMOD_PAR mod_par)
    {
        // Sets the tab image to 0 when the EPK is equal or not available, 1 when it differs and 2
        // on error. szEPK is returned in every case, even when no message is logged.
        EPKCheckResult result = getMaster().epkCheck(mod_par, out string szEPK);

        switch (result)
        {
            case EPKCheckResult.Error:
                mPage.ImageIndex = 2;
                break;
            case EPKCheckResult.Equal:
                ShowMessage(MessageType.Info, string.Format(ASAP2Demo.Properties.Resources.strEPKEquals, mod_par.EPK), null);
                mPage.ImageIndex = 0;
                break;
            case EPKCheckResult.NotAvailable:
                mPage.ImageIndex = 0;
                break;
            case EPKCheckResult.Differ:
                mPage.ImageIndex = 1;
                ShowMessage(MessageType.Error, string.Format(ASAP2Demo.Properties.Resources.strEPKDiffers, mod_par.EPK, szEPK), null);
                break;
        }
        return szEPK;
    }
    internal void ApplyChildState(bool bRec)
    {
        // Does nothing when the view has no CalibrationView child.
        mExtender.getChild<CalibrationView>()?.ConfigureMeasurements(bRec);
    }
    internal string GetTransmissionRateText()
    {
        // When disconnected, returns an empty string without querying the rate.
        if (false == getMaster().Connected)
            return string.Empty;

        getMaster().getTransmissionRate(out double bytesPerSec);
        // Divides by 1024 for K, then by 1000 for M. For example, 1,536,000 bytes/s gives 1500,
        // which is above 1000, so the result is "1.5 MB/s". 512,000 bytes/s gives "500.0 KB/s".
        bytesPerSec /= 1024;
        char unit = 'K';

        if (bytesPerSec > 1000)
        {
            bytesPerSec /= 1000;
            unit = 'M';
        }
        return string.Format("{0:f1} {1:c}B/s", bytesPerSec, unit);
    }
    internal void DownloadCalibData(IWin32Window owner, A2LMODULE module, bool bAsThread)
    {
        using (DlgCalibDataDownload dlgDataDownload = new DlgCalibDataDownload(mExtender, module, getMaster(), bAsThread))
        {
            // The dialog is disposed by the using block whether or not it returns OK. The success
            // message is logged only on OK.
            if (DialogResult.OK != dlgDataDownload.ShowDialog(owner))
                return;
            ShowMessage(MessageType.Info, string.Format(ASAP2Demo.Properties.Resources.strMsgWrittenData, System.IO.Path.GetFileName(dlgDataDownload.GetSelectedSourceFile())), null);
        }
    }
    internal void UploadCalibData(IWin32Window owner, A2LMODULE module)
    {
        using (DlgCalibDataUpload dlgDataUpload = new DlgCalibDataUpload(module, getMaster()))
        {
            if (DialogResult.OK != dlgDataUpload.ShowDialog(owner))
                return;
            bool bFound = false;
            // Compares file names only, without directories. The first loaded data file that
            // matches receives the segments.
            foreach (bravelia.ASAP2.IDataFile df in ((ProjectTag)module.Parent.Tag).DataFiles)
            {
                string szName = System.IO.Path.GetFileName(df.SourceFilename);
                if (dlgDataUpload.GetSelectedDataFile() == szName)
                {
                    df.setSegmentsData(dlgDataUpload.Segments);
                    ShowMessage(MessageType.Info, string.Format(ASAP2Demo.Properties.Resources.strMsgReadData, System.IO.Path.GetFileName(df.SourceFilename)), null);
                    mExtender.RefreshDataPages();
                    bFound = true;
                    break;
                }
            }
            if (false == bFound)
            {
                bravelia.ASAP2.IDataFile file = null;
                string szFilename = ASAP2Demo.Properties.Resources.strUploadedFile;
                // The module's byte order picks the file format. For any value other than these
                // two, file stays null, so nothing is added or logged.
                switch (module.RefModCommon.BYTE_ORDER)
                {
                    case BYTEORDER_TYPE.MSB_LAST:
                        szFilename += bravelia.ASAP2.Properties.Resources.strs19Ext;
                        file = new bravelia.ASAP2.Values.DataFileS19(szFilename, dlgDataUpload.Segments);
                        break;
                    case BYTEORDER_TYPE.MSB_FIRST:
                        szFilename += bravelia.ASAP2.Properties.Resources.strHexExt;
                        file = new bravelia.ASAP2.Values.DataFileHex(szFilename, dlgDataUpload.Segments);
                        break;
                }
                if (file != null)
                {
                    // Links each segment back to the new file and marks the file dirty before
                    // adding it to the project.
                    foreach (MemorySegment src in file.SegmentList)
                        src.DataFile = file;
                    file.IsDirty = true;
                    mExtender.AddDataFile(module.getParent<A2LPROJECT>(), file, true);
                    ShowMessage(MessageType.Info, string.Format(ASAP2Demo.Properties.Resources.strMsgReadData, System.IO.Path.GetFileName(file.SourceFilename)), null);
                }
            }
        }
    }
    internal void ShowNotImplemented(IWin32Window owner, string szDbName, A2LMODULE module, CommMaster master, A2LXCP_PGM pgm)
    {
        // Shows a warning box with szDbName as its caption.
        MessageBox.Show(owner, ASAP2Demo.Properties.Resources.strFeatNI, szDbName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
    }
}
