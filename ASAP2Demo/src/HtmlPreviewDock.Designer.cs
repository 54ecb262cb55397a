using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using WeifenLuo.WinFormsUI.Docking;
using Properties = ASAP2Demo.Properties;

internal sealed partial class HtmlPreviewDock : DockContent {

    private static readonly string ODXText = bravelia.ASAP2.Properties.Resources.strODXHtml + @"</body></html>";

    private static readonly string LicenseText = bravelia.ASAP2.Properties.Resources.strODXHtml + @"</body></html>";

    internal WebBrowser browser;

    private string tempFile;

    private System.ComponentModel.IContainer components;

    #region Constructor

    internal HtmlPreviewDock() {
        this.InitializeComponent();
        this.Icon = Icon.FromHandle( Properties.Resources.AnnotationText.GetHicon() );
        this.browser = new WebBrowser();
        this.browser.Dock = DockStyle.Fill;
        this.browser.AllowWebBrowserDrop = false;
        this.browser.CausesValidation = false;
        this.tempFile = System.IO.Path.Combine( AppBase.ApplicationPaths.getTempPath(), System.IO.Path.GetRandomFileName() + ".html" );
        using (var writer = new System.IO.StreamWriter( this.tempFile )) {
            writer.Write( string.Empty );
        }
        this.browser.Url = new System.Uri( "file://" + this.tempFile );
        this.Controls.Add( this.browser );
    }

    #endregion

    #region Overwrites

    protected override void Dispose( bool disposing ) {
        try {
            if (System.IO.File.Exists( this.tempFile ))
                System.IO.File.Delete( this.tempFile );
        } catch { }
        if (disposing && ( components != null )) {
            components.Dispose();
        }
        base.Dispose( disposing );
    }

    #endregion

    #region Properties

    private ViewMode contentType;

    #endregion

    #region Public Methods

    /// <summary>
    /// Shows the content for the given mode; returns false if nothing changed.
    /// </summary>
    /// <param name="type">The content to show.</param>
    /// <param name="text">The HTML text to show, or null.</param>
    internal bool ShowContent( ViewMode type, string text ) {
        if (this.contentType != type || text != null) {
            this.contentType = type;
            switch (contentType) {
                case ViewMode.License:
                text = LicenseText;
                break;
                case ViewMode.Readme:
                text = ODXText;
                break;
                case ViewMode.HTML:
                break;
            }
            using (var writer = new System.IO.StreamWriter( this.tempFile )) {
                writer.Write( text );
            }
            this.browser.Refresh();
            return true;
        }
        return false;
    }

    #endregion

    #region Windows Form Designer generated code

    private void InitializeComponent() {
        this.components = new System.ComponentModel.Container();
        // 
        // HtmlPreviewDock
        // 
        this.AutoScaleDimensions = new SizeF(6F, 13F);
        this.AutoScaleMode = AutoScaleMode.Font;
        this.ClientSize = new Size(284, 262);
        this.CloseButtonVisible = false;
        this.DockAreas = DockAreas.Document;
        this.Name = "HtmlPreviewDock";
        this.Text = "HTML";
        this.ResumeLayout(false);
    }

    #endregion

}
