using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using AppBase;
using ASAP2Demo;
using ASAP2Demo.Properties;
using ASAP2Demo.Symbols;
using bravelia;
using bravelia.ASAP2;
using bravelia.Helpers;
using bravelia.Logging;
using bravelia.Symbols;
using bravelia.Symbols.ELF;
using bravelia.Symbols.MAP;
using ASAP2Demo.CreateAndEdit;
using Properties = ASAP2Demo.Properties;

internal sealed class SymbolViewerForm : DialogForm {

    private static readonly ILog LOG = LogManager.GetLogger(typeof(DWARFSymbolsTab));

    internal readonly MainView mainView;

    private readonly SymbolFile symbols;

    private readonly ELFFile elf;

    private readonly MAPFile map;

    private readonly ElfSymbolsPage symbolsTab;

    private readonly ElfSectionsPage sectionsTab;

    private A2LView view;

    private bool choice;

    private System.ComponentModel.IContainer components;

    private ExTabControl tabControl;

    private ImageList images;

    private ToolTip ttip;

    #region Constructor

    private SymbolViewerForm() : base(ButtonsType.OK | ButtonsType.Generate, false, ButtonsType.None) {
        this.InitializeComponent();
        this.Icon = Icon.FromHandle( Properties.Resources.symbol.GetHicon() );
        this.images.Images.Add( Properties.Resources.Memory );
        this.images.Images.Add( Properties.Resources.Variable );
        this.images.Images.Add( Properties.Resources.Synchronize );
        this.images.Images.Add( Properties.Resources.Dwarf );
        this.images.Images.Add( Properties.Resources.Object );
        this.HeaderImage = Properties.Resources.symbol;
        Button btn = this.getButton( ButtonsType.Generate );
        btn.Text = SR.OK;
        this.ttip.SetToolTip( btn, Properties.Resources.strTTCreateA2LFile );
    }

    internal SymbolViewerForm( MainView main, ELFFile elfFile, A2LParser parser ) : this() {
        this.mainView = main;
        this.symbols = this.elf = elfFile;
        this.Text = string.Format( Properties.Resources.strELFTitle, Path.GetFileName( elf.SourceFile ) );
        this.HeaderText = Resources.strHeader + EnumDescConverter.GetDescription( elf.Header.Machine );
        this.DescriptionText = string.Format( Properties.Resources.strELFViewStateText, elf.Header.Type, EnumDescConverter.GetDescription( elf.Header.Format ), EnumDescConverter.GetDescription( elf.Header.Endianness ), elf.Sections.Count, elf.Symbols.Count );
        try {
            this.tabControl.SuspendLayout();
            if (parser != null && parser.Project != null) {
                this.tabControl.TabPages.Add( new SyncPage( symbols, parser ) );
            }
            this.tabControl.TabPages.Add( this.sectionsTab = new ElfSectionsPage( elf ) );
            this.tabControl.TabPages.Add( this.symbolsTab = new ElfSymbolsPage( elf ) );
            if (this.elf.Dwarf != null) {
                this.tabControl.TabPages.Add( new DWARFSymbolsTab( elf ) );
                this.tabControl.TabPages.Add(new DWARFStructureTab(elf));
            }
        } finally {
            this.tabControl.ResumeLayout();
        }
        this.tabControl.SelectedIndex = 0;
    }

    internal SymbolViewerForm( MainView main, MAPFile mapFile, A2LParser parser ) : this() {
        this.mainView = main;
        this.symbols = this.map = mapFile;
        this.Text = string.Format( Properties.Resources.strMAPTitle );
        this.HeaderText = map.SourceFile;
        this.DescriptionText = string.Format( Properties.Resources.strMAPDesc, map.Symbols.Count );
        try {
            this.tabControl.SuspendLayout();
            if (parser != null && parser.Project != null) {
                this.tabControl.TabPages.Add( new SyncPage( symbols, parser ) );
            }
            this.tabControl.TabPages.Add( new MapSymbolsPage( map ) );
        } finally {
            this.tabControl.ResumeLayout();
        }
        this.tabControl.SelectedIndex = 0;
    }

    #endregion

    #region Events

    protected override void OnLoad( System.EventArgs e ) {
        base.OnLoad( e );
        Button btn = this.getButton( ButtonsType.Generate );
        btn.Visible = btn.Enabled = this.tabControl.SelectedTab is SyncPage;
    }

    protected override void OnFormClosing( FormClosingEventArgs e ) {
        if (this.symbolsTab != null)
            Properties.Settings.Default.ELFSymbolSplitterDist = this.symbolsTab.splitContainer.SplitterDistance;
        if (this.sectionsTab != null) 
            Properties.Settings.Default.ELFSectionSplitterDist = this.sectionsTab.splitContainer.SplitterDistance;
        if (this.WindowState == FormWindowState.Normal) {
            Properties.Settings.Default.ELFWndLocation = this.Location;
            Properties.Settings.Default.ELFWndSize = this.Size;
        }
        base.OnFormClosing( e );
    }

    private void tabControl_SelectedIndexChanged( object sender, System.EventArgs e ) {
        Button btn = this.getButton( ButtonsType.Generate );
        btn.Visible = btn.Enabled = this.tabControl.SelectedTab is SyncPage;
    }

    private void onButtonClick( object sender, System.EventArgs e ) {
        ButtonsType type = (ButtonsType)( (Button)sender ).Tag;
        switch (type) {
            case  ButtonsType.OK:
            this.Close();
            break;
            case ButtonsType.Generate:
            ( (SyncPage)this.tabControl.SelectedTab ).SaveA2L();
            break;
        }
    }

    #endregion

    private A2LView ShowViewDialog() {
        var views = this.mainView.getViews();
        if (view != null && choice && views.Contains(view))
            return view;
        var sb = new System.Text.StringBuilder();
        foreach (var item in views) {
            sb.Append(item.Text + ";;");
        }
        sb.Append(Resources.strNewProject);
        var result = AppBase.TaskDialog.CommonTaskDialog.ShowCommandBox(this, Application.ProductName, Properties.Resources.strChoiceA2LProject, null, null, null,
                AppBase.Properties.Resources.strDontAskAgain, sb.ToString(), true,
                AppBase.TaskDialog.eIcons.NoIcon, AppBase.TaskDialog.eIcons.NoIcon);
        if (result < 0)
            return null;
        this.choice = AppBase.TaskDialog.CommonTaskDialog.VerificationChecked;
        if (result < views.Count)
            return this.view = views[result];
        if (result == views.Count) {
            this.mainView.newProjectButton_Click(this.mainView.newProjectButton, System.EventArgs.Empty);
            this.view = mainView.getActView();
        } else {
            this.view = mainView.openA2LFile();
        }
        return view;
    }

    internal void AddMeasurement(string name, uint address, DATA_TYPE dtype, ulong bitmask, int[] mdim ) {
        try {
            var view = this.ShowViewDialog();
            if (view == null)
                return;
            var node = new A2LMEASUREMENT {
                Address = address,
                BitMask = bitmask,
                DataType = dtype,
                Name = name,
                SymbolLink = name,
                MatrixDim = mdim
            };
            using (var dlg = new MeasurementDlg( view, node )) {
                dlg.ShowDialog(this);
            }
        } catch (System.Exception ex) {
            LOG.Fatal(Resources.strAddMeasurementError, ex);
            MessageBox.Show(this, string.Format(Properties.Resources.strCreateNodeFailed, ex.Message), Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
        }
    }

    internal void AddCharacteristic( string name, uint address, DATA_TYPE dtype, ulong bitmask, int[] mdim ) {
        try {
            var view = this.ShowViewDialog();
            if (view == null)
                return;
            var node = new A2LCHARACTERISTIC {
                Address = address,
                Bitmask = bitmask,
                Name = name,
                CharType = mdim != null ? CHAR_TYPE.MAP : CHAR_TYPE.VALUE,
                SymbolLink = name,
                MatrixDim = mdim
            };
            using (var dlg = new CharacteristicDlg(view, node, dtype)) {
                dlg.ShowDialog(this);
            }
        } catch (System.Exception ex) {
            LOG.Fatal(Resources.strAddMeasurementError, ex);
            MessageBox.Show(this, string.Format(Properties.Resources.strCreateNodeFailed, ex.Message), Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
        }
    }

    internal void AddMemorySegment(string name, uint address) {
        try {
            var view = this.ShowViewDialog();
            if (view == null)
                return;
            var node = new A2LMEMORY_SEGMENT {
                Address = address,
                Name = name
            };
            using (var dlg = new MemorySegmentDialog( view, node, null )) {
                dlg.ShowDialog(this);
            }
        }
        catch (System.Exception ex) {
            LOG.Fatal(Resources.strAddMeasurementError, ex);
            MessageBox.Show(this, string.Format(Properties.Resources.strCreateNodeFailed, ex.Message), Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
        }
    }

    #region Dispose

    protected override void Dispose( bool disposing ) {
        this.tabControl.ImageList = null;
        if (this.elf != null)
            this.elf.Dispose();
        if (disposing && (components != null)) {
            components.Dispose();
        }
        base.Dispose( disposing );
    }

    #endregion

    #region Windows Form Designer generated code

    private void InitializeComponent() {
        this.components = new System.ComponentModel.Container();
        this.tabControl = new ExTabControl();
        this.images = new ImageList(this.components);
        this.ttip = new ToolTip(this.components);
        this.SuspendLayout();
        // 
        // tabControl
        // 
        this.tabControl.Dock = DockStyle.Fill;
        this.tabControl.ImageList = this.images;
        this.tabControl.Location = new Point(0, 48);
        this.tabControl.Margin = new Padding(0, 0, 0, 0);
        this.tabControl.Name = "tabControl";
        this.tabControl.Padding = new Point(0, 0);
        this.tabControl.SelectedIndex = 0;
        this.tabControl.ShowToolTips = true;
        this.tabControl.Size = new Size(624, 350);
        this.tabControl.TabIndex = 0;
        this.tabControl.SelectedIndexChanged += new System.EventHandler(this.tabControl_SelectedIndexChanged);
        // 
        // images
        // 
        this.images.ColorDepth = ColorDepth.Depth32Bit;
        this.images.ImageSize = new Size(16, 16);
        this.images.TransparentColor = Color.Transparent;
        // 
        // SymbolViewerForm
        // 
        this.AutoScaleDimensions = new SizeF(6F, 13F);
        this.AutoScaleMode = AutoScaleMode.Font;
        this.ClientSize = new Size(624, 441);
        this.Controls.Add(this.tabControl);
        this.MaximizeBox = true;
        this.MinimumSize = new Size(640, 480);
        this.Name = "SymbolViewerForm";
        this.ShowInTaskbar = true;
        this.ButtonClicked += new System.EventHandler(this.onButtonClick);
        this.Controls.SetChildIndex(this.tabControl, 0);
        this.ResumeLayout(false);
        this.PerformLayout();
    }

    #endregion

}
