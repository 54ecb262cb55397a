/*
 * Hosts a CalibrationView for one data file in a tab named after the file, or "Error!" when no
 * parser is given. The tooltip shows the source path and is refreshed whenever the global
 * PathDisplayMode setting changes.
 */
using AppBase;
using System;
using System.IO;
using System.Windows.Forms;

sealed class DataFileTabPage : System.Windows.Forms.TabPage {
    readonly bravelia.ASAP2.IDataFile ctParser;

    internal DataFileTabPage(ASAP2Demo.A2LView parent, bravelia.ASAP2.IDataFile parser, EventHandler gridSelectionChanged)
        : base(parser != null ? System.IO.Path.GetFileName(parser.SourceFilename) : "Error!") {
        ctParser = parser;
        CalibrationView ctrl = new CalibrationView(parent, parser);
        ctrl.AddEditRequested(gridSelectionChanged);
        this.Controls.Add(ctrl);
        onPathChanged();
        // Dispose removes this handler, so the application-wide settings object does not keep a
        // closed page alive.
        bravelia.VaMEditor.Properties.Settings.Default.PropertyChanged += globalSettingsPropertyChanged;
    }//ctor

    internal bravelia.ASAP2.IDataFile GetDataFile() {
        return ctParser;
    }//GetDataFile

    void globalSettingsPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e) {
        if (e.PropertyName == "PathDisplayMode")
            onPathChanged();
    }//globalSettingsPropertyChanged

    void onPathChanged() {
        // The null-conditional leaves the tooltip null when the page was built without a parser.
        this.ToolTipText = ctParser?.SourceFilename;
    }//onPathChanged

    protected override void Dispose(bool disposing) {
        bravelia.VaMEditor.Properties.Settings.Default.PropertyChanged -= globalSettingsPropertyChanged;
        base.Dispose(disposing);
    }//Dispose
}//DataFileTabPage
