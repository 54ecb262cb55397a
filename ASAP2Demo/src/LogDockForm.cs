using System.Windows.Forms;
using AppBase;
using WeifenLuo.WinFormsUI.Docking;

/// <summary>
/// Tool window listing the messages of one view (e.g. the parser events of a measurement file).
/// </summary>
internal sealed class LogDockForm : DockContent
{
    internal LogCtrl ald;

    internal LogDockForm()
    {
        ald = new LogCtrl { Dock = DockStyle.Fill };
        Controls.Add(ald);
        CloseButtonVisible = false;
        DockAreas = DockAreas.Float | DockAreas.DockLeft | DockAreas.DockRight | DockAreas.DockTop | DockAreas.DockBottom;
        Icon = System.Drawing.Icon.FromHandle(ASAP2Demo.Properties.Resources.Annotation.GetHicon());
        Text = "Log";
    }
}
