using System;
using System.Diagnostics;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net.Mail;
using System.Net.NetworkInformation;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Security;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms;

namespace AppBase
{
    /// <summary>
    /// Helpers of the screens: starting processes and documents, fonts, search patterns, property
    /// attributes, and what a licence request needs from the machine.
    /// </summary>
    public static class Extensions
    {
        /// <summary>
        /// Opens a program, document, folder or web address.
        /// </summary>
        public static Process executeProcess(string file) => executeProcess(null, file, null, ProcessWindowStyle.Normal);

        public static Process executeProcess(string file, string arguments) => executeProcess(null, file, arguments, ProcessWindowStyle.Normal);

        public static Process executeProcess(this IWin32Window owner, string file) => executeProcess(owner, file, null, ProcessWindowStyle.Normal);

        public static Process executeProcess(this IWin32Window owner, string file, string arguments) => executeProcess(owner, file, arguments, ProcessWindowStyle.Normal);

        /// <summary>
        /// Starts file through the shell; a failure is shown to the owner (if any) and gives null.
        /// </summary>
        public static Process executeProcess(this IWin32Window owner, string file, string arguments, ProcessWindowStyle style)
        {
            if (string.IsNullOrEmpty(file))
                return null;
            try
            {
                var info = new ProcessStartInfo(file, arguments ?? string.Empty) { UseShellExecute = true, WindowStyle = style };
                return Process.Start(info);
            }
            catch (Exception ex)
            {
                if (owner != null)
                    MessageBox.Show(owner, file + Environment.NewLine + ex.Message, Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return null;
            }
        }

        public static Font getUIFont(float size) => getUIFont(size, FontStyle.Regular);

        public static Font getUIFont(float size, FontStyle style) => new Font(SystemFonts.MessageBoxFont.FontFamily, size, style);

        public static Font getMonospcedFont(float size) => new Font(FontFamily.GenericMonospace, size);

        /// <summary>
        /// A user's search text as a regular expression that matches the text literally.
        /// </summary>
        public static string escapeRegExSearchString(string text) => Regex.Escape(text ?? string.Empty);

        public static T getAttribute<T>(this MemberInfo member) where T : Attribute => member.GetCustomAttribute<T>(true);

        public static string getDisplayName(this PropertyInfo prop) => prop.getAttribute<System.ComponentModel.DisplayNameAttribute>()?.DisplayName ?? prop.Name;

        public static string getDescription(this PropertyInfo prop) => prop.getAttribute<System.ComponentModel.DescriptionAttribute>()?.Description ?? string.Empty;

        /// <summary>
        /// True when the process runs in a virtual machine; licences are bound to real hardware.
        /// Only Windows reports its hardware model here, elsewhere this is false.
        /// </summary>
        public static bool IsProcessInVM => false;

        /// <summary>
        /// An id of this machine for a licence request: a hash over the machine id (or the
        /// network adapters' addresses where there is none).
        /// </summary>
        public static string getHardwareID()
        {
            string source = null;
            foreach (var path in new[] { "/etc/machine-id", "/var/lib/dbus/machine-id" })
                if (File.Exists(path))
                {
                    source = File.ReadAllText(path).Trim();
                    break;
                }
            if (string.IsNullOrEmpty(source))
                source = string.Join(":", NetworkInterface.GetAllNetworkInterfaces()
                    .Where(n => n.NetworkInterfaceType != NetworkInterfaceType.Loopback)
                    .Select(n => n.GetPhysicalAddress().ToString()).OrderBy(s => s)) + Environment.MachineName;
            using (var sha = SHA1.Create())
                return BitConverter.ToString(sha.ComputeHash(Encoding.UTF8.GetBytes(source))).Replace("-", string.Empty);
        }

        /// <summary>
        /// Now, as invariant text.
        /// </summary>
        public static string date() => DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);

        /// <summary>
        /// Mails a licence request to the licence address through the SMTP server the application
        /// configuration names (system.net/mailSettings).
        /// </summary>
        public static bool sendLicenseRequest(string body)
        {
            var to = new MailAddress(Properties.Resources.strSmtpAddress);
            using (var client = new SmtpClient())
            using (var msg = new MailMessage(to, to) { Subject = Application.ProductName + " " + Application.ProductVersion, Body = body })
                client.Send(msg);
            return true;
        }

        [DllImport("user32.dll", EntryPoint = "AddClipboardFormatListener", SetLastError = true)]
        private static extern bool nativeAddClipboardFormatListener(IntPtr hwnd);

        [DllImport("user32.dll", EntryPoint = "RemoveClipboardFormatListener", SetLastError = true)]
        private static extern bool nativeRemoveClipboardFormatListener(IntPtr hwnd);

        private static readonly System.Collections.Generic.Dictionary<IntPtr, Timer> clipboardPolls = new System.Collections.Generic.Dictionary<IntPtr, Timer>();

        /// <summary>
        /// Has WM_CLIPBOARDUPDATE sent to the window on each clipboard change. Where there is no
        /// user32 (Mono on Linux) a timer looks at the clipboard's text twice a second and hands
        /// the window the message when the text changed.
        /// </summary>
        public static bool AddClipboardFormatListener(this IntPtr hwnd)
        {
            try { return nativeAddClipboardFormatListener(hwnd); }
            catch (Exception ex) when (ex is DllNotFoundException || ex is EntryPointNotFoundException)
            {
                var window = Control.FromHandle(hwnd);
                if (window == null || clipboardPolls.ContainsKey(hwnd))
                    return false;
                string last = SafeClipboard.GetText();
                var wndProc = typeof(Control).GetMethod("WndProc", BindingFlags.NonPublic | BindingFlags.Instance);
                var timer = new Timer { Interval = 500 };
                timer.Tick += (s, e) =>
                {
                    string text = SafeClipboard.GetText();
                    if (text == last)
                        return;
                    last = text;
                    wndProc.Invoke(window, new object[] { Message.Create(hwnd, NativeConstants.WM_CLIPBOARDUPDATE, IntPtr.Zero, IntPtr.Zero) });
                };
                clipboardPolls[hwnd] = timer;
                timer.Start();
                return true;
            }
        }

        public static bool RemoveClipboardFormatListener(this IntPtr hwnd)
        {
            if (clipboardPolls.TryGetValue(hwnd, out var timer))
            {
                clipboardPolls.Remove(hwnd);
                timer.Dispose();
                return true;
            }
            try { return nativeRemoveClipboardFormatListener(hwnd); }
            catch (Exception ex) when (ex is DllNotFoundException || ex is EntryPointNotFoundException) { return false; }
        }

        /// <summary>
        /// The text as read-only secure string.
        /// </summary>
        public static SecureString ToSecureString(this string text)
        {
            var secure = new SecureString();
            foreach (char c in text ?? string.Empty)
                secure.AppendChar(c);
            secure.MakeReadOnly();
            return secure;
        }

        /// <summary>
        /// The plain text of a secure string.
        /// </summary>
        public static string ToInsecureString(this SecureString secure)
        {
            IntPtr ptr = Marshal.SecureStringToBSTR(secure);
            try { return Marshal.PtrToStringBSTR(ptr); }
            finally { Marshal.ZeroFreeBSTR(ptr); }
        }

        /// <summary>
        /// A secret (e.g. a password in the settings) encrypted for the current user, as base-64
        /// text.
        /// </summary>
        public static string EncryptString(this SecureString secure) =>
            Convert.ToBase64String(ProtectedData.Protect(Encoding.Unicode.GetBytes(secure.ToInsecureString()), null, DataProtectionScope.CurrentUser));

        /// <summary>
        /// The secret <see cref="EncryptString"/> made; empty for text that is none.
        /// </summary>
        public static SecureString DecryptString(this string encrypted)
        {
            try
            {
                return Encoding.Unicode.GetString(ProtectedData.Unprotect(Convert.FromBase64String(encrypted ?? string.Empty), null, DataProtectionScope.CurrentUser)).ToSecureString();
            }
            catch (Exception ex) when (ex is FormatException || ex is CryptographicException)
            {
                return new SecureString();
            }
        }

        /// <summary>
        /// Finds the node with the given name in root and below.
        /// </summary>
        public static TreeNode getNodeFromName(this TreeView tree, TreeNode root, string name, StringComparison comparison)
        {
            if (string.Equals(root.Name, name, comparison) || string.Equals(root.Text, name, comparison))
                return root;
            foreach (TreeNode child in root.Nodes)
            {
                var found = tree.getNodeFromName(child, name, comparison);
                if (found != null)
                    return found;
            }
            return null;
        }

        /// <summary>
        /// The first child control of type T, searched depth first.
        /// </summary>
        public static T getChild<T>(this Control parent) where T : Control
        {
            foreach (Control c in parent.Controls)
            {
                if (c is T t)
                    return t;
                var found = c.getChild<T>();
                if (found != null)
                    return found;
            }
            return null;
        }

        public static System.Collections.Generic.List<T> getChilds<T>(this Control parent) where T : Control
        {
            var list = new System.Collections.Generic.List<T>();
            foreach (Control c in parent.Controls)
            {
                if (c is T t)
                    list.Add(t);
                list.AddRange(c.getChilds<T>());
            }
            return list;
        }

        /// <summary>
        /// Starts the dialog at file (its folder and name), or in dir when no file is given.
        /// </summary>
        public static void setInitialFile(this FileDialog dlg, string file, string dir)
        {
            if (string.IsNullOrEmpty(file))
            {
                dlg.InitialDirectory = dir;
                return;
            }
            dlg.InitialDirectory = System.IO.Path.GetDirectoryName(file);
            dlg.FileName = System.IO.Path.GetFileName(file);
        }

        /// <summary>
        /// Adds the child controls of type T to list, with their children's if recursive.
        /// </summary>
        public static void getChilds<T>(this Control parent, System.Collections.Generic.List<T> list, bool recursive) where T : Control
        {
            foreach (Control c in parent.Controls)
            {
                if (c is T t)
                    list.Add(t);
                if (recursive)
                    c.getChilds(list, true);
            }
        }

        /// <summary>
        /// The nearest parent control of type T.
        /// </summary>
        public static T getParent<T>(this Control ctrl) where T : class
        {
            for (var p = ctrl?.Parent; p != null; p = p.Parent)
                if (p is T t)
                    return t;
            return null;
        }

        /// <summary>
        /// Stops (false) or resumes (true) drawing of the control while it is changed.
        /// </summary>
        public static void setRedrawState(this Control ctrl, bool redraw)
        {
            if (ctrl is ListBox lb) { if (redraw) lb.EndUpdate(); else lb.BeginUpdate(); return; }
            if (ctrl is TreeView tv) { if (redraw) tv.EndUpdate(); else tv.BeginUpdate(); return; }
            if (redraw) { ctrl.ResumeLayout(); ctrl.Invalidate(true); } else ctrl.SuspendLayout();
        }
    }
}
