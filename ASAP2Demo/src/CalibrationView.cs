/*
 * Shows the characteristics and measurements of an A2L model in a virtual-mode grid, with a detail
 * panel that edits or charts the selected row. The constructor gathers candidate nodes into
 * m_AllValuesList, and UpdateView_OnModelChanged filters and sorts them into
 * m_DisplayedValuesList, whose index i is grid row i; painting, selection, key handling and the
 * context menu all read rows through that list. A 200 ms timer redraws the value column, scrolls
 * the chart of a scalar measurement, and reconfigures DAQ once the set of displayed rows has
 * stopped changing. Settings PropertyChanged events start and stop online measuring and MDF
 * recording, and those handlers re-enter one another when they flip settings. RowSorter orders the
 * rows, and DetailPanel holds the editor controls that SetBitmapEditor switches between.
 */
using AppBase;
using AppBase.Licensing;
using AppBase.TaskDialog;
using ASAP2Demo;
using bravelia.ASAP2;
using bravelia.ASAP2.Values;
using bravelia.Comm;
using bravelia.Comm.CCP;
using bravelia.Helpers;
using bravelia.MDF;
using bravelia.VaMEditor;
using bravelia.VaMEditor.Controls;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Text;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using WeifenLuo.WinFormsUI.Docking;
using License = ASAP2Demo.License;
using Resources = ASAP2Demo.Properties.Resources;
using Settings = ASAP2Demo.Properties.Settings;
using VaMEditor = bravelia.VaMEditor;

sealed partial class CalibrationView : UserControl, IDataProviderCtrl
{
    /// <summary>
    /// Format strings applied with string.Format to every painted cell text: index 0 for normal
    /// values, index 1 when a value is under its limit and index 2 when it is over.
    /// </summary>
    static readonly string[] s_ValueFormats = new string[] { StringTable.Get(-1570960545), StringTable.Get(-1570960571), StringTable.Get(-1570960524) };
    readonly A2LView m_BaseView;
    /// <summary>
    /// Comparer used both to sort m_DisplayedValuesList and to tell the grid which column carries a
    /// sort glyph.
    /// </summary>
    readonly RowSorter m_ReportComparer;
    readonly DetailPanel m_CalibCtrlPanel;
    /// <summary>
    /// Every characteristic and measurement that the list may show before filtering; ModelChanged
    /// keeps it current as nodes are added or removed.
    /// </summary>
    readonly List<A2LCONVERSION_REF> m_AllValuesList = new List<A2LCONVERSION_REF>();
    /// <summary>
    /// Rows of the virtual grid in display order; the grid stores no data, so RowCount must always
    /// equal this list's Count or indexes taken from the grid will miss.
    /// </summary>
    readonly List<A2LCONVERSION_REF> m_DisplayedValuesList = new List<A2LCONVERSION_REF>();
    /// <summary>
    /// Environment.TickCount taken when the displayed rows last changed, or -1 when no DAQ
    /// reconfiguration is pending; the timer reconfigures once more than 200 ms have passed since
    /// this tick.
    /// </summary>
    int m_LastDataTickCount = -1;
    /// <summary>
    /// Tick count at which MDF recording started, used by the timer for the 10 second limit; -1
    /// once that limit has stopped recording.
    /// </summary>
    int m_LastKeyTickCount = -1;
    /// <summary>
    /// Number of consecutive step keys since the last KeyUp, passed to increment/decrement on every
    /// step.
    /// </summary>
    int m_WheelCount;
    /// <summary>
    /// Set on the first SetBitmapEditor call so saved splitter distances are restored only once.
    /// </summary>
    bool m_Resized;
    /// <summary>
    /// Set on the first time the control is visible with a handle and a size, so first-show
    /// activation runs once.
    /// </summary>
    bool m_IsActivated;
    readonly IDataFile m_DataFile;
    /// <summary>
    /// Set when rows come into display; the OnlineMeasuring handler consumes it to reconfigure DAQ
    /// rather than only restarting it.
    /// </summary>
    bool m_DisplayRefresh;
    /// <summary>
    /// Gates the timer's chart and value updates and whether newly displayed rows schedule a DAQ
    /// reconfiguration.
    /// </summary>
    bool m_LiveUpdate;
    /// <summary>
    /// DAQ time at the last chart redraw; NaN means the next timer tick takes the first-draw path
    /// with a fixed window.
    /// </summary>
    double m_PrevMax = double.NaN;
    /// <summary>
    /// Left edge, in seconds, of the chart's time window.
    /// </summary>
    double m_PrevMin = double.NaN;
    /// <summary>
    /// Node whose references restrict the list; when it is not a reference node the whole model is
    /// listed.
    /// </summary>
    A2LNODE m_ListInitNode;
    /// <summary>
    /// Delegate behind the edit-request event, changed only through AddEditRequested and
    /// RemoveEditRequested.
    /// </summary>
    EventHandler m_EditRequested;
    /// <summary>
    /// Measurements last gathered from the displayed rows, reused when ConfigureMeasurements is
    /// asked to use the selection.
    /// </summary>
    List<A2LMEASUREMENT> m_SelectedMeasurements = new List<A2LMEASUREMENT>();
    /// <summary>
    /// Recorder that is non-null only between EnableMDFRecord and SaveMDFRecord.
    /// </summary>
    MDFWriter m_MeasureRecorder;

    /// <summary>
    /// Creates the designer controls and the detail panel; the public constructor chains here
    /// first, so m_CalibCtrlPanel exists before it is configured there.
    /// </summary>
    CalibrationView()
    {
        InitializeComponent();
        toolStripMenuItem5.Image = AppBase.Properties.Resources.Edit;
        dblClickToolStripMenuItem.Image = AppBase.Properties.Resources.Refresh;
        setStandardsizeToolStripMenuItem.Image = AppBase.Properties.Resources.Zoom;
        toolStripMenuItem4.Image = VaMEditor.Properties.Resources.Measurement;
        copyToolStripMenuItem.Image = AppBase.Properties.Resources.Copy;
        pasteToolStripMenuItem.Image = AppBase.Properties.Resources.Paste;
        // The panel calls back into MultiValueCtrl_DataChanged whenever the multi-value table
        // edits data, so the 3D view and the Name cell follow the change.
        m_CalibCtrlPanel = new DetailPanel(MultiValueCtrl_DataChanged) { Dock = DockStyle.Fill };
        _splitContainer.Panel2.Controls.Add(m_CalibCtrlPanel);
    }

    public CalibrationView(A2LView baseView, IDataFile dataFile)
        : this()
    {
        // Axis editing in the multi-value table is allowed only when the license grants it.
        m_CalibCtrlPanel.multiValueCtrl.IsAxisEditLicensed = LV.getL<License>().ModifyAxisValues;
        _dgvCalib.EnableOnDemandTooltip = VaMEditor.Properties.Settings.Default.ViewToolTips;
        // Must be set before the next line, because Model resolves through m_BaseView on every
        // access.
        m_BaseView = baseView;
        Model.ModelChanged += ModelChanged;
        // Must be set before RowSorter is created below, since its constructor reads the data file
        // back through GetDataFile.
        m_DataFile = dataFile;
        Dock = DockStyle.Fill;
        _splitContainer.Panel2.BackColor = SystemColors.Window;

        // Characteristics are listed only when the project has data files at this moment;
        // measurements are always listed.
        foreach (A2LCONVERSION_REF _node in Model.getNode<A2LMODULE>(false).enumChildNodes<A2LCONVERSION_REF>())
        {
            switch (_node.Type)
            {
                case A2LType.CHARACTERISTIC:
                    if (Project.DataFiles.Count > 0)
                        m_AllValuesList.Add(_node);
                    break;
                case A2LType.MEASUREMENT:
                    m_AllValuesList.Add(_node);
                    break;
            }
        }

        // RowSorter finds this view by walking up from the grid, which works because
        // InitializeComponent has already placed the grid inside this control.
        m_ReportComparer = new RowSorter(_dgvCalib);
        // Columns are addressed by position 0 to 3 in the order Type, Name, Value, Unit; Dispose
        // saves the settings back in the same order, so the two sequences must stay aligned.
        int _col_idx = default;

        ExDataGridView.setColConf(_dgvCalib.Columns[_col_idx], Settings.Default.CalColType);
        m_ReportComparer.SetSortableColumnIdx(_col_idx, Settings.Default.CalColType);

        ExDataGridView.setColConf(_dgvCalib.Columns[++_col_idx], Settings.Default.CalColName);
        m_ReportComparer.SetSortableColumnIdx(_col_idx, Settings.Default.CalColName);

        ExDataGridView.setColConf(_dgvCalib.Columns[++_col_idx], Settings.Default.CalColValue);
        m_ReportComparer.SetSortableColumnIdx(_col_idx, Settings.Default.CalColValue);

        ExDataGridView.setColConf(_dgvCalib.Columns[++_col_idx], Settings.Default.CalColUnit);
        m_ReportComparer.SetSortableColumnIdx(_col_idx, Settings.Default.CalColUnit);

        // Fills the rows before the grid handlers below are attached.
        UpdateView_OnModelChanged(this, EventArgs.Empty);

        _dgvCalib.ColumnHeaderMouseClick += _dgvCalib_ColumnHeaderMouseClick;
        _dgvCalib.ColumnHeadersHeightChanged += _dgvCalib_ColumnHeadersHeightChanged;
        _dgvCalib.GetFilterContents += _dgvCalib_GetFilterContents;

        _dgvCalib.CellMouseDoubleClick += _dgvCalib_CellMouseDoubleClick;
        _dgvCalib.KeyPress += CalibrateView_KeyPress;
        _dgvCalib.CellPainting += _dgvCalib_CellPainting;
        // A filter change on a column header rebuilds the list the same way a model change does.
        _dgvCalib.FilterUpdate += UpdateView_OnModelChanged;
        _dgvCalib.RowStateChanged += _dgvCalib_RowStateChanged;
        _dgvCalib.SelectionChanged += _dgvCalib_SelectionChanged;
        _dgvCalib.KeyUp += CalibrateView_KeyUp;
        _dgvCalib.TooltipTextNeeded += _dgvCalib_TooltipTextNeeded;

        // Starts at index 1, so only the Name, Value and Unit columns get width requests answered
        // by _dgvCalib_PreferredWidthNeeded.
        for (int i = 1; i < _dgvCalib.Columns.Count; i++)
        {
            if (_dgvCalib.Columns[i] is FilteredTextBoxColumn _fcol)
                _fcol.PreferredWidthNeeded += _dgvCalib_PreferredWidthNeeded;
        }

        // Leaves the grid with no current cell after the initial fill.
        _dgvCalib.CurrentCell = null;
        _dgvCalib.Font = Settings.Default.ViewFont;

        Settings.Default.PropertyChanged += Default_PropertyChanged;
        VaMEditor.Properties.Settings.Default.PropertyChanged += Default_PropertyChanged;
        // While measuring online the chart's time axis follows live data, so only vertical panning
        // is allowed; offline the user may also pan and zoom in time.
        m_CalibCtrlPanel.rangeSlider.AllowedPan = Settings.Default.OnlineMeasuring ? PanType.Y : PanType.Y | PanType.X | PanType.Zoom;
        m_CalibCtrlPanel.rangeSlider.ValueChanged += ExAxis_ValueChanged;
    }

    /// <summary>
    /// Resolved through the base view's parser on every access rather than stored.
    /// </summary>
    A2LPROJECT Model => m_BaseView.GetParser().Project;

    /// <summary>
    /// Adds a handler without locking: reads the delegate, builds the combined one, and stores it
    /// only if the field still holds what was read; if another thread changed it meanwhile, the
    /// loop retries with the new value.
    /// </summary>
    internal void AddEditRequested(EventHandler value)
    {
        EventHandler _handler = m_EditRequested;
        EventHandler _assumedHandler;
        do
        {
            _assumedHandler = _handler;
            EventHandler _newHandler = (EventHandler)Delegate.Combine(_assumedHandler, value);
            _handler = Interlocked.CompareExchange(ref m_EditRequested, _newHandler, _assumedHandler);
        } while (_handler != _assumedHandler);
    }

    /// <summary>
    /// Same compare-and-swap loop as AddEditRequested, with Delegate.Remove; removing the last
    /// handler leaves the field null.
    /// </summary>
    internal void RemoveEditRequested(EventHandler value)
    {
        EventHandler _handler = m_EditRequested;
        EventHandler _assumedHandler;
        do
        {
            _assumedHandler = _handler;
            EventHandler _newHandler = (EventHandler)Delegate.Remove(_assumedHandler, value);
            _handler = Interlocked.CompareExchange(ref m_EditRequested, _newHandler, _assumedHandler);
        } while (_handler != _assumedHandler);
    }

    public ProjectTag Project => (ProjectTag)Model.Tag;

    /// <summary>
    /// Returns the stored list itself, not a copy.
    /// </summary>
    internal List<A2LMEASUREMENT> GetSelectedMeasurements() => m_SelectedMeasurements;

    void SetSelectedMeasurements(List<A2LMEASUREMENT> value) => m_SelectedMeasurements = value;

    /// <summary>
    /// The grid allows a single selected row, so the first selected index maps straight into
    /// m_DisplayedValuesList; null when nothing is selected.
    /// </summary>
    internal A2LNODE GetFocusedEntry()
    {
        int _selectedIndex = _dgvCalib.Rows.GetFirstRow(DataGridViewElementStates.Selected);
        return _selectedIndex >= 0 ? m_DisplayedValuesList[_selectedIndex] : null;
    }

    /// <summary>
    /// Resolves the node to itself or its nearest A2LCONVERSION_REF parent. If that entry is
    /// already focused only its row is repainted. If it is not listed, the list root is moved to
    /// the node when it is a reference node or to the whole model otherwise, and the list is
    /// rebuilt only when the root changed. Example: selecting a measurement outside the current
    /// reference list sets the root back to Model, the full list is rebuilt, and the row can then
    /// be selected.
    /// </summary>
    internal void SelectNode(A2LNODE node)
    {
        A2LCONVERSION_REF _sel_char = node as A2LCONVERSION_REF ?? node?.getParent<A2LCONVERSION_REF>();
        // A record layout reference has nothing to show when there is no data file.
        if (_sel_char is A2LRECORD_LAYOUT_REF && m_DataFile is null)
            return;

        if (_sel_char != null && GetFocusedEntry() == _sel_char)
        {
            int _sel_row_idx = _dgvCalib.Rows.GetFirstRow(DataGridViewElementStates.Selected);
            if (_sel_row_idx > -1)
                _dgvCalib.InvalidateRow(_sel_row_idx);
            return;
        }

        if (_sel_char is null || m_DisplayedValuesList.IndexOf(_sel_char) == -1)
        {
            m_CalibCtrlPanel.infoLabel.Text = string.Empty;
            A2LNODE _node = m_ListInitNode;
            // Remembers the old root so the costly rebuild is skipped when the root stays the
            // same.
            m_ListInitNode = node is A2LREFBASE || node is A2LREFERENCE ? node : Model;
            if (_node != m_ListInitNode)
                UpdateView_OnModelChanged(this, EventArgs.Empty);
        }

        if (_sel_char != null)
            _dgvCalib.setSelectedEntries(new[] { _sel_char }, m_DisplayedValuesList);
    }

    protected override void OnParentVisibleChanged(EventArgs e)
    {
        base.OnParentVisibleChanged(e);
        // The rows come into display with the view; Mono raises no RowStateChanged for that.
        if (Visible)
        {
            // Marks the rows as newly displayed and, when live, schedules a DAQ reconfiguration
            // for the timer.
            m_DisplayRefresh = true;
            if (m_LiveUpdate && Settings.Default.OnlineMeasuring)
                m_LastDataTickCount = Environment.TickCount;
        }

        // Runs once; the flag is set before the empty-list check, so an empty list at first show
        // is not activated again later.
        if (!m_IsActivated && Visible && Width > 0 && Height > 0 && IsHandleCreated)
        {
            m_IsActivated = true;

            A2LCONVERSION_REF _sel = m_DisplayedValuesList.Count > 0 ? m_DisplayedValuesList[0] : null;
            if (_sel is null)
                return;

            // Shows the first row's node in the base view and gives the grid keyboard focus.
            m_BaseView.ShowNode(_sel, false);
            _dgvCalib.Focus();
        }
    }

    protected override void OnMouseWheel(MouseEventArgs e)
    {
        base.OnMouseWheel(e);

        // Ctrl plus wheel over the focused grid changes the font by one point; writing ViewFont
        // raises Default_PropertyChanged, which applies the font to the grid.
        if (_dgvCalib.Focused && (ModifierKeys & Keys.Control) > 0)
        {
            // The bound is checked on the current size before stepping, so shrinking goes ahead
            // only above 6 points and growing only below 72. Example: 8.25 with a positive delta
            // becomes 9.25.
            if (e.Delta < 0 && _dgvCalib.Font.Size > 6 || (e.Delta > 0 && _dgvCalib.Font.Size < 72))
                Settings.Default.ViewFont = new Font(_dgvCalib.Font.FontFamily, e.Delta < 0 ? _dgvCalib.Font.Size - 1.0f : _dgvCalib.Font.Size + 1.0f);
        }
    }

    /// <summary>
    /// Decides whether a model change requires a list rebuild. Reference nodes matter only for
    /// Changed events on the current root or on references under it; added or removed measurements
    /// and characteristics update m_AllValuesList; a changed one matters only if it is displayed.
    /// </summary>
    void ModelChanged(object sender, ModelChangedEventArgs e)
    {
        bool _update = false;
        foreach (A2LNODE node in e.Nodes)
        {
            if (node is A2LREFBASE)
            {
                if (e.Type != A2LChangedType.Changed || node != m_ListInitNode)
                    continue;
                _update = true;
                continue;
            }
            if (node is A2LREFERENCE)
            {
                if (e.Type != A2LChangedType.Changed || (node != m_ListInitNode && node.getParent<A2LREFBASE>() != m_ListInitNode))
                    continue;
                _update = true;
                continue;
            }
            if (!(node is A2LMEASUREMENT || node is A2LCHARACTERISTIC))
                continue;

            A2LCONVERSION_REF _char_node = (A2LCONVERSION_REF)node;
            switch (e.Type)
            {
                case A2LChangedType.Added:
                    // Added characteristics are taken regardless of whether the project has data
                    // files.
                    m_AllValuesList.Add(_char_node);
                    _update = true;
                    break;
                case A2LChangedType.Removed:
                    m_AllValuesList.Remove(_char_node);
                    _update = true;
                    break;
                case A2LChangedType.Changed:
                    // A change to a node that is not displayed leaves the list untouched.
                    _update |= m_DisplayedValuesList.Contains(_char_node);
                    break;
            }
        }

        // Turning OnlineMeasuring off runs its settings handler, which stops DAQ and ends
        // recording; it is turned back on after the rebuild so DAQ restarts with the new
        // configuration.
        bool _onlineMeasuring = _update && Settings.Default.OnlineMeasuring;
        if (_onlineMeasuring)
            Settings.Default.OnlineMeasuring = false;

        if (_update)
        {
            UpdateView_OnModelChanged(this, EventArgs.Empty);
            // The displayed rows may differ after the rebuild, so DAQ is configured for them right
            // away.
            ConfigureMeasurements(false);
        }

        if (_onlineMeasuring)
            Settings.Default.OnlineMeasuring = true;
    }

    /// <summary>
    /// Reads the current DAQ value of a measurement in physical or raw form; NaN when no master
    /// exists. RowSorter uses it to sort the Value column.
    /// </summary>
    public double GetMeasurementValue(A2LMEASUREMENT q, ValueObjectFormat valueFormat, int scalarIndex, int arrayIndex)
    {
        if (Project.Master is null)
            return double.NaN;

        double _valueDouble;
        if (valueFormat == ValueObjectFormat.Physical)
            Project.Master.getDAQPhysValue(q, out _valueDouble, scalarIndex, arrayIndex);
        else
            Project.Master.getDAQRawValue(q, out _valueDouble, scalarIndex, arrayIndex);
        return _valueDouble;
    }

    /// <summary>
    /// Raises this control's KeyPress for keys typed in the grid.
    /// </summary>
    void CalibrateView_KeyPress(object sender, KeyPressEventArgs e) => OnKeyPress(e);

    /// <summary>
    /// Serves PropertyChanged of both settings objects and tells them apart only by property name,
    /// so a name shared by both would run its case for either.
    /// </summary>
    void Default_PropertyChanged(object sender, PropertyChangedEventArgs args)
    {
        switch (args.PropertyName)
        {
            case "ViewToolTips":
                _dgvCalib.EnableOnDemandTooltip = VaMEditor.Properties.Settings.Default.ViewToolTips;
                break;
            case "_3DDarkBackground":
                // Recolors the detail area only for a selected curve, map, value block or
                // measurement row; scalar and ASCII characteristics keep window colors, and
                // nothing happens without a selection.
                int _sel_row_idx = _dgvCalib.Rows.GetFirstRow(DataGridViewElementStates.Selected);
                bool _dark_background = VaMEditor.Properties.Settings.Default._3DDarkBackground;
                if (_sel_row_idx <= -1)
                    break;
                if (m_DisplayedValuesList[_sel_row_idx] is A2LCHARACTERISTIC _char &&
                    !(_char.CharType == CHAR_TYPE.VAL_BLK || _char.CharType == CHAR_TYPE.CURVE || _char.CharType == CHAR_TYPE.MAP))
                    break;
                _splitContainer.Panel2.BackColor = m_CalibCtrlPanel.infoPanel.BackColor = _dark_background ? Color.Black : Color.White;
                m_CalibCtrlPanel.infoLabel.ForeColor = _dark_background ? Color.Yellow : Color.Blue;
                break;
            case "OnlineRecording":
                // Starting creates the recorder; stopping saves it, which may show dialogs.
                if (Settings.Default.OnlineRecording)
                    EnableMDFRecord();
                else
                    SaveMDFRecord(true);
                break;
            case "ViewFont":
                // A null font is ignored and leaves the grid font unchanged.
                if (Settings.Default.ViewFont is null)
                    return;
                _dgvCalib.Font = Settings.Default.ViewFont;
                if (_dgvCalib.RowCount > 0)
                    _dgvCalib.AutoResizeColumns(DataGridViewAutoSizeColumnsMode.DisplayedCells);
                break;
            case "_3DShowDataGrid":
                m_CalibCtrlPanel.detailSplitter.Panel2Collapsed = !VaMEditor.Properties.Settings.Default._3DShowDataGrid;
                break;
            case "_3DShowChart":
                m_CalibCtrlPanel.detailSplitter.Panel1Collapsed = !VaMEditor.Properties.Settings.Default._3DShowChart;
                break;
            // Switching on restricts the slider to vertical panning; if the master is connected,
            // pending displayed-row changes cause a full reconfiguration (which also starts DAQ
            // since the setting is already on), otherwise DAQ is only started.
            case "OnlineMeasuring":
                ProjectTag _project_tag = (ProjectTag)Model.Tag;
                if (Settings.Default.OnlineMeasuring)
                {
                    m_CalibCtrlPanel.rangeSlider.AllowedPan = PanType.Y;
                    if (_project_tag.Master?.Connected == true)
                    {
                        if (m_DisplayRefresh)
                        {
                            // Clearing the flag first means the next switch-on only restarts DAQ
                            // unless rows are displayed anew.
                            m_DisplayRefresh = false;
                            ConfigureMeasurements(false);
                        }
                        else
                        {
                            bool pending = _project_tag.Master.startMeasurements(Settings.Default.StartStopDAQInSync == true);
                            AddLogMessage(Project.Master.Interface, pending ? MessageType.Info : MessageType.Error, Resources.strStartDAQMsg, pending ? Resources.strSuccess : Resources.strFailed);
                        }
                    }
                }
                else
                {
                    m_CalibCtrlPanel.rangeSlider.AllowedPan = PanType.Y | PanType.X | PanType.Zoom;
                    // Switching off also clears OnlineRecording, which re-enters this handler and
                    // saves any recording in progress.
                    TimeBase.stopDAQTime();
                    Settings.Default.OnlineRecording = false;

                    if (_project_tag.Master?.Connected == true)
                    {
                        bool _pending = _project_tag.Master.stopMeasurements(Settings.Default.StartStopDAQInSync == true);
                        AddLogMessage(Project.Master.Interface, _pending ? MessageType.Info : MessageType.Error, Resources.strStopDAQMsg, _pending ? Resources.strSuccess : Resources.strFailed);
                    }
                }

                // Both directions clear the chart's collected points so old and new measurement
                // runs are not mixed.
                LineSeries _series = m_CalibCtrlPanel.chart.Series.Count > 0 ? m_CalibCtrlPanel.chart.Series[0] : null;
                if (_series is null)
                    return;
                _series.XValues.Clear();
                _series.YValues.Clear();
                break;
            default:
                // Another setting, named by a string-table entry, triggers a repaint and
                // reselection of the current row.
                if (args.PropertyName == StringTable.Get(-1570951786))
                    RefreshSelection(true);
                break;
        }
    }

    /// <summary>
    /// Stores the chosen time span as hundredths of a second, at least the slider's minimum width.
    /// Example: a span of 2.5 s stores 250, and a smaller span than the 0.01 minimum stores 1.
    /// </summary>
    void ExAxis_ValueChanged(object sender, ValueEventArgs e)
    {
        int _seconds = (int)(Math.Max(m_CalibCtrlPanel.rangeSlider.MinWidth, e.Range) * 100);
        if (VaMEditor.Properties.Settings.Default.OsciXSeconds != _seconds)
            VaMEditor.Properties.Settings.Default.OsciXSeconds = _seconds;

        // Moving the window resets m_PrevMax to NaN so the next chart draw uses the fixed window
        // starting at this left edge.
        m_PrevMin = e.MinRange;
        m_PrevMax = double.NaN;
        if (Settings.Default.OnlineMeasuring)
            return;

        // Offline, the right edge of the window becomes the current DAQ time, so the value cells
        // and the chart show data at that moment.
        TimeBase.setCurrentDAQTimeFromSeconds(e.MaxRange);
        RefreshSelection(false);

        if (m_CalibCtrlPanel.chart.Visible)
            Calibrate_IntervalTick(this, EventArgs.Empty);
    }

    /// <summary>
    /// Rereads the focused characteristic in physical form after the multi-value table changed it
    /// and redraws the 3D view.
    /// </summary>
    void MultiValueCtrl_DataChanged(object sender, EventArgs e)
    {
        A2LCHARACTERISTIC _char = GetFocusedEntry() as A2LCHARACTERISTIC;
        if (_char is null)
            return;

        ICharValue _value = CharacteristicValue.createValue(m_DataFile, _char, ValueObjectFormat.Physical);

        switch (_char.CharType)
        {
            case CHAR_TYPE.VAL_BLK:
            case CHAR_TYPE.CURVE:
            case CHAR_TYPE.MAP:
            case CHAR_TYPE.CUBOID:
                m_CalibCtrlPanel.multiValueGL.update(_value, true);
                int _sel_row_idx = _dgvCalib.Rows.GetFirstRow(DataGridViewElementStates.Selected);
                // Column 1 is the Name column, which marks changed characteristics.
                if (_sel_row_idx > -1)
                    _dgvCalib.InvalidateCell(1, _sel_row_idx);
                break;
        }
    }

    /// <summary>
    /// Handles shortcuts before the grid sees them; returning true consumes the key, and falling
    /// through lets base processing run.
    /// </summary>
    protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
    {
        DetailPanel _panel = m_CalibCtrlPanel;
        int _sel_row_idx = _dgvCalib.Rows.GetFirstRow(DataGridViewElementStates.Selected);
        A2LCHARACTERISTIC _char = _sel_row_idx >= 0 ? m_DisplayedValuesList[_sel_row_idx] as A2LCHARACTERISTIC : null;

        switch (keyData)
        {
            // Escape clears the table selection but is not consumed.
            case Keys.Escape:
                _panel.multiValueCtrl.clearSelection();
                break;
            case Keys.Control | Keys.C:
                copyToolStripMenuItem_Click(copyToolStripMenuItem, EventArgs.Empty);
                return true;
            case Keys.Control | Keys.V:
                // When the ASCII editor is visible, Ctrl+V is left to it.
                if (!_panel.asciiCtrl.Visible)
                {
                    pasteToolStripMenuItem_Click(pasteToolStripMenuItem, EventArgs.Empty);
                    return true;
                }
                break;
            case Keys.Control | Keys.D0:
                setStandardsizeToolStripMenuItem_Click(setStandardsizeToolStripMenuItem, EventArgs.Empty);
                return true;
            case Keys.Control | Keys.R:
                toolStripMenuItem4_Click(toolStripMenuItem4, EventArgs.Empty);
                return true;
            // Ctrl+E is consumed even without a selected characteristic; table-based conversions
            // open no numeric editor here.
            case Keys.Control | Keys.E:
                if (_char != null)
                {
                    A2LCOMPU_METHOD _method = _char.RefCompuMethod;
                    if (_method.ConversionType != CONVERSION_TYPE.TAB_NOINTP && _method.ConversionType != CONVERSION_TYPE.TAB_VERB)
                        EditValue(_char, string.Empty, null, 0);
                }
                return true;
        }

        // Remaining keys act only on a writable, non-ASCII characteristic; table-based conversions
        // are edited through the value selector rather than typed numbers.
        if (_char != null && _char.CharType != CHAR_TYPE.ASCII)
        {
            A2LCOMPU_METHOD _method = _char.RefCompuMethod;
            A2LCOMPU_TAB_BASE _compu_tab = _method.ConversionType == CONVERSION_TYPE.TAB_NOINTP || _method.ConversionType == CONVERSION_TYPE.TAB_VERB ? _method.RefCompuTab : null;
            if (!_char.isReadOnly())
            {
                if (_char.CharType == CHAR_TYPE.VALUE)
                {
                    switch (keyData)
                    {
                        case Keys.Right:
                        case Keys.Add:
                        case Keys.Oemplus:
                            // A step that fails to load a value falls through so the key reaches
                            // base processing.
                            if (StepValue(_char, _compu_tab, _sel_row_idx, true))
                                return true;
                            break;
                        case Keys.Left:
                        case Keys.Subtract:
                        case Keys.OemMinus:
                            if (StepValue(_char, _compu_tab, _sel_row_idx, false))
                                return true;
                            break;
                    }
                }

                // A digit opens the numeric editor seeded with that digit.
                if (_compu_tab is null && (keyData >= Keys.D0 && keyData <= Keys.D9 || keyData >= Keys.NumPad0 && keyData <= Keys.NumPad9))
                {
                    // For both top-row and keypad digits the message's key code modulo 48 gives
                    // the digit. Example: NumPad7 has code 103, 103 % 48 = 7, giving "7"; D7 has
                    // code 55, giving 7 as well.
                    string _text = new string((char)('0' + msg.WParam.ToInt32() % 48), 1);
                    if (EditValue(_char, _text, null, 0))
                        return true;
                }

                if (_compu_tab is null && (keyData == Keys.Oemcomma || keyData == Keys.Decimal || keyData == Keys.OemPeriod))
                {
                    // Comma, period and keypad decimal all start the editor with a period.
                    if (EditValue(_char, new string('.', 1), null, 0))
                        return true;
                }
            }
        }
        return base.ProcessCmdKey(ref msg, keyData);
    }

    /// <summary>
    /// Steps a scalar value up or down. Returns false only when no single value is loaded;
    /// otherwise the step counts as handled even if the value did not change.
    /// </summary>
    bool StepValue(A2LCHARACTERISTIC charNode, A2LCOMPU_TAB_BASE compuTab, int rowIndex, bool increment)
    {
        DetailPanel _panel = m_CalibCtrlPanel;
        ICharValue _value = CharacteristicValue.getValue<SingleValue>(m_DataFile, charNode, ValueObjectFormat.Physical);
        if (_value is null)
            return false;

        // The count grows with each repeated key until KeyUp resets it.
        m_WheelCount++;
        bool _changed = increment ? _value.increment(m_DataFile, m_WheelCount) : _value.decrement(m_DataFile, m_WheelCount);
        // Writes the new value to the ECU RAM page only when the setting is on, the master can
        // write, and the value actually changed; a failed write is logged, not thrown.
        if (_changed && VaMEditor.Properties.Settings.Default.WriteValuesDirectToRAMPage && Project.Master?.CanWrite == true && !Project.Master.writeCharacteristic(m_DataFile, charNode, true))
            AddLogMessage(charNode, MessageType.Error, Resources.strCharFailedToWrite, null);

        _dgvCalib.InvalidateRow(rowIndex);
        // Updates whichever editor SetBitmapEditor made visible: value selector for tables, else
        // bitmask or gauge.
        if (compuTab is null)
        {
            if (_panel.bitmaskCtrl.Visible)
                _panel.bitmaskCtrl.update(_value, true);
            else
                _panel.valueCtrl.UpdateGauge(_value, true);
        }
        else
            _panel.compuTabCtrl.Bind(_value, compuTab, true);
        return true;
    }

    void _contextMenu_Opening(object sender, CancelEventArgs e)
    {
        // The measurement item needs a connected master; with no selected row the other items keep
        // their previous state.
        toolStripMenuItem4.Enabled = Project.Master?.Connected == true;
        int _idx = _dgvCalib.Rows.GetFirstRow(DataGridViewElementStates.Selected);
        if (_idx < 0)
            return;

        A2LCHARACTERISTIC _char = m_DisplayedValuesList[_idx] as A2LCHARACTERISTIC;
        copyToolStripMenuItem.Enabled = pasteToolStripMenuItem.Enabled = _char != null;
        if (_char is null)
        {
            toolStripMenuItem5.Visible = false;
            return;
        }

        A2LCOMPU_METHOD _method = _char.RefCompuMethod;
        // Editing is hidden for ASCII values and table-based conversions, matching the checks in
        // ProcessCmdKey.
        bool _noEdit = _char.CharType == CHAR_TYPE.ASCII || _method.ConversionType == CONVERSION_TYPE.TAB_NOINTP || _method.ConversionType == CONVERSION_TYPE.TAB_VERB;
        toolStripMenuItem5.Visible = !_noEdit;
    }

    void _dgvCalib_ColumnHeaderMouseClick(object sender, DataGridViewCellMouseEventArgs e)
    {
        // Only left clicks sort.
        if (e.Button != MouseButtons.Left)
            return;

        DataGridViewColumn _col = _dgvCalib.Columns[e.ColumnIndex];
        // Clicks in a square of header height at the right edge of the header are left to the
        // header cell and do not sort.
        if (e.X > _col.Width - _col.HeaderCell.Size.Height)
            return;

        // Selection is captured as nodes before sorting and restored after, so the same entry
        // stays selected although its row index moves.
        A2LCONVERSION_REF[] _selected = _dgvCalib.getSelectedEntries(m_DisplayedValuesList, out int _firstSelected);
        if (m_ReportComparer != null)
        {
            m_ReportComparer.ToggleSortColumn(e.ColumnIndex);
            m_DisplayedValuesList.Sort(m_ReportComparer);
            // Different rows may now be in view, so a DAQ reconfiguration is scheduled.
            m_LastDataTickCount = Environment.TickCount;
        }
        _dgvCalib.Refresh();
        _dgvCalib.setSelectedEntries(_selected, m_DisplayedValuesList, _firstSelected);
    }

    /// <summary>
    /// Computes a column's preferred width from text widths: AllCells measures header and all rows,
    /// DisplayedCells header and displayed rows, DisplayedCellsExceptHeader displayed rows only,
    /// and other modes all rows without the header.
    /// </summary>
    void _dgvCalib_PreferredWidthNeeded(object sender, FilteredTextBoxColumn.DataGridViewPreferredWidthArgs e)
    {
        DataGridViewColumn _col = (DataGridViewColumn)sender;
        int _width = 0;
        int _last = m_DisplayedValuesList.Count - 1;
        int _first = 0;
        switch (e.Mode)
        {
            case DataGridViewAutoSizeColumnMode.AllCells:
                _width = TextRenderer.MeasureText(_col.HeaderText, _dgvCalib.Font).Width;
                break;
            case DataGridViewAutoSizeColumnMode.DisplayedCells:
                _width = TextRenderer.MeasureText(_col.HeaderText, _dgvCalib.Font).Width;
                _first = _dgvCalib.Rows.GetFirstRow(DataGridViewElementStates.Displayed);
                _last = _dgvCalib.Rows.GetLastRow(DataGridViewElementStates.Displayed);
                break;
            case DataGridViewAutoSizeColumnMode.DisplayedCellsExceptHeader:
                _first = _dgvCalib.Rows.GetFirstRow(DataGridViewElementStates.Displayed);
                _last = _dgvCalib.Rows.GetLastRow(DataGridViewElementStates.Displayed);
                break;
        }

        // With no displayed rows GetLastRow returns -1 and only the header width counts.
        if (_last >= 0)
        {
            for (int i = _last; i >= _first; i--)
            {
                A2LCONVERSION_REF _node = m_DisplayedValuesList[i];
                string _text = string.Empty;
                // The Value column produces no text here, so its width comes from the header
                // alone.
                switch ((ColumnKind)e.ColumnIndex)
                {
                    case ColumnKind.Type:
                        A2LCHARACTERISTIC _char = _node as A2LCHARACTERISTIC;
                        _text = _char != null ? _char.CharType.ToString() : _node.Type.ToString();
                        break;
                    case ColumnKind.Name:
                        _text = _node.Name;
                        break;
                    case ColumnKind.Unit:
                        _text = _node.Unit;
                        break;
                }
                if (!string.IsNullOrEmpty(_text))
                    _width = Math.Max(TextRenderer.MeasureText(_text, _dgvCalib.Font).Width, _width);
            }
        }
        // Column 0 also draws an icon as wide as a row is high, so that height is added.
        e.Width = e.ColumnIndex == 0 ? _width + _dgvCalib.RowTemplate.Height : _width;
    }

    /// <summary>
    /// Keeps rows as tall as the header: rows are dropped, the template height changed, and rows
    /// recreated so they all take the new template.
    /// </summary>
    void _dgvCalib_ColumnHeadersHeightChanged(object sender, EventArgs e)
    {
        Cursor.Current = Cursors.WaitCursor;
        _dgvCalib.Rows.Clear();
        _dgvCalib.RowCount = 0;
        _dgvCalib.RowTemplate.Height = _dgvCalib.ColumnHeadersHeight;
        _dgvCalib.RowCount = m_DisplayedValuesList.Count;
        Cursor.Current = Cursors.Default;
    }

    /// <summary>
    /// Characteristics show their characteristic type; other nodes show the description of their
    /// node type.
    /// </summary>
    static string GetTypeDescription(A2LCONVERSION_REF node)
        => (node as A2LCHARACTERISTIC)?.CharType.ToString() ?? EnumDescConverter.GetDescription<A2LType>(node.Type);

    /// <summary>
    /// Rebuilds m_DisplayedValuesList from the chosen source, applies column filters, sorts,
    /// resizes the grid and restores the selection. The timer is stopped during the rebuild so its
    /// tick never indexes a half-built list, and restarted in finally even on error.
    /// </summary>
    void UpdateView_OnModelChanged(object sender, EventArgs e)
    {
        _timer.Stop();
        try
        {
            A2LCONVERSION_REF[] _selected = _dgvCalib.getSelectedEntries(m_DisplayedValuesList, out int _firstSelected);
            m_DisplayedValuesList.Clear();
            // The referenced set removes duplicates; its order does not matter because the list is
            // sorted afterwards.
            List<A2LCONVERSION_REF> _values = GetReferencedValues(out HashSet<A2LCONVERSION_REF> _referenced)
                ? new List<A2LCONVERSION_REF>(_referenced)
                : new List<A2LCONVERSION_REF>(m_AllValuesList);

            for (ColumnKind _kind = ColumnKind.Type; _kind <= ColumnKind.Unit; _kind++)
            {
                // Columns whose Tag is null are skipped when filtering.
                if (!(_dgvCalib.Columns[(int)_kind] is FilteredTextBoxColumn _col) || _col.Tag is null)
                    continue;

                // Walks backwards so RemoveAt does not shift entries not yet checked.
                for (int i = _values.Count - 1; i >= 0; i--)
                {
                    A2LCONVERSION_REF _node = _values[i];
                    string _text;
                    switch (_kind)
                    {
                        case ColumnKind.Type:
                            _text = GetTypeDescription(_node);
                            break;
                        case ColumnKind.Name:
                            _text = _node.Name;
                            break;
                        case ColumnKind.Unit:
                            _text = _node.Unit;
                            break;
                        // The Value column takes this branch, so it never filters rows out.
                        default:
                            continue;
                    }
                    if (_col.isFiltered(_text))
                        _values.RemoveAt(i);
                }
            }

            m_DisplayedValuesList.AddRange(_values);
            m_DisplayedValuesList.Sort(m_ReportComparer);
            _dgvCalib.Rows.Clear();
            // Setting RowCount after the sort lets painting read rows in the new order.
            _dgvCalib.RowCount = m_DisplayedValuesList.Count;
            foreach (DataGridViewColumn _column in _dgvCalib.Columns)
                _column.HeaderCell.SortGlyphDirection = SortOrder.None;
            // A glyph is set only for a sort column above 0; -1 means unsorted.
            if (m_ReportComparer.GetSortColumn() > 0)
                _dgvCalib.Columns[m_ReportComparer.GetSortColumn()].HeaderCell.SortGlyphDirection = m_ReportComparer.GetSortOrder();
            _dgvCalib.setSelectedEntries(_selected, m_DisplayedValuesList, _firstSelected);
            // Rows in view may have changed, so DAQ reconfiguration is scheduled for the timer.
            m_LastDataTickCount = Environment.TickCount;
        }
        finally
        {
            _timer.Start();
        }
    }

    /// <summary>
    /// Returns false when the list root is not a reference node, meaning all values are listed.
    /// Otherwise collects the referenced measurements, and characteristics only when a data file
    /// exists.
    /// </summary>
    bool GetReferencedValues(out HashSet<A2LCONVERSION_REF> values)
    {
        values = null;
        IList<A2LNAMEDNODE> _referenced;
        switch (m_ListInitNode)
        {
            case A2LREFERENCE _reference:
                _referenced = _reference.ReferencedNodes;
                break;
            case A2LREFBASE _refbase:
                _referenced = _refbase.ReferencedNodes;
                break;
            default:
                return false;
        }

        values = new HashSet<A2LCONVERSION_REF>();
        foreach (A2LNAMEDNODE _node in _referenced)
        {
            switch (_node.Type)
            {
                case A2LType.CHARACTERISTIC:
                    if (m_DataFile is null)
                        continue;
                    values.Add((A2LCONVERSION_REF)_node);
                    break;
                case A2LType.MEASUREMENT:
                    values.Add((A2LCONVERSION_REF)_node);
                    break;
            }
        }
        return true;
    }

    /// <summary>
    /// Offers filter choices from all values, not only displayed ones, so entries already filtered
    /// out can still be chosen; using the text as key removes duplicates.
    /// </summary>
    void _dgvCalib_GetFilterContents(object sender, FilterContentEventArgs e)
    {
        for (int i = 0; i < m_AllValuesList.Count; i++)
        {
            A2LCONVERSION_REF _node = m_AllValuesList[i];
            string _text;
            switch ((ColumnKind)e.ColIndex)
            {
                case ColumnKind.Type:
                    _text = GetTypeDescription(_node);
                    break;
                case ColumnKind.Name:
                    _text = _node.Name;
                    break;
                case ColumnKind.Unit:
                    _text = _node.Unit;
                    break;
                default:
                    continue;
            }
            e.FilterContents[_text] = _text;
        }
    }

    /// <summary>
    /// Paints every grid cell itself from m_DisplayedValuesList and marks the cell handled so
    /// default painting never draws over it.
    /// </summary>
    void _dgvCalib_CellPainting(object sender, DataGridViewCellPaintingEventArgs e)
    {
        bool _underflow = false, _overflow = false, _hardUnderflow = false, _hardOverflow = false;
        // Rows outside the list, as can happen while RowCount and the list are out of step, are
        // left to default painting.
        if (e.RowIndex < 0 || e.RowIndex >= m_DisplayedValuesList.Count || e.ColumnIndex < 0
            || (e.State & DataGridViewElementStates.Displayed) == 0 || (e.State & DataGridViewElementStates.Visible) == 0)
        {
            e.Handled = false;
            return;
        }

        DataGridView _dgv = (DataGridView)sender;
        e.Graphics.TextRenderingHint = TextRenderingHint.ClearTypeGridFit;
        DataGridViewColumn _col = _dgv.Columns[e.ColumnIndex];
        A2LCONVERSION_REF _node = m_DisplayedValuesList[e.RowIndex];
        A2LMEASUREMENT _q = _node as A2LMEASUREMENT;
        A2LCHARACTERISTIC _char = _node as A2LCHARACTERISTIC;
        bool _selected = (e.State & DataGridViewElementStates.Selected) > 0;
        bool _readOnly = _char?.isReadOnly() ?? false;
        string _typeText = GetTypeDescription(_node);

        // Selected rows use the highlight color only while the grid has focus; the sorted column
        // is tinted when not selected.
        Color _back = _selected
            ? (_dgv.Focused ? SystemColors.Highlight : SystemColors.ControlLight)
            : (_col.HeaderCell.SortGlyphDirection != SortOrder.None ? Color.AliceBlue : SystemColors.Window);
        // Read-only characteristics draw gray text even when selected.
        Color _fore = _readOnly ? SystemColors.GrayText : _selected && _dgv.Focused ? SystemColors.HighlightText : SystemColors.WindowText;
        using (SolidBrush _brush = new SolidBrush(_back))
            e.Graphics.FillRectangle(_brush, e.CellBounds);

        string _format = s_ValueFormats[0];
        string _text = null;
        Image _image = null;
        Rectangle _bounds = e.CellBounds;

        switch ((ColumnKind)e.ColumnIndex)
        {
            case ColumnKind.Type:
                _text = _typeText;
                if (_char is null)
                {
                    _image = VaMEditor.Properties.Resources.Measurement;
                    break;
                }
                switch (_char.CharType)
                {
                    case CHAR_TYPE.VALUE: _image = VaMEditor.Properties.Resources.CharValue; break;
                    case CHAR_TYPE.ASCII: _image = VaMEditor.Properties.Resources.CharAscii; break;
                    case CHAR_TYPE.VAL_BLK: _image = VaMEditor.Properties.Resources.CharValueblock; break;
                    case CHAR_TYPE.CURVE: _image = VaMEditor.Properties.Resources.CharCurve; break;
                    case CHAR_TYPE.MAP: _image = VaMEditor.Properties.Resources.CharMap; break;
                    case CHAR_TYPE.CUBOID: _image = VaMEditor.Properties.Resources.CharCuboid; break;
                }
                break;
            case ColumnKind.Name:
                _text = _node.DisplayName;
                // Changed characteristics get a marker appended; array measurements get their
                // element count appended between string-table delimiters.
                if (_char != null && m_DataFile.ChangedValues.Contains(_char))
                    _text += StringTable.Get(-1570948184);
                else if (_q != null)
                {
                    int _size = _q.getArraySize();
                    if (_size > 1)
                        _text = string.Concat(_text, StringTable.Get(-1570958000), _size.ToString(), StringTable.Get(-1570957992));
                }
                break;
            case ColumnKind.Value:
                try
                {
                    // Returns the display text and sets the limit flags; the flags choose the
                    // background and format below.
                    _text = DesignerPanel.getSingleValue(_node, m_DataFile, Project.Master, ref _underflow, ref _overflow, ref _hardUnderflow, ref _hardOverflow, -1, 0);
                    // Underflow is checked first, so when both flags are set the underflow format
                    // is used.
                    if (_underflow | _hardUnderflow)
                    {
                        _fore = Color.Black;
                        _format = s_ValueFormats[1];
                        using (SolidBrush _brush = new SolidBrush(Color.Gold))
                            e.Graphics.FillRectangle(_brush, e.CellBounds);
                    }
                    else if (_overflow | _hardOverflow)
                    {
                        _fore = Color.Black;
                        _format = s_ValueFormats[2];
                        using (SolidBrush _brush = new SolidBrush(Color.Gold))
                            e.Graphics.FillRectangle(_brush, e.CellBounds);
                    }
                    // A hard limit paints orange over the gold, keeping the black text and chosen
                    // format.
                    if (_hardUnderflow | _hardOverflow)
                    {
                        using (SolidBrush _brush = new SolidBrush(Color.Orange))
                            e.Graphics.FillRectangle(_brush, e.CellBounds);
                    }
                }
                catch
                {
                    using (SolidBrush _brush = new SolidBrush(Color.Red))
                        e.Graphics.FillRectangle(_brush, e.CellBounds);
                    _fore = Color.White;
                    _text = Resources.strInvalidValue;
                }
                break;
            case ColumnKind.Unit:
                // Units are meaningful only for physical values, so raw display leaves the cell
                // empty.
                _text = VaMEditor.Properties.Settings.Default.ValueFormat == ValueObjectFormat.Physical ? _node.Unit : string.Empty;
                break;
        }

        // The icon fills a square of cell height shrunk by 2 pixels per side, and the text box
        // moves right by the icon width. Example: a 20-pixel cell draws a 16 by 16 icon and the
        // text starts 16 pixels further right.
        if (_image != null)
        {
            Rectangle _imageBounds = _bounds;
            _imageBounds.Width = _imageBounds.Height;
            _imageBounds.Inflate(-2, -2);
            e.Graphics.DrawImage(_image, _imageBounds, new Rectangle(Point.Empty, _image.Size), GraphicsUnit.Pixel);
            _bounds.Offset(_imageBounds.Width, 0);
            _bounds.Width -= _imageBounds.Width;
        }

        if (!string.IsNullOrEmpty(_text))
        {
            using (StringFormat _sf = new StringFormat(StringFormatFlags.NoWrap) { LineAlignment = StringAlignment.Near, Trimming = StringTrimming.EllipsisCharacter })
            using (SolidBrush _brush = new SolidBrush(_fore))
                e.Graphics.DrawString(string.Format(_format, _text), _dgvCalib.Font, _brush, _bounds, _sf);
        }

        // The grid has no cell borders, so bottom and right lines are drawn here.
        e.Graphics.DrawLine(SystemPens.ControlLight, new Point(e.CellBounds.Left, e.CellBounds.Bottom - 1), new Point(e.CellBounds.Right - 1, e.CellBounds.Bottom - 1));
        e.Graphics.DrawLine(SystemPens.ControlLight, new Point(e.CellBounds.Right - 1, e.CellBounds.Top), new Point(e.CellBounds.Right - 1, e.CellBounds.Bottom - 1));
        e.Handled = true;
    }

    void _dgvCalib_RowStateChanged(object sender, DataGridViewRowStateChangedEventArgs e)
    {
        // Only changes of the Displayed state matter; they mean a different set of rows is
        // visible.
        if (e.StateChanged != DataGridViewElementStates.Displayed)
            return;
        m_DisplayRefresh = true;
        if (m_LiveUpdate && Settings.Default.OnlineMeasuring)
            m_LastDataTickCount = Environment.TickCount;
    }

    /// <summary>
    /// Turning live updates off also cancels any pending DAQ reconfiguration.
    /// </summary>
    internal void SetLiveUpdate(bool liveUpdate)
    {
        m_LiveUpdate = liveUpdate;
        if (!m_LiveUpdate)
            m_LastDataTickCount = -1;
    }

    /// <summary>
    /// Tooltip shows description and annotation up to the configured line count, titled with the
    /// node name.
    /// </summary>
    void _dgvCalib_TooltipTextNeeded(object sender, ToolTipTextNeededEventArgs e)
    {
        A2LCONVERSION_REF _node = m_DisplayedValuesList[e.RowIndex];
        e.TooltipText = _node.getDescriptionAndAnnotation(false, VaMEditor.Properties.Settings.Default.MaxToolTipLines);
        e.TooltipTitle = _node.Name;
    }

    /// <summary>
    /// With reselect, clears and reselects the same row so SelectionChanged rebuilds the detail
    /// panel; otherwise repaints and refreshes the multi-value views if shown.
    /// </summary>
    internal void RefreshSelection(bool reselect)
    {
        _dgvCalib.Invalidate();
        if (reselect)
        {
            int _sel_row_idx = _dgvCalib.Rows.GetFirstRow(DataGridViewElementStates.Selected);
            _dgvCalib.ClearSelection();
            if (_sel_row_idx == -1)
                return;
            _dgvCalib.Rows[_sel_row_idx].Selected = true;
            return;
        }
        if (m_CalibCtrlPanel.multiValueCtrl.Visible)
            MultiValueCtrl_DataChanged(this, EventArgs.Empty);
    }

    /// <summary>
    /// Chooses the measurements to acquire and configures DAQ on the master. The saved selection is
    /// reused only when asked and non-empty; otherwise displayed rows supply their measurements
    /// plus the axis input measurements of curves, maps and higher characteristics.
    /// </summary>
    internal void ConfigureMeasurements(bool useSelected)
    {
        try
        {
            _timer.Stop();
            List<A2LMEASUREMENT> _measurements;
            if (useSelected && GetSelectedMeasurements().Count > 0)
                _measurements = new List<A2LMEASUREMENT>(GetSelectedMeasurements());
            else
            {
                _measurements = new List<A2LMEASUREMENT>();
                int _first = _dgvCalib.Rows.GetFirstRow(DataGridViewElementStates.Displayed);
                if (_first >= 0)
                {
                    int _last = _dgvCalib.Rows.GetLastRow(DataGridViewElementStates.Displayed);
                    for (int i = _first; i <= _last; i++)
                    {
                        A2LCONVERSION_REF _node = m_DisplayedValuesList[i];
                        if (_node is A2LMEASUREMENT _q)
                        {
                            _measurements.Add(_q);
                            continue;
                        }

                        // The lists hold only measurements and characteristics, so every
                        // non-measurement row is a characteristic.
                        A2LCHARACTERISTIC _char = (A2LCHARACTERISTIC)_node;
                        switch (_char.CharType)
                        {
                            case CHAR_TYPE.CURVE:
                            case CHAR_TYPE.MAP:
                            case CHAR_TYPE.CUBOID:
                            case CHAR_TYPE.CUBE_4:
                            case CHAR_TYPE.CUBE_5:
                                foreach (A2LAXIS_DESCR _axis in _char.getNodeList<A2LAXIS_DESCR>(false))
                                {
                                    A2LMEASUREMENT _axisInput = _axis.RefMeasurement;
                                    if (_axisInput != null)
                                        _measurements.Add(_axisInput);
                                }
                                break;
                        }
                    }
                    // The gathered set becomes the saved selection only when rows are displayed.
                    SetSelectedMeasurements(new List<A2LMEASUREMENT>(_measurements));
                }
            }

            if (Project.Master is null)
                return;

            // Recording and DAQ stop before reconfiguration; with no measurements DAQ just stays
            // stopped.
            Settings.Default.OnlineRecording = false;
            Project.Master.stopMeasurements(Settings.Default.StartStopDAQInSync);
            if (_measurements.Count == 0)
                return;

            AddLogMessage(Project.Master.Interface, MessageType.Info, Resources.strCfgDAQMsgTry, _measurements.Count);
            Cursor.Current = Cursors.WaitCursor;
            // The event type follows the master's protocol: CCP masters use CCP, all others XCP.
            DAQEventType _eventType = Project.Master is CCPMaster ? DAQEventType.CCP : DAQEventType.XCP;
            IList<DAQMeasurement> _daqMeasurements = A2LMEASUREMENT.buildDAQMeasurements(_measurements, _eventType);
            int _count = _daqMeasurements.Count;
            Project.Master.configureMeasurements(_daqMeasurements);
            // Entries still in the list after configureMeasurements are logged as failures, and
            // the success count is the difference. Example: 10 built, 2 left gives two warnings
            // and 8 configured.
            foreach (DAQMeasurement _daqm in _daqMeasurements)
            {
                string _index = _daqm.Measurement.getArraySize() > 1 ? string.Format(StringTable.Get(-1570958016), _daqm.Index) : string.Empty;
                AddLogMessage(Project.Master.Interface, MessageType.Warning, string.Format(Resources.strCfgDAQFailedMsg, _daqm.Measurement.Name, _index), null);
            }
            AddLogMessage(Project.Master.Interface, MessageType.Info, string.Format(Resources.strCfgDAQMsg, _count - _daqMeasurements.Count), null);

            // DAQ restarts only if online measuring is on.
            if (Settings.Default.OnlineMeasuring)
            {
                bool _started = Project.Master.startMeasurements(Settings.Default.StartStopDAQInSync);
                AddLogMessage(Project.Master.Interface, _started ? MessageType.Info : MessageType.Error, Resources.strStartDAQMsg, _started ? Resources.strSuccess : Resources.strFailed);
            }
        }
        finally
        {
            // Runs on every path, including the early returns: repaints, rebuilds the detail
            // panel, clears the pending flag so the timer does not reconfigure again at once, and
            // restarts the timer.
            _dgvCalib.Invalidate();
            _dgvCalib_SelectionChanged(_dgvCalib, EventArgs.Empty);
            Cursor.Current = Cursors.Default;
            m_LastDataTickCount = -1;
            _timer.Start();
        }
    }

    void AddLogMessage(A2LNODE node, MessageType type, string message, object arg)
        => m_BaseView.LogMessage(node, type, message, arg);

    /// <summary>
    /// Builds the detail panel for the selected row. Redraw is suspended while controls change and
    /// restored in finally; exceptions are swallowed so a failing value load leaves the panel as
    /// far as it got.
    /// </summary>
    void _dgvCalib_SelectionChanged(object sender, EventArgs e)
    {
        DetailPanel _panel = m_CalibCtrlPanel;
        try
        {
            _panel.detailSplitter.setRedrawState(false);
            int _sel_row_idx = _dgvCalib.Rows.GetFirstRow(DataGridViewElementStates.Selected);
            if (_sel_row_idx == -1)
            {
                _panel.CreateCtrlList(null);
                return;
            }

            A2LCONVERSION_REF _node = m_DisplayedValuesList[_sel_row_idx];
            if (_node is A2LCHARACTERISTIC _char)
            {
                ICharValue _value = CharacteristicValue.createValue(m_DataFile, _char, ValueObjectFormat.Physical);
                if (_value is null)
                {
                    _panel.infoLabel.Text = Resources.strCharDataNotAvail;
                    _panel.CreateCtrlList(null);
                    return;
                }

                // Table and bitmask views show the configured value format; gauge and 3D views
                // always get physical values.
                ICharValue _value_disp = VaMEditor.Properties.Settings.Default.ValueFormat == ValueObjectFormat.Physical
                    ? _value
                    : CharacteristicValue.createValue(m_DataFile, _char, VaMEditor.Properties.Settings.Default.ValueFormat);
                string _info = !string.IsNullOrEmpty(_char.Description) ? _char.Name + StringTable.Get(-1570949052) + _char.Description : _char.Name;
                A2LCOMPU_METHOD _method = _char.RefCompuMethod;
                A2LCOMPU_TAB_BASE _compu_tab = _method.ConversionType == CONVERSION_TYPE.TAB_NOINTP || _method.ConversionType == CONVERSION_TYPE.TAB_VERB ? _method.RefCompuTab : null;
                // Chooses and shows the editor controls before they are loaded with the value.
                SetBitmapEditor(_char, _compu_tab);

                switch (_char.CharType)
                {
                    case CHAR_TYPE.VALUE:
                        if (_compu_tab is null)
                        {
                            if (_panel.bitmaskCtrl.Visible)
                                _panel.bitmaskCtrl.update(_value_disp, false);
                            else
                                _panel.valueCtrl.UpdateGauge(_value, false);
                        }
                        else
                            _panel.compuTabCtrl.Bind(_value, _compu_tab, false);
                        break;
                    case CHAR_TYPE.ASCII:
                        // Loading the ASCII editor may take focus, so grid focus is restored when
                        // it had it.
                        bool _focused = _dgvCalib.Focused;
                        _panel.asciiCtrl.LoadValue(_value, _char.getNumberOfElements());
                        if (_focused)
                            _dgvCalib.Focus();
                        break;
                    case CHAR_TYPE.VAL_BLK:
                    case CHAR_TYPE.CURVE:
                    case CHAR_TYPE.MAP:
                    case CHAR_TYPE.CUBOID:
                        _panel.multiValueCtrl.update(_value_disp);
                        _panel.multiValueGL.update(_value, false);
                        break;
                    default:
                        _info = string.Format(Resources.strCharTypeNotSupported, _char.CharType.ToString());
                        break;
                }
                _panel.infoLabel.Text = _info;
            }
            else
            {
                A2LMEASUREMENT _q = (A2LMEASUREMENT)_node;
                SetBitmapEditor(_q, null);
                if (_q.getArraySize() == 1)
                {
                    DAQDict _daq_dict = Project?.Master?.DAQs;
                    if (_daq_dict != null)
                    {
                        // The timer tick locks the same dictionary while reading chart data.
                        lock (_daq_dict)
                        {
                            ODTEntry _odt = _daq_dict.getODTEntry(_q);
                            if (_odt != null)
                            {
                                // The series name shows the unit and the DAQ list's time cycle, or
                                // only the cycle when the unit is empty.
                                string _seriesName = string.IsNullOrEmpty(_q.Unit)
                                    ? _odt.DAQList.TimeCycle ?? string.Empty
                                    : StringTable.Get(-1570958000) + _q.Unit + StringTable.Get(-1570957965) + _odt.DAQList.TimeCycle;
                                // The series is tagged with its measurement; the timer reads that
                                // tag to find the data to plot.
                                _panel.chart.Series = new SeriesCollection
                                {
                                    new LineSeries(_seriesName, null, new List<double>(), new List<double>(), default(DataDrawMode), _q.LowerLimit, _q.UpperLimit, _q.DecimalCount, 0d, 0d) { Tag = _q }
                                };
                                // Forces the next tick to take the first-draw path for the new
                                // series.
                                m_PrevMax = double.NaN;
                            }
                            else
                                _panel.chart.Series = new SeriesCollection();
                        }
                    }
                }
                else
                {
                    _panel.multiValueCtrl.update(_q);
                    _panel.multiValueGL.update(_q);
                }
                _panel.infoLabel.Text = !string.IsNullOrEmpty(_node.Description) ? _node.Name + StringTable.Get(-1570949052) + _node.Description : _node.Name;
            }

            // The base view follows the selection only when the grid has focus.
            if (_dgvCalib.Focused)
                m_BaseView.ShowNode(_node, false);
        }
        catch
        {
        }
        finally
        {
            _panel.detailSplitter.setRedrawState(true);
        }
    }

    /// <summary>
    /// Releasing a key restarts the step count for the next press.
    /// </summary>
    void CalibrateView_KeyUp(object sender, KeyEventArgs e) => m_WheelCount = default;

    void _dgvCalib_CellMouseDoubleClick(object sender, DataGridViewCellMouseEventArgs e)
    {
        // Header and row-header double-clicks are ignored.
        if (e.ColumnIndex >= 0 && e.RowIndex >= 0)
            dblClickToolStripMenuItem_Click(dblClickToolStripMenuItem, EventArgs.Empty);
    }

    void dblClickToolStripMenuItem_Click(object sender, EventArgs e)
    {
        if (_dgvCalib.Rows.GetFirstRow(DataGridViewElementStates.Selected) == -1)
            return;
        // Raised only with a selected row; handlers decide how to edit.
        m_EditRequested?.Invoke(this, EventArgs.Empty);
    }

    /// <summary>
    /// 8.25 points matches the grid's designer font; the ViewFont setting handler applies it.
    /// </summary>
    void setStandardsizeToolStripMenuItem_Click(object sender, EventArgs e) => Settings.Default.ViewFont = new Font(_dgvCalib.Font.FontFamily, 8.25f);

    /// <summary>
    /// Opens the fitting edit dialog for a characteristic. Returns false when nothing is selected,
    /// the value is read-only or editing throws; a cancelled dialog still returns true, which lets
    /// ProcessCmdKey consume the key.
    /// </summary>
    internal bool EditValue(A2LCHARACTERISTIC charNode, string initialText, DataGridViewSelectedCellCollection cells, int cellIndex)
    {
        DetailPanel _panel = m_CalibCtrlPanel;
        int _sel_row_idx = _dgvCalib.Rows.GetFirstRow(DataGridViewElementStates.Selected);
        if (_sel_row_idx < 0 || charNode.isReadOnly())
            return false;

        A2LCOMPU_METHOD _method = charNode.RefCompuMethod;
        A2LCOMPU_TAB_BASE _compu_tab = _method.ConversionType == CONVERSION_TYPE.TAB_NOINTP || _method.ConversionType == CONVERSION_TYPE.TAB_VERB ? _method.RefCompuTab : null;

        try
        {
            if (_compu_tab != null)
            {
                // Table-based conversions use the dictionary dialog; it imports nothing here.
                using (AdjustDictionaryDlg _dlg = new AdjustDictionaryDlg(charNode))
                {
                    if (DialogResult.OK != _dlg.ShowDialog(this))
                        return true;
                }
            }
            else
            {
                // Numeric values start from the typed text, or empty from the menu, and the result
                // is imported into the data file only on OK.
                using (AdjustNumericValuesDlg _dlg = new AdjustNumericValuesDlg(m_DataFile, charNode, initialText, cells, cellIndex))
                {
                    if (DialogResult.OK != _dlg.ShowDialog(this))
                        return true;
                    m_DataFile.import(new ICharValue[] { _dlg.CharValue });
                }
            }
        }
        catch (Exception _ex)
        {
            // The inner exception's message is shown when present.
            MessageBox.Show(this, string.Format(Resources.strFailedEditValueMsg, charNode.Name, _ex.InnerException?.Message ?? _ex.Message), Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            return false;
        }

        // Writes through to the ECU RAM page under the same conditions as StepValue.
        if (VaMEditor.Properties.Settings.Default.WriteValuesDirectToRAMPage && Project.Master?.CanWrite == true && !Project.Master.writeCharacteristic(m_DataFile, charNode, true))
            AddLogMessage(charNode, MessageType.Error, Resources.strCharFailedToWrite, null);

        _dgvCalib.InvalidateRow(_sel_row_idx);

        ICharValue _value = CharacteristicValue.createValue(m_DataFile, charNode, ValueObjectFormat.Physical);
        ICharValue _value_disp = VaMEditor.Properties.Settings.Default.ValueFormat == ValueObjectFormat.Physical
            ? _value
            : CharacteristicValue.createValue(m_DataFile, charNode, VaMEditor.Properties.Settings.Default.ValueFormat);

        // Refreshes whichever editor is visible with the new value.
        if (_compu_tab is null)
        {
            if (_panel.valueCtrl.Visible)
            {
                if (_panel.bitmaskCtrl.Visible)
                    _panel.bitmaskCtrl.update(_value_disp, true);
                else
                    _panel.valueCtrl.UpdateGauge(_value, true);
            }
            else if (_panel.multiValueCtrl.Visible)
            {
                _panel.multiValueCtrl.update(_value_disp);
                _panel.multiValueGL.update(_value, true);
            }
        }
        else
            _panel.compuTabCtrl.Bind(_value, _compu_tab, true);
        return true;
    }

    void toolStripMenuItem5_Click(object sender, EventArgs e)
    {
        int _idx = _dgvCalib.Rows.GetFirstRow(DataGridViewElementStates.Selected);
        if (_idx < 0)
            return;
        if (!(m_DisplayedValuesList[_idx] is A2LCHARACTERISTIC _char))
            return;

        EditValue(_char, string.Empty, null, 0);
    }

    void toolStripMenuItem4_Click(object sender, EventArgs e) => ConfigureMeasurements(false);

    void copyToolStripMenuItem_Click(object sender, EventArgs e)
    {
        int _idx = _dgvCalib.Rows.GetFirstRow(DataGridViewElementStates.Selected);
        if (_idx < 0)
            return;
        if (!(m_DisplayedValuesList[_idx] is A2LCHARACTERISTIC _char))
            return;

        // Copies the physical value in its clipboard text format.
        SafeClipboard.SetText(CharacteristicValue.createValue(m_DataFile, _char, ValueObjectFormat.Physical).toClipboardFormat(null));
    }

    void pasteToolStripMenuItem_Click(object sender, EventArgs e)
    {
        int _idx = _dgvCalib.Rows.GetFirstRow(DataGridViewElementStates.Selected);
        if (_idx < 0)
            return;
        if (!(m_DisplayedValuesList[_idx] is A2LCHARACTERISTIC _char))
            return;

        // Parses clipboard text into the data file value, then refreshes the grid and the
        // multi-value views.
        CharacteristicValue.createValue(m_DataFile, _char, ValueObjectFormat.Physical).pasteClipboardString(SafeClipboard.GetText(), m_DataFile, null);
        RefreshSelection(false);
    }

    /// <summary>
    /// Returns true when the value's bitmask does not cover its whole data type, which selects the
    /// bitmask editor. Example: UBYTE with mask 0x0F is true, with 0xFF false. A mask of all 64
    /// bits is false for any type; other data types than the listed integers with any narrower mask
    /// stay true.
    /// </summary>
    static bool IsMalformedValue(A2LCHARACTERISTIC charNode)
    {
        if (charNode.Bitmask == ulong.MaxValue)
            return false;

        bool _malformed = true;
        switch (((A2LRECORD_LAYOUT.ItemLayoutDesc)charNode.RefRecordLayout.FncValues).DataType)
        {
            case DATA_TYPE.UBYTE:
            case DATA_TYPE.SBYTE:
                _malformed = charNode.Bitmask != byte.MaxValue;
                break;
            case DATA_TYPE.UWORD:
            case DATA_TYPE.SWORD:
                _malformed = charNode.Bitmask != ushort.MaxValue;
                break;
            case DATA_TYPE.ULONG:
            case DATA_TYPE.SLONG:
                _malformed = charNode.Bitmask != uint.MaxValue;
                break;
            case DATA_TYPE.A_UINT64:
            case DATA_TYPE.A_INT64:
                _malformed = charNode.Bitmask != ulong.MaxValue;
                break;
        }

        return _malformed;
    }

    void SetBitmapEditor(A2LCONVERSION_REF node, A2LCOMPU_TAB_BASE compuTab)
    {
        // Restores splitter positions on first use; the setters can throw for distances that do
        // not fit the current size, which is ignored. SplitterMoved is hooked only afterwards so
        // restoring does not rewrite the saved values.
        if (!m_Resized)
        {
            m_Resized = true;
            try
            {
                m_CalibCtrlPanel.detailSplitter.SplitterDistance = Settings.Default.SplitDistCalibMultiValue;
            }
            catch { }
            try
            {
                _splitContainer.SplitterDistance = Settings.Default.SplitDistCalibMain;
            }
            catch { }
            m_CalibCtrlPanel.detailSplitter.SplitterMoved += _calibSplitContainer2_SplitterMoved;
            _splitContainer.SplitterMoved += _calibSplitContainer1_SplitterMoved;
        }

        bool _dark_background = VaMEditor.Properties.Settings.Default._3DDarkBackground;
        switch (node)
        {
            case A2LCHARACTERISTIC _char:
                switch (_char.CharType)
                {
                    case CHAR_TYPE.VALUE:
                        // The control chosen here is what later code tests through Visible to know
                        // which editor is active.
                        Control _edit_ctrl = compuTab is null ? (IsMalformedValue(_char) ? (Control)m_CalibCtrlPanel.bitmaskCtrl : m_CalibCtrlPanel.valueCtrl) : m_CalibCtrlPanel.compuTabCtrl;
                        m_CalibCtrlPanel.CreateCtrlList(new List<Control>(new Control[] { _edit_ctrl }));
                        m_CalibCtrlPanel.detailSplitter.Panel2Collapsed = true;
                        _splitContainer.Panel2.BackColor = m_CalibCtrlPanel.infoPanel.BackColor = SystemColors.Window;
                        m_CalibCtrlPanel.infoLabel.ForeColor = Color.Blue;
                        break;
                    case CHAR_TYPE.ASCII:
                        m_CalibCtrlPanel.CreateCtrlList(new List<Control>(new Control[] { m_CalibCtrlPanel.asciiCtrl }));
                        m_CalibCtrlPanel.detailSplitter.Panel2Collapsed = true;
                        _splitContainer.Panel2.BackColor = m_CalibCtrlPanel.infoPanel.BackColor = SystemColors.Window;
                        m_CalibCtrlPanel.infoLabel.ForeColor = Color.Blue;
                        break;
                    case CHAR_TYPE.VAL_BLK:
                    case CHAR_TYPE.CURVE:
                    case CHAR_TYPE.MAP:
                    case CHAR_TYPE.CUBOID:
                        // Blocks, curves and maps show the table and the 3D view, 3D in front,
                        // with chart and table panes following the settings.
                        m_CalibCtrlPanel.CreateCtrlList(new List<Control>(new Control[] { m_CalibCtrlPanel.multiValueCtrl, m_CalibCtrlPanel.multiValueGL }));
                        m_CalibCtrlPanel.multiValueGL.BringToFront();
                        _splitContainer.Panel2.BackColor = m_CalibCtrlPanel.infoPanel.BackColor = _dark_background ? Color.Black : Color.White;
                        m_CalibCtrlPanel.infoLabel.ForeColor = _dark_background ? Color.Yellow : Color.Blue;
                        m_CalibCtrlPanel.detailSplitter.Panel1Collapsed = !VaMEditor.Properties.Settings.Default._3DShowChart;
                        m_CalibCtrlPanel.detailSplitter.Panel2Collapsed = !VaMEditor.Properties.Settings.Default._3DShowDataGrid;
                        break;
                    default:
                        m_CalibCtrlPanel.CreateCtrlList(null);
                        break;
                }
                break;
            case A2LMEASUREMENT _q:
                // Array measurements are shown like value blocks; scalar measurements get only the
                // chart.
                if (_q.getArraySize() > 1)
                {
                    m_CalibCtrlPanel.CreateCtrlList(new List<Control>(new Control[] { m_CalibCtrlPanel.multiValueCtrl, m_CalibCtrlPanel.multiValueGL }));
                    m_CalibCtrlPanel.detailSplitter.Panel2Collapsed = false;
                    _splitContainer.Panel2.BackColor = m_CalibCtrlPanel.infoPanel.BackColor = _dark_background ? Color.Black : Color.White;
                    m_CalibCtrlPanel.infoLabel.ForeColor = _dark_background ? Color.Yellow : Color.Blue;
                    m_CalibCtrlPanel.detailSplitter.Panel1Collapsed = !VaMEditor.Properties.Settings.Default._3DShowChart;
                    m_CalibCtrlPanel.detailSplitter.Panel2Collapsed = !VaMEditor.Properties.Settings.Default._3DShowDataGrid;
                    break;
                }
                m_CalibCtrlPanel.CreateCtrlList(new List<Control>(new Control[] { m_CalibCtrlPanel.chart }));
                m_CalibCtrlPanel.detailSplitter.Panel2Collapsed = true;
                _splitContainer.Panel2.BackColor = m_CalibCtrlPanel.infoPanel.BackColor = _dark_background ? Color.Black : Color.White;
                m_CalibCtrlPanel.infoLabel.ForeColor = _dark_background ? Color.Yellow : Color.Blue;
                break;
        }
    }

    public IDataFile GetDataFile() => m_DataFile;

    /// <summary>
    /// Runs every 200 ms. Ends unlicensed recordings after more than 10 seconds, then, when live,
    /// scrolls the chart, updates status, starts a pending DAQ reconfiguration, or repaints the
    /// value column.
    /// </summary>
    void Calibrate_IntervalTick(object sender, EventArgs e)
    {
        if (Settings.Default.OnlineRecording && m_LastKeyTickCount >= 0 && Environment.TickCount - m_LastKeyTickCount > 10000)
        {
            // Only a present license with MDFRecording off stops recording; clearing
            // OnlineRecording saves through its settings handler.
            if (LV.getL<License>()?.MDFRecording == false)
            {
                m_LastKeyTickCount = -1;
                Settings.Default.OnlineRecording = false;
                MessageBox.Show(this, $"{Resources.strMaxRecLen}.\n{string.Format(AppBase.Properties.Resources.strLicFeatureNotLicensed, "Measurement Data Export")}", "Measurement Data Export", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }

        // Nothing else updates while live updates are off or the window is minimized.
        if (!m_LiveUpdate || ((TopLevelControl as Form)?.WindowState == FormWindowState.Minimized))
            return;

        if (m_CalibCtrlPanel.chart.Visible)
        {
            LineSeries _series = m_CalibCtrlPanel.chart.Series.Count > 0 ? m_CalibCtrlPanel.chart.Series[0] : null;
            if (_series != null)
            {
                DAQDict _daq_dict = Project?.Master?.DAQs;
                if (_daq_dict != null)
                {
                    lock (_daq_dict)
                    {
                        A2LMEASUREMENT _q = (A2LMEASUREMENT)_series.Tag;
                        ODTEntry _odt = _daq_dict.getODTEntry(_q);
                        DataPoint _datapoint = default;
                        // Without a current value this returns from the whole tick, also skipping
                        // status, reconfiguration and repaint.
                        if (_odt is null || !_odt.getValue(0, ValueObjectFormat.Physical, ref _datapoint))
                            return;
                        double _systemTime = TimeBase.getDAQTime();
                        bool _first = double.IsNaN(m_PrevMax);
                        // Redraws only when DAQ time moved since the last draw, or on the first
                        // draw.
                        if (_first || m_PrevMax != _systemTime)
                        {
                            double _lt = TimeBase.DAQLastTimestamp;
                            // Lower bound for the slider, no lower than the X of the data point
                            // just read.
                            double _elapsed = _lt - TimeBase.ElapsedDAQSeconds;
                            _elapsed = Math.Max(_elapsed, _datapoint.X);
                            double _min = 0, _max = _lt;
                            // The first draw uses the fixed window from m_PrevMin; later draws
                            // scroll so the window ends at the last timestamp. Example:
                            // OsciXSeconds 500 and last timestamp 42.0 give a window from 37.0 to
                            // 42.0.
                            if (_first)
                            {
                                _min = m_PrevMin;
                                _max = m_PrevMin + (VaMEditor.Properties.Settings.Default.OsciXSeconds / 100.0);
                            }
                            else
                            {
                                m_PrevMin = _lt - (VaMEditor.Properties.Settings.Default.OsciXSeconds / 100.0);
                                _min = m_PrevMin;
                                double _interval = _lt - _min;
                                m_CalibCtrlPanel.rangeSlider.setRanges(_elapsed, _lt, _lt - _interval, _lt);
                            }

                            // The last argument is false on the first draw and true on scrolling
                            // draws.
                            _odt.getData(ValueObjectFormat.Physical, _series.XValues, _series.YValues, _min, _max, !_first);
                            // Above 100000 points the oldest tenth is dropped from both series
                            // lists. Example: 100001 points drop 10000.
                            if (!_first && _series.XValues.Count > 100000)
                            {
                                int _remove = _series.XValues.Count / 10;
                                _series.XValues.RemoveRange(0, _remove);
                                _series.YValues.RemoveRange(0, _remove);
                            }
                            m_CalibCtrlPanel.chart.SetXRange(_min, _max);
                            m_PrevMax = _systemTime;
                        }
                    }
                }
            }
        }

        if (Project.Master != null)
        {
            m_CalibCtrlPanel.UpdateStatus(Project.Master);

            // Reconfigures only when connected, a change is pending, no mouse button is held, and
            // more than 200 ms have passed since the change; that call repaints the grid itself,
            // so the tick ends.
            if (Project.Master.Connected && m_LastDataTickCount != -1 && Control.MouseButtons == MouseButtons.None && Environment.TickCount - m_LastDataTickCount > 200)
            {
                ConfigureMeasurements(false);
                return;
            }
        }

        // Column 2 is the Value column, the only one that changes with live data.
        _dgvCalib.InvalidateColumn(2);
    }

    /// <summary>
    /// Forwards received DAQ data to the recorder while one exists.
    /// </summary>
    void DaqEngine_OnValuesReceived(object sender, ValuesReceivedEventArgs e) => m_MeasureRecorder?.addDataEntry(e.DAQListNo, e.Seconds, e.Data);

    void EnableMDFRecord()
    {
        // Records only for the active view and with a master.
        if (AppState.GetMainView().getActView() != m_BaseView || Project.Master is null)
            return;

        m_MeasureRecorder = new MDFWriter(Settings.Default.MDFRecAuthor, Settings.Default.MDFRecOrganization, Settings.Default.MDFRecProject,
            Settings.Default.MDFRecSubject, Settings.Default.MDFRecComment, Settings.Default.MDFRecType, Settings.Default.MDFRecCompress);
        m_MeasureRecorder.addAnnotation(TimeBase.DAQLastTimestamp, string.Format(Resources.strRecStart, DateTime.Now.ToString(AppBase.Properties.Resources.strDateTimeMSFmt)));
        foreach (DAQList _daq in Project.Master.DAQs)
        {
            List<DAQMeasurement> _alldaqm = new List<DAQMeasurement>();
            foreach (ODTList _odt in _daq.ODTs.Values)
            {
                foreach (ODTEntry _entry in _odt)
                {
                    // Registers, for each DAQ list, the ODT entries whose data offset is zero or
                    // less; lists without such entries are left out.
                    if (_entry.DataOffset <= 0)
                        _alldaqm.Add(new DAQMeasurement(_entry.Measurement, _entry.Index));
                }
            }
            if (_alldaqm.Count > 0)
                m_MeasureRecorder.addMeasurements((int)_daq.DAQNo, _alldaqm, Settings.Default.MDFRecArrayIndexBase);
        }
        Project.Master.OnValuesReceived += DaqEngine_OnValuesReceived;
        // Starts the clock for the 10 second check in the timer.
        m_LastKeyTickCount = Environment.TickCount;
        AddLogMessage(Project.Master.Interface, MessageType.Info, Resources.strOnlineRecStarted, null);
    }

    /// <summary>
    /// Ends recording. With save, writes the file and offers follow-up actions; without save, as
    /// from Dispose, the data is discarded. The recorder is disposed and cleared in finally on
    /// every path.
    /// </summary>
    void SaveMDFRecord(bool save)
    {
        if (m_MeasureRecorder is null)
            return;

        MainView _main_view = save ? this.getParent<MainView>() : null;
        try
        {
            if (Project?.Master is null)
                return;
            Project.Master.OnValuesReceived -= DaqEngine_OnValuesReceived;

            if (!save)
                return;
            m_MeasureRecorder.addAnnotation(TimeBase.DAQLastTimestamp, string.Format(Resources.strRecStopped, DateTime.Now.ToString(AppBase.Properties.Resources.strDateTimeMSFmt)));
            // Path is the record folder plus the model file name, an optional timestamp, and the
            // configured extension. Example: model file "engine.a2l", no timestamp, extension
            // "dat" gives "engine.dat" in that folder.
            string _file_path = Path.Combine(Settings.Default.RecFramesFilePath, $"{Path.GetFileNameWithoutExtension(m_BaseView.GetFilePath())}{(Settings.Default.MDFRecAppendTimestamp ? "-" + DateTime.Now.ToString("yyyy-MM-dd-HH-mm-ss-fff") : string.Empty)}.{Settings.Default.MDFRecFileExtension}");

            // A failed save asks to retry with OK or give up with Cancel.
            do
            {
                if (save)
                {
                    _main_view.privateStatusProgress(string.Format(Resources.strMDFFileSaveMsg, _file_path), true);
                    _main_view.Cursor = Cursors.WaitCursor;
                }
                if (m_MeasureRecorder.save(_file_path))
                {
                    AddLogMessage(Project.Master.Interface, MessageType.Info, string.Format(Resources.strRecSaved, _file_path), null);
                    if (Settings.Default.MDFRecAskToOpen)
                        Settings.Default.MDFRecAskInit = CommonTaskDialog.ShowCommandBox(this, Application.ProductName, Resources.strMDFRecNewFileMsg, null, null, null, AppBase.Properties.Resources.strDontAskAgain, Resources.strMDFRecTasks, true);
                    // 0 opens the file, 1 opens its folder, 2 does nothing, 3 deletes the file;
                    // any other value returns without storing the don't-ask choice.
                    switch (Settings.Default.MDFRecAskInit)
                    {
                        case 0:
                            AppState.GetMainView().OpenDataFile(_file_path);
                            break;
                        case 1:
                            AppBase.Extensions.executeProcess(Path.GetDirectoryName(_file_path));
                            break;
                        case 2:
                            break;
                        case 3:
                            File.Delete(_file_path);
                            return;
                        default:
                            return;
                    }
                    Settings.Default.MDFRecAskToOpen = !CommonTaskDialog.VerificationChecked;
                    break;
                }
            } while (save && DialogResult.OK == MessageBox.Show(this, string.Format(Resources.strMDFFileSaveFailed, _file_path), Application.ProductName, MessageBoxButtons.OKCancel, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button1));
        }
        finally
        {
            if (save)
                _main_view.Cursor = Cursors.Default;
            m_MeasureRecorder?.Dispose();
            m_MeasureRecorder = null;
        }
    }

    /// <summary>
    /// The main splitter is vertical, so its position is the X coordinate.
    /// </summary>
    void _calibSplitContainer1_SplitterMoved(object sender, SplitterEventArgs e) => Settings.Default.SplitDistCalibMain = e.SplitX;

    /// <summary>
    /// The detail splitter is horizontal, so its position is the Y coordinate.
    /// </summary>
    void _calibSplitContainer2_SplitterMoved(object sender, SplitterEventArgs e) => Settings.Default.SplitDistCalibMultiValue = e.SplitY;

    /// <summary>
    /// Unhooks the settings handlers on every call; on disposing discards any recording, saves
    /// column settings in the constructor's order, and unhooks the model.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
        Settings.Default.PropertyChanged -= Default_PropertyChanged;
        VaMEditor.Properties.Settings.Default.PropertyChanged -= Default_PropertyChanged;

        if (disposing)
        {
            SaveMDFRecord(false);
            int _colconf = 0;
            Settings.Default.CalColType = ExDataGridView.getColConf(_dgvCalib.Columns[_colconf++]);
            Settings.Default.CalColName = ExDataGridView.getColConf(_dgvCalib.Columns[_colconf++]);
            Settings.Default.CalColValue = ExDataGridView.getColConf(_dgvCalib.Columns[_colconf++]);
            Settings.Default.CalColUnit = ExDataGridView.getColConf(_dgvCalib.Columns[_colconf++]);
            m_AllValuesList.Clear();
            m_DisplayedValuesList.Clear();
            Model.ModelChanged -= ModelChanged;
            m_ListInitNode = null;
        }
        if (disposing && (components != null))
        {
            components.Dispose();
        }
        base.Dispose(disposing);
    }

    IContainer components;
    SplitContainer _splitContainer;
    VirtualDataGridView _dgvCalib;
    ContextMenuStrip _contextMenu;
    ToolStripMenuItem dblClickToolStripMenuItem;
    ToolStripMenuItem setStandardsizeToolStripMenuItem;
    ToolStripMenuItem toolStripMenuItem5;
    ToolStripMenuItem toolStripMenuItem4;
    ToolStripMenuItem copyToolStripMenuItem;
    ToolStripMenuItem pasteToolStripMenuItem;
    System.Windows.Forms.Timer _timer;
    ToolStripSeparator toolStripSeparator2;
    FilteredTextBoxColumn _colType;
    FilteredTextBoxColumn _colName;
    FilteredTextBoxColumn _colValue;
    FilteredTextBoxColumn _colUnit;

    /// <summary>
    /// Builds the layout: a splitter with the virtual-mode grid in its first panel, four filterable
    /// columns whose order Type, Name, Value, Unit is what the ColumnKind indexes rely on, the
    /// context menu, and the 200 ms timer driving Calibrate_IntervalTick. The grid is read-only
    /// with single full-row selection, and the Value column fills the remaining width.
    /// </summary>
    void InitializeComponent()
    {
        components = new Container();
        ToolStripSeparator toolStripSeparator1;
        DataGridViewCellStyle dataGridViewCellStyle1 = new DataGridViewCellStyle();
        _splitContainer = new SplitContainer();
        _dgvCalib = new VirtualDataGridView();
        _colType = new FilteredTextBoxColumn();
        _colName = new FilteredTextBoxColumn();
        _colValue = new FilteredTextBoxColumn();
        _colUnit = new FilteredTextBoxColumn();
        _contextMenu = new ContextMenuStrip(components);
        toolStripMenuItem5 = new ToolStripMenuItem();
        dblClickToolStripMenuItem = new ToolStripMenuItem();
        setStandardsizeToolStripMenuItem = new ToolStripMenuItem();
        toolStripMenuItem4 = new ToolStripMenuItem();
        toolStripSeparator2 = new ToolStripSeparator();
        copyToolStripMenuItem = new ToolStripMenuItem();
        pasteToolStripMenuItem = new ToolStripMenuItem();
        _timer = new System.Windows.Forms.Timer(components);
        toolStripSeparator1 = new ToolStripSeparator();
        ((ISupportInitialize)_splitContainer).BeginInit();
        _splitContainer.Panel1.SuspendLayout();
        _splitContainer.Panel2.SuspendLayout();
        _splitContainer.SuspendLayout();
        ((ISupportInitialize)_dgvCalib).BeginInit();
        _contextMenu.SuspendLayout();
        SuspendLayout();
        // 
        // toolStripSeparator1
        // 
        toolStripSeparator1.Name = StringTable.Get(-1570947779);
        toolStripSeparator1.Size = new Size(236, 6);
        // 
        // _splitContainer
        // 
        _splitContainer.BackColor = Color.Transparent;
        _splitContainer.Dock = DockStyle.Fill;
        _splitContainer.FixedPanel = FixedPanel.Panel1;
        _splitContainer.Location = new Point(0, 0);
        _splitContainer.Name = StringTable.Get(-1570950571);
        _splitContainer.Panel1.Controls.Add(_dgvCalib);
        _splitContainer.Panel1MinSize = 50;
        _splitContainer.Panel2MinSize = 50;
        _splitContainer.Size = new Size(624, 212);
        _splitContainer.SplitterDistance = 330;
        _splitContainer.TabIndex = 0;
        _splitContainer.KeyUp += CalibrateView_KeyUp;
        // 
        // _dgvCalib
        // 
        _dgvCalib.AllowUserToAddRows = false;
        _dgvCalib.AllowUserToDeleteRows = false;
        _dgvCalib.AllowUserToOrderColumns = true;
        _dgvCalib.AllowUserToResizeRows = false;
        _dgvCalib.AlwaysFillLastColumn = false;
        _dgvCalib.BackgroundColor = SystemColors.Window;
        _dgvCalib.BorderStyle = BorderStyle.None;
        _dgvCalib.CellBorderStyle = DataGridViewCellBorderStyle.None;
        _dgvCalib.ClipboardCopyMode = DataGridViewClipboardCopyMode.Disable;
        _dgvCalib.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
        _dgvCalib.Columns.AddRange(new DataGridViewColumn[] { _colType, _colName, _colValue, _colUnit });
        _dgvCalib.ContextMenuStrip = _contextMenu;
        _dgvCalib.Dock = DockStyle.Fill;
        _dgvCalib.EnableHeadersVisualStyles = false;
        _dgvCalib.Font = new Font(StringTable.Get(-1570950581), 8.25F, FontStyle.Regular, GraphicsUnit.Point, 0);
        _dgvCalib.Location = new Point(0, 0);
        _dgvCalib.MultiSelect = false;
        _dgvCalib.Name = StringTable.Get(-1570958147);
        _dgvCalib.ReadOnly = true;
        _dgvCalib.RowHeadersVisible = false;
        _dgvCalib.RowHeadersWidthSizeMode = DataGridViewRowHeadersWidthSizeMode.DisableResizing;
        _dgvCalib.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
        _dgvCalib.ShowCellErrors = false;
        _dgvCalib.ShowCellToolTips = false;
        _dgvCalib.ShowEditingIcon = false;
        _dgvCalib.ShowRowErrors = false;
        _dgvCalib.Size = new Size(330, 212);
        _dgvCalib.StandardTab = true;
        _dgvCalib.TabIndex = 0;
        _dgvCalib.VirtualMode = true;
        // 
        // _colType
        // 
        _colType.DefaultHeaderCellType = typeof(FilteredHeaderCell);
        _colType.HeaderText = StringTable.Get(-1570950412);
        _colType.MinimumWidth = 18;
        _colType.Name = StringTable.Get(-1570952332);
        _colType.ReadOnly = true;
        _colType.SortMode = DataGridViewColumnSortMode.Programmatic;
        _colType.Width = 50;
        // 
        // _colName
        // 
        _colName.DefaultHeaderCellType = typeof(FilteredHeaderCell);
        _colName.HeaderText = StringTable.Get(-1570958161);
        _colName.MinimumWidth = 100;
        _colName.Name = StringTable.Get(-1570958125);
        _colName.ReadOnly = true;
        _colName.SortMode = DataGridViewColumnSortMode.Programmatic;
        // 
        // _colValue
        // 
        _colValue.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
        dataGridViewCellStyle1.Alignment = DataGridViewContentAlignment.MiddleRight;
        _colValue.DefaultCellStyle = dataGridViewCellStyle1;
        _colValue.DefaultHeaderCellType = typeof(FilteredHeaderCell);
        _colValue.HeaderText = StringTable.Get(-1570958140);
        _colValue.MinimumWidth = 20;
        _colValue.Name = StringTable.Get(-1570958136);
        _colValue.ReadOnly = true;
        _colValue.SortMode = DataGridViewColumnSortMode.Programmatic;
        // 
        // _colUnit
        // 
        _colUnit.DefaultHeaderCellType = typeof(FilteredHeaderCell);
        _colUnit.HeaderText = StringTable.Get(-1570958087);
        _colUnit.MinimumWidth = 40;
        _colUnit.Name = StringTable.Get(-1570958098);
        _colUnit.ReadOnly = true;
        _colUnit.SortMode = DataGridViewColumnSortMode.Programmatic;
        // 
        // _contextMenu
        // 
        _contextMenu.Items.AddRange(new ToolStripItem[] { toolStripMenuItem5, dblClickToolStripMenuItem, setStandardsizeToolStripMenuItem, toolStripSeparator1, toolStripMenuItem4, toolStripSeparator2, copyToolStripMenuItem, pasteToolStripMenuItem });
        _contextMenu.Name = StringTable.Get(-1570958320);
        _contextMenu.Size = new Size(240, 148);
        _contextMenu.Opening += _contextMenu_Opening;
        // 
        // toolStripMenuItem5
        // 
        toolStripMenuItem5.Name = StringTable.Get(-1570958334);
        toolStripMenuItem5.ShortcutKeyDisplayString = StringTable.Get(-1570958276);
        toolStripMenuItem5.Size = new Size(239, 22);
        toolStripMenuItem5.Text = StringTable.Get(-1570958289);
        toolStripMenuItem5.Click += toolStripMenuItem5_Click;
        // 
        // dblClickToolStripMenuItem
        // 
        dblClickToolStripMenuItem.Name = StringTable.Get(-1570958245);
        dblClickToolStripMenuItem.ShortcutKeyDisplayString = StringTable.Get(-1570947916);
        dblClickToolStripMenuItem.Size = new Size(239, 22);
        dblClickToolStripMenuItem.Text = StringTable.Get(-1570947579);
        dblClickToolStripMenuItem.Click += dblClickToolStripMenuItem_Click;
        // 
        // setStandardsizeToolStripMenuItem
        // 
        setStandardsizeToolStripMenuItem.Name = StringTable.Get(-1570958223);
        setStandardsizeToolStripMenuItem.ShortcutKeyDisplayString = StringTable.Get(-1570958227);
        setStandardsizeToolStripMenuItem.Size = new Size(239, 22);
        setStandardsizeToolStripMenuItem.Text = StringTable.Get(-1570960496);
        setStandardsizeToolStripMenuItem.ToolTipText = StringTable.Get(-1570960497);
        setStandardsizeToolStripMenuItem.Click += setStandardsizeToolStripMenuItem_Click;
        // 
        // toolStripMenuItem4
        // 
        toolStripMenuItem4.Name = StringTable.Get(-1570960425);
        toolStripMenuItem4.ShortcutKeyDisplayString = StringTable.Get(-1570956347);
        toolStripMenuItem4.Size = new Size(239, 22);
        toolStripMenuItem4.Text = StringTable.Get(-1570960446);
        toolStripMenuItem4.Click += toolStripMenuItem4_Click;
        // 
        // toolStripSeparator2
        // 
        toolStripSeparator2.Name = StringTable.Get(-1570947832);
        toolStripSeparator2.Size = new Size(236, 6);
        // 
        // copyToolStripMenuItem
        // 
        copyToolStripMenuItem.Name = StringTable.Get(-1570960413);
        copyToolStripMenuItem.ShortcutKeyDisplayString = StringTable.Get(-1570956311);
        copyToolStripMenuItem.Size = new Size(239, 22);
        copyToolStripMenuItem.Text = StringTable.Get(-1570960620);
        copyToolStripMenuItem.Click += copyToolStripMenuItem_Click;
        // 
        // pasteToolStripMenuItem
        // 
        pasteToolStripMenuItem.Name = StringTable.Get(-1570960635);
        pasteToolStripMenuItem.ShortcutKeyDisplayString = StringTable.Get(-1570956484);
        pasteToolStripMenuItem.Size = new Size(239, 22);
        pasteToolStripMenuItem.Text = StringTable.Get(-1570960587);
        pasteToolStripMenuItem.Click += pasteToolStripMenuItem_Click;
        // 
        // _timer
        // 
        _timer.Interval = 200;
        _timer.Tick += Calibrate_IntervalTick;
        // 
        // CalibrationView
        // 
        AutoScaleDimensions = new SizeF(6F, 13F);
        AutoScaleMode = AutoScaleMode.Font;
        Controls.Add(_splitContainer);
        Font = new Font(StringTable.Get(-1570950581), 8.25F, FontStyle.Regular, GraphicsUnit.Point, 0);
        Name = StringTable.Get(-1570960603);
        Size = new Size(624, 212);
        KeyUp += CalibrateView_KeyUp;
        _splitContainer.Panel1.ResumeLayout(false);
        _splitContainer.Panel2.ResumeLayout(false);
        ((ISupportInitialize)_splitContainer).EndInit();
        _splitContainer.ResumeLayout(false);
        ((ISupportInitialize)_dgvCalib).EndInit();
        _contextMenu.ResumeLayout(false);
        ResumeLayout(false);
    }

    sealed partial class RowSorter : IComparer<A2LCONVERSION_REF>
    {
        /// <summary>
        /// Owning view, used to read measurement values for sorting.
        /// </summary>
        readonly CalibrationView m_View;
        readonly DataGridView m_Grid;
        readonly IDataFile m_DataFile;
        SortOrder m_SortOrder;
        /// <summary>
        /// Column index of the current sort, -1 while unsorted.
        /// </summary>
        int m_SortColumn = -1;

        /// <summary>
        /// Finds the owning view by walking up from the grid, so the grid must already be inside a
        /// CalibrationView.
        /// </summary>
        internal RowSorter(DataGridView grid)
        {
            m_Grid = grid;
            m_View = m_Grid.getParent<CalibrationView>();
            m_DataFile = m_View.GetDataFile();
        }

        /// <summary>
        /// Compares by the sort column, breaks ties by Name except when sorting by column 1 (Name),
        /// and flips the sign for descending order. With the column at -1 no case matches, so rows
        /// fall back to ordering by Name.
        /// </summary>
        public int Compare(A2LCONVERSION_REF x, A2LCONVERSION_REF y)
        {
            if (x == y)
                return 0;

            int _result = 0;
            switch ((ColumnKind)GetSortColumn())
            {
                case ColumnKind.Type:
                    string _xType = (x as A2LCHARACTERISTIC)?.CharType.ToString() ?? x.Type.ToString();
                    string _yType = (y as A2LCHARACTERISTIC)?.CharType.ToString() ?? y.Type.ToString();
                    _result = _xType.CompareTo(_yType);
                    break;
                case ColumnKind.Name:
                    _result = x.DisplayName.CompareTo(y.DisplayName);
                    break;
                case ColumnKind.Value:
                    _result = GetSortValue(x).CompareTo(GetSortValue(y));
                    break;
                case ColumnKind.Unit:
                    // A null unit on x counts as equal.
                    _result = x.Unit?.CompareTo(y.Unit) ?? 0;
                    break;
            }

            if (GetSortColumn() != 1 && _result == 0)
                _result = x.Name.CompareTo(y.Name);

            if (m_SortOrder == SortOrder.Descending)
                _result = _result < 0 ? 1 : _result > 0 ? -1 : 0;
            return _result;
        }

        /// <summary>
        /// Scalar characteristics sort by physical value and measurements by their current DAQ
        /// value; all other nodes count as 0. A missing value reads as 0, and a measurement without
        /// a master as NaN, which double.CompareTo places before every number.
        /// </summary>
        double GetSortValue(A2LCONVERSION_REF node)
        {
            if (node is A2LCHARACTERISTIC _char && _char.CharType == CHAR_TYPE.VALUE && m_DataFile != null)
            {
                ICharValue _value = CharacteristicValue.createValue(m_DataFile, _char, ValueObjectFormat.Physical);
                return _value != null ? (double)_value.Value : 0d;
            }
            if (node is A2LMEASUREMENT _q)
                return m_View.GetMeasurementValue(_q, ValueObjectFormat.Physical, -1, 0);
            return 0d;
        }
    }

    sealed partial class DetailPanel : Control
    {
        /// <summary>
        /// Horizontal splitter: editors and chart on top, the multi-value table below.
        /// </summary>
        internal readonly SplitContainer detailSplitter;
        internal readonly ValueSelector compuTabCtrl;
        internal readonly BitmaskCtrl bitmaskCtrl;
        internal readonly AsciiValueEditor asciiCtrl;
        internal readonly GLChart chart;
        internal readonly GaugeView valueCtrl;
        internal readonly MultiValueGLCtrl multiValueGL;
        internal readonly Label infoLabel;
        internal readonly MultiValueCtrl multiValueCtrl;
        internal readonly RangeSlider rangeSlider;
        internal readonly Panel infoPanel;

        /// <summary>
        /// Stacks all editor controls in the splitter's top panel, each filling it, so only the one
        /// made visible shows; the table goes in the bottom panel.
        /// </summary>
        public DetailPanel(EventHandler dataChanged)
        {
            detailSplitter = new SplitContainer
            {
                Dock = DockStyle.Fill,
                BackColor = SystemColors.Control,
                FixedPanel = FixedPanel.Panel2,
                Orientation = Orientation.Horizontal,
                Panel1MinSize = 50,
                Panel2MinSize = 50
            };
            detailSplitter.SuspendLayout();

            chart = new GLChart { Dock = DockStyle.Fill, Padding = new Padding(0, 30, 20, 30) };
            detailSplitter.Panel1.Controls.Add(chart);

            asciiCtrl = new AsciiValueEditor { Dock = DockStyle.Fill };
            detailSplitter.Panel1.Controls.Add(asciiCtrl);

            compuTabCtrl = new ValueSelector { Dock = DockStyle.Fill, Padding = new Padding(6, 6, 6, 0) };
            detailSplitter.Panel1.Controls.Add(compuTabCtrl);

            bitmaskCtrl = new BitmaskCtrl { Dock = DockStyle.Fill, BitSetColor = Color.Blue, ForeColor = Color.LightGreen, ReadOnly = true };
            detailSplitter.Panel1.Controls.Add(bitmaskCtrl);

            valueCtrl = new GaugeView { Dock = DockStyle.Fill };
            detailSplitter.Panel1.Controls.Add(valueCtrl);

            multiValueGL = new MultiValueGLCtrl { Dock = DockStyle.Fill, Cursor = Cursors.SizeAll };
            detailSplitter.Panel1.Controls.Add(multiValueGL);

            multiValueCtrl = new MultiValueCtrl { Dock = DockStyle.Fill };
            detailSplitter.Panel2.Controls.Add(multiValueCtrl);
            // Edits in the table are reported to the handler passed in by the view.
            multiValueCtrl.OnDataChanged += dataChanged;

            // The filling splitter is added first, so the bottom slider and top info panel added
            // after it take their edges before it fills the rest.
            Controls.Add(detailSplitter);

            // The minimum width of 0.01 s is why the smallest stored OsciXSeconds is 1.
            rangeSlider = new RangeSlider { Dock = DockStyle.Bottom, ValueChangedEventLive = true, MinWidth = 0.01, Size = new Size(10, 17), BackColor = Color.White };
            Controls.Add(rangeSlider);

            infoLabel = new Label { Dock = DockStyle.Fill, AutoEllipsis = true, AutoSize = true, Font = AppBase.Extensions.getUIFont(12f, FontStyle.Regular) };
            infoPanel = new Panel { Dock = DockStyle.Top, AutoSize = true, Padding = new Padding(6, 2, 6, 6) };
            infoPanel.Controls.Add(infoLabel);
            Controls.Add(infoPanel);

            // Links the table and 3D views so each can reach the other.
            multiValueCtrl.GLCtrl = multiValueGL;
            multiValueGL.DGVCtrl = multiValueCtrl;
            // Starts with no editor shown.
            CreateCtrlList(null);
            detailSplitter.ResumeLayout(false);
            detailSplitter.PerformLayout();
        }
    }
}
