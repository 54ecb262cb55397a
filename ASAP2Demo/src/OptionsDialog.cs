/*
 * Builds the application's options dialog on top of OptionsForm. The constructor prepares a scaled
 * image list whose insertion order fixes the icon indices. OnLoad fills the navigation tree with a
 * General root and its page nodes, then reselects the page stored in settings. The AfterSelect
 * handler maps the selected node's text to the matching option page control and hands it, or null,
 * to insertOrActivateView. Because selecting a node in OnLoad raises AfterSelect, the first page
 * is created while the dialog loads.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using AppBase;
using ASAP2Demo.Options;
using bravelia.VaMEditor;

internal sealed class OptionsDialog : OptionsForm
{
    private IContainer components;
    private ImageList imageList1;
    public OptionsDialog()
    {
        this.InitializeComponent();

        this.Text = Application.ProductName + " :: " + AppBase.Properties.Resources.strOptions;

        // Subscribing before OnLoad builds the tree ensures that the initial selection made there
        // already creates its page.
        treeView.AfterSelect += this.treeView1_AfterSelect;

        // correct imagelist for auto scaling
        if (imageList1 != null && AutoScaleFactor.Height != 1)
        {
            // Only the height factor is tested, but both dimensions are scaled: with a factor of
            // 1.5 the designer's 16x16 becomes 24x24. This happens before any image is added, so
            // the images are kept at the scaled size.
            Size s = imageList1.ImageSize;
            imageList1.ImageSize = new Size((int)Math.Round(s.Width * AutoScaleFactor.Width), (int)Math.Round(s.Height * AutoScaleFactor.Height));
        }

        // The order of these additions defines the image indices used in OnLoad: 0 app, 1 TableHS,
        // 2 Network, 3 graphhs, 4 A2LWriter, 5 CAN16, 6 CCP16, 7 XCP16, 8 RecordHS, 9 License, 10
        // Project, 11 symbol, 12 Edit, 13 Logging. Inserting or reordering an image shifts every
        // later index.
        imageList1.Images.Add(ASAP2Demo.Properties.Resources.app);
        imageList1.Images.Add(AppBase.Properties.Resources.TableHS);
        imageList1.Images.Add(AppBase.Properties.Resources.Network);
        imageList1.Images.Add(AppBase.Properties.Resources.graphhs);
        imageList1.Images.Add(ASAP2Demo.Properties.Resources.A2LWriter);
        imageList1.Images.Add(ASAP2Demo.Properties.Resources.CAN16);
        imageList1.Images.Add(ASAP2Demo.Properties.Resources.CCP16);
        imageList1.Images.Add(ASAP2Demo.Properties.Resources.XCP16);
        imageList1.Images.Add(AppBase.Properties.Resources.RecordHS);
        imageList1.Images.Add(AppBase.Properties.Resources.License);
        imageList1.Images.Add(ASAP2Demo.Properties.Resources.Project);
        imageList1.Images.Add(ASAP2Demo.Properties.Resources.symbol);
        imageList1.Images.Add(AppBase.Properties.Resources.Edit);
        imageList1.Images.Add(ASAP2Demo.Properties.Resources.Logging);
        treeView.ImageList = imageList1;
    }
    protected override void OnLoad(EventArgs a)
    {
        base.OnLoad(a);
        // At design time the tree is left empty; the nodes are only built for a running dialog.
        if (this.DesignMode)
            return;

        // build option tree
        this.treeView.BeginUpdate();
        // Each node uses the same index for its normal and selected image, so its icon doesn't
        // change on selection. Online is a nested group with its own page and six children.
        TreeNode generalNode = new TreeNode(ASAP2Demo.Properties.Resources.strOptGeneral, 0, 0);
        TreeNode pageNode = new TreeNode(ASAP2Demo.Properties.Resources.strOptA2LParser, 10, 10);
        generalNode.Nodes.Add(pageNode);
        pageNode = new TreeNode(ASAP2Demo.Properties.Resources.strOptWriter, 4, 4);
        generalNode.Nodes.Add(pageNode);
        pageNode = new TreeNode(ASAP2Demo.Properties.Resources.strOptA2LCreate, 12, 12);
        generalNode.Nodes.Add(pageNode);
        pageNode = new TreeNode(ASAP2Demo.Properties.Resources.strOptData, 1, 1);
        generalNode.Nodes.Add(pageNode);
        pageNode = new TreeNode(ASAP2Demo.Properties.Resources.strOptELFReader, 11, 11);
        generalNode.Nodes.Add(pageNode);
        TreeNode onlineNode = new TreeNode(ASAP2Demo.Properties.Resources.strOptOnline, 2, 2);
        generalNode.Nodes.Add(onlineNode);
        pageNode = new TreeNode(ASAP2Demo.Properties.Resources.strOptCCPConf, 6, 6);
        onlineNode.Nodes.Add(pageNode);
        pageNode = new TreeNode(ASAP2Demo.Properties.Resources.strOptXCPConf, 7, 7);
        onlineNode.Nodes.Add(pageNode);
        pageNode = new TreeNode(ASAP2Demo.Properties.Resources.strOptLINConf, 5, 5);
        onlineNode.Nodes.Add(pageNode);
        pageNode = new TreeNode(ASAP2Demo.Properties.Resources.strOptRecConf, 8, 8);
        onlineNode.Nodes.Add(pageNode);
        pageNode = new TreeNode(ASAP2Demo.Properties.Resources.strOptLogConf, 13, 13);
        onlineNode.Nodes.Add(pageNode);
        pageNode = new TreeNode(ASAP2Demo.Properties.Resources.strOptFTPTelnet, 2, 2);
        onlineNode.Nodes.Add(pageNode);
        pageNode = new TreeNode(ASAP2Demo.Properties.Resources.strOptVisualization, 3, 3);
        generalNode.Nodes.Add(pageNode);
        pageNode = new TreeNode(ASAP2Demo.Properties.Resources.strOptLicense, 9, 9);
        generalNode.Nodes.Add(pageNode);
        
        this.treeView.Nodes.Add(generalNode);

        // The last active page is looked up by name below generalNode with ordinal comparison;
        // with no stored name, General is selected. Setting SelectedNode raises AfterSelect, which
        // creates that page.
        if (!string.IsNullOrEmpty(AppBase.Properties.Settings.Default.OptionsActiveNode))
            this.treeView.SelectedNode = this.treeView.getNodeFromName(generalNode, AppBase.Properties.Settings.Default.OptionsActiveNode, StringComparison.Ordinal);
        else
            this.treeView.SelectedNode = generalNode;
        // Expanding and ending the update after the selection shows the whole tree opened and
        // redraws it once.
        this.treeView.ExpandAll();
        this.treeView.EndUpdate();
    }
    private void treeView1_AfterSelect(object sender, TreeViewEventArgs e)
    {
        // val stays null when the node text matches no page or the node's Tag is already set; in
        // both cases no new control is constructed.
        UserControl val = null;
        string text = e.Node.Text;
        // Dispatch compares the displayed text with the same resource strings used to build the
        // nodes in OnLoad. Each page text must therefore be unique, and a node added there needs a
        // matching branch here.
        if (text == ASAP2Demo.Properties.Resources.strOptGeneral)
        {
            if (e.Node.Tag == null)
                val = new GeneralOptionsView();
        }
        else if (text == ASAP2Demo.Properties.Resources.strOptA2LParser)
        {
            if (e.Node.Tag == null)
                val = new A2lOptionsPanel();
        }
        else if (text == ASAP2Demo.Properties.Resources.strOptWriter)
        {
            if (e.Node.Tag == null)
                val = new WriterOptionsView();
        }
        else if (text == ASAP2Demo.Properties.Resources.strOptA2LCreate)
        {
            if (e.Node.Tag == null)
                val = new SuffixOptionsPanel();
        }
        else if (text == ASAP2Demo.Properties.Resources.strOptData)
        {
            if (e.Node.Tag == null)
                val = new DataOptionsView();
        }
        else if (text == ASAP2Demo.Properties.Resources.strOptELFReader)
        {
            if (e.Node.Tag == null)
                val = new ElfOptionView();
        }
        else if (text == ASAP2Demo.Properties.Resources.strOptOnline)
        {
            if (e.Node.Tag == null)
                val = new ConnectionOptionsControl();
        }
        else if (text == ASAP2Demo.Properties.Resources.strOptCCPConf)
        {
            if (e.Node.Tag == null)
                val = new CcpOptionView();
        }
        else if (text == ASAP2Demo.Properties.Resources.strOptLINConf)
        {
            if (e.Node.Tag == null)
                val = new LINConfView();
        }
        else if (text == ASAP2Demo.Properties.Resources.strOptRecConf)
        {
            if (e.Node.Tag == null)
                val = new OptionsPanel();
        }
        else if (text == ASAP2Demo.Properties.Resources.strOptLogConf)
        {
            if (e.Node.Tag == null)
                val = new LogOptionsView();
        }
        else if (text == ASAP2Demo.Properties.Resources.strOptFTPTelnet)
        {
            if (e.Node.Tag == null)
                val = new FtpTelnetOptionView();
        }
        else if (text == ASAP2Demo.Properties.Resources.strOptXCPConf)
        {
            if (e.Node.Tag == null)
                val = new XCPConfView();
        }
        else if (text == ASAP2Demo.Properties.Resources.strOptVisualization)
        {
            if (e.Node.Tag == null)
                val = new ViewportOptionsView();
        }
        else if (text == ASAP2Demo.Properties.Resources.strOptLicense)
        {
            if (e.Node.Tag == null)
                val = new LicenseView();
        }
        // Called for every selection, even with null, so the base form handles nodes whose page
        // already exists.
        this.insertOrActivateView(e.Node, val);
    }
    protected override void Dispose(bool disposing)
    {
        // components owns imageList1, which was created with it as container.
        if (disposing && components != null)
        {
            components.Dispose();
        }
        base.Dispose(disposing);
    }

    #region Component Designer generated code
    /// <summary>
    /// Required method for Designer support - do not modify
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
        this.components = new System.ComponentModel.Container();
        this.imageList1 = new System.Windows.Forms.ImageList(this.components);
        this.SuspendLayout();
        // 
        // treeView
        // 
        this.treeView.LineColor = System.Drawing.Color.Black;
        this.treeView.Size = new System.Drawing.Size(194, 383);
        // 
        // imageList1
        // 
        this.imageList1.ColorDepth = System.Windows.Forms.ColorDepth.Depth24Bit;
        this.imageList1.ImageSize = new System.Drawing.Size(16, 16);
        this.imageList1.TransparentColor = System.Drawing.Color.Transparent;
        // 
        // OptionsDialog
        // 
        this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
        this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        this.ClientSize = new System.Drawing.Size(670, 461);
        this.MinimumSize = new System.Drawing.Size(686, 500);
        this.Name = "OptionsDialog";
        this.ResumeLayout(false);
        this.PerformLayout();

    }
    #endregion
}
