using System.Windows.Forms;
using AppBase;
using WeifenLuo.WinFormsUI.Docking;

/// <summary>
/// Tool window showing the properties of the object selected in a neighbouring view.
/// </summary>
internal sealed class PropertyGridDockForm : DockContent
{
    internal ExPropertyGrid propertyGrid;

    internal PropertyGridDockForm()
    {
        propertyGrid = new ExPropertyGrid { Dock = DockStyle.Fill, HelpVisible = true, ToolbarVisible = false };
        Controls.Add(propertyGrid);
        CloseButtonVisible = false;
        DockAreas = DockAreas.Float | DockAreas.DockLeft | DockAreas.DockRight | DockAreas.DockTop | DockAreas.DockBottom;
        Text = "Properties";
    }
}
