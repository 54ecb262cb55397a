/*
 * A dock panel whose whole area is the log control, exposed as LogControl so other code can write
 * to it; it has no close button and can float or dock to any edge.
 */
using System.Windows.Forms;
using AppBase;
using WeifenLuo.WinFormsUI.Docking;

/// <summary>
/// A simple output window dialog for application messages and notifications.
/// </summary>
internal sealed class LogDockContent : DockContent
{
	private System.ComponentModel.IContainer components;
	private ContextMenuStrip m_ContextMenu;
	internal LogCtrl LogControl;

	/// <summary>
	/// Default constructor
	/// </summary>
	internal LogDockContent()
	{
		InitializeComponent();
		this.Icon = System.Drawing.Icon.FromHandle(ASAP2Demo.Properties.Resources.Annotation.GetHicon());
	}

	protected override void Dispose(bool disposing)
	{
		if (disposing && components != null)
			components.Dispose();
		base.Dispose(disposing);
	}

	private void InitializeComponent()
	{
		components = new System.ComponentModel.Container();
		m_ContextMenu = new ContextMenuStrip(components);
		LogControl = new LogCtrl();
		SuspendLayout();
		// 
		// m_ContextMenu
		// 
		m_ContextMenu.Name = StringTable.aho(-1570933845);
		m_ContextMenu.Size = new System.Drawing.Size(61, 4);
		// 
		// LogControl
		// 
		LogControl.Dock = DockStyle.Fill;
		LogControl.Location = new System.Drawing.Point(0, 0);
		LogControl.Name = StringTable.aho(-1570950462);
		LogControl.Size = new System.Drawing.Size(510, 262);
		LogControl.TabIndex = 1;
		// 
		// LogDockContent
		// 
		AutoScaleDimensions = new System.Drawing.SizeF(6f, 13f);
		AutoScaleMode = AutoScaleMode.Font;
		ClientSize = new System.Drawing.Size(510, 262);
		CloseButtonVisible = false;
		Controls.Add(LogControl);
		DockAreas = DockAreas.Float | DockAreas.DockLeft | DockAreas.DockRight | DockAreas.DockTop | DockAreas.DockBottom;
		Name = StringTable.aho(-1570934593);
		ShowIcon = false;
		Text = StringTable.aho(-1570934623);
		ResumeLayout(false);
	}
}
