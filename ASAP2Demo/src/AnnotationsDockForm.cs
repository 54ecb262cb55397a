/*
 * Lists the annotations, one row each with the time in seconds and the text. A double click passes
 * the first selected annotation's time to the viewer form that hosts the dock panel.
 */
using System.Globalization;
using System.Windows.Forms;
using bravelia.MDF;
using WeifenLuo.WinFormsUI.Docking;

/// <summary>
/// Tool window listing a measurement file's annotations (time, text); a double click moves the
/// viewer's scope to the annotation's time.
/// </summary>
internal sealed class AnnotationsDockForm : DockContent
{
    private readonly ListView list;

    internal AnnotationsDockForm(Annotation[] annotations)
    {
        list = new ListView { Dock = DockStyle.Fill, View = View.Details, FullRowSelect = true, HideSelection = false };
        list.Columns.Add("Time [s]", 80);
        list.Columns.Add("Text", 600);
        foreach (Annotation a in annotations)
            list.Items.Add(new ListViewItem(new[] { a.Seconds.ToString("F3", CultureInfo.InvariantCulture), a.Text }) { Tag = a });
        list.DoubleClick += (sender, e) =>
        {
            // Nothing happens while no row is selected or while the window is not docked in a
            // viewer form.
            if (list.SelectedItems.Count > 0 && DockPanel?.FindForm() is ASAP2Demo.MdfViewerForm viewer)
                viewer.SetCursorTime(((Annotation)list.SelectedItems[0].Tag).Seconds);
        };
        Controls.Add(list);
        CloseButtonVisible = false;
        DockAreas = DockAreas.Float | DockAreas.DockLeft | DockAreas.DockRight | DockAreas.DockTop | DockAreas.DockBottom;
        Icon = System.Drawing.Icon.FromHandle(ASAP2Demo.Properties.Resources.Annotation.GetHicon());
        Text = "Annotations";
    }
}
