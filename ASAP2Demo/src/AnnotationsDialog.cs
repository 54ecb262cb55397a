/*
 * Lets the user edit the annotation list of an ASAP2 named node in a dialog. The constructor
 * copies the node's annotations into a list box. Add and Remove change only the list box items.
 * Those items are written back into Annotations only when the OK button is clicked. Selecting an
 * item shows its label, origin and text and disables Add. Typing a label enables Add again only
 * when the trimmed label is non-empty and no listed annotation already has it.
 */
using Res = ASAP2Demo.Properties.Resources;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using AppBase;
using bravelia.ASAP2;

internal sealed class AnnotationsDialog : DialogForm
{
	internal readonly List<A2LANNOTATION> Annotations;
	private IContainer components = null;
	private ListBox lstAnno;
	private ExTextBox tbLabel;
	private ExTextBox tbOrigin;
	private ExTextBox tbText;
	private Button btnAdd;
	private Button btnRemove;

	private AnnotationsDialog()
	{
		InitializeComponent();
	}

	public AnnotationsDialog(A2LNAMEDNODE refNode) : this()
	{
		Annotations = refNode.getNodeList<A2LANNOTATION>(false);
		lstAnno.Items.AddRange(Annotations.ToArray());
		if (lstAnno.Items.Count > 0)
		{
			lstAnno.SelectedIndex = 0;
		}
		// Remove starts enabled only when the node had at least one annotation, because only then
		// is an item selected.
		btnRemove.Enabled = lstAnno.SelectedIndex >= 0;
	}

	/// <summary>
	/// Add Annotation
	/// </summary>
	private void OnAdd(object sender, EventArgs e)
	{
		A2LANNOTATION anno = new A2LANNOTATION()
		{
			Label = tbLabel.Text.Trim(),
			Origin = tbOrigin.Text.Trim()
		};
		// The text is stored as a child node, which OnSelectAnnotation reads back with getNode.
		anno.addChild(new A2LANNOTATION_TEXT() { Text = tbText.Text.Trim() }, true);

		lstAnno.Items.Add(anno);
		// Selecting the new item raises OnSelectAnnotation, which disables Add until the label is
		// edited again.
		lstAnno.SelectedIndex = lstAnno.Items.Count - 1;
	}

	/// <summary>
	/// Delete Annotation
	/// </summary>
	private void OnDelete(object sender, EventArgs e)
	{
		if (lstAnno.SelectedIndex < 0)
		{
			return;
		}
		int prev = lstAnno.SelectedIndex;
		lstAnno.Items.RemoveAt(prev);
		if (lstAnno.Items.Count > 0)
		{
			// Selection keeps its position, or moves to the new last item: removing index 2 of 3
			// items selects index 1.
			lstAnno.SelectedIndex = prev < lstAnno.Items.Count ? prev : lstAnno.Items.Count - 1;
		}
		else
		{
			btnRemove.Enabled = false;
		}
	}

	/// <summary>
	/// Check if annotationTag Label allready exists in m_annotation 
	/// </summary>
	private void OnLabelTextChanged(object sender, EventArgs e)
	{
		string label = tbLabel.Text.Trim();
		var items = new object[lstAnno.Items.Count];
		lstAnno.Items.CopyTo(items, 0);
		// The label match is an ordinal, case-sensitive Equals on the trimmed text, and items that
		// are not annotations never match.
		btnAdd.Enabled = !string.IsNullOrEmpty(label) &&
			items.FirstOrDefault(x => (x as A2LANNOTATION)?.Label?.Equals(label) ?? false) == null;
	}

	private void OnSelectAnnotation(object sender, EventArgs e)
	{
		A2LANNOTATION anno = lstAnno.SelectedItem as A2LANNOTATION;
		if (anno != null)
		{
			tbLabel.Text = anno.Label;
			tbOrigin.Text = anno.Origin;
			tbText.Text = (anno.getNode<A2LANNOTATION_TEXT>(false))?.Text;
			btnAdd.Enabled = false;
			btnRemove.Enabled = true;
		}
		else
		{
			// Clearing tbLabel raises OnLabelTextChanged, which disables Add for the empty label.
			tbOrigin.Text = tbText.Text = tbLabel.Text = string.Empty;
		}
	}

	/// <summary>
	/// ok
	/// </summary>
	private void OnDialogButtonClick(object sender, EventArgs e)
	{
		// Only OK replaces the contents of Annotations, and any other dialog button leaves it as
		// the constructor loaded it.
		if ((ButtonsType)(sender as Button).Tag == ButtonsType.OK)
		{
			A2LANNOTATION[] temp = new A2LANNOTATION[lstAnno.Items.Count];
			lstAnno.Items.CopyTo(temp, 0);
			Annotations.Clear();
			Annotations.AddRange(temp);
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

	/// <summary>
	/// Lays out three columns: the list spans rows 0 to 2 of column 0, captions sit in column 1,
	/// text boxes in column 2, and Remove and Add are on the last row.
	/// </summary>
	private void InitializeComponent()
	{
		this.tbLabel = new AppBase.ExTextBox();
		this.tbOrigin = new AppBase.ExTextBox();
		this.tbText = new AppBase.ExTextBox();
		this.lstAnno = new ListBox();
		this.btnRemove = new Button();
		this.btnAdd = new Button();
		TableLayoutPanel tableLayoutPanel1 = new TableLayoutPanel();
		Label lbLabel = new Label();
		Label lbOrigin = new Label();
		Label lbText = new Label();
		Panel panel1 = new Panel();
		Label lbAnnotations = new Label();
		tableLayoutPanel1.SuspendLayout();
		panel1.SuspendLayout();
		this.SuspendLayout();
		// 
		// tableLayoutPanel1
		// 
		tableLayoutPanel1.AutoSize = true;
		tableLayoutPanel1.BackColor = SystemColors.Window;
		tableLayoutPanel1.ColumnCount = 3;
		tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 30F));
		tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle());
		tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 70F));
		tableLayoutPanel1.Controls.Add(this.tbLabel, 2, 0);
		tableLayoutPanel1.Controls.Add(lbLabel, 1, 0);
		tableLayoutPanel1.Controls.Add(lbOrigin, 1, 1);
		tableLayoutPanel1.Controls.Add(lbText, 1, 2);
		tableLayoutPanel1.Controls.Add(this.tbOrigin, 2, 1);
		tableLayoutPanel1.Controls.Add(this.tbText, 2, 2);
		tableLayoutPanel1.Controls.Add(panel1, 0, 0);
		tableLayoutPanel1.Controls.Add(this.btnRemove, 0, 3);
		tableLayoutPanel1.Controls.Add(this.btnAdd, 2, 3);
		tableLayoutPanel1.Dock = DockStyle.Fill;
		tableLayoutPanel1.GrowStyle = TableLayoutPanelGrowStyle.FixedSize;
		tableLayoutPanel1.Location = new System.Drawing.Point(0, 0);
		tableLayoutPanel1.Name = "tableLayoutPanel1";
		tableLayoutPanel1.Padding = new Padding(10);
		tableLayoutPanel1.RowCount = 4;
		tableLayoutPanel1.RowStyles.Add(new RowStyle());
		tableLayoutPanel1.RowStyles.Add(new RowStyle());
		tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
		tableLayoutPanel1.RowStyles.Add(new RowStyle());
		tableLayoutPanel1.Size = new Size(533, 224);
		tableLayoutPanel1.TabIndex = 257;
		// 
		// tbLabel
		// 
		this.tbLabel.Dock = DockStyle.Top;
		this.tbLabel.Location = new System.Drawing.Point(201, 13);
		this.tbLabel.Name = "tbLabel";
		this.tbLabel.PromptText = string.Empty;
		this.tbLabel.Size = new Size(319, 22);
		this.tbLabel.TabIndex = 10;
		this.tbLabel.TextChanged += OnLabelTextChanged;
		// 
		// lbLabel
		// 
		lbLabel.AutoSize = true;
		lbLabel.Location = new System.Drawing.Point(152, 10);
		lbLabel.Name = "lbLabel";
		lbLabel.Padding = new Padding(0, 5, 0, 0);
		lbLabel.Size = new Size(37, 18);
		lbLabel.TabIndex = 6;
		lbLabel.Text = "Label";
		// 
		// lbOrigin
		// 
		lbOrigin.AutoSize = true;
		lbOrigin.Location = new System.Drawing.Point(152, 38);
		lbOrigin.Name = "lbOrigin";
		lbOrigin.Padding = new Padding(0, 5, 0, 0);
		lbOrigin.Size = new Size(43, 18);
		lbOrigin.TabIndex = 7;
		lbOrigin.Text = "Origin";
		// 
		// lbText
		// 
		lbText.AutoSize = true;
		lbText.Location = new System.Drawing.Point(152, 66);
		lbText.Name = "lbText";
		lbText.Padding = new Padding(0, 5, 0, 0);
		lbText.Size = new Size(30, 18);
		lbText.TabIndex = 8;
		lbText.Text = "Text";
		// 
		// tbOrigin
		// 
		this.tbOrigin.Dock = DockStyle.Top;
		this.tbOrigin.Location = new System.Drawing.Point(201, 41);
		this.tbOrigin.Name = "tbOrigin";
		this.tbOrigin.Size = new Size(319, 22);
		this.tbOrigin.TabIndex = 11;
		// 
		// tbText
		// 
		this.tbText.AcceptsReturn = true;
		this.tbText.Dock = DockStyle.Fill;
		this.tbText.Location = new System.Drawing.Point(201, 69);
		this.tbText.Multiline = true;
		this.tbText.Name = "tbText";
		this.tbText.Size = new Size(319, 113);
		this.tbText.TabIndex = 12;
		// 
		// panel1
		// 
		panel1.Controls.Add(this.lstAnno);
		panel1.Controls.Add(lbAnnotations);
		panel1.Dock = DockStyle.Fill;
		panel1.Location = new System.Drawing.Point(13, 13);
		panel1.Margin = new Padding(3, 3, 10, 3);
		panel1.Name = "panel1";
		tableLayoutPanel1.SetRowSpan(panel1, 3);
		panel1.Size = new Size(126, 169);
		panel1.TabIndex = 14;
		// 
		// lstAnno
		// 
		this.lstAnno.BorderStyle = BorderStyle.FixedSingle;
		this.lstAnno.Dock = DockStyle.Fill;
		this.lstAnno.FormattingEnabled = true;
		this.lstAnno.IntegralHeight = false;
		this.lstAnno.Location = new System.Drawing.Point(0, 18);
		this.lstAnno.Name = "lstAnno";
		this.lstAnno.Size = new Size(126, 151);
		this.lstAnno.TabIndex = 9;
		this.lstAnno.SelectedIndexChanged += OnSelectAnnotation;
		// 
		// lbAnnotations
		// 
		lbAnnotations.Dock = DockStyle.Top;
		lbAnnotations.Location = new System.Drawing.Point(0, 0);
		lbAnnotations.Name = "lbAnnotations";
		lbAnnotations.Padding = new Padding(0, 1, 0, 4);
		lbAnnotations.Size = new Size(126, 18);
		lbAnnotations.TabIndex = 13;
		lbAnnotations.Text = "Annotations";
		// 
		// btnRemove
		// 
		this.btnRemove.AutoSize = true;
		this.btnRemove.Location = new System.Drawing.Point(13, 188);
		this.btnRemove.Name = "btnRemove";
		this.btnRemove.Size = new Size(57, 23);
		this.btnRemove.TabIndex = 16;
		this.btnRemove.Text = "Remove";
		this.btnRemove.UseVisualStyleBackColor = true;
		this.btnRemove.Click += OnDelete;
		// 
		// btnAdd
		// 
		this.btnAdd.AutoSize = true;
		this.btnAdd.Location = new System.Drawing.Point(201, 188);
		this.btnAdd.Name = "btnAdd";
		this.btnAdd.Size = new Size(75, 23);
		this.btnAdd.TabIndex = 15;
		this.btnAdd.Text = "Add";
		this.btnAdd.UseVisualStyleBackColor = true;
		this.btnAdd.Click += OnAdd;
		// 
		// AnnotationsDialog
		// 
		this.AutoScaleDimensions = new SizeF(6F, 13F);
		this.AutoScaleMode = AutoScaleMode.Font;
		this.ClientSize = new Size(533, 267);
		this.Controls.Add(tableLayoutPanel1);
		this.MaximizeBox = true;
		this.Name = "AnnotationsDialog";
		this.ShowHeader = false;
		this.Text = "Annotations...";
		this.ButtonClicked += OnDialogButtonClick;
		this.Controls.SetChildIndex(tableLayoutPanel1, 0);
		tableLayoutPanel1.ResumeLayout(false);
		tableLayoutPanel1.PerformLayout();
		panel1.ResumeLayout(false);
		this.ResumeLayout(false);
		this.PerformLayout();
	}
}
