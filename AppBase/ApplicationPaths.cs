using System;
using System.IO;
using System.Windows.Forms;

namespace AppBase
{
    /// <summary>
    /// The application's folders and its preset file dialogs.
    /// </summary>
    public static class ApplicationPaths
    {
        /// <summary>
        /// A folder for temporary files of this application; made on first use.
        /// </summary>
        public static string getTempPath()
        {
            var path = Path.Combine(Path.GetTempPath(), Application.ProductName);
            Directory.CreateDirectory(path);
            return path;
        }

        /// <summary>
        /// The data folder shared by all users and versions of this application; made on first use.
        /// </summary>
        public static string getUnversionedCommonAppDataPath()
        {
            var path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), Application.CompanyName, Application.ProductName);
            try { Directory.CreateDirectory(path); }
            catch (UnauthorizedAccessException)
            {
                // Where the machine-wide folder is not writable the user's own one takes its place.
                path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), Application.CompanyName, Application.ProductName);
                Directory.CreateDirectory(path);
            }
            return path;
        }

        public static OpenFileDialog getOpenFileDlg() => new OpenFileDialog { RestoreDirectory = true, CheckFileExists = true };

        public static SaveFileDialog getSaveFileDlg() => new SaveFileDialog { RestoreDirectory = true, OverwritePrompt = true };

        public static FolderBrowserDialog getFolderBrwoserDlg() => new FolderBrowserDialog { ShowNewFolderButton = true };

        /// <summary>
        /// Sets title, start folder (the folder of path, or path itself) and filter of an open
        /// dialog.
        /// </summary>
        public static void initOpenDlg(FileDialog dlg, string title, string path, string filter)
        {
            dlg.Title = title;
            dlg.Filter = filter;
            if (!string.IsNullOrEmpty(path))
            {
                dlg.InitialDirectory = Directory.Exists(path) ? path : Path.GetDirectoryName(path);
                if (File.Exists(path))
                    dlg.FileName = Path.GetFileName(path);
            }
        }
    }

    /// <summary>
    /// Clipboard access that does not throw when another program holds the clipboard.
    /// </summary>
    public static class SafeClipboard
    {
        public static void SetText(string text)
        {
            if (string.IsNullOrEmpty(text))
                return;
            try { Clipboard.SetText(text); }
            catch (System.Runtime.InteropServices.ExternalException) { }
        }

        public static void SetData(string format, object data)
        {
            try { Clipboard.SetData(format, data); }
            catch (System.Runtime.InteropServices.ExternalException) { }
        }

        /// <summary>
        /// The clipboard's text, empty when there is none or the clipboard is busy.
        /// </summary>
        public static string GetText()
        {
            try { return Clipboard.ContainsText() ? Clipboard.GetText() : string.Empty; }
            catch (System.Runtime.InteropServices.ExternalException) { return string.Empty; }
        }
    }

    /// <summary>
    /// Colours the forms use for states.
    /// </summary>
    public static class AppTheme
    {
        public static readonly System.Drawing.Color FormColorOk = System.Drawing.Color.DarkGreen;
        public static readonly System.Drawing.Color FormColorError = System.Drawing.Color.Red;
    }

    /// <summary>
    /// Window messages the controls handle.
    /// </summary>
    public static class NativeConstants
    {
        public const int WM_CLIPBOARDUPDATE = 0x031D;
    }

    /// <summary>
    /// Texts shared by several dialogs: menu entries, column headers and questions (the texts
    /// never shipped; each holds its own name).
    /// </summary>
    public static class CommonStrings
    {
        public const string CMNew = "CMNew";
        public const string CMEdit = "CMEdit";
        public const string CMEditShortcut = "CMEditShortcut";
        public const string CMDelete = "CMDelete";
        public const string CMDeleteShortcut = "CMDeleteShortcut";
        public const string CMRename = "CMRename";
        public const string CNLbName = "CNLbName";
        public const string CSConfirmLose = "CSConfirmLose";
        public const string CSHdrValue = "CSHdrValue";
        public const string CSHdrDescription = "CSHdrDescription";
        public const string DLDBCVTabsCaption = "DLDBCVTabsCaption";
        public const string DLDBCVTabsText = "DLDBCVTabsText";
        public const string DLRenameVT = "DLRenameVT";
    }
}
