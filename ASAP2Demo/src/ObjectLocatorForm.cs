/*
 * Shows a dockable window that lists the named nodes of an A2L project and narrows them by name
 * and block type. fillItemList copies the project's named child nodes into mainNodes, sorted by
 * name. FindItems filters that list into itemsFound, using the search text and the search mode,
 * case and type filters held in application settings, then sizes the virtual grid.
 * dataGridView_CellPainting draws each row straight from itemsFound and highlights the matched
 * text. A click hands the node to the handlers registered through AddObjectSelected. Most toolbar
 * controls only write settings, and OnSettingsChanged reacts by refiltering, so the settings
 * objects act as state shared with the rest of the application.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using System.Text.RegularExpressions;

using bravelia.ASAP2;
using bravelia.VaMEditor.Properties;
using AppBase;
using WeifenLuo.WinFormsUI.Docking;


/// <summary>
/// Locator pour nom d'objet A2L
/// </summary>
internal sealed class ObjectLocatorForm : DockContent {

  #region Fields

  private A2LPROJECT a2lProject;
  /// <summary>
  /// Candidate nodes, sorted by name. Only fillItemList refills this list, and the search never
  /// changes it.
  /// </summary>
  private readonly List<A2LNODE> mainNodes = new List<A2LNODE>();
  /// <summary>
  /// Current filter result. Grid row N shows itemsFound[N], so the grid's RowCount must always
  /// equal this count.
  /// </summary>
  private readonly List<A2LNODE> itemsFound = new List<A2LNODE>();

  private IContainer components;
  private VirtualDataGridView dataGridView;
  private DataGridViewTextBoxColumn colName;
  private ToolStripButton tsSearchMode;
  private ToolStripTextBox tsSearchBox;
  private ExToolStrip tsSearch;
  private ToolStripButton tsSearchCaseSensitive;
  private ToolStripComboBox cbObjectFilter;
  private ExToolStrip tsCharacteristicsFilter;
  private ToolStripButton tsCharValue;
  private ToolStripButton tsCharAscii;
  private ToolStripButton tsCharValueBlock;
  private ToolStripButton tsCharcurve;
  private ToolStripButton tsCharMap;
  private ToolStripButton tsCharCuboid;
  private ToolStripButton tsCharacteristicsClear;
  private ToolStripSeparator tsSeparator;
  private ToolTip toolTip;
  private ContextMenuStrip MainMenu;
  private Label lResult;

  #endregion


  #region UI

  /// <summary>
  /// Used only by the public constructor to build the controls.
  /// </summary>
  private ObjectLocatorForm() {
    InitializeComponent();
  }

  /// <summary>
  /// ch is a character to start the search with; char.MaxValue means there is none, and the last
  /// saved search is used instead.
  /// </summary>
  internal ObjectLocatorForm(char ch, A2LPROJECT a2lP)
    : this() {

    this.Icon = Icon.FromHandle(AppBase.Properties.Resources.FindHS.GetHicon());

    dataGridView.EnableOnDemandTooltip = bravelia.VaMEditor.Properties.Settings.Default.ViewToolTips;
    // The setting is in seconds and AutoPopDelay takes milliseconds, so 5 becomes 5000.
    toolTip.AutoPopDelay = AppBase.Properties.Settings.Default.ToolTipDelay * 1000;

    List<string> list = new List<string>(EnumDescConverter.GetDescriptions<A2lBlockType>());
    list.Sort();

    cbObjectFilter.Items.AddRange(list.ToArray());
    // The settings handler is attached only at the end of the constructor, so the
    // SelectedIndexChanged write-back here does not start a search yet.
    cbObjectFilter.SelectedItem = EnumDescConverter.GetDescription<A2lBlockType>
                                    (ASAP2Demo.Properties.Settings.Default.A2LObjectFilter);

    tsSearchCaseSensitive.Image = Resources.CaseSensitive;
    tsSearchCaseSensitive.Text = Resources.strTTCaseSensitive;

    tsSearchMode.Image = Resources.SearchAny;
    tsSearchMode.Text = Resources.strTTContainsOnly;

    // The characteristic kind buttons only make sense when the type filter is Characteristics.
    tsCharacteristicsFilter.Visible =
      ASAP2Demo.Properties.Settings.Default.A2LObjectFilter == A2lBlockType.Characteristics;

    DataKindFlags f = ASAP2Demo.Properties.Settings.Default.A2LCharacteristicsFilter;
    tsCharValue.Image = Resources.CharValue;
    tsCharValue.Checked = (f & DataKindFlags.VALUE) > 0;
    tsCharAscii.Image = Resources.CharAscii;
    tsCharAscii.Checked = (f & DataKindFlags.ASCII) > 0;
    tsCharValueBlock.Image = Resources.CharValueblock;
    tsCharValueBlock.Checked = (f & DataKindFlags.VAL_BLK) > 0;
    tsCharcurve.Image = Resources.CharCurve;
    tsCharcurve.Checked = (f & DataKindFlags.CURVE) > 0;
    tsCharMap.Image = Resources.CharMap;
    tsCharMap.Checked = (f & DataKindFlags.MAP) > 0;
    tsCharCuboid.Image = Resources.CharCuboid;
    tsCharCuboid.Checked = (f & DataKindFlags.CUBOID) > 0;

    tsSearchMode.Checked = ASAP2Demo.Properties.Settings.Default.SearchModeContainsOnly;
    tsSearchCaseSensitive.Checked = ASAP2Demo.Properties.Settings.Default.SearchModeCaseSensitive;

    if (!ASAP2Demo.Properties.Settings.Default.A2LObjectLocatorSize.IsEmpty) {
      this.Size = ASAP2Demo.Properties.Settings.Default.A2LObjectLocatorSize;
      // The saved location is used only if it lies on the current virtual screen, so a window
      // saved on a monitor that is now missing does not open out of sight.
      if (SystemInformation.VirtualScreen.Contains(ASAP2Demo.Properties.Settings.Default.A2LObjectLocatorLocation))
        this.Location = ASAP2Demo.Properties.Settings.Default.A2LObjectLocatorLocation;
    }

    // The project must be set before fillItemList, which reads it through GetProject.
    SetProject(a2lP);
    fillItemList();

    // Setting the text fires TextChanged, which runs FindItems. When there is no seed and no saved
    // text, the box stays unchanged and no event fires, so FindItems is called directly.
    if (ch != char.MaxValue)
      tsSearchBox.Text = ch.ToString();
    else if (!string.IsNullOrEmpty(ASAP2Demo.Properties.Settings.Default.LastObjectSearch))
      tsSearchBox.Text = ASAP2Demo.Properties.Settings.Default.LastObjectSearch;
    else
      FindItems(ASAP2Demo.Properties.Settings.Default.LastObjectSearch);

    // One handler serves all three settings objects and tells them apart by property name. Dispose
    // detaches it again.
    ASAP2Demo.Properties.Settings.Default.PropertyChanged += this.OnSettingsChanged;
    AppBase.Properties.Settings.Default.PropertyChanged += OnSettingsChanged;
    bravelia.VaMEditor.Properties.Settings.Default.PropertyChanged += OnSettingsChanged;
  }

  #endregion


  #region Fields

  /// <summary>
  /// These flags are used both to draw and to measure text in cell painting, so measured widths
  /// match the drawn text.
  /// </summary>
  internal static readonly TextFormatFlags CellTextFlags = TextFormatFlags.VerticalCenter |
                                                           TextFormatFlags.SingleLine |
                                                           TextFormatFlags.NoPadding |
                                                           TextFormatFlags.EndEllipsis;
  #endregion


  #region Event "On Item Selected"

  internal sealed class ObjectSelectedEventArgs : EventArgs {
    public readonly A2LNODE Node;

    internal ObjectSelectedEventArgs(A2LNODE node) {
      this.Node = node;
    }
  }

  /// <summary>
  /// Handler list kept as a plain delegate field. The two methods below change it without a lock.
  /// </summary>
  private EventHandler<ObjectSelectedEventArgs> OnItemSelected;

  /// <summary>
  /// Ereignis zum Hinzufügen eines Eventhandlers, der aufgerufen werden soll,
  /// wenn auf einen Charakteristik-Objekt im View geklickt wird
  /// </summary>
  /// <param name="handler">Eventhandler</param>
  internal void AddObjectSelected(EventHandler<ObjectSelectedEventArgs> handler) {
    // Compare-and-swap loop: combine the handler with the list last seen, and store the result
    // only if the field still holds that list. If another thread changed it in between, retry with
    // the new value.
    EventHandler<ObjectSelectedEventArgs> tmp = this.OnItemSelected;
    EventHandler<ObjectSelectedEventArgs> tmp2;
    do {
      tmp2 = tmp;
      EventHandler<ObjectSelectedEventArgs> combined =
              (EventHandler<ObjectSelectedEventArgs>)Delegate.Combine(tmp2, handler);
      tmp = System.Threading.Interlocked.CompareExchange(ref this.OnItemSelected, combined, tmp2);
    } while (tmp != tmp2);
  }

  /// <summary>
  /// Ereignis zum Entfernen eines Eventhandlers, der aufgerufen werden soll,
  /// wenn auf einen Charakteristik-Objekt im View geklickt wird
  /// </summary>
  /// <param name="handler">Eventhandler</param>
  internal void RemoveObjectSelected(EventHandler<ObjectSelectedEventArgs> handler) {
    // Same loop as AddObjectSelected, using Delegate.Remove. A handler that is not in the list
    // leaves it unchanged.
    EventHandler<ObjectSelectedEventArgs> tmp = this.OnItemSelected;
    EventHandler<ObjectSelectedEventArgs> tmp2;
    do {
      tmp2 = tmp;
      EventHandler<ObjectSelectedEventArgs> combined =
               (EventHandler<ObjectSelectedEventArgs>)Delegate.Remove(tmp2, handler);
      tmp = System.Threading.Interlocked.CompareExchange(ref this.OnItemSelected, combined, tmp2);
    } while (tmp != tmp2);
  }

  #endregion


  #region Properties

  /// <summary>
  /// A2LProjekt
  /// </summary>
  public A2LPROJECT GetProject() {
    return a2lProject;
  }

  private void SetProject(A2LPROJECT value) {
    a2lProject = value;
  }

  #endregion


  #region Functions

  protected override void OnActivated(EventArgs e) {
    base.OnActivated(e);

    // Focus auf Suchbegriff
    tsSearchBox.SelectionStart = tsSearchBox.Text.Length;
    tsSearchBox.Focus();
  }

  /// <summary>
  /// A project with the same reference does nothing. Otherwise the node list is rebuilt and
  /// filtered again with the current text, because fillItemList empties itemsFound but does not
  /// touch the grid.
  /// </summary>
  internal void ChangeProject(A2LPROJECT a2lP) {

    // neue Nodeliste erstellen
    if (GetProject() != a2lP) {
      SetProject(a2lP);
      fillItemList();
      FindItems(tsSearchBox.Text);
    }
  }

  protected override bool ProcessCmdKey(ref Message msg, Keys keyData) {

    switch (keyData) {

      // Navigation keys go to the grid even while the search box has focus, so the selection can
      // move while typing.
      case Keys.Enter:
      case Keys.Prior:
      case Keys.Next:
      case Keys.Up:
      case Keys.Down:
        return (dataGridView as ExDataGridView).processKey(ref msg);

      case Keys.Escape:
        Close();
        return true;

      case Keys.F3:
      case Keys.Control | Keys.F:
        tsSearchBox.Focus();
        return true;
    }

    return base.ProcessCmdKey(ref msg, keyData);
  }

  /// <summary>
  /// Ereignis OnFormClosing
  /// </summary>
  protected override void OnFormClosing(FormClosingEventArgs e) {
    base.OnFormClosing(e);

    // These values are read back by the constructor when the window opens again.
    ASAP2Demo.Properties.Settings.Default.LastObjectSearch = tsSearchBox.Text;
    ASAP2Demo.Properties.Settings.Default.A2LObjectLocatorLocation = this.Location;
    ASAP2Demo.Properties.Settings.Default.A2LObjectLocatorSize = this.Size;
  }

  /// <summary>
  /// Nodeliste erstellen
  /// </summary>
  private void fillItemList() {

    // Only A2LNAMEDNODE children are taken, and conversion methods, conversion tables and units
    // are skipped. A null project leaves both lists empty.
    try {
      Cursor.Current = Cursors.WaitCursor;
      itemsFound.Clear();
      mainNodes.Clear();

      if (GetProject() != null) {

        // Nodeliste erstellen
        foreach (A2LNAMEDNODE node in GetProject().enumChildNodes<A2LNAMEDNODE>()) {
          switch (node.Type) {
            case A2LType.COMPU_METHOD:
            case A2LType.COMPU_TAB:
            case A2LType.UNIT:
              break;  // nicht aufnehmen
            default:
              mainNodes.Add(node);
              break;  // alle anderen aufnehmen
          }
        }

        // Liste sortieren
        mainNodes.Sort(A2LNODE.sortByName);
      }
    }
    finally {
      Cursor.Current = Cursors.Default;
    }
  }

  /// <summary>
  /// Node Liste nach Suchtext filtern
  /// </summary>
  /// <param name="searchText">Suchtext</param>
  private void FindItems(string searchText) {

    // The grid is emptied before the lists so that it never paints rows that itemsFound no longer
    // holds.
    try {
      Cursor.Current = Cursors.WaitCursor;

      // Anzeige leeren
      dataGridView.ClearSelection();         // Selektion aufheben verhindert Fehler bei leerer Liste im Virtual Mode
      dataGridView.Rows.Clear();             // Rows löschen
      dataGridView.RowCount = 0;             // RowsCount == 0 sicherheitshalber
      itemsFound.Clear();                    // Liste leeren

      Regex rx = null;
      // In contains mode the text goes through escapeRegExSearchString before it becomes the
      // pattern. Without contains mode rx stays null and a prefix test is used instead.
      if (ASAP2Demo.Properties.Settings.Default.SearchModeContainsOnly) {
        rx = new Regex(AppBase.Extensions.escapeRegExSearchString(searchText),
            ASAP2Demo.Properties.Settings.Default.SearchModeCaseSensitive ? 0 : RegexOptions.IgnoreCase);
      }

      A2lBlockType firstType = ASAP2Demo.Properties.Settings.Default.A2LObjectFilter;
      A2lBlockType lastType = ASAP2Demo.Properties.Settings.Default.A2LObjectFilter == A2lBlockType.Typedef ? firstType + 4 : firstType;

      DataKindFlags icFilter = ASAP2Demo.Properties.Settings.Default.A2LCharacteristicsFilter;
      bool ignoreCase = !ASAP2Demo.Properties.Settings.Default.SearchModeCaseSensitive;
      for (int i = 0; i < mainNodes.Count; i++) {
        A2LNODE node = mainNodes[i];

        // Type filter
        if (firstType != A2lBlockType.All) {
          if ((int)node.Type < (int)firstType || (int)node.Type > (int)lastType)
            continue;
          // The kind test runs only inside the type filter, so with All every characteristic
          // passes. A characteristic passes if its CharType shares at least one bit with the
          // filter, so a filter of NONE hides them all.
          if (node.Type == A2LType.CHARACTERISTIC) {
            A2LCHARACTERISTIC characteristic = (A2LCHARACTERISTIC)node;
            if (((int)icFilter & (int)characteristic.CharType) == 0)
              continue;
          }
        }

        // Search filter
        if (rx != null && !rx.Match(node.Name).Success)
          continue;
        // Prefix mode, invariant culture: searching "ab" without case keeps "ABC_x" and drops
        // "xab". Contains mode would keep both.
        if (rx == null && !node.Name.StartsWith(searchText, ignoreCase, CultureInfo.InvariantCulture))
          continue;

        itemsFound.Add(node);
      }

      // Nodeliste in DataGridView einlesen
      dataGridView.RowCount = itemsFound.Count; // ..sorgt für neues Rendern der Tabelle
      dataGridView.Invalidate();
    }
    finally {
      Cursor.Current = Cursors.Default;

      // The hit label is updated in finally, so it shows a count even if filtering fails. It turns
      // red when nothing matched.
      lResult.ForeColor = itemsFound.Count == 0 ? Color.Red :
                                                  Color.Blue;
      lResult.Text = string.Format(ASAP2Demo.Properties.Resources.strHitCount,
                                 itemsFound.Count > 0 ? itemsFound.Count.ToString(CultureInfo.InvariantCulture) : "0");
    }
  }

  /// <summary>
  /// Event TextChanged vom Suchtext
  /// </summary>
  private void OnTextChanged(object sender, EventArgs e) {
    FindItems(tsSearchBox.Text);
    tsSearchBox.Focus();  // Focus auf Suchbegriff
  }

  /// <summary>
  /// Only column 0 and row indexes inside itemsFound are painted here. Other cells return without
  /// setting Handled, so the grid paints them itself.
  /// </summary>
  private void dataGridView_CellPainting(object sender, DataGridViewCellPaintingEventArgs e) {
    if (e.ColumnIndex < 0 || e.ColumnIndex > 0 ||
        e.RowIndex < 0 || e.RowIndex >= itemsFound.Count ||
        itemsFound.Count == 0 ||
        (e.State & (DataGridViewElementStates.Displayed | DataGridViewElementStates.Visible)) == 0)
      return;

    bool selected = ((e.State & DataGridViewElementStates.Selected) > 0);

    try {
      e.Graphics.FillRectangle(SystemBrushes.Window, e.CellBounds);

      A2LNODE node = itemsFound[e.RowIndex];

      // Image
      Rectangle imageRect = e.CellBounds;
      // The icon takes a square as wide as the row is high, and the name is drawn in the space to
      // its right.
      Image image = ASAP2Demo.MainView.getImages(node)[0];
      imageRect.Width = imageRect.Height;
      if (image != null)
        e.Graphics.DrawImage(image, imageRect,
                             new Rectangle(Point.Empty, image.Size), GraphicsUnit.Pixel);

      Rectangle textRect = e.CellBounds;
      textRect.Offset(imageRect.Width, 0);
      textRect.Width -= imageRect.Width;
      TextRenderer.DrawText(e.Graphics, node.Name, dataGridView.Font,
            textRect, SystemColors.WindowText, SystemColors.Window, CellTextFlags);

      if (!ASAP2Demo.Properties.Settings.Default.SearchModeContainsOnly) {

        // der Name beginnt mit dem Suchstring
        string s = node.Name.Substring(0, tsSearchBox.Text.Length);
        TextRenderer.DrawText(e.Graphics, s, dataGridView.Font, textRect, Color.Blue, Color.Transparent, CellTextFlags);

      }
      else {  // search string in name

        // Example: name "ENG_SPEED", search "speed": f is 4, the rectangle moves right by the
        // width of "ENG_", and "SPEED" is drawn in blue.
        int f = node.Name.IndexOf(tsSearchBox.Text, StringComparison.OrdinalIgnoreCase);
        if (f != -1) {

          // der Name enthält den Suchstring, search string first
          string s1 = node.Name.Substring(0, f);
          Size size1 = TextRenderer.MeasureText(e.Graphics, s1, dataGridView.Font, textRect.Size, CellTextFlags);
          textRect.Offset(size1.Width, 0);
          textRect.Width -= size1.Width;

          string s2 = node.Name.Substring(f, tsSearchBox.Text.Length);
          TextRenderer.DrawText(e.Graphics, s2, dataGridView.Font, textRect, Color.Blue, Color.Transparent, CellTextFlags);
        }
      }

      // Selection is shown only by a focus rectangle; the background is always the window color.
      if (selected)
        ControlPaint.DrawFocusRectangle(e.Graphics, e.CellBounds);
    }
    finally {
      // Handled is set in finally, so default painting is suppressed even if drawing throws.
      e.Handled = true;
    }
  }

  /// <summary>
  /// A double-click gives the same result as a single click.
  /// </summary>
  private void dataGridView_CellMouseDoubleClick(object sender, DataGridViewCellMouseEventArgs e) {
    dataGridView_CellClick(sender, new DataGridViewCellEventArgs(e.ColumnIndex, e.RowIndex));
  }

  /// <summary>
  /// Event Mousclick auf neuen Suchtext
  /// </summary>
  private void dataGridView_CellClick(object sender, DataGridViewCellEventArgs e) {
    // Does nothing when no handler is registered or the list is empty.
    if (OnItemSelected == null || itemsFound.Count == 0) return;

    // Statusanzeige zwischenspeichern um sie wieder herstellen zu können
    string t = lResult.Text;
    // The label is repainted before the handlers run, and its saved text is put back after they
    // return.
    lResult.Refresh();

    this.OnItemSelected(this, new ObjectSelectedEventArgs(itemsFound[e.RowIndex]));

    // Statusanzeige wieder herstellen
    lResult.Text = t;
  }

  private void dataGridView_ToolTipTextNeeded(object sender, ToolTipTextNeededEventArgs e) {
    // Nodes without a description get no tooltip.
    IA2LDescription o = itemsFound[e.RowIndex] as IA2LDescription;
    if (o == null) return;
    e.TooltipText = o.getDescriptionAndAnnotation(false, bravelia.VaMEditor.Properties.Settings.Default.MaxToolTipLines);
    e.TooltipTitle = o.Name;
  }

  /// <summary>
  /// Mouse wheel turns over the search toolbar scroll the grid.
  /// </summary>
  private void tsSearchBox_MouseWheel(object sender, MouseEventArgs e) {
    (dataGridView as ExDataGridView).onMouseWheel(e);
  }

  /// <summary>
  /// CheckOnClick has already toggled the button. OnSettingsChanged has no case for this setting,
  /// so the search is run again here.
  /// </summary>
  private void tsSearchMode_Click(object sender, EventArgs e) {
    ASAP2Demo.Properties.Settings.Default.SearchModeContainsOnly = tsSearchMode.Checked;
    FindItems(tsSearchBox.Text);
  }

  private void tsSearchCaseSensitive_Click(object sender, EventArgs e) {
    ASAP2Demo.Properties.Settings.Default.SearchModeCaseSensitive = tsSearchCaseSensitive.Checked;
    FindItems(tsSearchBox.Text);
  }

  /// <summary>
  /// Only stores the choice. The Characteristics toolbar and the new search follow through the
  /// A2LObjectFilter case of OnSettingsChanged.
  /// </summary>
  private void cmbObjectFilter_SelectedIndexChanged(object sender, EventArgs e) {
    ASAP2Demo.Properties.Settings.Default.A2LObjectFilter =
                            EnumDescConverter.GetValue<A2lBlockType>((string)cbObjectFilter.SelectedItem);
  }

  /// <summary>
  /// These buttons lack CheckOnClick, so the toggle happens here. The flags are rebuilt from all
  /// six buttons, e.g. only Value and Map checked gives VALUE|MAP. Refiltering follows through
  /// OnSettingsChanged.
  /// </summary>
  private void CharacteristicsFilter_Click(object sender, EventArgs e) {
    ToolStripButton tsb = (ToolStripButton)sender;
    tsb.Checked = !tsb.Checked;

    DataKindFlags f = DataKindFlags.NONE;
    f |= tsCharValue.Checked ? DataKindFlags.VALUE : 0;
    f |= tsCharAscii.Checked ? DataKindFlags.ASCII : 0;
    f |= tsCharValueBlock.Checked ? DataKindFlags.VAL_BLK : 0;
    f |= tsCharcurve.Checked ? DataKindFlags.CURVE : 0;
    f |= tsCharMap.Checked ? DataKindFlags.MAP : 0;
    f |= tsCharCuboid.Checked ? DataKindFlags.CUBOID : 0;
    ASAP2Demo.Properties.Settings.Default.A2LCharacteristicsFilter = f;
  }

  private void tsCharacteristicsClear_Click(object sender, EventArgs e) {
    // The first six toolbar items are the six kind buttons, in the order given in
    // InitializeComponent.
    for (int index = 0; index < 6; index++)
      ((ToolStripButton)tsCharacteristicsFilter.Items[index]).Checked = true;
    ASAP2Demo.Properties.Settings.Default.A2LCharacteristicsFilter = DataKindFlags.ALL;
  }

  /// <summary>
  /// Keeps the buttons and the list in step with settings changed here or elsewhere. Other property
  /// names are ignored.
  /// </summary>
  private void OnSettingsChanged(object sender, PropertyChangedEventArgs e) {
    switch (e.PropertyName) {
      case "A2LObjectFilter":
        tsCharacteristicsFilter.Visible =
          ASAP2Demo.Properties.Settings.Default.A2LObjectFilter == A2lBlockType.Characteristics;
        FindItems(tsSearchBox.Text);
        break;
      case "A2LCharacteristicsFilter":
        DataKindFlags f = ASAP2Demo.Properties.Settings.Default.A2LCharacteristicsFilter;
        tsCharValue.Checked = (f & DataKindFlags.VALUE) > 0;
        tsCharAscii.Checked = (f & DataKindFlags.ASCII) > 0;
        tsCharValueBlock.Checked = (f & DataKindFlags.VAL_BLK) > 0;
        tsCharcurve.Checked = (f & DataKindFlags.CURVE) > 0;
        tsCharMap.Checked = (f & DataKindFlags.MAP) > 0;
        tsCharCuboid.Checked = (f & DataKindFlags.CUBOID) > 0;
        FindItems(tsSearchBox.Text);
        break;
      case "ToolTipDelay":
        toolTip.AutoPopDelay = AppBase.Properties.Settings.Default.ToolTipDelay * 1000;
        break;
      case "ViewToolTips":
        dataGridView.EnableOnDemandTooltip = bravelia.VaMEditor.Properties.Settings.Default.ViewToolTips;
        break;
    }
  }

  private void MainMenu_Opening(object sender, System.ComponentModel.CancelEventArgs e) {
    int index = dataGridView.Rows.GetFirstRow(DataGridViewElementStates.Selected);
    // The menu opens only when a selected row maps into itemsFound.
    if (index < 0 || index >= itemsFound.Count) {
      e.Cancel = true;
      return;
    }
  }

  protected override void Dispose(bool disposing) {
    // The settings objects outlive the form, so the handlers are removed here. Otherwise they
    // would still point at this disposed form.
    ASAP2Demo.Properties.Settings.Default.PropertyChanged -= this.OnSettingsChanged;
    AppBase.Properties.Settings.Default.PropertyChanged -= OnSettingsChanged;
    bravelia.VaMEditor.Properties.Settings.Default.PropertyChanged -= OnSettingsChanged;

    if (disposing && (components != null)) {
      components.Dispose();
    }

    base.Dispose(disposing);
  }

  #endregion


  #region Designer

  /// <summary>
  /// Builds the controls. The fill-docked grid is added first, so it takes the space left over by
  /// the label and the two toolbars.
  /// </summary>
  private void InitializeComponent() {
    components = new Container();
    tsSearch = new ExToolStrip();
    tsSearchBox = new ToolStripTextBox();
    cbObjectFilter = new ToolStripComboBox();
    tsSearchCaseSensitive = new ToolStripButton();
    tsSearchMode = new ToolStripButton();
    dataGridView = new VirtualDataGridView();
    colName = new DataGridViewTextBoxColumn();
    MainMenu = new ContextMenuStrip(components);
    tsCharacteristicsFilter = new ExToolStrip();
    tsCharValue = new ToolStripButton();
    tsCharAscii = new ToolStripButton();
    tsCharValueBlock = new ToolStripButton();
    tsCharcurve = new ToolStripButton();
    tsCharMap = new ToolStripButton();
    tsCharCuboid = new ToolStripButton();
    tsSeparator = new ToolStripSeparator();
    tsCharacteristicsClear = new ToolStripButton();
    toolTip = new ToolTip(components);
    lResult = new Label();
    tsSearch.SuspendLayout();
    ((ISupportInitialize)dataGridView).BeginInit();
    tsCharacteristicsFilter.SuspendLayout();
    SuspendLayout();

    // tsSearch
    tsSearch.GripStyle = ToolStripGripStyle.Hidden;
    tsSearch.Items.AddRange(new ToolStripItem[] { tsSearchBox, cbObjectFilter, tsSearchCaseSensitive, tsSearchMode });
    tsSearch.LayoutStyle = ToolStripLayoutStyle.Flow;
    tsSearch.Location = new Point(0, 0);
    tsSearch.Name = "tsSearch";
    tsSearch.Size = new Size(302, 23);
    tsSearch.TabIndex = 0;
    tsSearch.TabStop = true;
    tsSearch.Text = "exToolStrip";
    tsSearch.MouseWheel += tsSearchBox_MouseWheel;

    // tsSearchBox
    tsSearchBox.BorderStyle = BorderStyle.FixedSingle;
    tsSearchBox.Name = "tsSearchBox";
    tsSearchBox.Size = new Size(120, 23);
    tsSearchBox.ToolTipText = "Search text";
    tsSearchBox.TextChanged += OnTextChanged;

    // cbObjectFilter
    cbObjectFilter.DropDownStyle = ComboBoxStyle.DropDownList;
    cbObjectFilter.Name = "cbObjectFilter";
    cbObjectFilter.Size = new Size(120, 23);
    cbObjectFilter.Sorted = true;
    cbObjectFilter.SelectedIndexChanged += cmbObjectFilter_SelectedIndexChanged;

    // tsSearchCaseSensitive
    tsSearchCaseSensitive.Alignment = ToolStripItemAlignment.Right;
    tsSearchCaseSensitive.CheckOnClick = true;
    tsSearchCaseSensitive.DisplayStyle = ToolStripItemDisplayStyle.Image;
    tsSearchCaseSensitive.ImageTransparentColor = Color.Magenta;
    tsSearchCaseSensitive.Name = "tsSearchCaseSensitive";
    tsSearchCaseSensitive.Size = new Size(23, 4);
    tsSearchCaseSensitive.Click += tsSearchCaseSensitive_Click;

    // tsSearchMode
    tsSearchMode.Alignment = ToolStripItemAlignment.Right;
    tsSearchMode.CheckOnClick = true;
    tsSearchMode.DisplayStyle = ToolStripItemDisplayStyle.Image;
    tsSearchMode.ImageTransparentColor = Color.Magenta;
    tsSearchMode.Name = "tsSearchMode";
    tsSearchMode.Size = new Size(23, 4);
    tsSearchMode.Click += tsSearchMode_Click;

    // dataGridView
    dataGridView.AllowUserToAddRows = false;
    dataGridView.AllowUserToDeleteRows = false;
    dataGridView.AllowUserToResizeColumns = false;
    dataGridView.AllowUserToResizeRows = false;
    dataGridView.AlwaysFillLastColumn = false;
    dataGridView.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill;
    dataGridView.BackgroundColor = SystemColors.Window;
    dataGridView.BorderStyle = BorderStyle.None;
    dataGridView.CellBorderStyle = DataGridViewCellBorderStyle.None;
    dataGridView.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
    dataGridView.ColumnHeadersVisible = false;
    dataGridView.Columns.AddRange(new DataGridViewColumn[] { colName });
    dataGridView.ContextMenuStrip = MainMenu;
    dataGridView.Dock = DockStyle.Fill;
    dataGridView.Location = new Point(0, 46);
    dataGridView.MultiSelect = false;
    dataGridView.Name = "dataGridView";
    dataGridView.ReadOnly = true;
    dataGridView.RowHeadersVisible = false;
    dataGridView.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
    dataGridView.ShowCellErrors = false;
    dataGridView.ShowCellToolTips = false;
    dataGridView.ShowEditingIcon = false;
    dataGridView.ShowRowErrors = false;
    dataGridView.Size = new Size(302, 181);
    dataGridView.StandardEnter = true;
    dataGridView.StandardTab = true;
    dataGridView.TabIndex = 1;
    dataGridView.VirtualMode = true;
    dataGridView.TooltipTextNeeded += dataGridView_ToolTipTextNeeded;
    dataGridView.CellClick += dataGridView_CellClick;
    dataGridView.CellMouseDoubleClick += dataGridView_CellMouseDoubleClick;
    dataGridView.CellPainting += dataGridView_CellPainting;

    // colName
    colName.HeaderText = string.Empty;
    colName.Name = "colName";
    colName.ReadOnly = true;
    colName.SortMode = DataGridViewColumnSortMode.NotSortable;

    // MainMenu
    MainMenu.Name = "MainMenu";
    MainMenu.Size = new Size(61, 4);
    MainMenu.Opening += MainMenu_Opening;

    // tsCharacteristicsFilter
    tsCharacteristicsFilter.GripStyle = ToolStripGripStyle.Hidden;
    tsCharacteristicsFilter.Items.AddRange(new ToolStripItem[] {
      tsCharValue, tsCharAscii, tsCharValueBlock, tsCharcurve, tsCharMap, tsCharCuboid, tsSeparator, tsCharacteristicsClear });
    tsCharacteristicsFilter.LayoutStyle = ToolStripLayoutStyle.Flow;
    tsCharacteristicsFilter.Location = new Point(0, 23);
    tsCharacteristicsFilter.Name = "tsCharacteristicsFilter";
    tsCharacteristicsFilter.Size = new Size(302, 23);
    tsCharacteristicsFilter.TabIndex = 3;
    tsCharacteristicsFilter.Text = "exToolStrip";

    // tsCharValue
    tsCharValue.DisplayStyle = ToolStripItemDisplayStyle.Image;
    tsCharValue.ImageTransparentColor = Color.Magenta;
    tsCharValue.Name = "tsCharValue";
    tsCharValue.Size = new Size(23, 4);
    tsCharValue.Text = "Value";
    tsCharValue.Click += CharacteristicsFilter_Click;

    // tsCharAscii
    tsCharAscii.DisplayStyle = ToolStripItemDisplayStyle.Image;
    tsCharAscii.ImageTransparentColor = Color.Magenta;
    tsCharAscii.Name = "tsCharAscii";
    tsCharAscii.Size = new Size(23, 4);
    tsCharAscii.Text = "ASCII";
    tsCharAscii.Click += CharacteristicsFilter_Click;

    // tsCharValueBlock
    tsCharValueBlock.DisplayStyle = ToolStripItemDisplayStyle.Image;
    tsCharValueBlock.ImageTransparentColor = Color.Magenta;
    tsCharValueBlock.Name = "tsCharValueBlock";
    tsCharValueBlock.Size = new Size(23, 4);
    tsCharValueBlock.Text = "Value block";
    tsCharValueBlock.Click += CharacteristicsFilter_Click;

    // tsCharcurve
    tsCharcurve.DisplayStyle = ToolStripItemDisplayStyle.Image;
    tsCharcurve.ImageTransparentColor = Color.Magenta;
    tsCharcurve.Name = "tsCharcurve";
    tsCharcurve.Size = new Size(23, 4);
    tsCharcurve.Text = "Curve";
    tsCharcurve.Click += CharacteristicsFilter_Click;

    // tsCharMap
    tsCharMap.DisplayStyle = ToolStripItemDisplayStyle.Image;
    tsCharMap.ImageTransparentColor = Color.Magenta;
    tsCharMap.Name = "tsCharMap";
    tsCharMap.Size = new Size(23, 4);
    tsCharMap.Text = "Map";
    tsCharMap.Click += CharacteristicsFilter_Click;

    // tsCharCuboid
    tsCharCuboid.DisplayStyle = ToolStripItemDisplayStyle.Image;
    tsCharCuboid.ImageTransparentColor = Color.Magenta;
    tsCharCuboid.Name = "tsCharCuboid";
    tsCharCuboid.Size = new Size(23, 4);
    tsCharCuboid.Text = "Cuboid";
    tsCharCuboid.Click += CharacteristicsFilter_Click;

    // tsSeparator
    tsSeparator.Name = "tsSeparator";
    tsSeparator.Size = new Size(6, 23);

    // tsCharacteristicsClear
    tsCharacteristicsClear.DisplayStyle = ToolStripItemDisplayStyle.Text;
    tsCharacteristicsClear.ImageTransparentColor = Color.Magenta;
    tsCharacteristicsClear.Name = "tsCharacteristicsClear";
    tsCharacteristicsClear.Size = new Size(55, 19);
    tsCharacteristicsClear.Text = "Select all";
    tsCharacteristicsClear.Click += tsCharacteristicsClear_Click;

    // toolTip
    toolTip.ToolTipIcon = ToolTipIcon.Info;

    // lResult
    lResult.AutoEllipsis = true;
    lResult.AutoSize = true;
    lResult.Dock = DockStyle.Bottom;
    lResult.Location = new Point(0, 227);
    lResult.Name = "lResult";
    lResult.Padding = new Padding(0, 4, 0, 4);
    lResult.Size = new Size(42, 21);
    lResult.TabIndex = 4;
    lResult.Text = "lResult";
    lResult.TextAlign = ContentAlignment.MiddleCenter;

    // ObjectLocatorForm
    AutoScaleDimensions = new SizeF(6f, 13f);
    AutoScaleMode = AutoScaleMode.Font;
    ClientSize = new Size(302, 248);
    Controls.Add(dataGridView);
    Controls.Add(lResult);
    Controls.Add(tsCharacteristicsFilter);
    Controls.Add(tsSearch);
    DockAreas = DockAreas.Float | DockAreas.DockLeft | DockAreas.DockRight | DockAreas.DockTop | DockAreas.DockBottom;
    FormBorderStyle = FormBorderStyle.SizableToolWindow;
    Name = "ObjectLocatorForm";
    Text = "Object locator";
    tsSearch.ResumeLayout(false);
    tsSearch.PerformLayout();
    ((ISupportInitialize)dataGridView).EndInit();
    tsCharacteristicsFilter.ResumeLayout(false);
    tsCharacteristicsFilter.PerformLayout();
    ResumeLayout(false);
    PerformLayout();
  }

  #endregion

}
