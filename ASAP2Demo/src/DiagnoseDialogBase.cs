/*
 * Base for diagnostic dialogs that share an A2L module and a communication master, close on Escape
 * and refuse to close while a background download task is still running. Derived dialogs assign
 * downloadTask. On closing, the caption of the Abort or Close button decides the dialog result,
 * and Dispose releases the task.
 */
using AppBase;
using bravelia.ASAP2;
using bravelia.Comm;
using System;
using System.Threading.Tasks;
using System.Windows.Forms;

class DiagnoseDialogBase : DialogForm
{
    protected Task downloadTask;

    protected readonly A2LMODULE module;
    protected readonly CommMaster commMaster;

    protected DiagnoseDialogBase()
        : base() { }
    protected DiagnoseDialogBase(ButtonsType buttons, bool errorSupport = false)
        : base(buttons, errorSupport) { }
    /// <summary>
    /// Only this constructor sets module and commMaster; the other constructors leave both null.
    /// </summary>
    protected DiagnoseDialogBase(ButtonsType buttons, A2LMODULE a2l, CommMaster cm, bool errorSupport = false)
        : this(buttons, errorSupport)
    {
        module = a2l;
        commMaster = cm;
    }

    /// <summary>
    /// The main window, for its output pane.
    /// </summary>
    protected ASAP2Demo.MainView getMainView() => AppState.GetMainView();

    void UDSRequestActionDlg_HandleDestroyed(object sender, EventArgs e)
    {
        BeginInvoke((Action)checkConnection);
    }

    protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
    {
        // Escape goes through Close, so OnFormClosing can still veto it during a download.
        if (keyData == Keys.Escape)
        {
            Close();
            return true;
        }
        return base.ProcessCmdKey(ref msg, keyData);
    }

    protected override void OnFormClosing(FormClosingEventArgs e)
    {
        base.OnFormClosing(e);
        // Cancels every close attempt, including Escape, while the download task has not
        // completed.
        if (downloadTask != null && !downloadTask.IsCompleted)
        {
            e.Cancel = true;
            return;
        }
        e.Cancel = false;

        var a = getButton(ButtonsType.Abort) ?? getButton(ButtonsType.Close);
        // The result is OK only when the Abort button, or failing that the Close button, shows the
        // Close caption; any other caption, or no such button, gives Cancel.
        DialogResult = a?.Text == AppBase.Properties.Resources.strClose ? System.Windows.Forms.DialogResult.OK : System.Windows.Forms.DialogResult.Cancel;
    }

    protected override void Dispose(bool disposing)
    {
        if (disposing)
        {
            if (downloadTask != null)
                downloadTask.Dispose();
            downloadTask = null;
        }
        base.Dispose(disposing);
    }

    void checkConnection()
    {
        if (!commMaster.Connected)
            Close();
    }
}
