/*
 * Shows a dialog that compares segment checksums. For each data segment of each data file in the
 * module's project, it lists an offline checksum computed from the file's bytes. For the first
 * file it also adds a RAM and a FLASH calibration-page row whose checksum starts as uint.MaxValue,
 * meaning "not yet known". The grid is a virtual, owner-drawn view over gridContent, and each
 * TableEntry supplies its own cell text and icons. Once the dialog is shown, a background task
 * switches the ECU to each pending page, stores the returned checksum in the row and reports
 * progress. At the end it switches back to the page that was active before, if that differs.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using System.Threading.Tasks;
using System.IO;

using bravelia.ASAP2;
using bravelia.ASAP2.CCP;
using bravelia.ASAP2.Helpers;
using bravelia.Comm;
using bravelia.VaMEditor;

using AppBase;

namespace ASAP2Demo.XCP
{
    sealed class DlgCompareData : CommDialogForm
    {
        /// <summary>
        /// Created in CreateTable, so it is still null while the base constructor and
        /// InitializeComponent run; ScaleControl checks for that.
        /// </summary>
        VirtualDataGridViewOwnerDraw<TableEntry>  gridTable;
        /// <summary>
        /// Optional; when it is given and CCP address translation is enabled in the settings, page
        /// start addresses are translated before the ECU request.
        /// </summary>
        readonly A2LCCP_TP_BLOB                   tpb;
        IContainer                                components = null;
        Panel                                     panelTable;
        /// <summary>
        /// Filled only by the constructor, then read by the grid on the UI thread while
        /// readEcuChecksums writes Checksum and Changed of its entries from a worker thread.
        /// </summary>
        readonly List<TableEntry>                 gridContent = new List<TableEntry>();

        /// <summary>
        /// Builds only the panel layout on a Cancel-button base, and it can't be called from
        /// outside the class.
        /// </summary>
        private DlgCompareData() : base(ButtonsType.Cancel, false)
            { InitializeComponent(); }

        // init dialog
        public DlgCompareData(A2LMODULE n, CommMaster comm, ChecksumType chcksType, A2LCCP_TP_BLOB tpb = null) :
            base(ButtonsType.LOADSAVE, n, comm, true)
        {
            // Must run before CreateTable, which adds the grid to panelTable created here.
            InitializeComponent();
            Icon = Icon.FromHandle(Properties.Resources.CompareData.GetHicon());
            this.tpb = tpb;
            CreateTable();
            AddItemsGrid(n, chcksType);
            // In virtual mode the grid asks for rows only up to RowCount, so this is set after all
            // entries exist.
            gridTable.RowCount = gridContent.Count;
        }

        // add memory items
        void AddItemsGrid(A2LMODULE n, ChecksumType chcksType)
        {
            // dummy only receives the ref output of buildChecksum and is not read afterwards.
            int    i, k;
            string fName;
            byte   dummy = 0;

            try
            {
                // Paired with ResumeLayout in the finally block, so layout resumes even if a cast
                // or checksum call throws.
                gridTable.SuspendLayout();
                // add memory segments
                List<IDataFile> dlist = ((ProjectTag)n.Parent.Tag).DataFiles;
                // Example: a first file with two data segments yields 2 × (RAM + FLASH + offline)
                // = 6 rows, and a second file with one segment adds 1 offline row.
                for (i = 0; i < dlist.Count; i++)
                {
                    IDataFile df = dlist[i];
                    fName = Path.GetFileName(df.SourceFilename);
                    // add all memory segments of data file
                    foreach (MemorySegment ms in df.SegmentList)
                    {
                        // Empty segments and non-data segments produce no row at all, neither
                        // offline nor calibration-page.
                        if (ms.Size == 0 || !ms.IsDataSegment)
                            continue;
                        // for the first file append segment entries for the calibration pages
                        if (i == 0)
                            for (k = 0; k < 2; k++)
                                gridContent.Add(new TableEntry(fName, string.Empty, chcksType, 0,
                                                               (uint) ms.Address, (uint) ms.Size, uint.MaxValue,
                                                               k == 0 ? ECUPage.RAM : ECUPage.FLASH));
                        // add offline checksum entry
                        gridContent.Add(new TableEntry(fName, EnumDescConverter.GetDescription(ms.PrgType), 
                                                       chcksType, 0,
                                                       (uint) ms.Address, (uint) ms.Size,
                                                       Checksum.buildChecksum(chcksType, ms.Data, 0, ms.Size, ref dummy)));
                    }
                }
            }
            finally { gridTable.ResumeLayout(); }
        }

        // create table
        void CreateTable()
        {
            // This style object is replaced by the status column's DefaultCellStyle further down,
            // and then by a fresh header style.
            DataGridViewCellStyle dataGridViewCellStyle = new DataGridViewCellStyle();
            DataGridViewTextBoxColumn colTag = new DataGridViewTextBoxColumn();
            DataGridViewTextBoxColumn colName = new DataGridViewTextBoxColumn();
            DataGridViewTextBoxColumn tableColType = new DataGridViewTextBoxColumn();
            DataGridViewTextBoxColumn tableColDec = new DataGridViewTextBoxColumn();
            DataGridViewTextBoxColumn tableColLink = new DataGridViewTextBoxColumn();
            DataGridViewTextBoxColumn tableColValue = new DataGridViewTextBoxColumn();
            DataGridViewTextBoxColumn tableColStatus = new DataGridViewTextBoxColumn();

            colTag.HeaderText = "File";
            colTag.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            colName.AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCells;
            colName.SortMode = DataGridViewColumnSortMode.Programmatic;
            colName.HeaderText = bravelia.ASAP2.Properties.Resources.strName;
            colName.AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCells;
            // Width and MinimumWidth get the same value; ScaleControl later rescales each column
            // from MinimumWidth, so these act as base widths.
            colName.MinimumWidth = colName.Width = 70;
            tableColType.AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCells;
            tableColType.SortMode = DataGridViewColumnSortMode.Programmatic;
            tableColType.HeaderText = bravelia.ASAP2.Properties.Resources.strType;
            tableColType.MinimumWidth = tableColType.Width = 20;
            tableColDec.AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCells;
            tableColDec.SortMode = DataGridViewColumnSortMode.Programmatic;
            tableColDec.HeaderText = bravelia.ASAP2.Properties.Resources.strStartAddress;
            tableColDec.MinimumWidth = tableColDec.Width = 50;
            tableColDec.HeaderCell.Style.WrapMode = DataGridViewTriState.False;
            tableColLink.AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCells;
            tableColLink.SortMode = DataGridViewColumnSortMode.Programmatic;
            tableColLink.HeaderText = "Length";
            tableColLink.MinimumWidth = tableColLink.Width = 110;
            tableColValue.AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCells;
            tableColValue.SortMode = DataGridViewColumnSortMode.Programmatic;
            tableColValue.HeaderText = bravelia.VaMEditor.Properties.Resources.strValue;
            tableColValue.MinimumWidth = tableColValue.Width = 90;
            tableColStatus.AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCells;          
            tableColStatus.SortMode = DataGridViewColumnSortMode.Programmatic;
            tableColStatus.HeaderText = "Status";
            dataGridViewCellStyle = tableColStatus.DefaultCellStyle;
            // Chained assignment: centers both the status cells and the start-address header.
            dataGridViewCellStyle.Alignment =
            tableColDec.HeaderCell.Style.Alignment = DataGridViewContentAlignment.MiddleCenter;
            tableColStatus.MinimumWidth = tableColStatus.Width = 16;
      
            // The grid reads its rows from gridContent, the same list AddItemsGrid fills
            // afterwards.
            gridTable = new VirtualDataGridViewOwnerDraw<TableEntry>(gridContent);
            // No new-row line while the columns are added (Mono sizes its missing cells).
            gridTable.AllowUserToAddRows = false;
            gridTable.AllowUserToOrderColumns = true;
            gridTable.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill;
            gridTable.BackgroundColor = SystemColors.Window;
            gridTable.BorderStyle = BorderStyle.None;
            gridTable.CellBorderStyle = DataGridViewCellBorderStyle.None;
            dataGridViewCellStyle = new DataGridViewCellStyle();
            dataGridViewCellStyle.WrapMode = DataGridViewTriState.False;
            gridTable.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle;
            gridTable.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            gridTable.Columns.AddRange(new DataGridViewColumn[] { colTag, colName, tableColType,
                                               tableColDec, tableColLink, tableColValue, tableColStatus});
            gridTable.Dock = DockStyle.Fill;
            gridTable.ReadOnly = true;
            // Chained assignment: hides row headers and turns multi-select off.
            gridTable.RowHeadersVisible =
            gridTable.MultiSelect = false;
            gridTable.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            // Chained assignment: every flag in this run is set to false, including
            // AllowUserToAddRows again after the columns exist.
            gridTable.ShowEditingIcon =
            gridTable.ShowRowErrors =
            gridTable.ShowCellErrors =
            gridTable.ShowCellToolTips =
            gridTable.AllowUserToAddRows =
            gridTable.AllowUserToDeleteRows =
            gridTable.AllowUserToResizeColumns =
            gridTable.AllowUserToResizeRows = false;
            // Both flags true: Tab and Enter move focus the standard way instead of between cells.
            gridTable.StandardTab =
            gridTable.StandardEnter = true;
            gridTable.TabIndex = 0;
            gridTable.VirtualMode = true;
            // Needs panelTable from InitializeComponent.
            panelTable.Controls.Add(gridTable);
        }

        // scale control
        protected override void ScaleControl(SizeF factor, BoundsSpecified specified)
        {
            // Skipped when the width factor is 1 or the grid does not exist yet, as in scaling
            // done during construction.
            if (gridTable != null && factor.Width != 1)
            {
                foreach (DataGridViewColumn c in gridTable.Columns)
                {
                    int w;
                    // Uses AutoScaleFactor rather than the factor argument; e.g. a 70-pixel
                    // minimum at 1.5 becomes 105, and that also becomes the new minimum, so a
                    // later call scales from it.
                    c.Width = w = (int) Math.Round(c.MinimumWidth * AutoScaleFactor.Width);
                    c.MinimumWidth = w;
                }
                gridTable.AutoResizeColumns(DataGridViewAutoSizeColumnsMode.AllCells);
            }
            base.ScaleControl(factor, specified);
        }

        // override OnShown
        protected override void OnShown(EventArgs e)
        {
            // Sets the hint text, then starts the ECU reads only after the dialog is visible.
            base.OnShown(e);
            DescriptionText = "Calibration page entries are already calculated (offline) and must be computed for the ECU on first request.\n" +
                              "Please click on the '[Load]' button to load the checksums from ECU or '[Save]' to save the computed values in databoard.";
            // Any earlier task in activate is disposed before it is replaced by the new one.
            activate?.Dispose();
            // readEcuChecksums runs on a thread-pool thread, so it must not touch controls
            // directly.
            activate = Task.Factory.StartNew(readEcuChecksums);
        }

        // update checksum
        void updateChecksum(int n)
        {
            // BeginInvoke posts the label update to the UI thread without waiting; n of -1 clears
            // the label, and e.g. n 3 shows "Computing checksum ... 3".
            BeginInvoke((Action) delegate
            {
                labelProgress.Text = n == -1 ? string.Empty : "Computing checksum ... " + n;
            });
        }

        // dispose arguments
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
                components.Dispose();
            base.Dispose(disposing);
        }

        // initialize components
        void InitializeComponent()
        {
            panelTable = new Panel();
            SuspendLayout();
            panelTable.BackColor = SystemColors.Window;
            panelTable.Dock = DockStyle.Fill;
            panelTable.Location = new Point(0, 48);
            panelTable.Name = "panelTable";
            panelTable.Padding = new Padding(10);
            panelTable.Size = new Size(623, 218);
            panelTable.TabIndex = 257;
            ClientSize = new Size(623, 309);
            Controls.Add(panelTable);
            HeaderText = "Compare data";
            Name = "DlgCompareData";
            Controls.SetChildIndex(panelTable, 0);
            ResumeLayout(false);
            PerformLayout();
        }

        // compute the checksums of the calibration pages on the ECU
        void readEcuChecksums()
        {
            // Remembered so the finally block can switch the ECU back after the page changes
            // below.
            ECUPage activePage = comm.ActivePage;
            try
            {
                int n = 1;
                foreach (TableEntry entry in gridContent)
                {
                    // Offline rows have Page NotSet, and rows already holding a checksum are left
                    // alone; only pending calibration-page rows are read.
                    if (entry.Page == ECUPage.NotSet || entry.Checksum != uint.MaxValue)
                        continue;
                    // If the page switch fails, the row keeps uint.MaxValue and stays "N/A", yet
                    // the progress counter still advances.
                    if (comm.setPage(entry.Page))
                    {
                        uint address = entry.Start;
                        if (tpb != null && bravelia.ASAP2.Properties.Settings.Default.CCPAddressTranslation)
                            address = tpb.computeAddress(entry.PreBuffer, entry.Start, entry.Page);
                        // The result is written straight into the entry through ref, which works
                        // because Checksum is a field.
                        comm.getChecksum(entry.PreBuffer, address, entry.Length, ref entry.Checksum);
                        // Only RAM rows are flagged Changed, so a computed RAM row shows the
                        // "online" icon and a computed FLASH row shows the orange one.
                        if (entry.Page == ECUPage.RAM)
                            entry.Changed = true;
                    }
                    updateChecksum(n++);
                }
            }
            finally
            {
                // Restores the page only while still connected and only if it changed; comm?. also
                // covers a missing master.
                if ((comm?.Connected ?? false) && activePage != comm.ActivePage)
                    comm.setPage(activePage);
                // Runs even after an exception, so the progress label is always cleared.
                updateChecksum(-1);
            }
        }

        // table entry
        sealed class TableEntry : IDataGridViewRowData
        {
            public readonly string         Name;
            public readonly string         FileName;
            public readonly ChecksumType   ChecksumType;
            public readonly byte           PreBuffer;
            public readonly uint           Start;
            public readonly uint           Length;
            public readonly ECUPage        Page;
            /// <summary>
            /// uint.MaxValue means "not computed yet"; it drives both the "N/A" text and the
            /// offline status icon.
            /// </summary>
            public uint                    Checksum;
            public bool                    Changed;

            /// <summary>
            /// Page defaults to NotSet, which marks an offline row computed from the file.
            /// </summary>
            public TableEntry(string fileName, string checksumName, ChecksumType CC, byte pre, uint start, uint length, uint checksum, ECUPage page = ECUPage.NotSet)
            {
                FileName = fileName;
                Name = checksumName;
                ChecksumType = CC;
                PreBuffer = pre;
                Start = start;
                Length = length;
                Checksum = checksum;
                Page = page;
            }

            /// <summary>
            /// Text comes from getText; only column 0 (page row vs. file row) and column 6
            /// (checksum state) get an icon.
            /// </summary>
            public void getCellPaintData(int colIndex, out string text, out Image image, out Color foreColor, out Color backColor)
            {
                foreColor = SystemColors.WindowText;
                backColor = SystemColors.Window;
                text = null;
                getText(colIndex, ref text);
                image = null;
                switch (colIndex)
                {
                case 0:
                    image = Page != ECUPage.NotSet ? Properties.Resources.app.ToBitmap() : Properties.Resources.database;
                    break;
                case 6:
                    // Unknown checksum → offline icon; computed RAM (Changed) → online; computed
                    // FLASH → orange.
                    image = Checksum == uint.MaxValue ? AppBase.Properties.Resources.offline : ( Changed ? 
                                                     AppBase.Properties.Resources.online : AppBase.Properties.Resources.onlineOrange);
                    break;
                }
            }

            /// <summary>
            /// For a column index outside 0–6, text is left as passed in.
            /// </summary>
            public void getText(int colIndex, ref string text)
            {
                switch (colIndex)
                {
                case 0: // file name
                    text = FileName;
                    break;
                case 1: // name
                    // Calibration-page rows have an empty name, so the page's description is shown
                    // instead.
                    text = string.IsNullOrEmpty(Name) ? EnumDescConverter.GetDescription(Page) : Name;
                    break;
                case 2: // Checksum Type
                    text = EnumDescConverter.GetDescription(ChecksumType);
                    break;
                case 3: // start address
                    // The address is printed in decimal, not hexadecimal.
                    text = string.Format("{0} [Byte]", Start);
                    break;
                case 4: // length
                    // Example: Length 65536 gives "65536 [Byte] / 64 [kByte]".
                    text = string.Format("{0} [Byte] / {1} [kByte]", Length, Length / 1024.0);
                    break;
                case 5: // checksum value
                    text = Checksum == uint.MaxValue ? "N/A" : string.Format("{0} [Byte]", Checksum);
                    break;
                case 6: // status
                    text = string.Empty;
                    break;
                }
            }
        }
    }
}
