/*
 * A dialog that picks an ODX file and a DoIP source and target address, then tests routing
 * activation before the caller may accept. For a gateway entity, each check builds a new
 * DoIPClient from the entered addresses and keeps it in _client for GetClient. For other node
 * types, the entity's own client is used and the address fields are locked. Closing with OK
 * remembers the ODX path; any other close disposes the client the dialog created.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using AppBase;

using ASAP2Demo.Properties;
using bravelia.Diagnose.Comm.DoIp;

internal sealed class DoIpClientDialog : DialogForm
{
    private readonly EntityData _entityData;
    /// <summary>
    /// This is set only by checks against a gateway, so for other node types GetClient returns
    /// null. After an OK close the caller takes ownership; otherwise OnFormClosing disposes it.
    /// </summary>
    private DoIPClient _client;
    private IContainer components;
    private TextBox _odxFileTextBox;
    private ExNumericUpDown _client_src_numeric;
    private Button _check_button;
    private Label _result_label;
    private ToolTip _toolTip;
    private ExNumericUpDown _client_dst_numeric;

    public DoIPClient GetClient() => _client;

    private void SetClient(DoIPClient client) => _client = client;

    /// <summary>
    /// This private constructor only builds the controls; the public constructor chains to it.
    /// </summary>
    private DoIpClientDialog()
        : base(ButtonsType.OKCancel, true, ButtonsType.None) 
        => InitializeComponent();

    public DoIpClientDialog(EntityData e) : this() 
    {
        _entityData = e;
        HeaderText = string.Format(Resources.strDoIPCreateClient, e.EntityStatus.NodeType, e.VehicleId.LogicalAdr);
        if (e.EntityStatus.NodeType == NodeType.Gateway)
        {
            // The last ODX file is prefilled only if its path is set and the file still exists.
            if (!string.IsNullOrEmpty(Settings.Default.AppLastODXFile) && File.Exists(Settings.Default.AppLastODXFile))
            {
                _odxFileTextBox.Text = Settings.Default.AppLastODXFile;
                _odxFileTextBox.SelectionStart = _odxFileTextBox.Text.Length - 1;
            }
            // The defaults sit one above the existing addresses. For example, a client source of
            // 0x0E00 becomes 0x0E01, and the target is the gateway's logical address plus one.
            _client_src_numeric.Value = e.Client.SrcAdr + 1;
            _client_dst_numeric.Value = e.VehicleId.LogicalAdr + 1;
        }
        else
        {
            // For non-gateway nodes the addresses are fixed to those of the entity's existing
            // client.
            _client_src_numeric.Enabled = _client_dst_numeric.Enabled = false;
            _client_src_numeric.Value = e.Client.SrcAdr;
            _client_dst_numeric.Value = e.Client.DstAdr;
        }
    }

    public string GetOdxFilePath() => _odxFileTextBox.Text;

    protected override void OnFormClosing(FormClosingEventArgs e)
    {
        base.OnFormClosing(e);
        if (DialogResult == DialogResult.OK)
        {
            // Only an accepted dialog updates the remembered path used by the prefill and by the
            // browse dialog.
            Settings.Default.AppLastODXFile = _odxFileTextBox.Text;
        }
        else
        {
            GetClient()?.Dispose();
        }
    }

    private void OnBrowseClicked(object sender, EventArgs e)
    {
        OpenFileDialog openFileDlg = ApplicationPaths.getOpenFileDlg();
        openFileDlg.Filter = Resources.strODXFileFilter;
        // Browsing starts at the last ODX file only if it still exists.
        openFileDlg.FileName = !string.IsNullOrEmpty(Settings.Default.AppLastODXFile) && File.Exists(Settings.Default.AppLastODXFile) ? Settings.Default.AppLastODXFile : string.Empty;
        if (DialogResult.OK != openFileDlg.ShowDialog(this)) return;
        _odxFileTextBox.Text = openFileDlg.FileName;
    }

    private void checkClick(object sender, EventArgs e)
    {
        // OK stays disabled unless this check ends with ActivationCode.Success.
        getButton(ButtonsType.OK).Enabled = false;
        _result_label.Text = null;
        ResponseState rc;
        RoutingActivationResponse response;
        if (_entityData.EntityStatus.NodeType == NodeType.Gateway)
        {
            // The previous client is disposed first, so repeated checks leave only the newest one.
            // The numeric maximum of 65535 keeps the ushort casts in range.
            GetClient()?.Dispose();
            SetClient(new DoIPClient(_entityData.Client.RemoteEp.Address, _entityData.Client.LocalIp, Settings.Default.DoIPActivation, (ushort)_client_src_numeric.Value, (ushort)_client_dst_numeric.Value, Settings.Default.DoIPProtocol));
            rc = GetClient().RoutingActivation(out response);
        }
        else 
        {
            rc = _entityData.Client.RoutingActivation(out response);
        }
        // A non-Ok ResponseState is shown as is; otherwise the label shows the activation code
        // from the response.
        if (rc != ResponseState.Ok) 
        {
            _result_label.Text = rc.ToString(); 
        }
        else 
        {
            _result_label.Text = response.ActivationResult.ToString();
            getButton(ButtonsType.OK).Enabled = response.ActivationResult == ActivationCode.Success;
        }
    }

    protected override void Dispose(bool disposing)
    {
        if (disposing && components != null)
        {
            components.Dispose();
        }
        base.Dispose(disposing);
    }

    private void InitializeComponent()
    {
        components = new Container();
        _client_dst_numeric = new ExNumericUpDown();
        _odxFileTextBox = new TextBox();
        _client_src_numeric = new ExNumericUpDown();
        _check_button = new Button();
        _result_label = new Label();
        _toolTip = new ToolTip(components);
        TableLayoutPanel tableLayoutPanel = new TableLayoutPanel();
        Label dstLabel = new Label();
        Label odxLabel = new Label();
        Label srcLabel = new Label();
        Button browseButton = new Button();
        tableLayoutPanel.SuspendLayout();
        _client_dst_numeric.BeginInit();
        _client_src_numeric.BeginInit();
        SuspendLayout();
        // tableLayoutPanel
        tableLayoutPanel.AutoSize = true;
        tableLayoutPanel.BackColor = SystemColors.Window;
        tableLayoutPanel.ColumnCount = 5;
        tableLayoutPanel.ColumnStyles.Add(new ColumnStyle());
        tableLayoutPanel.ColumnStyles.Add(new ColumnStyle());
        tableLayoutPanel.ColumnStyles.Add(new ColumnStyle());
        tableLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
        tableLayoutPanel.ColumnStyles.Add(new ColumnStyle());
        tableLayoutPanel.Controls.Add(_client_dst_numeric, 3, 1);
        tableLayoutPanel.Controls.Add(dstLabel, 2, 1);
        tableLayoutPanel.Controls.Add(odxLabel, 0, 0);
        tableLayoutPanel.Controls.Add(srcLabel, 0, 1);
        tableLayoutPanel.Controls.Add(_odxFileTextBox, 1, 0);
        tableLayoutPanel.Controls.Add(_client_src_numeric, 1, 1);
        tableLayoutPanel.Controls.Add(browseButton, 4, 0);
        tableLayoutPanel.Controls.Add(_check_button, 0, 2);
        tableLayoutPanel.Controls.Add(_result_label, 1, 2);
        tableLayoutPanel.Dock = DockStyle.Fill;
        tableLayoutPanel.GrowStyle = TableLayoutPanelGrowStyle.FixedSize;
        tableLayoutPanel.Location = new Point(0, 48);
        tableLayoutPanel.Name = StringTable.aho(-1570952693);
        tableLayoutPanel.Padding = new Padding(10);
        tableLayoutPanel.RowCount = 5;
        tableLayoutPanel.RowStyles.Add(new RowStyle());
        tableLayoutPanel.RowStyles.Add(new RowStyle());
        tableLayoutPanel.RowStyles.Add(new RowStyle());
        tableLayoutPanel.RowStyles.Add(new RowStyle());
        tableLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
        tableLayoutPanel.Size = new Size(558, 202);
        tableLayoutPanel.TabIndex = 0;
        // _client_dst_numeric
        _client_dst_numeric.Hexadecimal = true;
        _client_dst_numeric.Location = new Point(324, 42);
        _client_dst_numeric.Maximum = 65535M;
        _client_dst_numeric.Name = StringTable.aho(-1570919170);
        _client_dst_numeric.Size = new Size(68, 22);
        _client_dst_numeric.TabIndex = 6;
        _client_dst_numeric.TextAlign = HorizontalAlignment.Right;
        _client_dst_numeric.Value = 0M;
        // dstLabel
        dstLabel.AutoSize = true;
        dstLabel.Location = new Point(205, 44);
        dstLabel.Margin = new Padding(3, 5, 3, 0);
        dstLabel.Name = StringTable.aho(-1570919186);
        dstLabel.Size = new Size(113, 13);
        dstLabel.TabIndex = 5;
        dstLabel.Text = StringTable.aho(-1570919394);
        // odxLabel
        odxLabel.AutoSize = true;
        odxLabel.Location = new Point(13, 15);
        odxLabel.Margin = new Padding(3, 5, 3, 0);
        odxLabel.Name = StringTable.aho(-1570957391);
        odxLabel.Size = new Size(76, 13);
        odxLabel.TabIndex = 0;
        odxLabel.Text = StringTable.aho(-1570919373);
        // srcLabel
        srcLabel.AutoSize = true;
        srcLabel.Location = new Point(13, 44);
        srcLabel.Margin = new Padding(3, 5, 3, 0);
        srcLabel.Name = StringTable.aho(-1570957356);
        srcLabel.Size = new Size(88, 13);
        srcLabel.TabIndex = 3;
        srcLabel.Text = StringTable.aho(-1570919377);
        // _odxFileTextBox
        _odxFileTextBox.BackColor = SystemColors.Window;
        tableLayoutPanel.SetColumnSpan(_odxFileTextBox, 3);
        _odxFileTextBox.Dock = DockStyle.Top;
        _odxFileTextBox.Location = new Point(131, 13);
        _odxFileTextBox.Name = StringTable.aho(-1570919335);
        _odxFileTextBox.ReadOnly = true;
        _odxFileTextBox.Size = new Size(382, 22);
        _odxFileTextBox.TabIndex = 1;
        // _client_src_numeric
        _client_src_numeric.Hexadecimal = true;
        _client_src_numeric.Location = new Point(131, 42);
        _client_src_numeric.Maximum = 65535M;
        _client_src_numeric.Name = StringTable.aho(-1570919351);
        _client_src_numeric.Size = new Size(68, 22);
        _client_src_numeric.TabIndex = 4;
        _client_src_numeric.TextAlign = HorizontalAlignment.Right;
        _client_src_numeric.Value = 0M;
        // _check_button
        _check_button.AutoSize = true;
        _check_button.Location = new Point(13, 70);
        _check_button.Name = StringTable.aho(-1570919303);
        _check_button.Size = new Size(112, 23);
        _check_button.TabIndex = 7;
        _check_button.Text = StringTable.aho(-1570921577);
        _check_button.UseVisualStyleBackColor = true;
        _check_button.Click += checkClick;
        // _result_label
        _result_label.AutoSize = true;
        _result_label.BackColor = SystemColors.Info;
        _result_label.BorderStyle = BorderStyle.FixedSingle;
        tableLayoutPanel.SetColumnSpan(_result_label, 3);
        _result_label.Dock = DockStyle.Fill;
        _result_label.Location = new Point(131, 70);
        _result_label.Margin = new Padding(3);
        _result_label.Name = StringTable.aho(-1570935304);
        _result_label.Size = new Size(382, 23);
        _result_label.TabIndex = 8;
        _result_label.Text = StringTable.aho(-1570921586);
        _result_label.TextAlign = ContentAlignment.MiddleLeft;
        // browseButton
        browseButton.AutoSize = true;
        browseButton.Location = new Point(519, 13);
        browseButton.Name = StringTable.aho(-1570960944);
        browseButton.Size = new Size(26, 23);
        browseButton.TabIndex = 2;
        browseButton.Text = StringTable.aho(-1570948300);
        browseButton.UseVisualStyleBackColor = true;
        browseButton.Click += OnBrowseClicked;
        // DoIpClientDialog
        AutoScaleDimensions = new SizeF(6F, 13F);
        AutoScaleMode = AutoScaleMode.Font;
        ClientSize = new Size(558, 293);
        Controls.Add(tableLayoutPanel);
        Name = StringTable.aho(-1570921544);
        Text = StringTable.aho(-1570921505);
        Controls.SetChildIndex(tableLayoutPanel, 0);
        tableLayoutPanel.ResumeLayout(false);
        tableLayoutPanel.PerformLayout();
        _client_dst_numeric.EndInit();
        _client_src_numeric.EndInit();
        ResumeLayout(false);
        PerformLayout();
    }
}
