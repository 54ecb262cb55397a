/*
 * Shows one XCP connection of an ASAP2 project as a WinForms user control. It has a status grid,
 * action buttons for calibration pages, data transfer, seed and key, and Ethernet helpers, and a
 * DAQ tab that lists DAQ-to-event mappings with their configured measurements. The constructor
 * stores the description-file nodes and fills the static labels. OnHandleCreated starts a
 * one-second timer and asks the project tag to create the XCP master that matches the media type,
 * handing it four callbacks. The master's state change callback posts onConnectionChanged to the
 * UI thread, which reads the connect and status responses, sets button states and rebinds the DAQ
 * grid. The virtual-mode status grid is drawn entirely by OnPaint from the master's current
 * responses, the timer triggers the repaints, and Dispose saves the tab index, then stops and
 * disconnects the master.
 */
using AppBase;
using AppBase.TaskDialog;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using bravelia;
using bravelia.Comm;
using bravelia.Comm.XCP;
using bravelia.Helpers;
using bravelia.VaMEditor;
using bravelia.ASAP2;
using bravelia.ASAP2.XCP;
using bravelia.Comm.CAN;
using ASAP2Demo.Properties;
using bravelia.Comm.XCP.SxI;

namespace ASAP2Demo.XCP
{
    internal sealed class XCPDataCtrl : System.Windows.Forms.UserControl
    {
        /// <summary>
        /// NoPrefix keeps an '&amp;' in cell text literal instead of turning it into a mnemonic
        /// underline.
        /// </summary>
        private static readonly TextFormatFlags mLeftTextFlags = TextFormatFlags.NoPrefix | TextFormatFlags.SingleLine | TextFormatFlags.EndEllipsis | TextFormatFlags.VerticalCenter;
        /// <summary>
        /// Same flags as the left variant plus horizontal centring. OnPaint picks one of the three
        /// sets from the column's default cell alignment.
        /// </summary>
        private static readonly TextFormatFlags mCenterTextFlags = TextFormatFlags.NoPrefix | TextFormatFlags.SingleLine | TextFormatFlags.EndEllipsis | TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter;
        /// <summary>
        /// Used for the name column, whose designer style is MiddleRight, so labels sit flush
        /// against the value column.
        /// </summary>
        private static readonly TextFormatFlags mRightTextFlags = TextFormatFlags.NoPrefix | TextFormatFlags.SingleLine | TextFormatFlags.EndEllipsis | TextFormatFlags.Right | TextFormatFlags.VerticalCenter;

        /// <summary>
        /// The owning view. It supplies the project file path for the seed and key dialog, and
        /// Dispose calls StopConnectionProcess on it.
        /// </summary>
        private readonly A2LView mAppBase;
        /// <summary>
        /// The outer tab page hosting this control. Its tooltip shows the media text, and its
        /// ImageIndex is read and written by onConnectionChanged as a connection-validity marker.
        /// </summary>
        private readonly TabPage mTabPage;
        /// <summary>
        /// The module node taken from the project in the constructor. Its parent's Tag holds the
        /// ProjectTag through which every call reaches the live master.
        /// </summary>
        private readonly A2LMODULE mModule;
        /// <summary>
        /// The media node. Its runtime type selects which master is created, and for CAN and SxI
        /// its Tag carries the transport provider until OnHandleCreated takes it.
        /// </summary>
        private readonly A2LXCP_MEDIA mMaster;
        /// <summary>
        /// Supplies the timing values for the info label, the optional command list checked for
        /// GET_SEED, and the MaxCTO and MaxDTO compared against the connect response.
        /// </summary>
        private readonly A2LXCP_PROTOCOL_LAYER mProtocolLayer;
        /// <summary>
        /// Only handed to createXCPMaster together with the protocol layer.
        /// </summary>
        private readonly A2LXCP_DAQ mDAQ;
        /// <summary>
        /// Only passed on to ShowNotImplemented when the program button is pressed.
        /// </summary>
        private readonly A2LXCP_PGM mPgManager;
        /// <summary>
        /// May be null. In that case the compare button stays disabled after connect and
        /// onCompareTab shows only a notice.
        /// </summary>
        private readonly A2LXCP_CHECKSUM mChecksum;

        /// <summary>
        /// Created at the end of OnHandleCreated. Most handlers reach it through ?. because master
        /// callbacks can arrive before it exists.
        /// </summary>
        private A2LNodeTabHelper mBaseHandler;
        /// <summary>
        /// Advanced by onTimer only on ticks where the control is visible and not paused. Its
        /// parity picks the blink colour of the connecting text in row 0.
        /// </summary>
        private System.UInt32 mUIWatchDogCounter;
        /// <summary>
        /// Device text for status row 1. It is set from CheckEpk on a connect with CAL_PAG and
        /// cleared to null on disconnect, which leaves the row's value blank.
        /// </summary>
        private System.String mStrDevice;
        /// <summary>
        /// ID text for status row 2. It is filled from getID on connect and reset to null on
        /// disconnect.
        /// </summary>
        private System.String mStrId;
        /// <summary>
        /// Recomputed on every connect. It gates whether DAQ measuring is applied and whether the
        /// PGM and STIM resources are reported.
        /// </summary>
        private System.Boolean mConnectionValid = false;
        /// <summary>
        /// True when SET_CAL_PAGE is allowed and a DATA segment has more than one page. It enables
        /// page switching and copying, and it is one condition for diff download.
        /// </summary>
        private System.Boolean mPageFeature = false;
        /// <summary>
        /// Written by onConnectionChanged and read by onTimer. While true, the periodic grid
        /// refresh is skipped.
        /// </summary>
        private volatile bool mPause = false;
        /// <summary>
        /// Set at the start of Dispose. OnHandleCreated and onStateChanged return early once it is
        /// true.
        /// </summary>
        private bool mIsDisposed = false;

        /// <summary>
        /// Owns the timer, the tooltip and the DAQ binding source, and is disposed in Dispose.
        /// </summary>
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Label lblASAP2;
        private System.Windows.Forms.Label lbModelInfo;
        /// <summary>
        /// Interval 1000 ms, ticking onTimer. It is started in OnHandleCreated, and OnPaint reads
        /// its Enabled state to choose between the connecting and disconnected texts.
        /// </summary>
        private System.Windows.Forms.Timer mTimer;
        private System.Windows.Forms.TabPage mConnInfoPage;
        private System.Windows.Forms.Label mTimeOutValues;
        /// <summary>
        /// Runs in virtual mode and holds no cell values. RowCount is set to 34 in the constructor,
        /// and every visible cell is drawn by OnPaint.
        /// </summary>
        private AppBase.ExDataGridView mDataGridViewStatus;
        private System.Windows.Forms.Button mStart;
        private System.Windows.Forms.Button mUpload;
        private System.Windows.Forms.ToolTip tooltip;
        private System.Windows.Forms.Button mDownload;
        private System.Windows.Forms.Button mSetPage;
        private System.Windows.Forms.Button mPutSeed;
        private System.Windows.Forms.Button mCopyRAM2Flash;
        private System.Windows.Forms.Button mCopyFlash2RAM;
        private System.Windows.Forms.Button mTelnetSession;
        private System.Windows.Forms.Button mFTPSession;
        private System.Windows.Forms.Button mCompare;
        private System.Windows.Forms.Button mResetECU;
        private System.Windows.Forms.DataGridViewTextBoxColumn mColName;
        private System.Windows.Forms.DataGridViewTextBoxColumn mColValue;
        private System.Windows.Forms.TabPage mDAQPage;
        /// <summary>
        /// Column 0 is bound to the Enabled property. Edits happen only in code, so the checkbox is
        /// toggled by onDAQCellContentClick(DataGridViewRow) rather than by the grid.
        /// </summary>
        private AppBase.ExDataGridView mDAQView;
        /// <summary>
        /// The DAQ grid starts bound to this source and is rebound to a plain
        /// List&lt;DAQToEvtMap&gt; in onConnectionChanged. The handlers that cast DataSource to
        /// that list rely on that rebinding.
        /// </summary>
        private System.Windows.Forms.BindingSource mDAQBindingSource;
        private AppBase.ExTabControl mTabControl;
        private System.Windows.Forms.DataGridViewCheckBoxColumn mUseDAQ;
        private System.Windows.Forms.DataGridViewTextBoxColumn mDAQNo;
        private System.Windows.Forms.DataGridViewTextBoxColumn mDAQType;
        private System.Windows.Forms.DataGridViewTextBoxColumn mMaxODT;
        private System.Windows.Forms.DataGridViewTextBoxColumn mMaxODTEntries;
        private System.Windows.Forms.DataGridViewCheckBoxColumn mFixed;
        private System.Windows.Forms.DataGridViewTextBoxColumn mEvtChnName;
        private System.Windows.Forms.DataGridViewTextBoxColumn mEvtChnNo;
        private System.Windows.Forms.DataGridViewTextBoxColumn mTimeCycle;
        private System.Windows.Forms.DataGridViewTextBoxColumn mEvtChnPrio;
        private System.Windows.Forms.DataGridViewTextBoxColumn mEvtChnMax;
        /// <summary>
        /// Hidden column bound to DAQNoList, the DAQ numbers that belong to the row's event.
        /// </summary>
        private System.Windows.Forms.DataGridViewTextBoxColumn mHiddenColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn mDescription;
        private AppBase.ExLabel mDAQDesc;
        private System.Windows.Forms.GroupBox mlbMeasureConfigured;
        /// <summary>
        /// Lists one line per ODT entry of the selected event's DAQ lists, or a gray placeholder
        /// when there are none.
        /// </summary>
        private AppBase.ExListBox mMeasurementList;
        private System.Windows.Forms.Button mFlashProgram;

        /// <summary>
        /// Designer only
        /// </summary>
        private XCPDataCtrl()
        {
            // Both constructors run this setup. Page, transfer, program and compare buttons start
            // disabled until a connection enables them.
            InitializeComponent();
            // The connection tab tooltip text is formatted with the protocol name.
            mConnInfoPage.ToolTipText = String.Format(Resources.strTTConnInfo, "XCP");
            mDAQPage.ToolTipText = Resources.strTTDAQInfo;
            mUseDAQ.ToolTipText = Resources.strTTDAQConfUse;
            mDAQNo.ToolTipText = Resources.strTTDAQConfDAQNo;
            mDAQType.ToolTipText = Resources.strTTDAQConfDAQType;
            mMaxODT.ToolTipText = Resources.strTTDAQConfMaxODT;
            mMaxODTEntries.ToolTipText = Resources.strTTDAQConfMaxODTEntries;
            mFixed.ToolTipText = Resources.strTTDAQConfFixed;
            mEvtChnName.ToolTipText = Resources.strTTDAQConfEventName;
            mEvtChnNo.ToolTipText = Resources.strTTDAQConfEventNo;
            mTimeCycle.ToolTipText = Resources.strTTDAQTimeCycle;
            mEvtChnPrio.ToolTipText = Resources.strTTDAQConfEventPrio;
            mEvtChnMax.ToolTipText = Resources.strTTDAQConfEventMax;
            mDescription.ToolTipText = Resources.strTTDAQConfEventDesc;

            // Button tooltips come from resources, so they follow the UI language of the
            // resources.
            tooltip.SetToolTip(mStart, Resources.strTTBtnConnection);
            tooltip.SetToolTip(mPutSeed, Resources.strTTBtnSetSeed);
            tooltip.SetToolTip(mSetPage, Resources.strTTBtnSelectPage);
            tooltip.SetToolTip(mCopyFlash2RAM, Resources.strTTBtnCopyFlash2RAM);
            tooltip.SetToolTip(mCopyRAM2Flash, Resources.strTTBtnCopyRAM2Flash);
            tooltip.SetToolTip(mUpload, Resources.strTTBtnUpload);
            tooltip.SetToolTip(mDownload, Resources.strTTBtnDownload);
            tooltip.SetToolTip(mFlashProgram, Resources.strTTBtnProgram);
            tooltip.SetToolTip(mTelnetSession, Resources.strTTOpenTelnetSession);
            tooltip.SetToolTip(mFTPSession, Resources.strTTOpenFTPSession);
            tooltip.SetToolTip(mResetECU, Resources.strTTResetECU);

            mSetPage.Image = Resources.PageNumber;
            // The designer already disables compare. Here set page is disabled too, and both stay
            // off until onConnectionChanged checks the unit's resources and allowed commands.
            mSetPage.Enabled = mCompare.Enabled = false;

            mCopyFlash2RAM.Image = Resources.LeftArrowBlue;
            mCopyRAM2Flash.Image = Resources.RightArrowOrange;

            mUpload.Image = Resources.moveLeft;
            mUpload.Enabled = false;
            mDownload.Image = Resources.moveRight;
            mDownload.Enabled = false;

            mFlashProgram.Image = Resources.Memory;
            mFlashProgram.Enabled = false;

            mCompare.Image = Resources.CompareData;

            // The start button's Text doubles as the pause state. OnStartBtn, OnPaint and
            // onLoadFileBtn compare it with strEnabled or strPaused, so it must always be one of
            // those two resource strings.
            mStart.Image = AppBase.Properties.Resources.PlayHS;
            mStart.Text = Resources.strEnabled;
            mPutSeed.Image = AppBase.Properties.Resources.Keys;

            // The DAQ description text inserts the running application's product name.
            mDAQDesc.Text = string.Format(Resources.strDAQAlgorithmDesc, System.Windows.Forms.Application.ProductName);
        }
        /// <summary>
        /// The media type chosen here decides which master is created in OnHandleCreated and which
        /// Ethernet-only buttons are shown.
        /// </summary>
        internal XCPDataCtrl(A2LView inApp, TabPage inPage, A2LPROJECT inProject, A2LXCP_MEDIA inMedia, A2LXCP_PROTOCOL_LAYER inProtocol, A2LXCP_DAQ inDAQ, A2LXCP_PGM inPgm, A2LXCP_CHECKSUM inChecksum)
            : this()
        {
            // These readonly fields are set only here. The designer-only constructor leaves them
            // null.
            mAppBase = inApp;
            mTabPage = inPage;
            mMaster = inMedia;
            mProtocolLayer = inProtocol;
            mDAQ = inDAQ;
            mPgManager = inPgm;
            mChecksum = inChecksum;

            // Column headers keep a single line.
            foreach (DataGridViewColumn c in mDAQView.Columns) { c.HeaderCell.Style.WrapMode = DataGridViewTriState.False; }

            mDAQPage.AutoScroll = true;

            // Decided once from the media node's runtime type, which stays fixed for the life of
            // the control.
            Boolean isEthernet = mMaster is A2LXCP_ON_ETHERNET;
            // Telnet, FTP and reset exist only for Ethernet media and are hidden otherwise.
            mResetECU.Visible = mResetECU.Enabled = mFTPSession.Enabled = mFTPSession.Visible = mTelnetSession.Enabled = mTelnetSession.Visible = isEthernet;

            // GetProjectTag and GetMaster depend on this node's Parent, so every later master
            // access goes through it.
            mModule = inProject.getNode<A2LMODULE>(false);
            // The media node's text is shown both as the outer tab tooltip and in the Name label.
            this.mTabPage.ToolTipText = this.lblASAP2.Text = mMaster.ToString();
            // This section changes the model name
            if (!String.IsNullOrEmpty(mModule.RefModPar?.EPK))
            {
                // The EPK text is trimmed and shown together with its address.
                this.lbModelInfo.Text = String.Format("{0} @ {1}", mModule.RefModPar.EPK.Trim(CommMaster.mStrTrimmer), mModule.RefModPar?.EPKAddress);
            }
            else this.lbModelInfo.Text = Resources.strNotSupported;

            // Connection timing values.
            mTimeOutValues.Text = string.Format("[{0:d}]  [{1:d}]  [{2:d}]  [{3:d}]  [{4:d}]  [{5:d}]  [{6:d}]", mProtocolLayer.Timings[0],
                mProtocolLayer.Timings[1], mProtocolLayer.Timings[2],
                mProtocolLayer.Timings[3], mProtocolLayer.Timings[4],
                mProtocolLayer.Timings[5], mProtocolLayer.Timings[6]);

            // This section resizes column 0 to 'content'
            DataGridViewColumn col = this.mColName;
            // The name column is at least as wide as the sequence number label.
            int width = TextRenderer.MeasureText(Resources.strMsgSequenceNumber, this.mDataGridViewStatus.Font, Size.Empty).Width;
            // The measured label width becomes both the current and the minimum width, so the
            // label column cannot shrink below the sequence number text.
            col.Width = width;
            // With the designer's AllCells auto-size mode the column may still grow wider, but not
            // narrower than this.
            col.MinimumWidth = width;

            // add rows of the status view
            this.mDataGridViewStatus.RowCount = 34;

            // Fills the host tab page.
            this.Dock = DockStyle.Fill;

            // restore selected tab
            this.mTabControl.SelectedIndex = Math.Min(Properties.Settings.Default.ViewDataCtrlTabIndex, this.mTabControl.TabPages.Count - 1);
        }

        /// <summary>
        /// The module's parent node must carry a ProjectTag in its Tag.
        /// </summary>
        private ProjectTag GetProjectTag() { return (ProjectTag)mModule.Parent.Tag; }

        /// <summary>
        /// Returns null when the project's master is not an XCPMaster. OnPaint checks for that
        /// before drawing.
        /// </summary>
        public XCPMaster GetMaster() { return GetProjectTag().Master as XCPMaster; }


        /// <summary>
        /// The master is created here and not in the constructor. The state callback calls
        /// BeginInvoke, which needs a window handle, and the handle exists from this point on.
        /// </summary>
        protected override void OnHandleCreated(System.EventArgs inEventArgs)
        {
            base.OnHandleCreated(inEventArgs);
            // The handle can still be created after Dispose has begun. In that case no timer or
            // master is started.
            if (mIsDisposed) return;
            // The timer starts before the master is created, so the connecting text in row 0 can
            // already blink while the first connection attempt runs.
            this.mTimer.Start();

            // check if optional commands are supported
            NativeSKDLL converter = null;
            // A stored seed and key library is loaded only when GET_SEED is listed as optional and
            // the file still exists.
            if (mProtocolLayer.OptionalCmds.Contains("GET_SEED") && Properties.Settings.Default.SeedAndKeyPathXCP != null && File.Exists(Properties.Settings.Default.SeedAndKeyPathXCP))
            {
                // NativeSKDLL may throw for a file that cannot be loaded. The button then turns
                // red, an error dialog shows the file name, and converter stays null.
                try
                {
                    converter = new NativeSKDLL(Properties.Settings.Default.SeedAndKeyPathXCP);
                    this.mPutSeed.ForeColor = Color.Green;
                }
                catch (Exception e)
                {
                    this.mPutSeed.ForeColor = Color.Red;
                    CommonTaskDialog.MessageBox(this, "Seed & Key", 
                        String.Format(Resources.strFailedToUseSeedKey, Path.GetFileName(Properties.Settings.Default.SeedAndKeyPathXCP)),
                        e.Message, eButtons.OK, eIcons.Error);
                }
            }
            // Each case passes the same four callbacks. CAN and SxI also pass a provider taken
            // from the media Tag, while Ethernet needs only the media node.
            switch (mMaster)
            {
                case A2LXCP_ON_ETHERNET ip:
                    // For Ethernet, createXCPMaster receives the address-bearing media node. The
                    // address is read back through GetMaster() on the next line.
                    GetProjectTag().createXCPMaster(ip, mProtocolLayer, mDAQ, onStateChanged, onEvent, onServiceRequest, onError);
                    // Telnet, FTP and reset stay disabled for a loopback address.
                    this.mResetECU.Enabled = this.mTelnetSession.Enabled = this.mFTPSession.Enabled = !IPAddress.IsLoopback(GetMaster().Address);
                    break;
                case A2LXCP_ON_CAN can:
                    // The CAN provider arrives through the media Tag. It is cleared after being
                    // read so it is handed to a master only once.
                    var canProvider = (ICANProvider)mMaster.Tag;
                    // Clearing the Tag means a second handle creation would pass a null provider
                    // to createXCPMaster.
                    mMaster.Tag = null;
                    GetProjectTag().createXCPMaster(can, mProtocolLayer, mDAQ, canProvider, onStateChanged, onEvent, onServiceRequest, onError);
                    break;
                case A2LXCP_ON_SxI sxi:
                    // Same one-time hand-over of the SxI provider through the Tag.
                    var sxiProvider = (ISxIProvider)mMaster.Tag;
                    mMaster.Tag = null;
                    GetProjectTag().createXCPMaster(sxi, mProtocolLayer, mDAQ, sxiProvider, onStateChanged, onEvent, onServiceRequest, onError);
                    break;
            }
            // mBaseHandler exists only from here on. The event handlers use null checks because
            // the master created above may raise events before this line.
            mBaseHandler = new A2LNodeTabHelper(this, mAppBase, this.mTabPage, mProtocolLayer.Parent);

            // converter is null when GET_SEED is unsupported, no library path is set, the file is
            // missing or loading failed.
            GetMaster().SeedAndKeyDLL = converter;
        }
        /// <summary>
        /// May be raised from the master's side. The work is handed to the UI thread and nothing
        /// else happens here.
        /// </summary>
        void onStateChanged(System.Object inSender, System.EventArgs inEventArgs)
        {
            if (mIsDisposed) return;
            // Connection state changes are handled on the UI thread through BeginInvoke. The
            // disposed check avoids posting to a control that is going away.
            this.BeginInvoke(new Action(onConnectionChanged));
        }
        /// <summary>
        /// Logs the received service request code as its enum description.
        /// </summary>
        void onServiceRequest(System.Object inSender, XCPServiceRequestArgs inEventArgs)
        {
            mBaseHandler?.ShowMessage(MessageType.Info, string.Format(Resources.strMsgServiceRequestReceived, EnumDescConverter.GetDescription(inEventArgs.ReceivedServiceRequest.ServiceRequestCode)), null);
        }
        /// <summary>
        /// Every other XCP event code is logged unconditionally as an info message.
        /// </summary>
        void onEvent(System.Object inSender, XCPEventArgs inEventArgs)
        {
            // DAQ overrun events are logged only when XCPLogMissingDAQ is set.
            if (inEventArgs.ReceivedEvent.EventCode == EventCodes.DAQ_STOP_OVERRUN && !Properties.Settings.Default.XCPLogMissingDAQ) return;

            mBaseHandler?.ShowMessage(MessageType.Info, string.Format(Resources.strMsgEventReceived, EnumDescConverter.GetDescription(inEventArgs.ReceivedEvent.EventCode)), null);
        }
        /// <summary>
        /// Logged as an error message with the description of the error code.
        /// </summary>
        void onError(System.Object inSender, XCPErrorArgs inEventArgs)
        {
            mBaseHandler?.ShowMessage(MessageType.Error, string.Format(Resources.strMsgErrorReceived, EnumDescConverter.GetDescription(inEventArgs.ErrorCode)), null);
        }
        /// <summary>
        /// Drives all periodic repainting of the status grid. Connection data shown there is never
        /// pushed, only pulled by OnPaint on each refresh.
        /// </summary>
        void onTimer(System.Object inSender, System.EventArgs inEventArgs)
        {
            // Nothing refreshes while hidden, minimized or while onConnectionChanged holds mPause.
            // This tick also re-enables the connection button that OnStartBtn disabled on resume,
            // so it comes back within about one second.
            if (!this.Visible || (this.TopLevelControl as System.Windows.Forms.Form)?.WindowState == System.Windows.Forms.FormWindowState.Minimized || mPause) return; // get first Form window
            // Runs on every active tick, so it also undoes the disable done in OnStartBtn when
            // auto connect was resumed.
            this.mStart.Enabled = true;
            // Refresh repaints the whole grid synchronously, which calls OnPaint for each
            // displayed cell.
            mDataGridViewStatus.Refresh();
            // Unsigned overflow wraps to 0, which only shifts the blink phase by one tick.
            mUIWatchDogCounter++;
        }

        /// <summary>
        /// Column 0 holds labels and column 1 values. Rows 0 to 12 show connection data, 13 and 18
        /// are blank separators, 14 to 17 page data, 19 to 24 DAQ data, and the last eight rows
        /// statistics.
        /// </summary>
        void OnPaint(System.Object inSender, System.Windows.Forms.DataGridViewCellPaintingEventArgs inPaintEventArgs)
        {
            // Negative indices are header cells, and those cells are left to default painting, as
            // are cells not currently displayed or visible.
            if (GetMaster() == null || inPaintEventArgs.RowIndex < 0 || inPaintEventArgs.ColumnIndex < 0 || (inPaintEventArgs.State & DataGridViewElementStates.Displayed) == 0 || (inPaintEventArgs.State & DataGridViewElementStates.Visible) == 0) return;
            try
            {
                // The cell is cleared to the window colour first, so every path below that returns
                // early leaves a blank cell.
                inPaintEventArgs.Graphics.FillRectangle(SystemBrushes.Window, inPaintEventArgs.CellBounds);
                String str = null;
                // While disconnected, every value cell except row 0 stays blank. Row 0 must still
                // be drawn so it can show the connecting or disconnected text below.
                if (!GetMaster().Connected && inPaintEventArgs.ColumnIndex == 1 && inPaintEventArgs.RowIndex > 0) return;

                // These stay null for the label column and while disconnected. The value
                // expressions then fall back to none or empty text through ?. and ??.
                RespGetPAGProcessorInfo pageInfo = null;
                RespGetDAQProcessorInfo daqInfo = null;
                RespConnect connectInfo = null;
                RespGetStatus statusInfo = null;
                RespGetCommModeInfo commModeInfo = null;

                // only required for value column
                if (GetMaster().Connected && inPaintEventArgs.ColumnIndex > 0)
                {
                    // Every optional response below is read only when the connect response exists,
                    // because its flag fields decide which ones are meaningful.
                    connectInfo = GetMaster().ConnectResponse;
                    // Comm mode info is read only when the OPTIONAL comm mode bit is set. Page and
                    // DAQ info are read only for their resource bits.
                    if (connectInfo != null && (connectInfo.CommModeBasic & CommModeBasic.OPTIONAL) > 0)
                    {
                        commModeInfo = GetMaster().CommModeInfoResponse;
                    }
                    if (connectInfo != null && (connectInfo.Resource & ResourceType.CAL_PAG) > 0)
                    {
                        pageInfo = GetMaster().PAGProcInfo;
                    }
                    if (connectInfo != null && (connectInfo.Resource & ResourceType.DAQ) > 0)
                    {
                        daqInfo = GetMaster().DAQProcInfo;
                    }
                    // The status response is read for any connected value cell, independent of the
                    // resource bits.
                    statusInfo = GetMaster().StatusResponse;
                }
                // Each case sets str for the label or the value. An empty or null result is
                // skipped by the check after the switch.
                switch (inPaintEventArgs.RowIndex)
                {
                    // Row 0 value: empty while paused, otherwise yes or not-listed, and the
                    // not-listed text is replaced further down when disconnected.
                    case 0:
                        // The value in row 0 is left empty while paused, and the empty text check
                        // below then skips drawing.
                        str = (inPaintEventArgs.ColumnIndex == 0) ? Resources.strMsgConnected : (this.mStart.Text == Resources.strPaused) ? "" : GetMaster().Connected ? Resources.strYes : Resources.strNotListed;
                        break;
                    case 1:
                        // mStrDevice is null after a disconnect and whenever CAL_PAG was not
                        // offered, so the value cell stays blank.
                        str = (inPaintEventArgs.ColumnIndex == 0) ? Resources.lblDevice : this.mStrDevice;
                        break;
                    case 2:
                        str = (inPaintEventArgs.ColumnIndex == 0) ? Resources.lblSerialNo : this.mStrId;
                        break;
                    case 3:
                        str = (inPaintEventArgs.ColumnIndex == 0) ? Resources.lblVersion : GetMaster().Version;
                        break;
                    case 4:
                        // The connect response's MaxCTO is inserted into the format. When
                        // connectInfo is null, ?. gives null arguments, which String.Format prints
                        // as empty text.
                        str = (inPaintEventArgs.ColumnIndex == 0) ? Resources.strMsgMaxBS : string.Format(Resources.strMaxBSCST, connectInfo?.MaxCTO, connectInfo?.MaxCTO);
                        break;
                    case 5:
                        str = (inPaintEventArgs.ColumnIndex == 0) ? Resources.strMsgMinST : string.Format(Resources.strMaxBSCST, connectInfo?.MaxDTO, connectInfo?.MaxDTO);
                        break;
                    case 6:
                        str = (inPaintEventArgs.ColumnIndex == 0) ? Resources.strMsgByteOrder : EnumDescConverter.GetDescription(GetMaster().ByteOrder);
                        break;
                    case 7:
                        str = (inPaintEventArgs.ColumnIndex == 0) ? Resources.lblAddressGranularity : GetMaster().StrAddressGranularity;
                        break;
                    case 8:
                        // The ?. chain yields null when there is no connect response, and ?? then
                        // shows none. Otherwise the resource flags are printed by the enum's
                        // ToString.
                        str = (inPaintEventArgs.ColumnIndex == 0) ? Resources.strAvailableResources : connectInfo?.Resource.ToString() ?? AppBase.Properties.Resources.strNone;
                        break;
                    case 9:
                        str = (inPaintEventArgs.ColumnIndex == 0) ?  Resources.strMsgSequenceNumber : statusInfo?.ResourceProtectionState.ToString() ?? AppBase.Properties.Resources.strNone;
                        break;
                    case 10:
                        // Word is shown when the SLAVE_BLOCK_MODE bit is set in the basic comm
                        // mode; byte is shown otherwise.
                        str = (inPaintEventArgs.ColumnIndex == 0) ? Resources.strAddressingMode : (connectInfo != null && (connectInfo.CommModeBasic & CommModeBasic.SLAVE_BLOCK_MODE) > 0) ? Resources.lblWord : Resources.lblByte;
                        break;
                    case 11: // Comm mode info
                        str = (inPaintEventArgs.ColumnIndex == 0) ? Resources.strPGMInfo : (commModeInfo?.ToString() ?? AppBase.Properties.Resources.strNone);
                        break;
                    case 12:
                        str = (inPaintEventArgs.ColumnIndex == 0) ? Resources.strSessionStatus : statusInfo?.SessionState.ToString() ?? AppBase.Properties.Resources.strNone;
                        break;
                    case 13:
                        // Row 13 returns before drawing. Handled is still set in finally, so the
                        // row shows only the background fill.
                        return;
                    case 14:
                        // Label-only row: the empty value text is skipped, leaving just the
                        // heading.
                        str = (inPaintEventArgs.ColumnIndex == 0) ? Resources.strMaxSegment : string.Empty;
                        break;
                    case 15:
                        // Two-digit upper-case hex, so 5 shows as "05".
                        str = (inPaintEventArgs.ColumnIndex == 0) ? Resources.strMaxSegment : pageInfo?.MaxSegment.ToString("X2", CultureInfo.InvariantCulture) ?? string.Empty;
                        break;
                    case 16:
                        // ActivePage is read from the master on each paint, so a page switch shows
                        // up on the next timer refresh.
                        str = (inPaintEventArgs.ColumnIndex == 0) ? Resources.strECUPage : GetMaster().ActivePage.ToString();
                        break;
                    case 17:
                        str = (inPaintEventArgs.ColumnIndex == 0) ? Resources.strProperties : pageInfo?.Properties.ToString() ?? string.Empty;
                        break;
                    case 18:
                        return;
                    case 19:
                        // Label-only row opening the DAQ block.
                        str = (inPaintEventArgs.ColumnIndex == 0) ? Resources.strPAGMethods : string.Empty;
                        break;
                    case 20:
                        // Printed with the byte's default formatting, or none without DAQ
                        // processor info.
                        str = (inPaintEventArgs.ColumnIndex == 0) ? Resources.strKeyByte : daqInfo?.DAQKeyByte.ToString() ?? AppBase.Properties.Resources.strNone;
                        break;
                    case 21:
                        str = (inPaintEventArgs.ColumnIndex == 0) ? Resources.strProperties : daqInfo?.Properties.ToString() ?? AppBase.Properties.Resources.strNone;
                        break;
                    case 22:
                        // Zero event channels are shown as none rather than 0.
                        str = (inPaintEventArgs.ColumnIndex == 0) ? Resources.strMaxEvents : daqInfo?.MaxEventChannel == 0 ? AppBase.Properties.Resources.strNone : daqInfo?.MaxEventChannel.ToString() ?? AppBase.Properties.Resources.strNone;
                        break;
                    case 23:
                        if (inPaintEventArgs.ColumnIndex == 0)
                        {
                            str = Resources.strDAQRange;
                        }
                        else if (daqInfo is null)
                        {
                            str = AppBase.Properties.Resources.strNone;
                        }
                        else
                        {
                            // A reported MaxDAQ of 0 is read as 65535, and the dynamic count is
                            // MaxDAQ minus MinDAQ. For example, MinDAQ 2 with MaxDAQ 10 shows 8,
                            // and MinDAQ 2 with MaxDAQ 0 shows 65533.
                            var MaxDAQ = daqInfo.MaxDAQ == 0 ? ushort.MaxValue : daqInfo.MaxDAQ;
                            // Count of DAQ lists above the first dynamic one, as the worked
                            // example in the comment above shows.
                            var dynamicCount = MaxDAQ - daqInfo.MinDAQ;
                            // A set DAQ_CONFIG_TYPE bit shows the configuration as variable, a
                            // clear bit as static.
                            var configType = (daqInfo.Properties & DAQProperties.DAQ_CONFIG_TYPE) > 0 ? Resources.strVariable : Resources.strStatic;
                            str = String.Format(Resources.strMinMaxDAQ, daqInfo.MinDAQ, dynamicCount, configType);
                        }
                        break;
                    case 24:
                        // The DAQ clock is shown only when DAQ processor info was read.
                        str = (inPaintEventArgs.ColumnIndex == 0) ? Resources.strDAQClock : (daqInfo is null) ? AppBase.Properties.Resources.strNone : String.Format(Resources.strMsgDAQRes, GetMaster().DAQClock);
                        break;
                    default:
                        // Rows past 24 are placed relative to RowCount, so with 34 rows they land
                        // at: 33 connection duration, 32 errors, 31 services, 30 events, 29 frames
                        // received, 28 frames sent, 27 load, 26 statistics heading. Row 25 gets no
                        // text. Changing RowCount moves this block, not the fixed rows above it.
                        if (inPaintEventArgs.RowIndex == mDataGridViewStatus.RowCount - 1)
                        {
                            // Drawn only while connected, so this is the time since the master's
                            // last state change. TimeSpan.Hours is the hour component only, so 26
                            // h 5 min 3 s is passed as 2, 5 and 3.
                            var duration = DateTime.Now.Subtract(GetMaster().LastStateChange);
                            str = inPaintEventArgs.ColumnIndex == 0 ? Resources.strElement : String.Format(Resources.strMsgDurationValue, duration.Hours, duration.Minutes, duration.Seconds);
                        }
                        else if (inPaintEventArgs.RowIndex == mDataGridViewStatus.RowCount - 2)
                        {
                            // Counters are printed with no decimals in invariant culture.
                            str = inPaintEventArgs.ColumnIndex == 0 ? Resources.strECUErrors : GetMaster().ErrorsReceived.ToString("F0", CultureInfo.InvariantCulture);
                        }
                        else if (inPaintEventArgs.RowIndex == mDataGridViewStatus.RowCount - 3)
                        {
                            // Same layout as the error counter row: label, then the master counter
                            // with no decimals.
                            str = inPaintEventArgs.ColumnIndex == 0 ? Resources.strECUServices : GetMaster().ServicesReceived.ToString("F0", CultureInfo.InvariantCulture);
                        }
                        else if (inPaintEventArgs.RowIndex == mDataGridViewStatus.RowCount - 4)
                        {
                            str = inPaintEventArgs.ColumnIndex == 0 ? Resources.strECUEvents : GetMaster().EventsReceived.ToString("F0", CultureInfo.InvariantCulture);
                        }
                        else if (inPaintEventArgs.RowIndex == mDataGridViewStatus.RowCount - 5)
                        {
                            // Frames received, counted by the master.
                            str = inPaintEventArgs.ColumnIndex == 0 ? Resources.strECUFrameRcv : GetMaster().FramesReceived.ToString("F0", CultureInfo.InvariantCulture);
                        }
                        else if (inPaintEventArgs.RowIndex == mDataGridViewStatus.RowCount - 6)
                        {
                            // Frames sent, counted by the master.
                            str = inPaintEventArgs.ColumnIndex == 0 ? Resources.strECUFrameSnt : GetMaster().FramesSent.ToString("F0", CultureInfo.InvariantCulture);
                        }
                        else if (inPaintEventArgs.RowIndex == mDataGridViewStatus.RowCount - 7)
                        {
                            switch (inPaintEventArgs.ColumnIndex)
                            {
                                case 0:
                                    str = Resources.strECURate;
                                    break;
                                case 1:
                                    // The rate text comes from the tab helper. Column indices
                                    // other than 0 and 1 leave str null and are skipped.
                                    str = mBaseHandler.GetTransmissionRateText();
                                    break;
                            }
                        }
                        else if (inPaintEventArgs.RowIndex == mDataGridViewStatus.RowCount - 8)
                        {
                            // Label-only heading for the statistics block.
                            str = inPaintEventArgs.ColumnIndex == 0 ? Resources.strECUStats : string.Empty;
                        }
                        break;
                }

                // Covers null device and ID strings, the paused row 0 value and label-only rows.
                if (String.IsNullOrEmpty(str))
                {
                    return;
                }

                // Labels that are still drawn while disconnected appear gray, and connected text
                // uses the normal window text colour.
                Color color = GetMaster().Connected ? SystemColors.WindowText : SystemColors.GrayText;
                // The row 0 value is recoloured and, when disconnected, retitled regardless of the
                // text chosen above.
                if (inPaintEventArgs.RowIndex == 0 && inPaintEventArgs.ColumnIndex == 1)
                {
                    if (!GetMaster().Connected)
                    {
                        // An enabled timer means the control is still trying to connect, so the
                        // connecting text is shown instead of the disconnected one.
                        if (mTimer.Enabled)
                        {
                            // mUIWatchDogCounter advances once per timer tick (1000 ms), so the
                            // connecting text alternates red and blue each second.
                            color = (mUIWatchDogCounter % 2) == 0 ? Color.Red : Color.Blue;
                            str = Resources.strECUConn;
                        }
                        else
                        {
                            // A stopped timer means no reconnection is under way, so a steady blue
                            // disconnected text is shown.
                            color = Color.Blue;
                            str = Resources.strECUDisc;
                        }
                    }
                    else color = Color.DarkGreen;
                }
                else if (inPaintEventArgs.RowIndex == 9 && inPaintEventArgs.ColumnIndex == 1)
                {
                    // The resource protection row turns red whenever any resource is still
                    // protected.
                    color = statusInfo.ResourceProtectionState == ResourceType.NONE ? SystemColors.WindowText : Color.Red;
                }

                // Grid-fit ClearType is set before DrawText so the text matches the system
                // rendering.
                inPaintEventArgs.Graphics.TextRenderingHint = System.Drawing.Text.TextRenderingHint.ClearTypeGridFit;
                // Alignment follows the column's default style. For example, the name column's
                // MiddleRight selects mRightTextFlags, and the value column's default falls
                // through to left.
                DataGridViewColumn column = mDataGridViewStatus.Columns[inPaintEventArgs.ColumnIndex];
                var bounds = inPaintEventArgs.CellBounds;
                var align = mLeftTextFlags;
                switch (column.DefaultCellStyle.Alignment)
                {
                    case DataGridViewContentAlignment.TopCenter:
                    case DataGridViewContentAlignment.MiddleCenter:
                    case DataGridViewContentAlignment.BottomCenter:
                        align = mCenterTextFlags;
                        break;
                    case DataGridViewContentAlignment.TopRight:
                    case DataGridViewContentAlignment.MiddleRight:
                    case DataGridViewContentAlignment.BottomRight:
                        align = mRightTextFlags;
                        break;
                }
                // The background passed to DrawText matches the fill done at the top, so drawn
                // text has no visible box.
                TextRenderer.DrawText(inPaintEventArgs.Graphics, str, mDataGridViewStatus.Font, bounds, color, SystemColors.Window, align);
            }
            catch { }
            finally
            {
                // Handled is set even after an early return or a swallowed exception. Such a cell
                // keeps only the window-coloured fill and no default grid painting. Only the guard
                // before the try lets the grid paint normally.
                inPaintEventArgs.Handled = true;
            }
        }
        /// <summary>
        /// Toggles between running and paused by comparing the button text. Pausing stops auto
        /// connect and disconnects, and resuming restores auto connect and disables the button
        /// until the next timer tick.
        /// </summary>
        void OnStartBtn(System.Object inSender, System.EventArgs inEventArgs)
        {
            if (mStart.Text == Resources.strEnabled)
            {
                // STOP is set before Disconnect so that the disconnect does not trigger a new auto
                // connection.
                GetMaster().ConnectBehaviour = ConnectBehaviourType.STOP;
                GetMaster().Disconnect(-1);
                // The pause image and text mark the paused state that OnPaint and onLoadFileBtn
                // check.
                mStart.Image = AppBase.Properties.Resources.PauseHS;
                mStart.Text = Resources.strPaused;
            }
            else
            {
                mStart.Image = AppBase.Properties.Resources.PlayHS;
                mStart.Text = Resources.strEnabled;
                // Disabled so that it cannot be pressed again before the timer tick re-enables it.
                this.mStart.Enabled = false;
                // Resuming only changes the connect behaviour. The master connects again on its
                // own.
                GetMaster().ConnectBehaviour = ConnectBehaviourType.AUTOCONNECT_DISCONNECT;
            }
        }
        /// <summary>
        /// Asks for confirmation, switches to RAM if needed, copies RAM to flash, then restores the
        /// previous page. The dialog title is the button text with every "&amp;&amp;" pair removed.
        /// </summary>
        void onCopyRAM2Flash(System.Object inSender, System.EventArgs inEventArgs)
        {
            try
            {
                // break on user request
                if (DialogResult.Yes != System.Windows.Forms.MessageBox.Show(this, String.Format(Resources.strCopyRAMToFlashWarning), ((Button)inSender).Text.Replace("&&", String.Empty), MessageBoxButtons.YesNo, MessageBoxIcon.Asterisk, MessageBoxDefaultButton.Button1))
                {
                    return;
                }
                // The wait cursor is reset in finally, covering both the early returns and
                // exceptions.
                this.Cursor = Cursors.WaitCursor;
                var control = (Control)inSender;
                // Remembered so that the page can be restored after the copy.
                var oldPage = this.GetMaster().ActivePage;

                // Copying to flash needs RAM as the active page. If switching fails, nothing is
                // copied, and the finally block still restores the cursor.
                if(oldPage != ECUPage.RAM && !onSetPage(ECUPage.RAM)) return;
                // copyPage2Page reports success as a bool. On failure the master's LastErrorEnum
                // describes the cause.
                if (GetMaster().copyPage2Page(ECUPage.RAM, ECUPage.FLASH))
                {
                    mBaseHandler?.ShowMessage(MessageType.Info, Resources.strCopiedRamToFlash, null);
                }
                else
                {
                    // The error message starts with the pressing button's text, followed by the
                    // description of the master's last error.
                    mBaseHandler?.ShowMessage(MessageType.Error, control.Text + ": " + EnumDescConverter.GetDescription(GetMaster().LastErrorEnum) + " ", null);
                }
                // The page that was active before is restored whether or not the copy succeeded.
                // The result of this switch is only logged.
                if (oldPage != ECUPage.RAM) onSetPage(oldPage);
            }
            finally
            {
                this.Cursor = Cursors.Default;
            }
        }
        /// <summary>
        /// Copies the flash page to RAM without a confirmation dialog and logs the result.
        /// </summary>
        void onCopyFlash2RAM(System.Object inSender, System.EventArgs inEventArgs)
        {
            try
            {
                this.Cursor = Cursors.WaitCursor;
                var control = (Control)inSender;
                // Unlike the RAM to flash copy, this does not switch the active page first.
                if (GetMaster().copyPage2Page(ECUPage.FLASH, ECUPage.RAM))
                    mBaseHandler?.ShowMessage(MessageType.Info, Resources.strCopiedFlashToRam, null);
                else
                    mBaseHandler?.ShowMessage(MessageType.Error, control.Text + ": " + EnumDescConverter.GetDescription(GetMaster().LastErrorEnum) + " ", null);
            }
            finally
            {
                this.Cursor = Cursors.Default;
            }
        }

        /// <summary>
        /// Upload is delegated entirely to the tab helper with this control and the module.
        /// </summary>
        void onUploadTab(System.Object inSender, System.EventArgs inEventArgs)
        {
            mBaseHandler.UploadCalibData(this, mModule);
        }
        /// <summary>
        /// Enabled only after a connect with CAL_PAG and a known active page.
        /// </summary>
        void onDownloadTab(System.Object inSender, System.EventArgs inEventArgs)
        {
            // Download needs RAM as the active page and is abandoned if switching fails. Diff mode
            // is used only when pages can be switched and the unit reports its calibration pages
            // as frozen.
            if (!onSetPage(ECUPage.RAM)) return;
            RespGetPAGProcessorInfo info = GetMaster().PAGProcInfo;
            // For example, PAG info present, mPageFeature true and the CAL_PAGEs_FROZEN bit set
            // gives diff true. Missing any of them gives a full download.
            bool diff = info != null && mPageFeature && (info.Properties & PAGProperties.CAL_PAGEs_FROZEN) > 0;
            mBaseHandler.DownloadCalibData(this, mModule, diff);
        }
        /// <summary>
        /// The button text, with "&amp;&amp;" pairs removed, is passed as the method name together
        /// with the master and the program node.
        /// </summary>
        void onFlashTab(object sender, EventArgs e)
        {
            var method = mFlashProgram.Text.Replace("&&", String.Empty);
            mBaseHandler.ShowNotImplemented(this, method, mModule, GetMaster() as XCPMaster, mPgManager);
        }
        /// <summary>
        /// Enabled only when mPageFeature is true.
        /// </summary>
        void onSetPageBtn(System.Object inSender, System.EventArgs inEventArgs)
        {
            // The page toggles only between FLASH and RAM. Any other active page, such as NotSet,
            // leaves the page unchanged.
            switch (GetMaster().ActivePage)
            {
                case ECUPage.FLASH:
                    onSetPage(ECUPage.RAM);
                    break;
                case ECUPage.RAM:
                    onSetPage(ECUPage.FLASH);
                    break;
            }
        }
        /// <summary>
        /// Chooses, replaces or removes the seed and key library. onConnectionChanged also calls it
        /// when a protected unit is found with no library loaded.
        /// </summary>
        void onLoadFileBtn(System.Object inSender, System.EventArgs inEventArgs)
        {
            var loadFileDlg = ApplicationPaths.getOpenFileDlg();
            loadFileDlg.Title = Resources.strSeedKeyTitle;
            loadFileDlg.CheckFileExists = true;
            loadFileDlg.Filter = Resources.strDLLFileFilter;
            // The dialog starts at the stored library path, falling back to the folder of the
            // project file.
            loadFileDlg.setInitialFile(Properties.Settings.Default.SeedAndKeyPathXCP, System.IO.Path.GetDirectoryName(mAppBase.GetFilePath()));
            // Show the open file dialog
            if (DialogResult.OK != loadFileDlg.ShowDialog(this))
            {
                // Cancelling the file dialog offers to remove the stored library. Confirming
                // clears the setting and disposes the loaded library.
                if (!String.IsNullOrEmpty(Properties.Settings.Default.SeedAndKeyPathXCP) && DialogResult.Yes == System.Windows.Forms.MessageBox.Show(this, String.Format(Resources.strQueryRemoveSeedAndKey, Properties.Settings.Default.SeedAndKeyPathXCP), loadFileDlg.Title, MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1))
                {
                    this.mPutSeed.ForeColor = System.Drawing.SystemColors.WindowText;
                    // A cleared setting means the next OnHandleCreated loads no library.
                    Properties.Settings.Default.SeedAndKeyPathXCP = null;
                    if (GetMaster().SeedAndKeyDLL != null)
                    {
                        GetMaster().SeedAndKeyDLL.Dispose();
                        GetMaster().SeedAndKeyDLL = null;
                    }
                }
                return;
            }

            // The path is stored before the library is validated. A file that then fails to load
            // stays in the settings and is tried again at the next handle creation.
            Properties.Settings.Default.SeedAndKeyPathXCP = loadFileDlg.FileName;
            // Any exception from disposing the old library or loading the new one is reported here
            // with the file name, and the button turns red.
            try
            {
                // remove old one
                if (GetMaster().SeedAndKeyDLL != null)
                {
                    // The old library is released before the new one is loaded, so a failed load
                    // leaves the master without a library.
                    GetMaster().SeedAndKeyDLL.Dispose();
                    GetMaster().SeedAndKeyDLL = null;
                }
                // try to interface the file
                var converter = new NativeSKDLL(loadFileDlg.FileName);
                // The library is kept only if it reports the FUNCTION type. Otherwise it is
                // disposed and the previous library is already gone.
                if ((converter.Type & SKType.XCP) == 0)
                {
                    converter.Dispose();
                    System.Windows.Forms.MessageBox.Show(this, String.Format(Resources.strFailedSeedKeyFile, "XCP"), loadFileDlg.Title, MessageBoxButtons.OK);
                    return;
                }
                // The new library takes effect for the next seed and key exchange of the master.
                GetMaster().SeedAndKeyDLL = converter;
                this.mPutSeed.ForeColor = System.Drawing.Color.Green;
                mBaseHandler?.ShowMessage(MessageType.Info, string.Format(Resources.strMsgSetSeeKeyDLL, loadFileDlg.FileName), null);
                // restart master if connected
                if (mStart.Text != Resources.strPaused)
                {
                    // Pressing the button twice in code first stops and disconnects, then
                    // re-enables auto connect. The next connection then uses the newly loaded seed
                    // and key library. This is skipped while paused so the paused state is kept.
                    OnStartBtn(this.mStart, EventArgs.Empty);
                    // The second call switches back to auto connect and disables the start button
                    // until the next timer tick.
                    OnStartBtn(this.mStart, EventArgs.Empty);
                }
            }
            catch (Exception e)
            {
                this.mPutSeed.ForeColor = Color.Red;
                CommonTaskDialog.MessageBox(this, loadFileDlg.Title, 
                    String.Format(Resources.strFailedToUseSeedKey, Path.GetFileName(loadFileDlg.FileName)),
                    e.Message, eButtons.OK, eIcons.Error);
            }
        }
        /// <summary>
        /// The dialog title is formatted with the media node's text.
        /// </summary>
        void onCompareTab(System.Object inSender, System.EventArgs inEventArgs)
        {
            var title = String.Format(Resources.strComparePagesTitle, mMaster);
            // Compare needs checksum data from the description file. Without it only a notice is
            // shown.
            if (mChecksum == null)
            {
                System.Windows.Forms.MessageBox.Show(this, String.Format(Resources.strComparePagesUnsupported, mMaster), title, MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }
            // The compare dialog receives the module, the live master and the checksum node's
            // CheckSum value, and is disposed after it closes.
            using (DlgCompareData dlg = new DlgCompareData(mModule, GetMaster(), mChecksum.CheckSum, null))
            {
                dlg.Text = title;
                dlg.ShowDialog(this);
            }
        }
        /// <summary>
        /// Launched through AppBase.Extensions.executeProcess with this control as owner and a
        /// normal window style.
        /// </summary>
        void onTelnetSession(object sender, EventArgs e)
        {
            // Telnet is started with the master address and the configured port as arguments.
            AppBase.Extensions.executeProcess(this, Resources.strMsgTelnetFile, String.Format(@"{0} {1}", GetMaster().Address, AppBase.Properties.Settings.Default.TelnetPort), ProcessWindowStyle.Normal);
        }
        /// <summary>
        /// The button is visible only for Ethernet media and disabled for loopback addresses.
        /// </summary>
        void onFTPSession(object sender, EventArgs e)
        {
            // Builds an ftp URI with the configured path, port, user and decrypted password, and
            // opens it with explorer.exe.
            var uri = new UriBuilder("ftp", GetMaster().Address.ToString());
            // The relative directory, the port and the user come from the settings.
            uri.Path = Properties.Settings.Default.FTPRelativeDir;
            uri.Port = AppBase.Properties.Settings.Default.FTPPort;
            uri.UserName = Properties.Settings.Default.FTPUser;
            // The stored password is decrypted and turned back into a plain string to build the
            // URI.
            uri.Password = Properties.Settings.Default.FTPPass.DecryptString().ToInsecureString();
            // explorer.exe receives the complete URI as its argument.
            AppBase.Extensions.executeProcess("explorer.exe", uri.ToString());
        }
        /// <summary>
        /// Opens a telnet client to the master's address, waits, sends the configured reset command
        /// and logs the outcome. It runs synchronously in the click handler.
        /// </summary>
        void onResetECU(object sender, EventArgs e)
        {
            // The client is disposed when the using block ends, on each of the three exit paths.
            using (var client = new TelnetClient(GetMaster().Address, AppBase.Properties.Settings.Default.TelnetPort, 0, bravelia.ASAP2.Properties.Settings.Default.TTL))
            {
                if (!client.Connect())
                {
                    mBaseHandler?.ShowMessage(MessageType.Warning, Resources.strConnectTelnetFail, null);
                    return;
                }
                // The reset command is sent only after waiting the configured telnet timeout
                // following the connect.
                Thread.Sleep(AppBase.Properties.Settings.Default.TelnetTimeout);
                // The command is terminated with CR LF.
                if (!client.sendSync(Properties.Settings.Default.TelnetResetCmd + "\r\n"))
                {
                    mBaseHandler?.ShowMessage(MessageType.Warning, Resources.strTelnetRestFail, null);
                    return;
                }

                mBaseHandler?.ShowMessage(MessageType.Info, Resources.strTelnetResetSucc, null);
            }
        }

        /// <summary>
        /// Success and failure are both logged, and the caller decides whether to go on.
        /// </summary>
        bool onSetPage(ECUPage inPage)
        {
            // The page switch happens in the master. This wrapper only adds the log messages.
            bool success = GetMaster().setPage(inPage);
            if (success) mBaseHandler?.ShowMessage(MessageType.Info, String.Format(Resources.strMsgSetActivePage, EnumDescConverter.GetDescription(inPage)), null);
            else mBaseHandler?.ShowMessage(MessageType.Error, String.Format(Resources.strMsgFailedToSetActivePage, EnumDescConverter.GetDescription(inPage)), null);
            // Callers use the result: the RAM-to-flash copy and download stop on false.
            return success;
        }

        /// <summary>
        /// On becoming visible, the measurement list is refilled for the selected DAQ row, so it
        /// reflects the current master DAQ setup.
        /// </summary>
        protected override void OnVisibleChanged(EventArgs e)
        {
            base.OnVisibleChanged(e);
            // show current info if tab is visible
            if (this.Visible && mDAQView != null && mDAQView.SelectedRows.Count > 0)
                onDAQCellContentClick(((List<DAQToEvtMap>)mDAQView.DataSource)[this.mDAQView.SelectedRows[0].Index]);
        }
        /// <summary>
        /// Header clicks give a row index of -1 and are ignored, as are clicks outside the Use
        /// column.
        /// </summary>
        void onDAQCellContentClick(System.Object inSender, System.Windows.Forms.DataGridViewCellEventArgs e)
        {
            // only check element 0
            if (e.ColumnIndex != 0 || e.RowIndex < 0 || e.RowIndex >= mDAQView.RowCount) return;
            onDAQCellContentClick(mDAQView.Rows[e.RowIndex]);
        }
        /// <summary>
        /// Only the space key is handled. Other keys keep the grid's default behaviour.
        /// </summary>
        void onDataKeyPress(object sender, KeyPressEventArgs e)
        { 
            // The space key toggles the selected row, matching a click on its checkbox.
            if (e.KeyChar == ' ') // process space key
            {
                var row = mDAQView.SelectedRows.Count > 0 ? mDAQView.SelectedRows[0] : null;
                if (row != null)
                {
                    onDAQCellContentClick(row);
                    e.Handled = true;
                }
            }
        }
        /// <summary>
        /// Inverts the Use value, reapplies the measurement state through the helper, then
        /// refreshes the measurement list for that row's mapping.
        /// </summary>
        void onDAQCellContentClick(DataGridViewRow row)
        {
            // A click toggles the Use checkbox and restarts measurement. The cell value must
            // already hold a bool.
            row.Cells[0].Value = !(bool)row.Cells[0].Value;
            // Called with true after every toggle, so the changed DAQ selection is applied at
            // once.
            mBaseHandler.ApplyChildState(true);
            onDAQCellContentClick(((List<DAQToEvtMap>)mDAQView.DataSource)[row.Index]);
        }
        /// <summary>
        /// With no selected row the list keeps its previous contents.
        /// </summary>
        void onDAQSelectionChanged(object sender, EventArgs e)
        {
            if(mDAQView.SelectedRows.Count == 0) return;
            onDAQCellContentClick(((List<DAQToEvtMap>)mDAQView.DataSource)[mDAQView.SelectedRows[0].Index]);
        }

        /// <summary>
        /// Lists every ODT entry of the master DAQ lists whose numbers belong to the given mapping,
        /// in DAQ, ODT and entry order.
        /// </summary>
        void onDAQCellContentClick(DAQToEvtMap inMap)
        {
            // fills the listbox
            try
            {
                mlbMeasureConfigured.Text = String.Format(Resources.strMeasurementsConfigured, inMap.EventName);
                this.mMeasurementList.BeginUpdate();
                this.mMeasurementList.Items.Clear();
                this.mMeasurementList.ForeColor = Color.Blue;
                // Only DAQ lists mapped to the chosen event are listed, one line per ODT entry.
                foreach (var daq in GetMaster().DAQs.Where(m => inMap.DAQNoList.Contains(m.DAQNo)))
                {
                    // Each ODT key is the ODT number, and its value holds that ODT's entries.
                    foreach (var kvp in daq.ODTs)
                    {
                        foreach (ODTEntry odt in kvp.Value)
                        {
                            var line = new StringBuilder();
                            // Example line: "DAQ=1, ODT=0, Offset=4, Len=2 " followed by the
                            // measurement name and its element size.
                            line.Append($"DAQ={daq.DAQNo}, ODT={kvp.Key}, Offset={odt.DataOffset}, Len={odt.Size} ");
                            A2LMEASUREMENT a2l = odt.Measurement;
                            // Non-array measurements give a size of 1 or less, so their plain name
                            // is used.
                            int arraySize = (a2l.getArraySize());
                            int elemSize = a2l.DataType.getSizeInByte();
                            // Array elements get a 1-based index. For example, entry Index 0 of a
                            // 4-element array shows as ARRAY[name][1/4].
                            var name = arraySize > 1 ? $"ARRAY[{a2l.Name}][{odt.Index + 1}/{arraySize}]" : a2l.Name;
                             line.Append(name);
                             line.Append($" Elm={elemSize} Byte");
                            this.mMeasurementList.Items.Add(line.ToString());
                        }
                    }
                }
            }
            finally
            {
                // EndUpdate runs even after an exception, so the list is never left in update
                // mode.
                this.mMeasurementList.EndUpdate();
                // An empty list shows a gray placeholder. This runs in finally, so it also covers
                // an exception while filling.
                if (mMeasurementList.Items.Count == 0)
                {
                    this.mMeasurementList.ForeColor = System.Drawing.SystemColors.GrayText;
                    this.mMeasurementList.Items.Add(Properties.Resources.strNoMeasurementsToConfigure);
                }
            }
        }

        /// <summary>
        /// Order matters: the tab index is read while the tab control is still alive, the flag is
        /// set before anything is torn down, and the master is stopped last.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // The selected tab is saved here and restored in the constructor, clamped to the last
            // existing tab.
            Properties.Settings.Default.ViewDataCtrlTabIndex = mTabControl.SelectedIndex;
            // Setting the flag first makes late state change callbacks return before they post to
            // this control.
            mIsDisposed = true;
            // Only the designer container is disposed here. Child controls go with base.Dispose.
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
            // The master is stopped and disconnected after the base dispose, so auto connect
            // cannot reopen the connection.
            GetMaster().ConnectBehaviour = ConnectBehaviourType.STOP;
            // STOP is set first so that this disconnect does not start a new auto connection.
            GetMaster().Disconnect(0);
            // The owning view is told to stop its connection process once the master is down.
            mAppBase.StopConnectionProcess();
        }

        /// <summary>
        /// Runs on the UI thread for every master state change, once the master has posted it.
        /// Exceptions are swallowed, and the grid is refreshed in finally.
        /// </summary>
        void onConnectionChanged()
        {
            try
            {
                // mPause stops onTimer from refreshing the status grid while the fields below are
                // half updated. The finally block always clears it and repaints.
                mPause = true;
                // Disconnect clears the device strings and disables all page and transfer actions.
                // Image index 2 then makes the CAL_PAG path below report an invalid connection.
                if (GetMaster()?.Connected == false)
                {
                    mBaseHandler?.ShowMessage(MessageType.Info, Resources.strMsgDisconnected, null);
                    mCopyRAM2Flash.Enabled = mCopyFlash2RAM.Enabled = mSetPage.Enabled = mCompare.Enabled = mUpload.Enabled = mDownload.Enabled = mFlashProgram.Enabled = false;
                    // The validity flag is cleared so that later logic treats the connection as
                    // invalid.
                    mConnectionValid = false;
                    mStrDevice = mStrId = null;
                    mTabPage.ImageIndex = 2;
                    return;
                }
                mBaseHandler?.ShowMessage(MessageType.Info, Resources.strMsgConnected, null);
                // Without a connect response, only the connected message is logged and the button
                // states are left unchanged.
                RespConnect connectInfo = GetMaster().ConnectResponse;
                if (connectInfo != null)
                {
                    // A mismatch between the description file and the unit's connect response is
                    // only logged as a warning. The connection continues.
                    if (mProtocolLayer.MaxCTO != connectInfo.MaxCTO)
                        mBaseHandler?.ShowMessage(MessageType.Warning, string.Format(Resources.strWarningXCP_CTO_DTO_Difference, Environment.NewLine, "MAX_CTO", mProtocolLayer.MaxCTO, connectInfo.MaxCTO), null);
                    if (mProtocolLayer.MaxDTO != connectInfo.MaxDTO)
                        mBaseHandler?.ShowMessage(MessageType.Warning, string.Format(Resources.strWarningXCP_CTO_DTO_Difference, Environment.NewLine, "MAX_DTO", mProtocolLayer.MaxDTO, connectInfo.MaxDTO), null);

                    // The DAQ view is rebound to a fresh list on every connect, one entry per
                    // mapping the master built.
                    var maps = new List<DAQToEvtMap>();
                    // Each master mapping becomes one grid row carrying its DAQ list and event.
                    foreach (var kvp in GetMaster().DAQAndEvtMap)
                        maps.Add(new DAQToEvtMap(kvp.Value.DAQList, kvp.Value.Evt));
                    // Replacing DataSource clears the previous rows and selection.
                    mDAQView.DataSource = maps;

                    RespGetStatus statusInfo = GetMaster().StatusResponse;
                    // When GET_SEED is supported, resources are protected and no library is
                    // loaded, the user is prompted for one at once.
                    if (statusInfo != null && mProtocolLayer.OptionalCmds.Contains("GET_SEED") && GetMaster().SeedAndKeyDLL == null && statusInfo.ResourceProtectionState != ResourceType.NONE)
                    {
                        mPutSeed.ForeColor = Color.Red;
                        // The dialog may restart the connection through OnStartBtn, which posts
                        // another state change handled after this call returns.
                        onLoadFileBtn(mPutSeed, EventArgs.Empty);
                    }

                    // Reset on every connect so that a failed ID read shows the not-supported
                    // text.
                    mStrId = Resources.strNotSupported;
                    byte[] id;
                    // The ID keeps the not-supported text unless getID succeeds and returns bytes.
                    // Trailing trimmer characters are then removed.
                    if (GetMaster().getID(Properties.Settings.Default.XCPGetIDType, out id) && id != null)
                        mStrId = Encoding.Default.GetString(id).Trim(CommMaster.mStrTrimmer);

                    // All page and transfer buttons are disabled first. Each is then enabled again
                    // only when its resource and command checks pass.
                    mCopyRAM2Flash.Enabled = mCopyFlash2RAM.Enabled = mSetPage.Enabled = mCompare.Enabled = mUpload.Enabled = mDownload.Enabled = mFlashProgram.Enabled = false;

                    // Page actions, the device text and the adaptive characteristics are handled
                    // only when the unit offers CAL_PAG.
                    if ((connectInfo.Resource & ResourceType.CAL_PAG) > 0)
                    {
                        if (statusInfo != null && (statusInfo.ResourceProtectionState & ResourceType.CAL_PAG) == 0)
                            mBaseHandler?.ShowMessage(MessageType.Info, string.Format(Resources.strResourceUnlockedMsg, ResourceType.CAL_PAG), null);
                        // mConnectionValid is read from the tab image index right after this call.
                        mStrDevice = mBaseHandler?.CheckEpk(mModule.RefModPar);
                        mBaseHandler?.ShowMessage(MessageType.Info, string.Format(Resources.strMsgActivePage, EnumDescConverter.GetDescription(GetMaster().ActivePage)), null);
                        // The connection counts as valid only while the tab image index is below
                        // 2. The disconnect branch sets it to 2.
                        mConnectionValid = mTabPage.ImageIndex < 2;
                        // Upload and download need a known active page.
                        mUpload.Enabled = mDownload.Enabled = GetMaster().ActivePage != ECUPage.NotSet;

                        // Page switching needs SET_CAL_PAGE to be allowed and at least one DATA
                        // memory segment with more than one page. A missing module parameter node
                        // gives null and therefore false.
                        mPageFeature = GetMaster().isAllowedRequest("SET_CAL_PAGE")
                            && mModule.RefModPar?.getNodeList<A2LMEMORY_SEGMENT>(false)
                                .Where(segment => segment.PrgType == MEMORYPRG_TYPE.DATA)
                                .FirstOrDefault(segment => segment.getNodeList<A2LXCP_PAGE>(true).Count > 1) != null;
                        // Page switching and page copying both depend on mPageFeature. Copying
                        // also needs COPY_CAL_PAGE.
                        mSetPage.Enabled = mPageFeature;
                        mCopyRAM2Flash.Enabled = mCopyFlash2RAM.Enabled = mPageFeature && GetMaster().isAllowedRequest("COPY_CAL_PAGE");
                        // Compare needs BUILD_CHECKSUM on the unit and checksum data in the
                        // description file.
                        mCompare.Enabled = GetMaster().isAllowedRequest("BUILD_CHECKSUM") && mChecksum != null;

                        var project = mModule.getParent<A2LPROJECT>();
                        // Adaptive characteristics are registered with the project's data files on
                        // each CAL_PAG connect.
                        GetMaster().addAdaptiveCharacteristics(project, ((ProjectTag)project.Tag).DataFiles);
                    }
                    else
                    {
                        // Without CAL_PAG, the tab image is set to index 0 here.
                        mTabPage.ImageIndex = 0;
                        // ImageIndex was just set to 0, so mConnectionValid is always true on this
                        // path.
                        mConnectionValid = mTabPage.ImageIndex == 0;
                    }

                    // Measuring is applied only when the OnlineMeasuring setting is on, and the
                    // unlocked message only when DAQ is unprotected.
                    if (mConnectionValid && (connectInfo.Resource & ResourceType.DAQ) > 0)
                    {
                        if (statusInfo != null && (statusInfo.ResourceProtectionState & ResourceType.DAQ) == 0)
                            mBaseHandler?.ShowMessage(MessageType.Info, string.Format(Resources.strResourceUnlockedMsg, ResourceType.DAQ), null);
                        if (Properties.Settings.Default.OnlineMeasuring)
                            mBaseHandler?.ApplyChildState(true);
                    }
                    // Program is enabled only when the PGM resource is offered and reported as
                    // unlocked. A missing status response keeps it disabled.
                    if (mConnectionValid && (connectInfo.Resource & ResourceType.PGM) > 0 && statusInfo != null && (statusInfo.ResourceProtectionState & ResourceType.PGM) == 0)
                    {
                        // mConnectionValid is true inside this branch, so the button is enabled.
                        mFlashProgram.Enabled = mConnectionValid;
                        mBaseHandler?.ShowMessage(MessageType.Info, string.Format(Resources.strResourceUnlockedMsg, ResourceType.PGM), null);
                    }
                    // STIM has no button and is only reported when it is unprotected.
                    if (mConnectionValid && (connectInfo.Resource & ResourceType.STIM) > 0 && statusInfo != null && (statusInfo.ResourceProtectionState & ResourceType.STIM) == 0)
                    {
                        mBaseHandler?.ShowMessage(MessageType.Info, string.Format(Resources.strResourceUnlockedMsg, ResourceType.STIM), null);
                    }
                }
            }
            catch { }
            finally
            {
                // The repaint runs before mPause is cleared, so the grid shows the new state even
                // between timer ticks.
                mDataGridViewStatus.Refresh();
                mPause = false;
            }
        }

        /// <summary>
        /// Designer layout. It builds the tab control with the connection and DAQ pages, the
        /// actions column (connection, seed and key, page, two copies, upload, download, program
        /// and compare above a stretching spacer row, then reset, FTP and telnet), and the virtual
        /// status grid. It also wires CellPainting to OnPaint, the button clicks, the DAQ grid
        /// events and the timer tick.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.Windows.Forms.GroupBox grpStatus;
            System.Windows.Forms.DataGridViewCellStyle statusCellStyle = new System.Windows.Forms.DataGridViewCellStyle();
            this.mDataGridViewStatus = new AppBase.ExDataGridView();
            this.mColName = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.mColValue = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.lblASAP2 = new System.Windows.Forms.Label();
            this.mTimeOutValues = new System.Windows.Forms.Label();
            this.lbModelInfo = new System.Windows.Forms.Label();
            this.mTelnetSession = new System.Windows.Forms.Button();
            this.mFTPSession = new System.Windows.Forms.Button();
            this.mResetECU = new System.Windows.Forms.Button();
            this.mCompare = new System.Windows.Forms.Button();
            this.mFlashProgram = new System.Windows.Forms.Button();
            this.mDownload = new System.Windows.Forms.Button();
            this.mUpload = new System.Windows.Forms.Button();
            this.mCopyFlash2RAM = new System.Windows.Forms.Button();
            this.mCopyRAM2Flash = new System.Windows.Forms.Button();
            this.mSetPage = new System.Windows.Forms.Button();
            this.mPutSeed = new System.Windows.Forms.Button();
            this.mStart = new System.Windows.Forms.Button();
            this.mlbMeasureConfigured = new System.Windows.Forms.GroupBox();
            this.mMeasurementList = new AppBase.ExListBox();
            this.mDAQView = new AppBase.ExDataGridView();
            this.mUseDAQ = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            this.mDAQNo = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.mDAQType = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.mMaxODT = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.mMaxODTEntries = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.mFixed = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            this.mEvtChnName = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.mEvtChnNo = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.mTimeCycle = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.mEvtChnPrio = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.mEvtChnMax = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.mHiddenColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.mDescription = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.mDAQBindingSource = new System.Windows.Forms.BindingSource(this.components);
            this.mDAQDesc = new AppBase.ExLabel();
            this.mTimer = new System.Windows.Forms.Timer(this.components);
            this.tooltip = new System.Windows.Forms.ToolTip(this.components);
            this.mTabControl = new AppBase.ExTabControl();
            this.mConnInfoPage = new System.Windows.Forms.TabPage();
            this.mDAQPage = new System.Windows.Forms.TabPage();
            grpStatus = new System.Windows.Forms.GroupBox();
            System.Windows.Forms.GroupBox grpInfo = new System.Windows.Forms.GroupBox();
            System.Windows.Forms.TableLayoutPanel tlpInfo = new System.Windows.Forms.TableLayoutPanel();
            System.Windows.Forms.Label lblTimings = new System.Windows.Forms.Label();
            System.Windows.Forms.Label lblDevice = new System.Windows.Forms.Label();
            System.Windows.Forms.Label lblName = new System.Windows.Forms.Label();
            System.Windows.Forms.GroupBox grpActions = new System.Windows.Forms.GroupBox();
            System.Windows.Forms.TableLayoutPanel tlpActions = new System.Windows.Forms.TableLayoutPanel();
            System.Windows.Forms.GroupBox grpDAQ = new System.Windows.Forms.GroupBox();
            System.Windows.Forms.TableLayoutPanel tlpDAQ = new System.Windows.Forms.TableLayoutPanel();
            System.Windows.Forms.TableLayoutPanel tlpMain = new System.Windows.Forms.TableLayoutPanel();
            grpStatus.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.mDataGridViewStatus)).BeginInit();
            grpInfo.SuspendLayout();
            tlpInfo.SuspendLayout();
            grpActions.SuspendLayout();
            tlpActions.SuspendLayout();
            grpDAQ.SuspendLayout();
            tlpDAQ.SuspendLayout();
            this.mlbMeasureConfigured.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.mDAQView)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.mDAQBindingSource)).BeginInit();
            tlpMain.SuspendLayout();
            this.mTabControl.SuspendLayout();
            this.mConnInfoPage.SuspendLayout();
            this.mDAQPage.SuspendLayout();
            this.SuspendLayout();
            // 
            // grpStatus
            // 
            grpStatus.AutoSize = true;
            grpStatus.Controls.Add(this.mDataGridViewStatus);
            grpStatus.Dock = System.Windows.Forms.DockStyle.Fill;
            grpStatus.Location = new System.Drawing.Point(150, 90);
            grpStatus.Name = "grpStatus";
            grpStatus.Size = new System.Drawing.Size(449, 274);
            grpStatus.TabIndex = 1;
            grpStatus.TabStop = false;
            grpStatus.Text = "Status";
            // 
            // mDataGridViewStatus
            // 
            this.mDataGridViewStatus.AllowUserToAddRows = false;
            this.mDataGridViewStatus.AllowUserToDeleteRows = false;
            this.mDataGridViewStatus.AllowUserToResizeColumns = false;
            this.mDataGridViewStatus.AllowUserToResizeRows = false;
            this.mDataGridViewStatus.BackgroundColor = System.Drawing.SystemColors.Window;
            this.mDataGridViewStatus.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.mDataGridViewStatus.CellBorderStyle = System.Windows.Forms.DataGridViewCellBorderStyle.None;
            this.mDataGridViewStatus.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.mDataGridViewStatus.ColumnHeadersVisible = false;
            this.mDataGridViewStatus.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.mColName,
            this.mColValue});
            this.mDataGridViewStatus.Dock = System.Windows.Forms.DockStyle.Fill;
            this.mDataGridViewStatus.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.mDataGridViewStatus.Location = new System.Drawing.Point(3, 18);
            this.mDataGridViewStatus.MultiSelect = false;
            this.mDataGridViewStatus.Name = "mDataGridViewStatus";
            this.mDataGridViewStatus.ReadOnly = true;
            this.mDataGridViewStatus.RowHeadersVisible = false;
            this.mDataGridViewStatus.ShowCellErrors = false;
            this.mDataGridViewStatus.ShowCellToolTips = false;
            this.mDataGridViewStatus.ShowEditingIcon = false;
            this.mDataGridViewStatus.ShowRowErrors = false;
            this.mDataGridViewStatus.Size = new System.Drawing.Size(443, 253);
            this.mDataGridViewStatus.StandardTab = true;
            this.mDataGridViewStatus.TabIndex = 0;
            this.mDataGridViewStatus.VirtualMode = true;
            this.mDataGridViewStatus.CellPainting += new System.Windows.Forms.DataGridViewCellPaintingEventHandler(this.OnPaint);
            // 
            // mColName
            // 
            this.mColName.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.AllCells;
            statusCellStyle.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleRight;
            this.mColName.DefaultCellStyle = statusCellStyle;
            this.mColName.HeaderText = "";
            this.mColName.Name = "mColName";
            this.mColName.ReadOnly = true;
            this.mColName.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.mColName.Width = 5;
            // 
            // mColValue
            // 
            this.mColValue.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.mColValue.HeaderText = "";
            this.mColValue.Name = "mColValue";
            this.mColValue.ReadOnly = true;
            this.mColValue.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            // 
            // grpInfo
            // 
            grpInfo.AutoSize = true;
            grpInfo.Controls.Add(tlpInfo);
            grpInfo.Dock = System.Windows.Forms.DockStyle.Top;
            grpInfo.Location = new System.Drawing.Point(150, 3);
            grpInfo.Name = "grpInfo";
            grpInfo.Size = new System.Drawing.Size(449, 81);
            grpInfo.TabIndex = 0;
            grpInfo.TabStop = false;
            grpInfo.Text = "Information";
            // 
            // tlpInfo
            // 
            tlpInfo.AutoSize = true;
            tlpInfo.ColumnCount = 2;
            tlpInfo.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            tlpInfo.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            tlpInfo.Controls.Add(this.lblASAP2, 1, 0);
            tlpInfo.Controls.Add(lblTimings, 0, 2);
            tlpInfo.Controls.Add(this.mTimeOutValues, 1, 2);
            tlpInfo.Controls.Add(lblDevice, 0, 1);
            tlpInfo.Controls.Add(this.lbModelInfo, 1, 1);
            tlpInfo.Controls.Add(lblName, 0, 0);
            tlpInfo.Dock = System.Windows.Forms.DockStyle.Top;
            tlpInfo.GrowStyle = System.Windows.Forms.TableLayoutPanelGrowStyle.FixedSize;
            tlpInfo.Location = new System.Drawing.Point(3, 18);
            tlpInfo.Name = "tlpInfo";
            tlpInfo.RowCount = 3;
            tlpInfo.RowStyles.Add(new System.Windows.Forms.RowStyle());
            tlpInfo.RowStyles.Add(new System.Windows.Forms.RowStyle());
            tlpInfo.RowStyles.Add(new System.Windows.Forms.RowStyle());
            tlpInfo.Size = new System.Drawing.Size(443, 60);
            tlpInfo.TabIndex = 6;
            // 
            // lblASAP2
            // 
            this.lblASAP2.AutoSize = true;
            this.lblASAP2.Location = new System.Drawing.Point(59, 0);
            this.lblASAP2.Name = "lblASAP2";
            this.lblASAP2.Size = new System.Drawing.Size(34, 20);
            this.lblASAP2.TabIndex = 1;
            this.lblASAP2.Text = "ASAP2";
            this.lblASAP2.UseCompatibleTextRendering = true;
            // 
            // lblTimings
            // 
            lblTimings.AutoSize = true;
            lblTimings.Location = new System.Drawing.Point(3, 40);
            lblTimings.Name = "lblTimings";
            lblTimings.Size = new System.Drawing.Size(50, 13);
            lblTimings.TabIndex = 4;
            lblTimings.Text = "Timings:";
            // 
            // mTimeOutValues
            // 
            this.mTimeOutValues.AutoSize = true;
            this.mTimeOutValues.Location = new System.Drawing.Point(59, 40);
            this.mTimeOutValues.Name = "mTimeOutValues";
            this.mTimeOutValues.Size = new System.Drawing.Size(22, 20);
            this.mTimeOutValues.TabIndex = 5;
            this.mTimeOutValues.Text = "-";
            this.mTimeOutValues.UseCompatibleTextRendering = true;
            // 
            // lblDevice
            // 
            lblDevice.AutoSize = true;
            lblDevice.Location = new System.Drawing.Point(3, 20);
            lblDevice.Name = "lblDevice";
            lblDevice.Size = new System.Drawing.Size(25, 20);
            lblDevice.TabIndex = 2;
            lblDevice.Text = Resources.lblDevice;
            lblDevice.UseCompatibleTextRendering = true;
            // 
            // lbModelInfo
            // 
            this.lbModelInfo.AutoSize = true;
            this.lbModelInfo.Location = new System.Drawing.Point(59, 20);
            this.lbModelInfo.Name = "lbModelInfo";
            this.lbModelInfo.Size = new System.Drawing.Size(26, 13);
            this.lbModelInfo.TabIndex = 3;
            this.lbModelInfo.Text = "-";
            // 
            // lblName
            // 
            lblName.AutoSize = true;
            lblName.Location = new System.Drawing.Point(3, 0);
            lblName.Name = "lblName";
            lblName.Size = new System.Drawing.Size(27, 20);
            lblName.TabIndex = 0;
            lblName.Text = "Name:";
            lblName.UseCompatibleTextRendering = true;
            // 
            // grpActions
            // 
            grpActions.AutoSize = true;
            grpActions.Controls.Add(tlpActions);
            grpActions.Dock = System.Windows.Forms.DockStyle.Fill;
            grpActions.Location = new System.Drawing.Point(3, 3);
            grpActions.Name = "grpActions";
            tlpMain.SetRowSpan(grpActions, 2);
            grpActions.Size = new System.Drawing.Size(141, 361);
            grpActions.TabIndex = 0;
            grpActions.TabStop = false;
            grpActions.Text = "Actions";
            // 
            // tlpActions
            // 
            tlpActions.AutoSize = true;
            tlpActions.ColumnCount = 1;
            tlpActions.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            tlpActions.Controls.Add(this.mTelnetSession, 0, 12);
            tlpActions.Controls.Add(this.mFTPSession, 0, 11);
            tlpActions.Controls.Add(this.mResetECU, 0, 10);
            tlpActions.Controls.Add(this.mCompare, 0, 8);
            tlpActions.Controls.Add(this.mFlashProgram, 0, 7);
            tlpActions.Controls.Add(this.mDownload, 0, 6);
            tlpActions.Controls.Add(this.mUpload, 0, 5);
            tlpActions.Controls.Add(this.mCopyFlash2RAM, 0, 4);
            tlpActions.Controls.Add(this.mCopyRAM2Flash, 0, 3);
            tlpActions.Controls.Add(this.mSetPage, 0, 2);
            tlpActions.Controls.Add(this.mPutSeed, 0, 1);
            tlpActions.Controls.Add(this.mStart, 0, 0);
            tlpActions.Dock = System.Windows.Forms.DockStyle.Fill;
            tlpActions.GrowStyle = System.Windows.Forms.TableLayoutPanelGrowStyle.FixedSize;
            tlpActions.Location = new System.Drawing.Point(3, 18);
            tlpActions.Name = "tlpActions";
            tlpActions.Padding = new System.Windows.Forms.Padding(6);
            tlpActions.RowCount = 14;
            tlpActions.RowStyles.Add(new System.Windows.Forms.RowStyle());
            tlpActions.RowStyles.Add(new System.Windows.Forms.RowStyle());
            tlpActions.RowStyles.Add(new System.Windows.Forms.RowStyle());
            tlpActions.RowStyles.Add(new System.Windows.Forms.RowStyle());
            tlpActions.RowStyles.Add(new System.Windows.Forms.RowStyle());
            tlpActions.RowStyles.Add(new System.Windows.Forms.RowStyle());
            tlpActions.RowStyles.Add(new System.Windows.Forms.RowStyle());
            tlpActions.RowStyles.Add(new System.Windows.Forms.RowStyle());
            tlpActions.RowStyles.Add(new System.Windows.Forms.RowStyle());
            tlpActions.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            tlpActions.RowStyles.Add(new System.Windows.Forms.RowStyle());
            tlpActions.RowStyles.Add(new System.Windows.Forms.RowStyle());
            tlpActions.RowStyles.Add(new System.Windows.Forms.RowStyle());
            tlpActions.RowStyles.Add(new System.Windows.Forms.RowStyle());
            tlpActions.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            tlpActions.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            tlpActions.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            tlpActions.Size = new System.Drawing.Size(135, 340);
            tlpActions.TabIndex = 15;
            // 
            // mTelnetSession
            // 
            this.mTelnetSession.AutoSize = true;
            this.mTelnetSession.Dock = System.Windows.Forms.DockStyle.Top;
            this.mTelnetSession.Location = new System.Drawing.Point(6, 309);
            this.mTelnetSession.Margin = new System.Windows.Forms.Padding(0, 0, 0, 2);
            this.mTelnetSession.Name = "mTelnetSession";
            this.mTelnetSession.Size = new System.Drawing.Size(123, 23);
            this.mTelnetSession.TabIndex = 9;
            this.mTelnetSession.Text = "&Telnet";
            this.mTelnetSession.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.mTelnetSession.UseVisualStyleBackColor = true;
            this.mTelnetSession.Click += new System.EventHandler(this.onTelnetSession);
            // 
            // mFTPSession
            // 
            this.mFTPSession.AutoSize = true;
            this.mFTPSession.Dock = System.Windows.Forms.DockStyle.Top;
            this.mFTPSession.Location = new System.Drawing.Point(6, 284);
            this.mFTPSession.Margin = new System.Windows.Forms.Padding(0, 0, 0, 2);
            this.mFTPSession.Name = "mFTPSession";
            this.mFTPSession.Size = new System.Drawing.Size(123, 23);
            this.mFTPSession.TabIndex = 10;
            this.mFTPSession.Text = "&FTP";
            this.mFTPSession.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.mFTPSession.UseVisualStyleBackColor = true;
            this.mFTPSession.Click += new System.EventHandler(this.onFTPSession);
            // 
            // mResetECU
            // 
            this.mResetECU.AutoSize = true;
            this.mResetECU.Dock = System.Windows.Forms.DockStyle.Top;
            this.mResetECU.Location = new System.Drawing.Point(6, 259);
            this.mResetECU.Margin = new System.Windows.Forms.Padding(0, 0, 0, 2);
            this.mResetECU.Name = "mResetECU";
            this.mResetECU.Size = new System.Drawing.Size(123, 23);
            this.mResetECU.TabIndex = 8;
            this.mResetECU.Text = "&Reset ECU";
            this.mResetECU.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.mResetECU.UseVisualStyleBackColor = true;
            this.mResetECU.Click += new System.EventHandler(this.onResetECU);
            // 
            // mCompare
            // 
            this.mCompare.AutoSize = true;
            this.mCompare.Dock = System.Windows.Forms.DockStyle.Top;
            this.mCompare.Enabled = false;
            this.mCompare.Location = new System.Drawing.Point(6, 206);
            this.mCompare.Margin = new System.Windows.Forms.Padding(0, 0, 0, 2);
            this.mCompare.Name = "mCompare";
            this.mCompare.Size = new System.Drawing.Size(123, 23);
            this.mCompare.TabIndex = 7;
            this.mCompare.Text = "Co&mpare";
            this.mCompare.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.mCompare.UseVisualStyleBackColor = true;
            this.mCompare.Click += new System.EventHandler(this.onCompareTab);
            // 
            // mFlashProgram
            // 
            this.mFlashProgram.AutoSize = true;
            this.mFlashProgram.Dock = System.Windows.Forms.DockStyle.Top;
            this.mFlashProgram.Enabled = false;
            this.mFlashProgram.Location = new System.Drawing.Point(6, 181);
            this.mFlashProgram.Margin = new System.Windows.Forms.Padding(0, 0, 0, 2);
            this.mFlashProgram.Name = "mFlashProgram";
            this.mFlashProgram.Size = new System.Drawing.Size(123, 23);
            this.mFlashProgram.TabIndex = 12;
            this.mFlashProgram.Text = "&Program";
            this.mFlashProgram.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.mFlashProgram.UseVisualStyleBackColor = true;
            this.mFlashProgram.Click += new System.EventHandler(this.onFlashTab);
            // 
            // mDownload
            // 
            this.mDownload.AutoSize = true;
            this.mDownload.Dock = System.Windows.Forms.DockStyle.Top;
            this.mDownload.Enabled = false;
            this.mDownload.Location = new System.Drawing.Point(6, 156);
            this.mDownload.Margin = new System.Windows.Forms.Padding(0, 0, 0, 2);
            this.mDownload.Name = "mDownload";
            this.mDownload.Size = new System.Drawing.Size(123, 23);
            this.mDownload.TabIndex = 6;
            this.mDownload.Text = "&Download";
            this.mDownload.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.mDownload.UseVisualStyleBackColor = true;
            this.mDownload.Click += new System.EventHandler(this.onDownloadTab);
            // 
            // mUpload
            // 
            this.mUpload.AutoSize = true;
            this.mUpload.Dock = System.Windows.Forms.DockStyle.Top;
            this.mUpload.Location = new System.Drawing.Point(6, 131);
            this.mUpload.Margin = new System.Windows.Forms.Padding(0, 0, 0, 2);
            this.mUpload.Name = "mUpload";
            this.mUpload.Size = new System.Drawing.Size(123, 23);
            this.mUpload.TabIndex = 5;
            this.mUpload.Text = "&Upload";
            this.mUpload.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.mUpload.UseVisualStyleBackColor = true;
            this.mUpload.Click += new System.EventHandler(this.onUploadTab);
            // 
            // mCopyFlash2RAM
            // 
            this.mCopyFlash2RAM.AutoSize = true;
            this.mCopyFlash2RAM.Dock = System.Windows.Forms.DockStyle.Top;
            this.mCopyFlash2RAM.Enabled = false;
            this.mCopyFlash2RAM.Location = new System.Drawing.Point(6, 106);
            this.mCopyFlash2RAM.Margin = new System.Windows.Forms.Padding(0, 0, 0, 2);
            this.mCopyFlash2RAM.Name = "mCopyFlash2RAM";
            this.mCopyFlash2RAM.Size = new System.Drawing.Size(123, 23);
            this.mCopyFlash2RAM.TabIndex = 4;
            this.mCopyFlash2RAM.Text = "Flash to RAM";
            this.mCopyFlash2RAM.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.mCopyFlash2RAM.UseVisualStyleBackColor = true;
            this.mCopyFlash2RAM.Click += new System.EventHandler(this.onCopyFlash2RAM);
            // 
            // mCopyRAM2Flash
            // 
            this.mCopyRAM2Flash.AutoSize = true;
            this.mCopyRAM2Flash.Dock = System.Windows.Forms.DockStyle.Top;
            this.mCopyRAM2Flash.Enabled = false;
            this.mCopyRAM2Flash.Location = new System.Drawing.Point(6, 81);
            this.mCopyRAM2Flash.Margin = new System.Windows.Forms.Padding(0, 0, 0, 2);
            this.mCopyRAM2Flash.Name = "mCopyRAM2Flash";
            this.mCopyRAM2Flash.Size = new System.Drawing.Size(123, 23);
            this.mCopyRAM2Flash.TabIndex = 3;
            this.mCopyRAM2Flash.Text = "RAM to Flash";
            this.mCopyRAM2Flash.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.mCopyRAM2Flash.UseVisualStyleBackColor = true;
            this.mCopyRAM2Flash.Click += new System.EventHandler(this.onCopyRAM2Flash);
            // 
            // mSetPage
            // 
            this.mSetPage.AutoSize = true;
            this.mSetPage.Dock = System.Windows.Forms.DockStyle.Top;
            this.mSetPage.Enabled = false;
            this.mSetPage.Location = new System.Drawing.Point(6, 56);
            this.mSetPage.Margin = new System.Windows.Forms.Padding(0, 0, 0, 2);
            this.mSetPage.Name = "mSetPage";
            this.mSetPage.Size = new System.Drawing.Size(123, 23);
            this.mSetPage.TabIndex = 2;
            this.mSetPage.Text = "Set &Page";
            this.mSetPage.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.mSetPage.UseVisualStyleBackColor = true;
            this.mSetPage.Click += new System.EventHandler(this.onSetPageBtn);
            // 
            // mPutSeed
            // 
            this.mPutSeed.AutoSize = true;
            this.mPutSeed.Dock = System.Windows.Forms.DockStyle.Top;
            this.mPutSeed.Location = new System.Drawing.Point(6, 31);
            this.mPutSeed.Margin = new System.Windows.Forms.Padding(0, 0, 0, 2);
            this.mPutSeed.Name = "mPutSeed";
            this.mPutSeed.Size = new System.Drawing.Size(123, 23);
            this.mPutSeed.TabIndex = 1;
            this.mPutSeed.Text = "&Seed && Key";
            this.mPutSeed.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.mPutSeed.UseVisualStyleBackColor = true;
            this.mPutSeed.Click += new System.EventHandler(this.onLoadFileBtn);
            // 
            // mStart
            // 
            this.mStart.AutoSize = true;
            this.mStart.Dock = System.Windows.Forms.DockStyle.Top;
            this.mStart.Location = new System.Drawing.Point(6, 6);
            this.mStart.Margin = new System.Windows.Forms.Padding(0, 0, 0, 2);
            this.mStart.Name = "mStart";
            this.mStart.Size = new System.Drawing.Size(123, 23);
            this.mStart.TabIndex = 0;
            this.mStart.Text = "&Connection";
            this.mStart.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.mStart.UseVisualStyleBackColor = true;
            this.mStart.Click += new System.EventHandler(this.OnStartBtn);
            // 
            // grpDAQ
            // 
            grpDAQ.Controls.Add(tlpDAQ);
            grpDAQ.Dock = System.Windows.Forms.DockStyle.Fill;
            grpDAQ.Location = new System.Drawing.Point(6, 0);
            grpDAQ.Name = "grpDAQ";
            grpDAQ.Padding = new System.Windows.Forms.Padding(10, 6, 10, 6);
            grpDAQ.Size = new System.Drawing.Size(602, 367);
            grpDAQ.TabIndex = 1;
            grpDAQ.TabStop = false;
            grpDAQ.Text = "DAQ Configuration";
            // 
            // tlpDAQ
            // 
            tlpDAQ.AutoSize = true;
            tlpDAQ.ColumnCount = 2;
            tlpDAQ.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 35F));
            tlpDAQ.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 65F));
            tlpDAQ.Controls.Add(this.mlbMeasureConfigured, 0, 1);
            tlpDAQ.Controls.Add(this.mDAQView, 0, 0);
            tlpDAQ.Controls.Add(this.mDAQDesc, 1, 1);
            tlpDAQ.Dock = System.Windows.Forms.DockStyle.Fill;
            tlpDAQ.GrowStyle = System.Windows.Forms.TableLayoutPanelGrowStyle.FixedSize;
            tlpDAQ.Location = new System.Drawing.Point(10, 21);
            tlpDAQ.Name = "tlpDAQ";
            tlpDAQ.RowCount = 2;
            tlpDAQ.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 30F));
            tlpDAQ.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 70F));
            tlpDAQ.Size = new System.Drawing.Size(582, 340);
            tlpDAQ.TabIndex = 4;
            // 
            // mlbMeasureConfigured
            // 
            this.mlbMeasureConfigured.Controls.Add(this.mMeasurementList);
            this.mlbMeasureConfigured.Dock = System.Windows.Forms.DockStyle.Fill;
            this.mlbMeasureConfigured.Location = new System.Drawing.Point(3, 105);
            this.mlbMeasureConfigured.Name = "mlbMeasureConfigured";
            this.mlbMeasureConfigured.Padding = new System.Windows.Forms.Padding(10, 6, 6, 6);
            this.mlbMeasureConfigured.Size = new System.Drawing.Size(197, 232);
            this.mlbMeasureConfigured.TabIndex = 3;
            this.mlbMeasureConfigured.TabStop = false;
            this.mlbMeasureConfigured.Text = "Measurements";
            // 
            // mMeasurementList
            // 
            this.mMeasurementList.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.mMeasurementList.Dock = System.Windows.Forms.DockStyle.Fill;
            this.mMeasurementList.FormattingEnabled = true;
            this.mMeasurementList.HorizontalScrollbar = true;
            this.mMeasurementList.IntegralHeight = false;
            this.mMeasurementList.ItemHeight = 19;
            this.mMeasurementList.Location = new System.Drawing.Point(10, 21);
            this.mMeasurementList.Name = "mMeasurementList";
            this.mMeasurementList.RightMouseButtonSelection = false;
            this.mMeasurementList.SelectionMode = System.Windows.Forms.SelectionMode.None;
            this.mMeasurementList.Size = new System.Drawing.Size(181, 205);
            this.mMeasurementList.TabIndex = 2;
            // 
            // mDAQView
            // 
            this.mDAQView.AllowUserToAddRows = false;
            this.mDAQView.AllowUserToDeleteRows = false;
            this.mDAQView.AllowUserToResizeColumns = false;
            this.mDAQView.AllowUserToResizeRows = false;
            this.mDAQView.AutoGenerateColumns = false;
            this.mDAQView.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.Fill;
            this.mDAQView.BackgroundColor = System.Drawing.SystemColors.Window;
            this.mDAQView.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.mDAQView.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.mDAQView.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.mUseDAQ,
            this.mDAQNo,
            this.mDAQType,
            this.mMaxODT,
            this.mMaxODTEntries,
            this.mFixed,
            this.mEvtChnName,
            this.mEvtChnNo,
            this.mTimeCycle,
            this.mEvtChnPrio,
            this.mEvtChnMax,
            this.mHiddenColumn,
            this.mDescription});
            tlpDAQ.SetColumnSpan(this.mDAQView, 2);
            this.mDAQView.DataSource = this.mDAQBindingSource;
            this.mDAQView.Dock = System.Windows.Forms.DockStyle.Fill;
            this.mDAQView.EditMode = System.Windows.Forms.DataGridViewEditMode.EditProgrammatically;
            this.mDAQView.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.mDAQView.Location = new System.Drawing.Point(3, 3);
            this.mDAQView.MultiSelect = false;
            this.mDAQView.Name = "mDAQView";
            this.mDAQView.RowHeadersVisible = false;
            this.mDAQView.RowHeadersWidthSizeMode = System.Windows.Forms.DataGridViewRowHeadersWidthSizeMode.DisableResizing;
            this.mDAQView.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.mDAQView.ShowCellErrors = false;
            this.mDAQView.ShowEditingIcon = false;
            this.mDAQView.ShowRowErrors = false;
            this.mDAQView.Size = new System.Drawing.Size(576, 96);
            this.mDAQView.StandardTab = true;
            this.mDAQView.TabIndex = 0;
            this.mDAQView.CellContentClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.onDAQCellContentClick);
            this.mDAQView.SelectionChanged += new System.EventHandler(this.onDAQSelectionChanged);
            this.mDAQView.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.onDataKeyPress);
            // 
            // mUseDAQ
            // 
            this.mUseDAQ.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.ColumnHeader;
            this.mUseDAQ.DataPropertyName = "Enabled";
            this.mUseDAQ.HeaderText = "Use";
            this.mUseDAQ.MinimumWidth = 50;
            this.mUseDAQ.Name = "mUseDAQ";
            this.mUseDAQ.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            this.mUseDAQ.Width = 50;
            // 
            // mDAQNo
            // 
            this.mDAQNo.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.ColumnHeader;
            this.mDAQNo.DataPropertyName = "DAQNo";
            this.mDAQNo.HeaderText = "DAQ";
            this.mDAQNo.Name = "mDAQNo";
            this.mDAQNo.ReadOnly = true;
            this.mDAQNo.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.mDAQNo.Width = 36;
            // 
            // mDAQType
            // 
            this.mDAQType.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.ColumnHeader;
            this.mDAQType.DataPropertyName = "Type";
            this.mDAQType.HeaderText = "Type";
            this.mDAQType.Name = "mDAQType";
            this.mDAQType.ReadOnly = true;
            this.mDAQType.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.mDAQType.Width = 36;
            // 
            // mMaxODT
            // 
            this.mMaxODT.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.ColumnHeader;
            this.mMaxODT.DataPropertyName = "MaxODT";
            this.mMaxODT.HeaderText = "MaxODT";
            this.mMaxODT.Name = "mMaxODT";
            this.mMaxODT.ReadOnly = true;
            this.mMaxODT.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.mMaxODT.Width = 40;
            // 
            // mMaxODTEntries
            // 
            this.mMaxODTEntries.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.ColumnHeader;
            this.mMaxODTEntries.DataPropertyName = "MaxODTEntries";
            this.mMaxODTEntries.HeaderText = "Max Entries";
            this.mMaxODTEntries.Name = "mMaxODTEntries";
            this.mMaxODTEntries.ReadOnly = true;
            this.mMaxODTEntries.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.mMaxODTEntries.Width = 74;
            // 
            // mFixed
            // 
            this.mFixed.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.ColumnHeader;
            this.mFixed.DataPropertyName = "Fixed";
            this.mFixed.HeaderText = "Fixed";
            this.mFixed.Name = "mFixed";
            this.mFixed.ReadOnly = true;
            this.mFixed.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            this.mFixed.Width = 40;
            // 
            // mEvtChnName
            // 
            this.mEvtChnName.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.AllCells;
            this.mEvtChnName.DataPropertyName = "EventName";
            this.mEvtChnName.DefaultHeaderCellType = typeof(AppBase.FilteredHeaderCell);
            this.mEvtChnName.HeaderText = "Event";
            this.mEvtChnName.Name = "mEvtChnName";
            this.mEvtChnName.ReadOnly = true;
            this.mEvtChnName.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.mEvtChnName.Width = 41;
            // 
            // mEvtChnNo
            // 
            this.mEvtChnNo.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.AllCells;
            this.mEvtChnNo.DataPropertyName = "EventNo";
            this.mEvtChnNo.DefaultHeaderCellType = typeof(AppBase.FilteredHeaderCell);
            this.mEvtChnNo.HeaderText = "No";
            this.mEvtChnNo.Name = "mEvtChnNo";
            this.mEvtChnNo.ReadOnly = true;
            this.mEvtChnNo.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.mEvtChnNo.Width = 23;
            // 
            // mTimeCycle
            // 
            this.mTimeCycle.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.ColumnHeader;
            this.mTimeCycle.DataPropertyName = "TimeCycle";
            this.mTimeCycle.HeaderText = "Cycle";
            this.mTimeCycle.Name = "mTimeCycle";
            this.mTimeCycle.ReadOnly = true;
            this.mTimeCycle.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.mTimeCycle.Width = 64;
            // 
            // mEvtChnPrio
            // 
            this.mEvtChnPrio.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.ColumnHeader;
            this.mEvtChnPrio.DataPropertyName = "Priority";
            this.mEvtChnPrio.HeaderText = "Prio";
            this.mEvtChnPrio.Name = "mEvtChnPrio";
            this.mEvtChnPrio.ReadOnly = true;
            this.mEvtChnPrio.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.mEvtChnPrio.Width = 49;
            // 
            // mEvtChnMax
            // 
            this.mEvtChnMax.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.ColumnHeader;
            this.mEvtChnMax.DataPropertyName = "MaxDAQ";
            this.mEvtChnMax.HeaderText = "Max";
            this.mEvtChnMax.Name = "mEvtChnMax";
            this.mEvtChnMax.ReadOnly = true;
            this.mEvtChnMax.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.mEvtChnMax.Width = 41;
            // 
            // mHiddenColumn
            // 
            this.mHiddenColumn.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.ColumnHeader;
            this.mHiddenColumn.DataPropertyName = "DAQNoList";
            this.mHiddenColumn.HeaderText = "DAQ List";
            this.mHiddenColumn.Name = "mHiddenColumn";
            this.mHiddenColumn.ReadOnly = true;
            this.mHiddenColumn.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.mHiddenColumn.Visible = false;
            // 
            // mDescription
            // 
            this.mDescription.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.mDescription.DataPropertyName = "Description";
            this.mDescription.DefaultHeaderCellType = typeof(AppBase.FilteredHeaderCell);
            this.mDescription.HeaderText = "Description";
            this.mDescription.Name = "mDescription";
            this.mDescription.ReadOnly = true;
            this.mDescription.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            // 
            // mDAQBindingSource
            // 
            this.mDAQBindingSource.DataSource = typeof(DAQToEvtMap);
            // 
            // mDAQDesc
            // 
            this.mDAQDesc.Alignment = System.Drawing.StringAlignment.Near;
            this.mDAQDesc.AutoSize = false;
            this.mDAQDesc.BackColor = System.Drawing.SystemColors.Info;
            this.mDAQDesc.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.mDAQDesc.Dock = System.Windows.Forms.DockStyle.Fill;
            this.mDAQDesc.ForeColor = System.Drawing.Color.Blue;
            this.mDAQDesc.Location = new System.Drawing.Point(209, 108);
            this.mDAQDesc.Margin = new System.Windows.Forms.Padding(6);
            this.mDAQDesc.MaximumSize = new System.Drawing.Size(700, 400);
            this.mDAQDesc.Name = "mDAQDesc";
            this.mDAQDesc.Size = new System.Drawing.Size(367, 226);
            this.mDAQDesc.TabIndex = 1;
            // 
            // tlpMain
            // 
            tlpMain.AutoSize = true;
            tlpMain.ColumnCount = 2;
            tlpMain.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            tlpMain.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            tlpMain.Controls.Add(grpActions, 0, 0);
            tlpMain.Controls.Add(grpStatus, 1, 1);
            tlpMain.Controls.Add(grpInfo, 1, 0);
            tlpMain.Dock = System.Windows.Forms.DockStyle.Fill;
            tlpMain.GrowStyle = System.Windows.Forms.TableLayoutPanelGrowStyle.FixedSize;
            tlpMain.Location = new System.Drawing.Point(6, 0);
            tlpMain.Name = "tlpMain";
            tlpMain.RowCount = 2;
            tlpMain.RowStyles.Add(new System.Windows.Forms.RowStyle());
            tlpMain.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            tlpMain.Size = new System.Drawing.Size(602, 367);
            tlpMain.TabIndex = 2;
            // 
            // mTimer
            // 
            this.mTimer.Interval = 1000;
            this.mTimer.Tick += new System.EventHandler(this.onTimer);
            // 
            // mTabControl
            // 
            this.mTabControl.Alignment = System.Windows.Forms.TabAlignment.Left;
            this.mTabControl.Controls.Add(this.mConnInfoPage);
            this.mTabControl.Controls.Add(this.mDAQPage);
            this.mTabControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.mTabControl.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.mTabControl.Location = new System.Drawing.Point(0, 0);
            this.mTabControl.Margin = new System.Windows.Forms.Padding(0);
            this.mTabControl.Multiline = true;
            this.mTabControl.Name = "mTabControl";
            this.mTabControl.OwnerDraw = true;
            this.mTabControl.Padding = new System.Drawing.Point(0, 0);
            this.mTabControl.SelectedIndex = 0;
            this.mTabControl.ShowToolTips = true;
            this.mTabControl.Size = new System.Drawing.Size(645, 381);
            this.mTabControl.TabForeColor = System.Drawing.Color.Blue;
            this.mTabControl.TabIndex = 0;
            // 
            // mConnInfoPage
            // 
            this.mConnInfoPage.BackColor = System.Drawing.SystemColors.Window;
            this.mConnInfoPage.Controls.Add(tlpMain);
            this.mConnInfoPage.Location = new System.Drawing.Point(27, 4);
            this.mConnInfoPage.Name = "mConnInfoPage";
            this.mConnInfoPage.Padding = new System.Windows.Forms.Padding(6, 0, 6, 6);
            this.mConnInfoPage.Size = new System.Drawing.Size(614, 373);
            this.mConnInfoPage.TabIndex = 0;
            this.mConnInfoPage.Text = "Connection";
            // 
            // mDAQPage
            // 
            this.mDAQPage.AutoScroll = true;
            this.mDAQPage.Controls.Add(grpDAQ);
            this.mDAQPage.Location = new System.Drawing.Point(27, 4);
            this.mDAQPage.Margin = new System.Windows.Forms.Padding(10, 6, 6, 6);
            this.mDAQPage.Name = "mDAQPage";
            this.mDAQPage.Padding = new System.Windows.Forms.Padding(6, 0, 6, 6);
            this.mDAQPage.Size = new System.Drawing.Size(614, 373);
            this.mDAQPage.TabIndex = 1;
            this.mDAQPage.Text = "DAQ";
            this.mDAQPage.UseVisualStyleBackColor = true;
            // 
            // XCPDataCtrl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.Control;
            this.Controls.Add(this.mTabControl);
            this.Font = new System.Drawing.Font("Segoe UI", 8.25F);
            this.Name = "XCPDataCtrl";
            this.Size = new System.Drawing.Size(645, 381);
            grpStatus.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.mDataGridViewStatus)).EndInit();
            grpInfo.ResumeLayout(false);
            grpInfo.PerformLayout();
            tlpInfo.ResumeLayout(false);
            tlpInfo.PerformLayout();
            grpActions.ResumeLayout(false);
            grpActions.PerformLayout();
            tlpActions.ResumeLayout(false);
            tlpActions.PerformLayout();
            grpDAQ.ResumeLayout(false);
            grpDAQ.PerformLayout();
            tlpDAQ.ResumeLayout(false);
            this.mlbMeasureConfigured.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.mDAQView)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.mDAQBindingSource)).EndInit();
            tlpMain.ResumeLayout(false);
            tlpMain.PerformLayout();
            this.mTabControl.ResumeLayout(false);
            this.mConnInfoPage.ResumeLayout(false);
            this.mConnInfoPage.PerformLayout();
            this.mDAQPage.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}
