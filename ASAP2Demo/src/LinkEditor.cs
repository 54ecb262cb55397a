/*
 * A user control that edits a conversion reference's symbol link and model link, and replaces its
 * annotations. The constructor copies both links into text boxes. The links are written back only
 * when ApplyLinks is called, which stores the trimmed text where it differs and reports whether
 * anything changed. Annotation edits instead take effect at once when the annotations dialog
 * closes with OK.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using AppBase;
using bravelia.ASAP2;


internal sealed class LinkEditor : UserControl
{
	/// <summary>
	/// This is stored as the base node type. ApplyLinks casts it back to reach the links, while the
	/// annotation handler uses only node members.
	/// </summary>
	private readonly A2LNAMEDNODE m_convRef;
	private IContainer components = null;
	private ExTextBox tbSymbolLink;
	private ExTextBox tbModLink;

	public LinkEditor(A2LCONVERSION_REF a2l)
	{
		m_convRef = a2l;
		InitializeComponent();

		tbSymbolLink.Text = a2l.SymbolLink;
		tbModLink.Text = a2l.ModelLink;
	}

	/// <summary>
	/// return true if Symbollink or Modellink was changed, otherwise false
	/// </summary>
	internal bool ApplyLinks()
	{
		bool changed = false;
		// Text is trimmed, so changes made only of whitespace do not count.
		if (m_convRef is A2LCONVERSION_REF convRef)
		{
			string symbolLink = tbSymbolLink.Text.Trim();
			// A null link compares as empty, so leaving a blank box unchanged is not reported.
			if ((convRef.SymbolLink ?? string.Empty) != symbolLink)
			{
				convRef.SymbolLink = symbolLink;
				changed = true;
			}
			string modelLink = tbModLink.Text.Trim();
			if ((convRef.ModelLink ?? string.Empty) != modelLink)
			{
				convRef.ModelLink = modelLink;
				changed = true;
			}
  }
		return changed;
	}


	/// <summary>
	/// This handles the annotations button. On OK, every existing annotation is removed and the
	/// dialog's list is added in its place.
	/// </summary>
	private void OnSymbolLink(object sender, EventArgs e)
	{
		using (AnnotationsDialog dlg = new AnnotationsDialog(m_convRef))
		{
			if (DialogResult.OK != dlg.ShowDialog(this))
			{
				return;
			}
			foreach (A2LANNOTATION annotation in m_convRef.getNodeList<A2LANNOTATION>(false))
			{
				// Deleting happens before the size check, so confirming an empty list removes
				// every annotation.
				A2LNODE.deleteFromModel(annotation);
			}

			if (dlg.Annotations.Count > 0)
			{
				// The child list is created only when there is something to add.
				if (m_convRef.Childs == null) m_convRef.Childs = new List<A2LNODE>();
				foreach (A2LANNOTATION anno in dlg.Annotations)
				{
					// Annotations that have a parent go through addChild. Ones created in the
					// dialog have none and are added to the list directly.
					if (anno.Parent != null)
					{
						m_convRef.addChild(anno, true);
					}
					else
					{
						m_convRef.Childs.Add(anno);
					}
				}
			}
		}
	}

	#region MyRegion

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
		this.tbSymbolLink = new AppBase.ExTextBox();
		this.tbModLink = new AppBase.ExTextBox();
		Label lbSymbolLink = new Label();
		Label lbModLink = new Label();
		TableLayoutPanel tableLayoutPanel1 = new TableLayoutPanel();
		Button btnAnno = new Button();
		tableLayoutPanel1.SuspendLayout();
		this.SuspendLayout();
		// 
		// lbSymbolLink
		// 
		lbSymbolLink.AutoSize = true;
		lbSymbolLink.Location = new System.Drawing.Point(3, 0);
		lbSymbolLink.Name = "lbSymbolLink";
		lbSymbolLink.Padding = new Padding(0, 5, 0, 0);
		lbSymbolLink.Size = new Size(71, 18);
		lbSymbolLink.TabIndex = 0;
		lbSymbolLink.Text = "SymbolLink";
		// 
		// lbModLink
		// 
		lbModLink.AutoSize = true;
		lbModLink.Location = new System.Drawing.Point(3, 28);
		lbModLink.Name = "lbModLink";
		lbModLink.Padding = new Padding(0, 5, 0, 0);
		lbModLink.Size = new Size(67, 18);
		lbModLink.TabIndex = 2;
		lbModLink.Text = "ModelLink";
		// 
		// tableLayoutPanel1
		// 
		tableLayoutPanel1.AutoSize = true;
		tableLayoutPanel1.ColumnCount = 2;
		tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle());
		tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100));
		tableLayoutPanel1.Controls.Add(lbModLink, 0, 1);
		tableLayoutPanel1.Controls.Add(lbSymbolLink, 0, 0);
		tableLayoutPanel1.Controls.Add(this.tbModLink, 1, 1);
		tableLayoutPanel1.Controls.Add(this.tbSymbolLink, 1, 0);
		tableLayoutPanel1.Controls.Add(btnAnno, 0, 2);
		tableLayoutPanel1.Dock = DockStyle.Fill;
		tableLayoutPanel1.GrowStyle = TableLayoutPanelGrowStyle.FixedSize;
		tableLayoutPanel1.Location = new System.Drawing.Point(0, 0);
		tableLayoutPanel1.Name = "tableLayoutPanel1";
		tableLayoutPanel1.RowCount = 3;
		tableLayoutPanel1.RowStyles.Add(new RowStyle());
		tableLayoutPanel1.RowStyles.Add(new RowStyle());
		tableLayoutPanel1.RowStyles.Add(new RowStyle());
		tableLayoutPanel1.Size = new Size(446, 302);
		tableLayoutPanel1.TabIndex = 0;
		// 
		// tbSymbolLink
		// 
		this.tbSymbolLink.Dock = DockStyle.Top;
		this.tbSymbolLink.Location = new System.Drawing.Point(99, 3);
		this.tbSymbolLink.Name = "tbSymbolLink";
		this.tbSymbolLink.PromptText = "optionaler Link zum charakteristischen Item";
		this.tbSymbolLink.Size = new Size(344, 22);
		this.tbSymbolLink.TabIndex = 1;
		// 
		// tbModLink
		// 
		this.tbModLink.Dock = DockStyle.Top;
		this.tbModLink.Location = new System.Drawing.Point(99, 31);
		this.tbModLink.Name = "tbModLink";
		this.tbModLink.PromptText = "optionaler Link zum charakteristischen Objekt aus MOD_PAR";
		this.tbModLink.Size = new Size(344, 22);
		this.tbModLink.TabIndex = 3;
		// 
		// btnAnno
		// 
		btnAnno.AutoSize = true;
		btnAnno.Location = new System.Drawing.Point(3, 59);
		btnAnno.Name = "btnAnno";
		btnAnno.Size = new Size(90, 23);
		btnAnno.TabIndex = 4;
		btnAnno.Text = "Annotations...";
		btnAnno.UseVisualStyleBackColor = true;
		btnAnno.Click += OnSymbolLink;
		// 
		// LinkEditor
		// 
		this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
		this.AutoScaleMode = AutoScaleMode.Font;
		this.Controls.Add(tableLayoutPanel1);
		this.Font = new Font("Segoe UI", 8.25F);
		this.Name = "XXXDataControl";
		this.Size = new Size(446, 302);
		tableLayoutPanel1.ResumeLayout(false);
		tableLayoutPanel1.PerformLayout();
		this.ResumeLayout(false);
		this.PerformLayout();
	}

	#endregion
}
