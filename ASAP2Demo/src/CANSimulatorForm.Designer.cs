#region Using

using System;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using ASAP2Demo;
using ASAP2Demo.CAN;
using Properties = ASAP2Demo.Properties;

#endregion

internal sealed class CanSimulatorForm: AppBase.DialogForm
{
  private const string DBC_EXT = ".dbc";
  private const string BLF_EXT = ".blf";

  private CANProviderConfiguration _currentCANConfiguration;
  /// <summary>
  /// Required designer variable.
  /// </summary>
  private System.ComponentModel.IContainer components = null;
  private System.Windows.Forms.ImageList imageList1;
  private AppBase.ExToolStrip exToolStrip;
  private System.Windows.Forms.ToolStripButton openToolStripButton;
  private System.Windows.Forms.ToolStripDropDownButton busIdsArrayToolStrip;
  private System.Windows.Forms.ToolStripButton removeToolStripButton;
  private System.Windows.Forms.ToolTip toolTip;
  private AppBase.ExTabControl sendTabControl;
  private System.Windows.Forms.ToolStripButton playToolStripButton;

  #region Construction

  /// <summary>
  /// </summary>
  public CanSimulatorForm()
    : base(ButtonsType.Close, false, ButtonsType.None)
  {
    this.Icon = System.Drawing.Icon.FromHandle( Properties.Resources.CANSim.GetHicon() );

    InitializeComponent();

    openToolStripButton.Image = AppBase.Properties.Resources.openfile as System.Drawing.Bitmap;
    removeToolStripButton.Image = AppBase.Properties.Resources.DeleteHS as System.Drawing.Bitmap;
    playToolStripButton.Image = AppBase.Properties.Resources.PlayHS as System.Drawing.Bitmap;

    // Add CAN providers list.
    _currentCANConfiguration = initDropDownMenu( busIdsArrayToolStrip, this.busIdsToolStrip_Click,
      Properties.Resources.strTTCANSimSelectDevice );

    try
    {
      sendTabControl.SuspendLayout();
      Cursor.Current = Cursors.WaitCursor;

      // Add default tabpage.
      var tabPage = new CanSimulatorView( _currentCANConfiguration );
      sendTabControl.TabPages.Add( tabPage );

      // For the remaining tabpages (selected by dbc or blf files).
      var files = Properties.Settings.Default.CANSimulatorDBCs.Cast<string>().ToList();
      foreach ( string it in files )
      {
        if ( !File.Exists( it ) )
        {
          Properties.Settings.Default.CANSimulatorDBCs.Remove( it );
          continue;
        }

        // DBC file?
        string extension = Path.GetExtension( it ).ToLower();
        switch ( extension )
        {
          case DBC_EXT: this.addDbcWorkbench( it, true ); break;
          case BLF_EXT: addBlfWorkbench( it, true ); break;
        }
      }
    }
    finally
    {
      sendTabControl.ResumeLayout();
      Cursor.Current = Cursors.Default;
    }
  }

  protected override void OnShown( EventArgs e )
  {
    base.OnShown( e );

    if ( System.Drawing.Size.Empty != Properties.Settings.Default.FormCANSimulatorSize )
      this.Size = Properties.Settings.Default.FormCANSimulatorSize;

    sendTabControl.SelectedIndex = 0;
    ((CanSimulatorView) sendTabControl.SelectedTab).signalTree.Focus();
  }

  #endregion

  #region Methods

  protected override bool ProcessCmdKey( ref Message msg, Keys keyData )
  {
    switch ( keyData )
    {
      case Keys.Delete:
        if ( removeToolStripButton.Enabled )
        {
          this.removeToolStripButton_Click( removeToolStripButton, EventArgs.Empty );
          return true;
        }
        break;

      case Keys.Control | Keys.O:
        this.openToolStripButton_Click( openToolStripButton, EventArgs.Empty );
        return true;
    }
    return base.ProcessCmdKey( ref msg, keyData );
  }

  private void busIdsToolStrip_Click( object sender, System.EventArgs e )
  {
    foreach ( ToolStripMenuItem it in busIdsArrayToolStrip.DropDownItems )
      it.Checked = false;

    var tgItem = (ToolStripMenuItem) sender;
    tgItem.Checked = true;
    _currentCANConfiguration = (CANProviderConfiguration) tgItem.Tag;
    busIdsArrayToolStrip.Text = tgItem.Text;

    foreach ( TabPage it in sendTabControl.TabPages )
      ((BackgroundTabPage) it).SetProviderConfiguration( _currentCANConfiguration );
  }

  protected override void OnFormClosing( FormClosingEventArgs e )
  {
    base.OnFormClosing( e );
    Properties.Settings.Default.FormCANSimulatorSize = this.Size;

    for ( int i = 0; i < busIdsArrayToolStrip.DropDownItems.Count; ++i )
      if ( ((ToolStripMenuItem) busIdsArrayToolStrip.DropDownItems[i]).Checked )
      {
        Properties.Settings.Default.CANSendProviderIndex = i;
        break;
      }
    foreach ( TabPage it in sendTabControl.TabPages )
      (it as BackgroundTabPage)?.Shutdown( e );
  }

  #endregion

  #region Events

  void btnClose_Click( object sender, System.EventArgs e )
  {
    if ( (ButtonsType)((System.Windows.Forms.Button) sender).Tag == ButtonsType.Close )
     this.Close(); 
  }

  #endregion

  #region File tools

  private void openToolStripButton_Click( object sender, EventArgs e )
  {
    Application.DoEvents();

    var dlg = AppBase.ApplicationPaths.getOpenFileDlg();
    dlg.Title = ((ToolStripItem) sender).Text.Replace( "&", string.Empty );
    if ( Directory.Exists( Properties.Settings.Default.AppLastDBCBLFPath ) )
      dlg.InitialDirectory = Properties.Settings.Default.AppLastDBCBLFPath;
    dlg.Filter = Properties.Resources.strDBCBLFFileFilter;
    if ( DialogResult.OK != dlg.ShowDialog( this ) ) return;

    try
    {
      sendTabControl.SuspendLayout();
      Cursor.Current = Cursors.WaitCursor;

      var fileName = dlg.FileName;

      // Already exists?
      foreach ( TabPage it in sendTabControl.TabPages )
        if ( it.Tag as string == fileName )
        {
          sendTabControl.SelectedTab = it;
          return;
        }

      // Get the type of the file (accordingly to the extension).
      string extension = Path.GetExtension( fileName ).ToLower();
      switch ( extension )
      {
        case DBC_EXT: this.addDbcWorkbench( fileName, true ); break;
        case BLF_EXT: addBlfWorkbench( fileName, true ); break;
      }
    }
    finally
    {
      sendTabControl.ResumeLayout();
      Cursor.Current = Cursors.Default;
    }
  }

  // DBC file.
  private void addDbcWorkbench( string filename, bool logErrors )
  {
    var pDBCFile = bravelia.DBC.DBCFile.open( filename );
    if ( null == pDBCFile || pDBCFile.Sources.Count == 0 )
    {
      // Unable to be opened!
      if ( logErrors )
        MessageBox.Show( this, string.Format( Properties.Resources.strFailedToLoadFile, Path.GetFileName( filename ), "DBC"),
          Application.ProductName, MessageBoxButtons.OK );

      Properties.Settings.Default.CANSimulatorDBCs.Remove( filename );
      return;
    }

    // Add to my settings.
    if ( !Properties.Settings.Default.CANSimulatorDBCs.Contains( filename ) )
      Properties.Settings.Default.CANSimulatorDBCs.Add( filename );

    // Add as new page.
    var sendTabPage = new DBCSimulatorTabPage( pDBCFile, this._currentCANConfiguration );
    sendTabPage.Tag = filename;
    sendTabControl.TabPages.Add( sendTabPage );
    sendTabControl.SelectedTab = sendTabPage;
  }

  // BLF file.
  private void addBlfWorkbench( string filename, bool logErrors )
  {
    try
    {
      var pBLFFile = bravelia.BLF.BLFFile.open( filename );

      // Add to my settings.
      if ( !Properties.Settings.Default.CANSimulatorDBCs.Contains( filename ) )
        Properties.Settings.Default.CANSimulatorDBCs.Add( filename );

      // Add as new page.
      var sendTabPage = new BLFSimulatorTabPage( pBLFFile, this._currentCANConfiguration );
      sendTabPage.Tag = filename;
      sendTabControl.TabPages.Add( sendTabPage );
      sendTabControl.SelectedTab = sendTabPage;
    }
    catch
    {
      // Unable to be opened!
      if ( logErrors )
        MessageBox.Show( this, string.Format( Properties.Resources.strFailedToLoadFile, Path.GetFileName( filename ), "BLF"),
          Application.ProductName, MessageBoxButtons.OK );

      Properties.Settings.Default.CANSimulatorDBCs.Remove( filename );
      return;
    }
  }

  #endregion

  #region Tool methods

  private void removeToolStripButton_Click( object sender, EventArgs e )
  {
    try
    {
      sendTabControl.SuspendLayout();
      
      // Current tab control...
      var tabPage = (BackgroundTabPage)sendTabControl.SelectedTab;
      var fileName = tabPage?.Tag as string;
      if ( null == fileName ) return;

      // Dispose.
      tabPage.Shutdown(new FormClosingEventArgs(CloseReason.UserClosing, false));

      // Remove.
      Properties.Settings.Default.CANSimulatorDBCs.Remove( fileName );
      var current = sendTabControl.SelectedIndex;
      sendTabControl.TabPages.RemoveAt( current );
      sendTabControl.SelectedIndex = current - 1;

      // Free memory.
      tabPage.Dispose();
    }
    finally
    {
      sendTabControl.ResumeLayout();
    }
  }

  #region Simulation

  private void playToolStripButton_Click( object sender, EventArgs e )
  {
    var page = sendTabControl.SelectedTab as BackgroundTabPage;
    if ( null==page ) return;

    if ( page is BLFSimulatorTabPage ) // Verify license!
    {
      if ( !AppBase.Licensing.LV.isL<ASAP2Demo.License>( (IWin32Window)this, Properties.Resources.ResourceManager, "BLFFileSupport" ) )
        return;
    }

    var sending = ! page.GetSending();
    page.SetSending( sending );
    this.playToolStripButton.Checked = sending;
  }

  private void sendTabControl_SelectedIndexChanged( object sender, EventArgs e )
  {
    this.removeToolStripButton.Enabled = sendTabControl.SelectedIndex > 0;
    this.playToolStripButton.Checked = ((BackgroundTabPage)sendTabControl.SelectedTab).GetSending();
  }

  #endregion

  #region Tools Helper Methods

  internal static CANProviderConfiguration initDropDownMenu( ToolStripDropDownButton dwnButton, System.EventHandler clickHandler, string toolTipText )
  {
    dwnButton.Image = Properties.Resources.CAN16;
    dwnButton.ToolTipText = toolTipText;
    foreach ( CANProviderConfiguration it in Properties.Settings.Default.CANProviders )
     if ( it.Activated )
      {
        var dwnItem = new ToolStripMenuItem( it.Configuration.BusId, null, clickHandler ) { Tag = it };
        dwnButton.DropDownItems.Add( dwnItem );
      }

    CANProviderConfiguration pRetVal = null;
    if ( dwnButton.DropDownItems.Count > 0 )
    {
      var ix = Math.Min( dwnButton.DropDownItems.Count - 1, Properties.Settings.Default.CANSendProviderIndex );
      var tgItem = (ToolStripMenuItem)dwnButton.DropDownItems[ix];
      pRetVal = (CANProviderConfiguration)tgItem.Tag;
      tgItem.Checked = true;
      dwnButton.Text = tgItem.Text;
    }

    return pRetVal;
  }

  #endregion

  #endregion

  #region Component Designer generated code
  /// <summary> 
  /// Clean up any resources being used.
  /// </summary>
  /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
  protected override void Dispose( bool disposing )
  {
    if ( disposing && ( components != null ) )
    {
      components.Dispose();
    }
    base.Dispose( disposing );
  }

  /// <summary>
  /// Required method for Designer support - do not modify 
  /// the contents of this method with the code editor.
  /// </summary>
  private void InitializeComponent()
  {
    this.components = new System.ComponentModel.Container();
    this.imageList1 = new System.Windows.Forms.ImageList(this.components);
    this.toolTip = new System.Windows.Forms.ToolTip(this.components);
    this.sendTabControl = new AppBase.ExTabControl();
    this.exToolStrip = new AppBase.ExToolStrip();
    this.openToolStripButton = new System.Windows.Forms.ToolStripButton();
    this.busIdsArrayToolStrip = new System.Windows.Forms.ToolStripDropDownButton();
    this.removeToolStripButton = new System.Windows.Forms.ToolStripButton();
    System.Windows.Forms.ToolStripSeparator toolStripSeparator3 = new System.Windows.Forms.ToolStripSeparator();
    this.playToolStripButton = new System.Windows.Forms.ToolStripButton();
    this.exToolStrip.SuspendLayout();
    this.SuspendLayout();
    // 
    // toolStripSeparator3
    // 
    toolStripSeparator3.Name = "toolStripSeparator3";
    toolStripSeparator3.Size = new System.Drawing.Size(6, 25);
    // 
    // imageList1
    // 
    this.imageList1.ColorDepth = System.Windows.Forms.ColorDepth.Depth32Bit;
    this.imageList1.ImageSize = new System.Drawing.Size(16, 16);
    this.imageList1.TransparentColor = System.Drawing.Color.Transparent;
    // 
    // sendTabControl
    // 
    this.sendTabControl.Dock = System.Windows.Forms.DockStyle.Fill;
    this.sendTabControl.Location = new System.Drawing.Point(0, 25);
    this.sendTabControl.Margin = new System.Windows.Forms.Padding( 0 );
    this.sendTabControl.Multiline = true;
    this.sendTabControl.Name = "sendTabControl";
    this.sendTabControl.Padding = new System.Drawing.Point( 0, 0 );
    this.sendTabControl.SelectedIndex = 0;
    this.sendTabControl.ShowToolTips = true;
    this.sendTabControl.Size = new System.Drawing.Size(604, 316);
    this.sendTabControl.TabIndex = 258;
    this.sendTabControl.SelectedIndexChanged += new System.EventHandler( this.sendTabControl_SelectedIndexChanged );
    // 
    // exToolStrip
    // 
    this.exToolStrip.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
    this.exToolStrip.Items.AddRange( new System.Windows.Forms.ToolStripItem[] {
          this.openToolStripButton,
          this.busIdsArrayToolStrip,
          this.removeToolStripButton,
          toolStripSeparator3,
          this.playToolStripButton} );
    this.exToolStrip.Location = new System.Drawing.Point( 0, 0 );
    this.exToolStrip.Name = "exToolStrip";
    this.exToolStrip.Size = new System.Drawing.Size( 604, 25 );
    this.exToolStrip.TabIndex = 259;
    this.exToolStrip.Text = "exToolStrip";
    // 
    // openToolStripButton
    // 
    this.openToolStripButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
    this.openToolStripButton.ImageTransparentColor = System.Drawing.Color.Magenta;
    this.openToolStripButton.Name = "openToolStripButton";
    this.openToolStripButton.Size = new System.Drawing.Size(23, 22);
    this.openToolStripButton.Text = "&Öffnen...";
    this.openToolStripButton.Click += new System.EventHandler( this.openToolStripButton_Click );
    // 
    // busIdsArrayToolStrip
    // 
    this.busIdsArrayToolStrip.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
    this.busIdsArrayToolStrip.ImageTransparentColor = System.Drawing.Color.Magenta;
    this.busIdsArrayToolStrip.Name = "busIdsArrayToolStrip";
    this.busIdsArrayToolStrip.Size = new System.Drawing.Size(13, 22);
    // 
    // removeToolStripButton
    // 
    this.removeToolStripButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
    this.removeToolStripButton.Enabled = false;
    this.removeToolStripButton.ImageTransparentColor = System.Drawing.Color.Magenta;
    this.removeToolStripButton.Name = "removeToolStripButton";
    this.removeToolStripButton.Size = new System.Drawing.Size(23, 22);
    this.removeToolStripButton.Text = "&Schlie&ßen";
    this.removeToolStripButton.Click += new System.EventHandler( this.removeToolStripButton_Click );
    // 
    // playToolStripButton
    // 
    this.playToolStripButton.AutoToolTip = false;
    this.playToolStripButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
    this.playToolStripButton.ImageTransparentColor = System.Drawing.Color.Magenta;
    this.playToolStripButton.Name = "playToolStripButton";
    this.playToolStripButton.Size = new System.Drawing.Size(23, 22);
    this.playToolStripButton.ToolTipText = "Simulation starten/stoppen";
    this.playToolStripButton.Click += new System.EventHandler( this.playToolStripButton_Click );
    // 
    // CanSimulatorForm
    // 
    this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
    this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
    this.ClientSize = new System.Drawing.Size(604, 384);
    this.Controls.Add( this.sendTabControl );
    this.Controls.Add( this.exToolStrip );
    this.Name = "CANSimulatorForm";
    this.ShowHeader = false;
    this.ShowIcon = true;
    this.Text = "CAN Simulator";
    this.ButtonClicked += new System.EventHandler( this.btnClose_Click );
    this.Controls.SetChildIndex( this.exToolStrip, 0 );
    this.Controls.SetChildIndex( this.sendTabControl, 0 );
    this.exToolStrip.ResumeLayout( false );
    this.exToolStrip.PerformLayout();
    this.ResumeLayout( false );
    this.PerformLayout();

  }

  #endregion
}
