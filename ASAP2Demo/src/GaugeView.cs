/*
 * Shows one characteristic's value on a round gauge. UpdateGauge either sets up the whole gauge
 * from the characteristic's limits, decimal count, name and unit, or only moves the pointer, so a
 * full update must come before value-only ones. Key-up on the gauge is raised again as this
 * control's own KeyUp.
 */
using System.Drawing;
using System.Windows.Forms;
using AppBase;
using bravelia.ASAP2;
using bravelia.VaMEditor.Controls;

internal sealed class GaugeView : UserControl
{
	private System.ComponentModel.IContainer components;
	private AquaGauge m_Indicator;

	public GaugeView()
	{
		InitializeComponent();
	}

	internal void UpdateGauge(ICharValue value, bool bValueOnly)
	{
		if (!bValueOnly)
		{
			A2LCHARACTERISTIC ch = (A2LCHARACTERISTIC)value.Characteristic;
			string strUnit = ch.Unit;
			// The caption is the name alone when the unit is empty, otherwise for example "Speed
			// [km/h]".
			m_Indicator.setNewValues((double)value.Value,
				ch.LowerLimit, ch.UpperLimit, ch.DecimalCount,
				string.IsNullOrEmpty(strUnit) ? ch.Name : ch.Name + " [" + strUnit + "]",
				string.Format(StringTable.aho(-1570961307), ch.DecimalCount));
		}
		else
			m_Indicator.Value = (double)value.Value;
	}

	private void Indicator_KeyUp(object sender, System.Windows.Forms.KeyEventArgs e) { this.OnKeyUp(e); }

	protected override void Dispose(bool disposing)
	{
		if (disposing && components != null)
			components.Dispose();
		base.Dispose(disposing);
	}

	private void InitializeComponent()
	{
		m_Indicator = new AquaGauge();
		SuspendLayout();
		// 
		// m_Indicator
		// 
		m_Indicator.BackColor = SystemColors.Window;
		m_Indicator.DialColor = Color.DarkBlue;
		m_Indicator.DialText = StringTable.aho(-1570961302);
		m_Indicator.Dock = DockStyle.Fill;
		m_Indicator.ForeColor = Color.White;
		m_Indicator.FromAngle = 135f;
		m_Indicator.Location = new Point(0, 0);
		m_Indicator.MaxValue = 0d;
		m_Indicator.Name = StringTable.aho(-1570959457);
		m_Indicator.PointerColor = Color.Maroon;
		m_Indicator.RecommendedValue = 0d;
		m_Indicator.Size = new Size(412, 412);
		m_Indicator.TabIndex = 1;
		m_Indicator.ToAngle = 405f;
		m_Indicator.ValueColor = Color.Gold;
		m_Indicator.KeyUp += new KeyEventHandler(Indicator_KeyUp);
		// 
		// GaugeView
		// 
		AutoScaleDimensions = new SizeF(6f, 13f);
		AutoScaleMode = AutoScaleMode.Font;
		BackColor = SystemColors.Window;
		Controls.Add(m_Indicator);
		Font = new Font(StringTable.aho(-1570950581), 8.25f);
		Name = StringTable.aho(-1570959473);
		Size = new Size(412, 415);
		ResumeLayout(false);
	}
}
