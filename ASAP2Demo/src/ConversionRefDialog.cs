/*
 * Provides a dialog for an object that references a conversion, with a tab control holding a
 * Datafield page and a Conversion page. The Conversion page carries a LinkEditor bound to the
 * A2LCONVERSION_REF. The private protected helpers serve derived dialogs: ApplyChanges commits the
 * editor's links, and BindNumericValue limits a raw-value spinner to the data type's range and
 * shows the physical value. SelectMemSegment picks a base address through SelectMemSegDlg.
 * ButtonPanel is a self-sizing flow panel of add and delete buttons.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using System.Drawing;
using bravelia.ASAP2;
using bravelia.Helpers;

using AppBase;
using ASAP2Demo;
using ASAP2Demo.CreateAndEdit;

using Res = ASAP2Demo.Properties.Resources;

/// <summary>
/// Unterdialog für Bearbeitung der Grunddaten eines Objektes
/// </summary>
internal partial class ConversionRefDialog : CreateAndEditBaseDlg
{

	private protected readonly LinkEditor conversionEditor;

	//Declarations
	protected internal ExTabControl Tabs;
	protected internal TabPage MainTabPage;
	protected internal TabPage EditorTabPage;
	private IContainer components = null;

	private ConversionRefDialog()
	{
		InitializeComponent();
	}

	protected internal ConversionRefDialog(A2LView a2lView, A2LCONVERSION_REF convRef, HashSet<string> charNames = null) :
		base(a2lView, convRef, charNames)
	{
		InitializeComponent();

		// The editor is created after InitializeComponent because EditorTabPage must already exist
		// to host it.
		conversionEditor = new LinkEditor(convRef) { Dock = DockStyle.Fill };
		EditorTabPage.Controls.Add(conversionEditor);
	}

	private protected bool ApplyChanges()
	{
		return conversionEditor.ApplyLinks();
	}

	private protected static void BindNumericValue(DATA_TYPE dataType, A2LCOMPU_METHOD compuMethod, ulong mask, byte digits, NumericUpDown rawValue, Label physValue, string unit)
	{
		// The old value is masked first, then Value is parked at zero while the limits change, and
		// afterwards it is restored clamped.
		decimal rawOld = MaskRawValue(rawValue.Value, mask, dataType);
		rawValue.Value = decimal.Zero;
		decimal min = decimal.MinValue, max = decimal.MaxValue;
		switch (dataType)
		{
			// The mask narrows the maximum only for unsigned types, so UBYTE with mask 0x0F gives
			// 0 to 15; the signed, 64-bit and float types ignore it.
			case DATA_TYPE.UBYTE:
				min = 0;
				max = 0xff & mask;
				break;

			case DATA_TYPE.SBYTE:
				min = sbyte.MinValue;
				max = sbyte.MaxValue;
				break;

			case DATA_TYPE.UWORD:
			case DATA_TYPE.FLOAT16_IEEE:
				min = 0;
				max = 0xffff & mask;
				break;

			case DATA_TYPE.SWORD:
				min = short.MinValue;
				max = short.MaxValue;
				break;

			case DATA_TYPE.ULONG:
				min = 0;
				max = 0xffffffff & mask;
				break;

			case DATA_TYPE.SLONG:
				min = int.MinValue;
				max = int.MaxValue;
				break;

			case DATA_TYPE.A_UINT64:
				min = 0;
				max = ulong.MaxValue;
				break;

			case DATA_TYPE.A_INT64:
				min = long.MinValue;
				max = long.MaxValue;
				break;

			case DATA_TYPE.FLOAT32_IEEE:
			case DATA_TYPE.FLOAT64_IEEE:
				min = decimal.MinValue;
				max = decimal.MaxValue;
				break;
		}

		rawValue.Minimum = min;
		rawValue.Maximum = max;
		// Raw 300 for UBYTE with mask 0xFF is masked to 44, which lies inside 0 to 255.
		rawValue.Value = Math.Max(min, Math.Min(max, rawOld));
		// The physical text is computed from the masked value before clamping, followed by a space
		// and the unit.
		physValue.Text = A2LCONVERSION_REF.toStringValue(compuMethod.toPhysical((double)rawOld, digits), ValueObjectFormat.Physical, dataType, compuMethod, digits) + @" " + unit;
	}

	private static decimal MaskRawValue(decimal value, ulong mask, DATA_TYPE dataType)
	{
		// Float values and values outside the 64-bit integer range are kept as they are.
		if (dataType == DATA_TYPE.FLOAT32_IEEE || dataType == DATA_TYPE.FLOAT64_IEEE || value > ulong.MaxValue || value < long.MinValue)
		{
			return value;
		}

		// Negative values are masked as long, so -1 with mask 0xFF becomes 255.
		return value < 0 ? (long)value & (long)mask : (decimal)((ulong)value & mask);
	}

	private protected void SelectMemSegment(ExTextBox baseAddress, A2LMOD_PAR modPar, A2LADDRESS initAddress)
	{
		if (!baseAddress.parseToHexValue(out ulong addr))
		{
			// Text that does not parse as hex starts the segment selection at address 0.
			addr = 0;
		}

		// Only the low 32 bits of the parsed address are passed on.
		using (var memSegDlg = new SelectMemSegDlg(modPar, (uint)addr, initAddress))
		{
			memSegDlg.Text = Res.strEditSelectBase;
			if (DialogResult.OK == memSegDlg.ShowDialog(this))
			{
				// The chosen address is written back as uppercase hex with no prefix.
				baseAddress.Text = memSegDlg.GetSelectedAddress().ToString("X");
			}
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
	/// Builds a fill-docked tab control with Datafield as page 0 and selected, and Conversion as
	/// page 1, which the constructor fills.
	/// </summary>
	private void InitializeComponent()
	{
    this.Tabs = new AppBase.ExTabControl();
    this.MainTabPage = new System.Windows.Forms.TabPage();
    this.EditorTabPage = new System.Windows.Forms.TabPage();
    this.Tabs.SuspendLayout();
    this.SuspendLayout();
    // 
    // Tabs
    // 
    this.Tabs.Controls.Add(this.MainTabPage);
    this.Tabs.Controls.Add(this.EditorTabPage);
    this.Tabs.Dock = System.Windows.Forms.DockStyle.Fill;
    this.Tabs.Location = new System.Drawing.Point(0, 0);
    this.Tabs.Name = "ExTabCtrl";
    this.Tabs.SelectedIndex = 0;
    this.Tabs.Size = new System.Drawing.Size(479, 277);
    this.Tabs.TabIndex = 258;
    // 
    // MainTabPage
    // 
    this.MainTabPage.Location = new System.Drawing.Point(4, 22);
    this.MainTabPage.Name = "TabDatafield";
    this.MainTabPage.Size = new System.Drawing.Size(471, 251);
    this.MainTabPage.TabIndex = 0;
    this.MainTabPage.Text = "Datafield";
    this.MainTabPage.UseVisualStyleBackColor = true;
    // 
    // EditorTabPage
    // 
    this.EditorTabPage.Location = new System.Drawing.Point(4, 22);
    this.EditorTabPage.Name = "TabConversion";
    this.EditorTabPage.Size = new System.Drawing.Size(377, 146);
    this.EditorTabPage.TabIndex = 1;
    this.EditorTabPage.Text = "Conversion";
    this.EditorTabPage.UseVisualStyleBackColor = true;
    // 
    // ConversionRefDialog
    // 
    this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
    this.ClientSize = new System.Drawing.Size(479, 320);
    this.Controls.Add(this.Tabs);
    this.Name = "XXXBaseDlg";
    this.Controls.SetChildIndex(this.Tabs, 0);
    this.Tabs.ResumeLayout(false);
    this.ResumeLayout(false);
    this.PerformLayout();

	}

	internal sealed partial class ButtonPanel : FlowLayoutPanel
	{
		private int addMaxEntries = 5;
		private bool m_bInverse;
		private EventHandler m_moveHandler;

		public ButtonPanel()
		{
			AutoSize = true;
			// The panel gets a plus button wired to OnAddEntries, then a minus button wired to
			// OnDeleteEntries, each 23 by 23 pixels.
			Button btn = new Button()
			{
				Image = Res.PlusGreen,
				UseVisualStyleBackColor = true,
				Size = new Size(23, 23)
			};
			btn.Click += OnAddEntries;
			Controls.Add(btn);
			btn = new Button()
			{
				Image = Res.MinusBlue,
				UseVisualStyleBackColor = true,
				Size = new Size(23, 23)
			};
			btn.Click += OnDeleteEntries;
			Controls.Add(btn);
			CreateMenu();
		}
	}
}
