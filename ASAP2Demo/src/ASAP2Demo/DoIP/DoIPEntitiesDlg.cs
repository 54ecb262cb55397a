/*
 * Shows a dialog that picks the network interface used for DoIP discovery, edits the DoIP
 * settings, lists the announced entities and opens a connection to one of them. The constructor
 * loads the saved settings into the controls, fills both lists and subscribes to the static
 * DoIPClient events and the DoIpEntityManager reset handler. Those handlers may run off the UI
 * thread, so they re-post themselves with BeginInvoke before touching controls. Picking an
 * interface starts or stops listening. Picking an entity shows its details and enables Connect,
 * which hands the chosen client to the owner view. OnFormClosing removes every subscription made
 * by the constructor.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using bravelia.Diagnose.Comm.DoIp;
using AppBase;
using ASAP2Demo.Properties;
using System.Net;

namespace ASAP2Demo.DoIP
{
  /// <summary>
  /// DoIP entity selection dialog.
  /// </summary>
  internal sealed class DoIPEntitiesDlg : DialogForm
  {
    /// <summary>
    /// View that receives the ODX path and client chosen in the connect dialog so it can create the
    /// drivers.
    /// </summary>
    private readonly MainView _owner;
    private System.ComponentModel.IContainer components;
    private ExNumericUpDown _timeout;
    private ComboBox _interfaces;
    private ExListBox _entities;
    private Button _btRefresh;
    private ToolTip _tooltip;
    private ExTextBox _results;
    private ComboBox _protocoll;
    private GroupBox _dtGroup;
    private Button _connect;
    private ExNumericUpDown _src;
    private Label _lActivation;
    private ComboBox _activation;
    private TextBox _txtV4BC;
    private Label _lV4BC;
    private Button _btV4BCReset;
    private Label _lSourceAddr;
    private Label _lProtocol;

    /// <summary>
    /// Builds the controls only; the public constructor chains here and then does the runtime
    /// wiring.
    /// </summary>
    private DoIPEntitiesDlg()
    {
      InitializeComponent();

    }

    /// <summary>
    /// My constructor.
    /// </summary>
    /// <param name="a">Owner object.</param>
    public DoIPEntitiesDlg(MainView a)
      : this()
    {
      if (DesignMode)
      {
        return;
      }

      _owner = a;

      // The text is loaded before TextChanged is subscribed further down, so loading it does not
      // write it straight back to the settings.
      _txtV4BC.Text = bravelia.ASAP2.Properties.Settings.Default.DoIPV4BroadcastMask;
      _tooltip.SetToolTip(_lV4BC, string.Format(Properties.Resources.strTTDoIPV4BC, IPAddress.Broadcast));
      _tooltip.SetToolTip(_btV4BCReset, string.Format(Properties.Resources.strTTDoIPV4BCReset, IPAddress.Broadcast));
      _tooltip.SetToolTip(_btRefresh, string.Format(Properties.Resources.strTTDoIPRefresh, IPAddress.Broadcast));
      _tooltip.SetToolTip(_lProtocol, string.Format(Properties.Resources.strTTDoIPVersion, IPAddress.Broadcast));
      _tooltip.SetToolTip(_lSourceAddr, string.Format(Properties.Resources.strTTDoIPSrcAdr, IPAddress.Broadcast));
      _tooltip.SetToolTip(_lActivation, string.Format(Properties.Resources.strTTDoIPActivation, IPAddress.Broadcast));
      _txtV4BC.TextChanged +=OnBCAddressChanged;

      // _timeout.ValueChanged is hooked only after this, so loading the value does not trigger
      // OnConfigChanged. _src.ValueChanged is already wired in InitializeComponent, so the next
      // line can trigger it; the combo boxes are still empty then, so only the source address and
      // the timeout are written.
      _timeout.Value = Settings.Default.DoIPTimeout;
      _src.Value = Settings.Default.DoIPSrcAdr;
      // Combo items are enum description strings, and OnConfigChanged maps them back with
      // GetValue. Setting SelectedItem from code does not raise SelectionChangeCommitted.
      _protocoll.Items.AddRange(AppBase.EnumDescConverter.GetDescriptions<ProtocolVersion>());
      _protocoll.SelectedItem = AppBase.EnumDescConverter.GetDescription<ProtocolVersion>(Settings.Default.DoIPProtocol);
      _activation.Items.AddRange(AppBase.EnumDescConverter.GetDescriptions<Activation>());
      _activation.SelectedItem = AppBase.EnumDescConverter.GetDescription<Activation>(Settings.Default.DoIPActivation);

      _entities.SelectedIndexChanged += OnEntitySelectionChange;
      
      // Null means no VIN to keep, so the first entity (by VIN) is selected if any exist.
      UpdateEntityList(null);
      _timeout.ValueChanged += OnConfigChanged;

      // Called directly to fill the interface combo; it also attaches OnNetworkInterfaceChange,
      // which InitializeComponent does not wire.
      OnEntitiesChange(this, EventArgs.Empty);

      DoIPClient.NetworkInterfaceChanged += OnEntitiesChange;
      DoIPClient.EntityAnnounced += OnEntityAnnounced;

      DoIpEntityManager.AddResetHandler(OnEntitiesCleared);
    }

    /// <summary>
    /// Closing this form
    /// </summary>
    /// <param name="a">Parameter.</param>
    protected override void OnFormClosing(FormClosingEventArgs a)
    {
      // Detached first so that closing cannot write the interface setting or restart listening.
      _interfaces.SelectedIndexChanged -= OnNetworkInterfaceChange;

      if (!DesignMode)
      {
        DoIPClient.NetworkInterfaceChanged -= OnEntitiesChange;
        DoIPClient.EntityAnnounced -= OnEntityAnnounced;
        DoIpEntityManager.RemoveResetHandler(OnEntitiesCleared);

        // Bounds are saved only in the Normal state, so minimized or maximized bounds are not kept
        // as the next start size.
        if (WindowState == FormWindowState.Normal)
        {
          Settings.Default.DoIPWndLocation = Location;
          Settings.Default.DoIPWndSize = Size;
        }
      }

      base.OnFormClosing(a);
    }

    /// <summary>
    /// Check for default keys.
    /// </summary>
    /// <param name="a">Message.</param>
    /// <param name="k">Key code.</param>
    /// <returns>True = Processed, false = Not processed.</returns>
    protected override bool ProcessCmdKey(ref Message a, Keys k)
    {
      if (k == Keys.Escape)
      {
        Close();
        return true;
      }

      return base.ProcessCmdKey(ref a, k);
    }

    /// <summary>
    /// Reset broadcast address.
    /// </summary>
    /// <param name="a">Event sender.</param>
    /// <param name="e">Event parameter.</param>
    private void BroadcastResetBtnClick(object a, EventArgs e)
    {
      // Setting Text raises TextChanged, and OnBCAddressChanged then persists the address.
      _txtV4BC.Text = IPAddress.Broadcast.ToString();
    }

    /// <summary>
    /// Validate broadcast address.
    /// </summary>
    /// <param name="a">Event sender.</param>
    /// <param name="e">Event parameter.</param>
    private void OnBCAddressChanged(object a, EventArgs e)
    {
      IPAddress bc;

      // Text that does not parse (for example a partly typed "192.168.1.") leaves the saved value
      // as it was.
      if (IPAddress.TryParse(_txtV4BC.Text, out bc))
      {
        bravelia.ASAP2.Properties.Settings.Default.DoIPV4BroadcastMask = bc.ToString();
      }
    }

    /// <summary>
    /// Start or stop listening for entities.
    /// </summary>
    private void OnRestart()
    {
      // A non-null interface setting means listen; the interface handlers set it to null for the
      // "none" entry.
      if (Settings.Default.DoIPInterface != null)
      {
        DoIpEntityManager.StartListening();
      }
      else
      {
        DoIpEntityManager.StopListening();
      }
    }

    /// <summary>
    /// The entity list was reset.
    /// </summary>
    /// <param name="a">Event sender.</param>
    /// <param name="e">Event parameter.</param>
    private void OnEntitiesCleared(object a, EventArgs e)
    {
      // Re-posts itself to the UI thread and returns; the posted call then finds InvokeRequired
      // false.
      if (InvokeRequired)
      {
        BeginInvoke(new MethodInvoker(() => OnEntitiesCleared(a, e)));
        return;
      }

      // Detached while clearing so that emptying the list does not run the selection handler.
      _entities.SelectedIndexChanged -= OnEntitySelectionChange;
      _entities.Items.Clear();
      _results.Text = null;
      _connect.Enabled = false;
      _entities.SelectedIndexChanged += OnEntitySelectionChange;
    }

    /// <summary>
    /// Test all network interfaces.
    /// </summary>
    /// <param name="a">Event sender.</param>
    /// <param name="e">Event parameter.</param>
    private void OnEntitiesChange(object a, EventArgs e)
    {
      if (InvokeRequired)
      {
        BeginInvoke(new MethodInvoker(() => OnEntitiesChange(a, e)));
        return;
      }

      // Detached while the combo is rebuilt, so clearing it and setting SelectedItem from code
      // neither change settings nor restart listening. It is attached again at the end.
      _interfaces.SelectedIndexChanged -= OnNetworkInterfaceChange;
      lock (DoIPClient.Interfaces)
      {
        _interfaces.BeginUpdate();
        _interfaces.Items.Clear();
        // Index 0 is always the "none" entry; OnNetworkInterfaceChange treats index 0 as no
        // interface.
        _interfaces.Items.Add(Properties.Resources.strDoIPNone);
        _interfaces.Items.AddRange(DoIPClient.Interfaces.Keys.ToArray());
        _interfaces.EndUpdate();

        lock (DoIPClient.Interfaces)
        {
          Tuple<IPAddress, System.Net.NetworkInformation.NetworkInterface> t;

          // The saved interface is used only if it still exists. The broadcast controls are shown
          // only when its address is IPv4 (InterNetwork).
          if (!string.IsNullOrEmpty(Settings.Default.DoIPInterface) && 
              DoIPClient.Interfaces.TryGetValue(Settings.Default.DoIPInterface, out t))
          {
            _interfaces.SelectedItem = Settings.Default.DoIPInterface;
            _dtGroup.Enabled = true;

            _lV4BC.Visible = _txtV4BC.Visible = _btV4BCReset.Visible = t.Item1.AddressFamily == System.Net.Sockets.AddressFamily.InterNetwork;
          }
          else
          {
            // A saved interface that has disappeared is dropped: "none" is selected, the setting
            // is cleared and listening stops.
            _interfaces.SelectedIndex = 0;
            Settings.Default.DoIPInterface = null;
            DoIpEntityManager.StopListening();

            _lV4BC.Visible = _txtV4BC.Visible = _btV4BCReset.Visible = false;
            _dtGroup.Enabled = false;
          }
        }
      }
      _interfaces.SelectedIndexChanged += OnNetworkInterfaceChange;
    }

    /// <summary>
    /// Network interface selection was changed.
    /// </summary>
    /// <param name="a">Event sender.</param>
    /// <param name="e">Event parameter.</param>
    private void OnNetworkInterfaceChange(object a, EventArgs e)
    {
      lock (DoIPClient.Interfaces)
      {
        if (_interfaces.SelectedIndex == 0)
        {
          Settings.Default.DoIPInterface = null;
          _lV4BC.Visible = _txtV4BC.Visible = _btV4BCReset.Visible = false;
        }
        else
        {
          Settings.Default.DoIPInterface = _interfaces.SelectedItem as string;
          // Non-zero indices hold keys of DoIPClient.Interfaces, so the indexer lookup expects the
          // entry to still be present.
          _lV4BC.Visible = _txtV4BC.Visible = _btV4BCReset.Visible = DoIPClient.Interfaces[Settings.Default.DoIPInterface].Item1.AddressFamily == System.Net.Sockets.AddressFamily.InterNetwork;
        }

        _dtGroup.Enabled = Settings.Default.DoIPInterface != null;
      }

      // Runs after the lock is released and starts or stops listening to match the setting just
      // written.
      OnRestart();
    }

    /// <summary>
    /// Configuration was changed.
    /// </summary>
    /// <param name="a">Sender.</param>
    /// <param name="e">Event parameter.</param>
    private void OnConfigChanged(object a, EventArgs e)
    {
      // SelectedItem is null while the combo is empty, and the saved value is then kept.
      if (_protocoll.SelectedItem != null)
      {
        Settings.Default.DoIPProtocol = AppBase.EnumDescConverter.GetValue<ProtocolVersion>((string)_protocoll.SelectedItem);
      }
      if (_activation.SelectedItem != null)
      {
        Settings.Default.DoIPActivation = AppBase.EnumDescConverter.GetValue<Activation>((string)_activation.SelectedItem);
      }

      // The control's maximum is 65535, so the value fits in a ushort.
      Settings.Default.DoIPSrcAdr = (ushort)_src.Value;
      // The timeout is also pushed to DoIPBase.Timeout so it takes effect at once. The control
      // limits it to 50 to 1000 ms in steps of 50.
      Settings.Default.DoIPTimeout = DoIPBase.Timeout = (int)_timeout.Value;

    }

    /// <summary>
    /// A new entity was announced.
    /// </summary>
    /// <param name="a">Sender.</param>
    /// <param name="e">Event parameter.</param>
    private void OnEntityAnnounced(object a, AnnoncementEventArgs e)
    {
      if (InvokeRequired)
      {
        BeginInvoke(new MethodInvoker(() => OnEntityAnnounced(a, e)));
        return;
      }

      // Passes the VIN of the current selection so the rebuilt list can select the same vehicle
      // again.
      UpdateEntityList(((_entities.SelectedItem as ImageItem)?.Item as EntityData)?.VehicleId.VIN);
    }

    /// <summary>
    /// Update vehicle list with overloaded values.
    /// </summary>
    /// <param name="a">VIN to select after update (may be null).</param>
    private void UpdateEntityList(string a)
    {
      // Takes a copy under the lock, so sorting and filling the list happen without holding it.
      var data = new List<EntityData>();

      lock (DoIPClient.Entities)
      {
        data = DoIPClient.Entities.Values.ToList();
      }

      // Sorted by VIN so that positions in data match the list box indices used below.
      data.Sort((x, y) => x.VehicleId.VIN.CompareTo(y.VehicleId.VIN));

      _entities.BeginUpdate();
      _entities.Items.Clear();

      foreach (var t in data)
      {
        // An entity without a client is shown with the offline image.
        var bmp = t.Client == null ? AppBase.Properties.Resources.offline : AppBase.Properties.Resources.online;
        _entities.Items.Add(new ImageItem(t, bmp));
      }

      // Cleared before reselecting; if no item gets selected, the details stay empty.
      _results.Text = null;
      
      // Example: if the old VIN is now third in sort order, index 2 is selected. If it is gone,
      // the first entry is selected. If the list is empty, nothing is selected.
      var index = -1;
      // try to reselect previous selection
      if (!string.IsNullOrEmpty(a) && (index = data.FindIndex(p => p.VehicleId.VIN == a)) >= 0)
      {
        _entities.SelectedIndex = index;
      }
      else if (data.Count > 0)
      {
        _entities.SelectedIndex = 0;
      }

      _entities.EndUpdate();
    }

    /// <summary>
    /// Select Entity item.
    /// </summary>
    /// <param name="a">Sender.</param>
    /// <param name="e">Event parameter.</param>
    private void OnEntitySelectionChange(object a, EventArgs e)
    {
      var entity = (_entities.SelectedItem as ImageItem)?.Item as EntityData;

      if (entity == null)
      {
        _connect.Enabled = _results.Visible = false;
        return;
      }

      lock (DoIPClient.Entities)
      {
        // Reads the current entry by key instead of the list item, so the details reflect the
        // latest announcement data.
        var dat = DoIPClient.Entities[entity.VehicleId.Key];

        System.Text.StringBuilder sb = new StringBuilder();

        var veh = dat.VehicleId;
        // BitConverter.ToString renders EID and GID as hyphen-separated hex pairs.
        sb.AppendFormat(Properties.Resources.strDoIPVehicleId, veh.Frame.Sender, veh.LogicalAdr, BitConverter.ToString(veh.EID), BitConverter.ToString(veh.GID), veh.SynchronizationStatus, veh.FurtherAction);

        var entityStatus = dat.EntityStatus;
        if (entityStatus != null)
        {
          sb.AppendFormat(Properties.Resources.strDoIPEntityStatus, entityStatus.NodeType, entityStatus.MaxSockets, entityStatus.OpenSockets, entityStatus.MaxDataSize);
        }

        var powermode = dat.PowerMode;
        if (powermode != null)
        {
          sb.AppendFormat(Properties.Resources.strDoIPPowerMode, powermode.PowerMode);
        }

        // Connect is enabled only when the entity has both a client and a reported entity status.
        _connect.Enabled = dat.Client != null && dat.EntityStatus != null;
        _results.Text = sb.ToString();
      }

      _results.Visible = true;
    }
    
    /// <summary>
    /// Button "Refresh" was pressed.
    /// </summary>
    /// <param name="a">Sender</param>
    /// <param name="e">Event parameter.</param>
    private void OnButtonRefreshPressed(object a, EventArgs e)
    {
      // Only sends the request; replies arrive through EntityAnnounced, which rebuilds the list.
      DoIpEntityManager.RequestVehicleIds();
    }

    /// <summary>
    /// Connect to selected entity
    /// </summary>
    /// <param name="a">Event sender.</param>
    /// <param name="e">Event parameter.</param>
    private void OnButtonConnectPressed(object a, EventArgs e)
    {
      try
      {
        var entity = (_entities.SelectedItem as ImageItem)?.Item as EntityData;

        using (var dlg = new DoIpClientDialog(entity))
        {
          if (DialogResult.OK != dlg.ShowDialog(this))
          {
            return;
          }

          // If the dialog supplies no client of its own, the entity's existing client is used.
          var newClient = dlg.GetClient() ?? entity.Client;
          _owner.CreateDrivers(dlg.GetOdxFilePath(), newClient);
        }
      }
      catch (Exception ex)
      {
        // Any failure while opening the dialog or creating drivers is shown as a warning, and the
        // form stays open.
        MessageBox.Show(this, ex.Message, Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
      }
    }

    /// <summary>
    /// Clean up any resources being used.
    /// </summary>
    /// <param name="disposing">true if managed resources should be disposed.</param>
    protected override void Dispose(bool disposing)
    {
      // Disposes the container that owns the tooltip.
      if (disposing && components != null)
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    /// <summary>
    /// Creates and lays out the controls and wires the buttons, _src and the two combos. The
    /// _timeout and _interfaces handlers are attached at runtime instead.
    /// </summary>
    private void InitializeComponent()
    {
      components = new System.ComponentModel.Container();
      _entities = new ExListBox();
      _results = new ExTextBox();
      _connect = new Button();
      _btRefresh = new Button();
      _btV4BCReset = new Button();
      _lV4BC = new Label();
      _interfaces = new ComboBox();
      _src = new ExNumericUpDown();
      _lSourceAddr = new Label();
      _lActivation = new Label();
      _activation = new ComboBox();
      _lProtocol = new Label();
      _timeout = new ExNumericUpDown();
      _protocoll = new ComboBox();
      _txtV4BC = new TextBox();
      _dtGroup = new GroupBox();
      _tooltip = new ToolTip(components);
      var entityLayout = new TableLayoutPanel();
      var unitLabel = new Label();
      var timeoutLabel = new Label();
      var interfaceLabel = new Label();
      var configGroup = new GroupBox();
      var configLayout = new TableLayoutPanel();
      entityLayout.SuspendLayout();
      configGroup.SuspendLayout();
      configLayout.SuspendLayout();
      ((System.ComponentModel.ISupportInitialize)_src).BeginInit();
      ((System.ComponentModel.ISupportInitialize)_timeout).BeginInit();
      _dtGroup.SuspendLayout();
      SuspendLayout();
      // 
      // entityLayout
      // 
      entityLayout.AutoSize = true;
      entityLayout.ColumnCount = 4;
      entityLayout.ColumnStyles.Add(new ColumnStyle());
      entityLayout.ColumnStyles.Add(new ColumnStyle());
      entityLayout.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 10F));
      entityLayout.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 90F));
      entityLayout.Controls.Add(_entities, 0, 0);
      entityLayout.Controls.Add(_results, 3, 0);
      entityLayout.Controls.Add(_connect, 1, 1);
      entityLayout.Controls.Add(_btRefresh, 0, 1);
      entityLayout.Dock = DockStyle.Fill;
      entityLayout.GrowStyle = TableLayoutPanelGrowStyle.FixedSize;
      entityLayout.Location = new Point(6, 21);
      entityLayout.Name = "entityLayout";
      entityLayout.RowCount = 2;
      entityLayout.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
      entityLayout.RowStyles.Add(new RowStyle());
      entityLayout.Size = new Size(584, 226);
      entityLayout.TabIndex = 3;
      // 
      // _entities
      // 
      _entities.BorderStyle = BorderStyle.FixedSingle;
      entityLayout.SetColumnSpan(_entities, 3);
      _entities.Dock = DockStyle.Fill;
      _entities.FormattingEnabled = true;
      _entities.IntegralHeight = false;
      _entities.ItemHeight = 17;
      _entities.Location = new Point(3, 3);
      _entities.Name = "_entities";
      _entities.RightMouseButtonSelection = false;
      _entities.Size = new Size(218, 191);
      _entities.TabIndex = 0;
      // 
      // _results
      // 
      _results.BackColor = SystemColors.Info;
      _results.BorderStyle = BorderStyle.FixedSingle;
      _results.Dock = DockStyle.Fill;
      _results.Location = new Point(227, 3);
      _results.Multiline = true;
      _results.Name = "_results";
      _results.ReadOnly = true;
      _results.Size = new Size(354, 191);
      _results.TabIndex = 1;
      // 
      // _connect
      // 
      _connect.AutoSize = true;
      _connect.Enabled = false;
      _connect.Location = new Point(65, 200);
      _connect.Name = "_connect";
      _connect.Size = new Size(117, 23);
      _connect.TabIndex = 3;
      _connect.Text = "Connect...";
      _connect.UseVisualStyleBackColor = true;
      _connect.Click += OnButtonConnectPressed;
      // 
      // _btRefresh
      // 
      _btRefresh.AutoSize = true;
      _btRefresh.Location = new Point(3, 200);
      _btRefresh.Name = "_btRefresh";
      _btRefresh.Size = new Size(56, 23);
      _btRefresh.TabIndex = 2;
      _btRefresh.Text = "Refresh";
      _btRefresh.UseVisualStyleBackColor = true;
      _btRefresh.Click += OnButtonRefreshPressed;
      // 
      // unitLabel
      // 
      unitLabel.AutoSize = true;
      unitLabel.Location = new Point(478, 61);
      unitLabel.Margin = new Padding(3, 5, 3, 0);
      unitLabel.Name = "unitLabel";
      unitLabel.Size = new Size(21, 13);
      unitLabel.TabIndex = 9;
      unitLabel.Text = "ms";
      // 
      // timeoutLabel
      // 
      timeoutLabel.AutoSize = true;
      timeoutLabel.Location = new Point(298, 61);
      timeoutLabel.Margin = new Padding(10, 5, 3, 0);
      timeoutLabel.Name = "timeoutLabel";
      timeoutLabel.Size = new Size(105, 13);
      timeoutLabel.TabIndex = 7;
      timeoutLabel.Text = "Response timeout:";
      // 
      // interfaceLabel
      // 
      interfaceLabel.AutoSize = true;
      interfaceLabel.Location = new Point(3, 5);
      interfaceLabel.Margin = new Padding(3, 5, 3, 0);
      interfaceLabel.Name = "interfaceLabel";
      interfaceLabel.Size = new Size(122, 13);
      interfaceLabel.TabIndex = 0;
      interfaceLabel.Text = "Network interface:";
      // 
      // configGroup
      // 
      configGroup.AutoSize = true;
      configGroup.BackColor = SystemColors.Window;
      configGroup.Controls.Add(configLayout);
      configGroup.Dock = DockStyle.Top;
      configGroup.Location = new Point(6, 6);
      configGroup.Name = "configGroup";
      configGroup.Padding = new Padding(6);
      configGroup.Size = new Size(596, 139);
      configGroup.TabIndex = 0;
      configGroup.TabStop = false;
      configGroup.Text = "Configuration";
      // 
      // configLayout
      // 
      configLayout.AutoSize = true;
      configLayout.ColumnCount = 5;
      configLayout.ColumnStyles.Add(new ColumnStyle());
      configLayout.ColumnStyles.Add(new ColumnStyle());
      configLayout.ColumnStyles.Add(new ColumnStyle());
      configLayout.ColumnStyles.Add(new ColumnStyle());
      configLayout.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
      configLayout.Controls.Add(_btV4BCReset, 2, 1);
      configLayout.Controls.Add(_lV4BC, 0, 1);
      configLayout.Controls.Add(interfaceLabel, 0, 0);
      configLayout.Controls.Add(_interfaces, 1, 0);
      configLayout.Controls.Add(_src, 1, 3);
      configLayout.Controls.Add(_lSourceAddr, 0, 3);
      configLayout.Controls.Add(_lActivation, 2, 3);
      configLayout.Controls.Add(_activation, 3, 3);
      configLayout.Controls.Add(_lProtocol, 0, 2);
      configLayout.Controls.Add(timeoutLabel, 2, 2);
      configLayout.Controls.Add(_timeout, 3, 2);
      configLayout.Controls.Add(unitLabel, 4, 2);
      configLayout.Controls.Add(_protocoll, 1, 2);
      configLayout.Controls.Add(_txtV4BC, 1, 1);
      configLayout.Dock = DockStyle.Fill;
      configLayout.GrowStyle = TableLayoutPanelGrowStyle.FixedSize;
      configLayout.Location = new Point(6, 21);
      configLayout.Name = "configLayout";
      configLayout.RowCount = 4;
      configLayout.RowStyles.Add(new RowStyle());
      configLayout.RowStyles.Add(new RowStyle());
      configLayout.RowStyles.Add(new RowStyle());
      configLayout.RowStyles.Add(new RowStyle());
      configLayout.Size = new Size(584, 112);
      configLayout.TabIndex = 0;
      // 
      // _btV4BCReset
      // 
      _btV4BCReset.AutoSize = true;
      _btV4BCReset.Location = new Point(291, 30);
      _btV4BCReset.Name = "_btV4BCReset";
      _btV4BCReset.Size = new Size(74, 23);
      _btV4BCReset.TabIndex = 4;
      _btV4BCReset.Text = "Default";
      _btV4BCReset.UseVisualStyleBackColor = true;
      _btV4BCReset.Click += BroadcastResetBtnClick;
      // 
      // _lV4BC
      // 
      _lV4BC.AutoSize = true;
      _lV4BC.Location = new Point(3, 32);
      _lV4BC.Margin = new Padding(3, 5, 3, 0);
      _lV4BC.Name = "_lV4BC";
      _lV4BC.Size = new Size(92, 13);
      _lV4BC.TabIndex = 2;
      _lV4BC.Text = "IPv4 broadcast:";
      // 
      // _interfaces
      // 
      configLayout.SetColumnSpan(_interfaces, 4);
      _interfaces.Dock = DockStyle.Top;
      _interfaces.DropDownStyle = ComboBoxStyle.DropDownList;
      _interfaces.Location = new Point(131, 3);
      _interfaces.Name = "_interfaces";
      _interfaces.Size = new Size(450, 21);
      _interfaces.TabIndex = 1;
      // 
      // _src
      // 
      _src.Hexadecimal = true;
      _src.Location = new Point(131, 87);
      _src.Maximum = 65535;
      _src.Name = "_src";
      _src.Size = new Size(63, 22);
      _src.TabIndex = 11;
      _src.Value = 0;
      _src.ValueChanged += OnConfigChanged;
      // 
      // _lSourceAddr
      // 
      _lSourceAddr.AutoSize = true;
      _lSourceAddr.Location = new Point(3, 89);
      _lSourceAddr.Margin = new Padding(3, 5, 3, 0);
      _lSourceAddr.Name = "_lSourceAddr";
      _lSourceAddr.Size = new Size(91, 13);
      _lSourceAddr.TabIndex = 10;
      _lSourceAddr.Text = "Source address:";
      // 
      // _lActivation
      // 
      _lActivation.AutoSize = true;
      _lActivation.Location = new Point(298, 89);
      _lActivation.Margin = new Padding(10, 5, 3, 0);
      _lActivation.Name = "_lActivation";
      _lActivation.Size = new Size(61, 13);
      _lActivation.TabIndex = 12;
      _lActivation.Text = "Activation:";
      // 
      // _activation
      // 
      configLayout.SetColumnSpan(_activation, 2);
      _activation.DropDownStyle = ComboBoxStyle.DropDownList;
      _activation.FormattingEnabled = true;
      _activation.Location = new Point(409, 87);
      _activation.Name = "_activation";
      _activation.Size = new Size(121, 21);
      _activation.TabIndex = 13;
      _activation.SelectionChangeCommitted += OnConfigChanged;
      // 
      // _lProtocol
      // 
      _lProtocol.AutoSize = true;
      _lProtocol.Location = new Point(3, 61);
      _lProtocol.Margin = new Padding(3, 5, 3, 0);
      _lProtocol.Name = "_lProtocol";
      _lProtocol.Size = new Size(93, 13);
      _lProtocol.TabIndex = 5;
      _lProtocol.Text = "Protocol version:";
      // 
      // _timeout
      // 
      _timeout.Increment = 50;
      _timeout.Location = new Point(409, 59);
      _timeout.Maximum = 1000;
      _timeout.Minimum = 50;
      _timeout.Name = "_timeout";
      _timeout.Size = new Size(63, 22);
      _timeout.TabIndex = 8;
      _timeout.Value = 50;
      // 
      // _protocoll
      // 
      _protocoll.Dock = DockStyle.Top;
      _protocoll.DropDownStyle = ComboBoxStyle.DropDownList;
      _protocoll.FormattingEnabled = true;
      _protocoll.Location = new Point(131, 59);
      _protocoll.Name = "_protocoll";
      _protocoll.Size = new Size(154, 21);
      _protocoll.TabIndex = 6;
      _protocoll.SelectionChangeCommitted += OnConfigChanged;
      // 
      // _txtV4BC
      // 
      _txtV4BC.Dock = DockStyle.Top;
      _txtV4BC.Location = new Point(131, 30);
      _txtV4BC.Name = "_txtV4BC";
      _txtV4BC.Size = new Size(154, 22);
      _txtV4BC.TabIndex = 3;
      // 
      // _dtGroup
      // 
      _dtGroup.AutoSize = true;
      _dtGroup.BackColor = SystemColors.Window;
      _dtGroup.Controls.Add(entityLayout);
      _dtGroup.Dock = DockStyle.Fill;
      _dtGroup.Location = new Point(6, 145);
      _dtGroup.Name = "_dtGroup";
      _dtGroup.Padding = new Padding(6);
      _dtGroup.Size = new Size(596, 253);
      _dtGroup.TabIndex = 1;
      _dtGroup.TabStop = false;
      _dtGroup.Text = "Entities";
      // 
      // DoIPEntitiesDlg
      // 
      AutoScaleDimensions = new SizeF(6F, 13F);
      AutoScaleMode = AutoScaleMode.Font;
      BackColor = SystemColors.Window;
      ClientSize = new Size(608, 404);
      Controls.Add(_dtGroup);
      Controls.Add(configGroup);
      Name = "DoIPEntitiesDlg";
      Padding = new Padding(6);
      ShowFooter = false;
      ShowHeader = false;
      SizeGripStyle = SizeGripStyle.Hide;
      Text = "DoIP Entities";
      Controls.SetChildIndex(configGroup, 0);
      Controls.SetChildIndex(_dtGroup, 0);
      entityLayout.ResumeLayout(false);
      entityLayout.PerformLayout();
      configGroup.ResumeLayout(false);
      configGroup.PerformLayout();
      configLayout.ResumeLayout(false);
      configLayout.PerformLayout();
      ((System.ComponentModel.ISupportInitialize)_src).EndInit();
      ((System.ComponentModel.ISupportInitialize)_timeout).EndInit();
      _dtGroup.ResumeLayout(false);
      _dtGroup.PerformLayout();
      ResumeLayout(false);
      PerformLayout();
    }
  }
}
