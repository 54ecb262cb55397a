/*
 * Edits the FTP and Telnet connection settings, which are spread over the application's settings
 * store and AppBase's. The constructor loads them into the controls, apply writes them back, and
 * reset leaves everything unchanged. The password is decrypted for display and encrypted again on
 * apply.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using ASAP2Demo.Properties;

using AppBase;

/// <summary>
/// How the ECU's FTP and Telnet servers are reached: FTP user, password (kept encrypted), folder
/// and port; Telnet port, answer timeout and the command that resets the ECU.
/// </summary>
sealed class FtpTelnetOptionView : UserControl, IOptionView
{
    IContainer components;
    ToolTip toolTip;
    TextBox txtUser;
    TextBox txtPass;
    TextBox txtDir;
    ExNumericUpDown nudFtpPort;
    ExNumericUpDown nudTelnetPort;
    ExNumericUpDown nudTelnetTimeout;
    TextBox txtResetCmd;

    public FtpTelnetOptionView()
    {
        // Creates every control the settings are loaded into, so it must run first.
        InitializeComponent();

        txtUser.Text = Settings.Default.FTPUser;
        // Shown masked, since the box uses the system password character.
        txtPass.Text = Settings.Default.FTPPass.DecryptString().ToInsecureString();
        txtDir.Text = Settings.Default.FTPRelativeDir;
        // The ports and the timeout come from AppBase's settings, not from the application's.
        nudFtpPort.Value = AppBase.Properties.Settings.Default.FTPPort;
        nudTelnetPort.Value = AppBase.Properties.Settings.Default.TelnetPort;
        nudTelnetTimeout.Value = AppBase.Properties.Settings.Default.TelnetTimeout;
        txtResetCmd.Text = Settings.Default.TelnetResetCmd;

        toolTip.SetToolTip(txtUser, Resources.strTTFTPUser);
        toolTip.SetToolTip(txtPass, Resources.strTTFTPPass);
        toolTip.SetToolTip(txtDir, Resources.strTTFTPRelDir);
        toolTip.SetToolTip(txtResetCmd, Resources.strTTTelnetReset);
    }

    #region Implementation of IOptionView

    /// <summary>
    /// Reports that no restart is needed.
    /// </summary>
    bool IOptionView.RequiresRestart
    {
        get { return false; }
    }

    void IOptionView.apply()
    {
        Settings.Default.FTPUser = txtUser.Text;
        Settings.Default.FTPPass = txtPass.Text.ToSecureString().EncryptString();
        Settings.Default.FTPRelativeDir = txtDir.Text;
        AppBase.Properties.Settings.Default.FTPPort = (int)nudFtpPort.Value;
        AppBase.Properties.Settings.Default.TelnetPort = (int)nudTelnetPort.Value;
        AppBase.Properties.Settings.Default.TelnetTimeout = (int)nudTelnetTimeout.Value;
        Settings.Default.TelnetResetCmd = txtResetCmd.Text;
    }

    void IOptionView.reset()
    {
    }

    #endregion

    protected override void Dispose(bool disposing)
    {
        // The container owns the tool tip and releases it here.
        if (disposing && components != null) components.Dispose();
        base.Dispose(disposing);
    }

    /// <summary>
    /// With Dock set to Top, the control added last sits highest, so FTP shows above Telnet.
    /// </summary>
    void InitializeComponent()
    {
        components = new Container();
        toolTip = new ToolTip(components);
        txtUser = new TextBox();
        txtPass = new TextBox();
        txtDir = new TextBox();
        nudFtpPort = new ExNumericUpDown();
        nudTelnetPort = new ExNumericUpDown();
        nudTelnetTimeout = new ExNumericUpDown();
        txtResetCmd = new TextBox();
        GroupBox grpFtp = new GroupBox();
        TableLayoutPanel tableFtp = new TableLayoutPanel();
        GroupBox grpTelnet = new GroupBox();
        TableLayoutPanel tableTelnet = new TableLayoutPanel();
        grpFtp.SuspendLayout();
        tableFtp.SuspendLayout();
        grpTelnet.SuspendLayout();
        tableTelnet.SuspendLayout();
        SuspendLayout();
        // grpFtp
        grpFtp.AutoSize = true;
        grpFtp.Controls.Add(tableFtp);
        grpFtp.Dock = DockStyle.Top;
        grpFtp.Name = "grpFtp";
        grpFtp.Padding = new Padding(10, 3, 10, 3);
        grpFtp.TabIndex = 0;
        grpFtp.Text = "FTP";
        // tableFtp
        tableFtp.AutoSize = true;
        tableFtp.ColumnCount = 2;
        tableFtp.ColumnStyles.Add(new ColumnStyle());
        tableFtp.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100f));
        tableFtp.Controls.Add(new Label { Text = "User", AutoSize = true, Margin = new Padding(2, 6, 2, 0) }, 0, 0);
        tableFtp.Controls.Add(txtUser, 1, 0);
        tableFtp.Controls.Add(new Label { Text = "Password", AutoSize = true, Margin = new Padding(2, 6, 2, 0) }, 0, 1);
        tableFtp.Controls.Add(txtPass, 1, 1);
        tableFtp.Controls.Add(new Label { Text = "Folder", AutoSize = true, Margin = new Padding(2, 6, 2, 0) }, 0, 2);
        tableFtp.Controls.Add(txtDir, 1, 2);
        tableFtp.Controls.Add(new Label { Text = "Port", AutoSize = true, Margin = new Padding(2, 6, 2, 0) }, 0, 3);
        tableFtp.Controls.Add(nudFtpPort, 1, 3);
        tableFtp.Dock = DockStyle.Fill;
        tableFtp.Name = "tableFtp";
        tableFtp.RowCount = 4;
        // txtUser
        txtUser.Dock = DockStyle.Fill;
        txtUser.Name = "txtUser";
        txtUser.TabIndex = 0;
        // txtPass
        txtPass.Dock = DockStyle.Fill;
        txtPass.Name = "txtPass";
        txtPass.TabIndex = 1;
        txtPass.UseSystemPasswordChar = true;
        // txtDir
        txtDir.Dock = DockStyle.Fill;
        txtDir.Name = "txtDir";
        txtDir.TabIndex = 2;
        // nudFtpPort
        nudFtpPort.Maximum = 65535;
        nudFtpPort.Minimum = 1;
        nudFtpPort.Name = "nudFtpPort";
        nudFtpPort.Size = new Size(80, 20);
        nudFtpPort.TabIndex = 3;
        // grpTelnet
        grpTelnet.AutoSize = true;
        grpTelnet.Controls.Add(tableTelnet);
        grpTelnet.Dock = DockStyle.Top;
        grpTelnet.Name = "grpTelnet";
        grpTelnet.Padding = new Padding(10, 3, 10, 3);
        grpTelnet.TabIndex = 1;
        grpTelnet.Text = "Telnet";
        // tableTelnet
        tableTelnet.AutoSize = true;
        tableTelnet.ColumnCount = 2;
        tableTelnet.ColumnStyles.Add(new ColumnStyle());
        tableTelnet.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100f));
        tableTelnet.Controls.Add(new Label { Text = "Port", AutoSize = true, Margin = new Padding(2, 6, 2, 0) }, 0, 0);
        tableTelnet.Controls.Add(nudTelnetPort, 1, 0);
        tableTelnet.Controls.Add(new Label { Text = "Timeout [ms]", AutoSize = true, Margin = new Padding(2, 6, 2, 0) }, 0, 1);
        tableTelnet.Controls.Add(nudTelnetTimeout, 1, 1);
        tableTelnet.Controls.Add(new Label { Text = "Reset command", AutoSize = true, Margin = new Padding(2, 6, 2, 0) }, 0, 2);
        tableTelnet.Controls.Add(txtResetCmd, 1, 2);
        tableTelnet.Dock = DockStyle.Fill;
        tableTelnet.Name = "tableTelnet";
        tableTelnet.RowCount = 3;
        // nudTelnetPort
        nudTelnetPort.Maximum = 65535;
        nudTelnetPort.Minimum = 1;
        nudTelnetPort.Name = "nudTelnetPort";
        nudTelnetPort.Size = new Size(80, 20);
        nudTelnetPort.TabIndex = 0;
        // nudTelnetTimeout
        nudTelnetTimeout.Increment = 100;
        nudTelnetTimeout.Maximum = 60000;
        nudTelnetTimeout.Name = "nudTelnetTimeout";
        nudTelnetTimeout.Size = new Size(80, 20);
        nudTelnetTimeout.TabIndex = 1;
        // txtResetCmd
        txtResetCmd.Dock = DockStyle.Fill;
        txtResetCmd.Name = "txtResetCmd";
        txtResetCmd.TabIndex = 2;
        // FtpTelnetOptionView
        AutoScaleDimensions = new SizeF(6f, 13f);
        AutoScaleMode = AutoScaleMode.Font;
        AutoSize = true;
        Controls.Add(grpTelnet);
        Controls.Add(grpFtp);
        Name = "FtpTelnetOptionView";
        Size = new Size(334, 200);
        grpFtp.ResumeLayout(false);
        grpFtp.PerformLayout();
        tableFtp.ResumeLayout(false);
        tableFtp.PerformLayout();
        grpTelnet.ResumeLayout(false);
        grpTelnet.PerformLayout();
        tableTelnet.ResumeLayout(false);
        tableTelnet.PerformLayout();
        ResumeLayout(false);
        PerformLayout();
    }
}
