/*
 * Runs one CCP connection in its own tab. On handle creation it takes the CAN provider left in the
 * TP_BLOB's Tag, has the project's tag create the CCP master with onStateChanged as its callback,
 * and starts connecting. Connecting retries on a worker task. The master's state changes are moved
 * to the UI thread and update the status label, the tab icon and the log. After a disconnect it
 * reconnects unless the button is paused. mConnectAttempt and mIsDisposed are shared with the
 * worker so pausing, reconnecting or disposing ends a running retry loop.
 */
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using AppBase;
using bravelia.ASAP2;
using bravelia.ASAP2.CCP;
using bravelia.Comm;
using bravelia.Comm.CAN;
using bravelia.Comm.CCP;
using bravelia.Helpers;
using ASAP2Demo.CCP;
using Resources = ASAP2Demo.Properties.Resources;

namespace ASAP2Demo
{
    /// <summary>
    /// The online panel of a CCP connection (the CCP side of XCPDataCtrl): connects the project's
    /// CCP master over the CAN provider the connection choice left in the TP_BLOB's Tag, shows the
    /// connection and lists the DAQ sources with their rasters.
    /// </summary>
    internal sealed class A2lCcpPanel : UserControl
    {
        readonly A2LView mView;
        readonly TabPage mTabPage;
        readonly A2LCCP_TP_BLOB mTpBlob;
        readonly A2LMODULE mModule;
        readonly A2LNodeTabHelper mBaseHandler;
        readonly Button mStart = new Button { Dock = DockStyle.Left, AutoSize = true, TextImageRelation = TextImageRelation.ImageBeforeText };
        readonly Label mStatus = new Label { Dock = DockStyle.Fill, TextAlign = System.Drawing.ContentAlignment.MiddleLeft, Padding = new Padding(6, 0, 0, 0) };
        readonly DataGridView mDAQView = new DataGridView { Dock = DockStyle.Fill, AllowUserToAddRows = false, AllowUserToDeleteRows = false, RowHeadersVisible = false, SelectionMode = DataGridViewSelectionMode.FullRowSelect, AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.AllCells };
        bool mIsDisposed;
        /// <summary>
        /// Generation counter: each connect and each pause increments it. A retry loop keeps the
        /// number it started with and stops at its next check once a newer number exists. Volatile
        /// makes the worker see the UI thread's increments.
        /// </summary>
        volatile int mConnectAttempt;

        internal A2lCcpPanel(A2LView view, TabPage page, A2LPROJECT project, A2LCCP_TP_BLOB tpBlob)
        {
            mView = view;
            mTabPage = page;
            mTpBlob = tpBlob;
            mModule = project.getNode<A2LMODULE>(false);
            mBaseHandler = new A2LNodeTabHelper(this, view, page, tpBlob);
            Dock = DockStyle.Fill;
            mTabPage.ToolTipText = tpBlob.ToString();

            mStart.Text = Resources.strEnabled;
            mStart.Image = AppBase.Properties.Resources.PlayHS;
            mStart.Click += onStartBtn;
            var top = new Panel { Dock = DockStyle.Top, Height = 30, Padding = new Padding(3) };
            top.Controls.Add(mStatus);
            top.Controls.Add(mStart);
            // The grid is bound to a new list of SourceToRasterMap objects, one per entry of
            // SourceAndRasterMap.
            mDAQView.DataSource = tpBlob.SourceAndRasterMap.Values.Select(sr => new SourceToRasterMap(sr.Source, sr.Raster)).ToList();
            mDAQView.CellContentClick += onDAQCellContentClick;
            Controls.Add(mDAQView);
            Controls.Add(top);
        }

        /// <summary>
        /// The master sits on the ProjectTag of the module's parent and is created by
        /// createCCPMaster in OnHandleCreated.
        /// </summary>
        internal CommMaster GetMaster() => ((ProjectTag)mModule.Parent.Tag).Master;

        protected override void OnHandleCreated(EventArgs e)
        {
            base.OnHandleCreated(e);
            // A handle created after Dispose must not create a master or start connecting.
            if (mIsDisposed)
                return;
            // The CAN provider is handed over once, as for XCP.
            var provider = (ICANProvider)mTpBlob.Tag;
            mTpBlob.Tag = null;
            ((ProjectTag)mModule.Parent.Tag).createCCPMaster(mTpBlob, provider, onStateChanged);
            connect();
        }

        /// <summary>
        /// Connects as the XCP tab does: on a timeout CONNECT is sent again about once a second
        /// (the timeout logged once) until it is acknowledged, another refusal comes, or the tab
        /// is paused or closed.
        /// </summary>
        void connect()
        {
            var master = (CCPMaster)GetMaster();
            int attempt = ++mConnectAttempt;
            Task.Factory.StartNew(() =>
            {
                CmdResult res;
                bool logged = false;
                // Example: the user pauses while attempt 3 is retrying. mConnectAttempt becomes 4,
                // so the loop ends as soon as its current Connect returns.
                while ((res = master.Connect()) != CmdResult.Acknowledge && !mIsDisposed && attempt == mConnectAttempt)
                {
                    // Copied into a local per pass, because the queued lambda runs later and
                    // logged may be true by then. Only the first refusal is logged.
                    bool log = !logged;
                    BeginInvoke(new Action(() =>
                    {
                        mStatus.Text = res.ToString();
                        mTabPage.ImageIndex = 2;
                        if (log)
                            mBaseHandler.ShowMessage(MessageType.Error, mTpBlob + ": " + res, null);
                    }));
                    // A result other than Timeout is reported once and ends retrying. Acknowledge
                    // leaves through the loop condition.
                    if (res != CmdResult.Timeout)
                        break;
                    logged = true;
                    Thread.Sleep(1000);
                }
            });
        }

        void onStateChanged(object sender, EventArgs e)
        {
            // BeginInvoke runs onConnectionChanged on the control's thread, whatever thread raises
            // the event.
            if (!mIsDisposed)
                BeginInvoke(new Action(onConnectionChanged));
        }

        void onConnectionChanged()
        {
            var master = (CCPMaster)GetMaster();
            if (!master.Connected)
            {
                mStatus.Text = Resources.strMsgDisconnected;
                mBaseHandler.ShowMessage(MessageType.Info, Resources.strMsgDisconnected, null);
                mTabPage.ImageIndex = 2;
                // A paused button means the user disconnected on purpose, so no reconnect follows.
                if (mStart.Text == Resources.strEnabled)
                    connect();
                return;
            }
            mBaseHandler.ShowMessage(MessageType.Info, Resources.strMsgConnected, null);
            mStatus.Text = string.Format("{0} ({1})", Resources.strMsgConnected, EnumDescConverter.GetDescription(master.ActivePage));
            mTabPage.ImageIndex = 0;
            // When the module has a MOD_PAR, its EPK is checked against the connected device.
            if (mModule.RefModPar != null)
                mBaseHandler.CheckEpk(mModule.RefModPar);
            if (Properties.Settings.Default.OnlineMeasuring)
                mBaseHandler.ApplyChildState(true);
        }

        void onStartBtn(object sender, EventArgs e)
        {
            var master = (CCPMaster)GetMaster();
            if (mStart.Text == Resources.strEnabled)
            {
                // Incremented before Disconnect so a running retry loop stops. A state change from
                // Disconnect runs later through BeginInvoke, after the text reads paused, so it
                // does not reconnect.
                mConnectAttempt++;
                master.Disconnect();
                mStart.Image = AppBase.Properties.Resources.PauseHS;
                mStart.Text = Resources.strPaused;
            }
            else
            {
                mStart.Image = AppBase.Properties.Resources.PlayHS;
                mStart.Text = Resources.strEnabled;
                connect();
            }
        }

        /// <summary>
        /// Switching a source on or off reconfigures the measurement.
        /// </summary>
        void onDAQCellContentClick(object sender, DataGridViewCellEventArgs e)
        {
            // Row -1 is the header, and only checkbox cells switch a source.
            if (e.RowIndex < 0 || !(mDAQView.Columns[e.ColumnIndex] is DataGridViewCheckBoxColumn))
                return;
            // Commits the click's value to the bound item first, so ApplyChildState sees the new
            // check state and not the old one.
            mDAQView.CommitEdit(DataGridViewDataErrorContexts.Commit);
            mBaseHandler.ApplyChildState(true);
        }

        protected override void Dispose(bool disposing)
        {
            // Set before anything else, so the retry loop and queued callbacks stop touching the
            // panel.
            mIsDisposed = true;
            base.Dispose(disposing);
            (GetMaster() as CCPMaster)?.Disconnect();
            mView.StopConnectionProcess();
        }
    }
}
