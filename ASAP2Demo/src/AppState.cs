/*
 * Starts the desktop application. Run reads the command-line arguments into a private dictionary,
 * sends log output to a file under the user's local application data folder, and routes both
 * unhandled-exception paths to one handler. It then blocks in the Windows Forms message loop on
 * the main window. The handler logs the exception, writes it to the main window's log while that
 * window is alive, and shows a message box. A separate static table maps six feature names to
 * fixed decimal costs.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using bravelia;
using bravelia.ASAP2;
using bravelia.Helpers;
using AppBase;
using System.Threading;
using bravelia.Logging;
using ASAP2Demo;

#region class AppState
internal static class AppState
{
	#region static members

	private static MainView mainForm;

	private static readonly KeyValueDictionary argList = new KeyValueDictionary();

	private static readonly ILog log = LogManager.GetLogger(typeof(AppState));

	public static readonly string ConfigFilePath = Path.Combine(Application.StartupPath, StringTable.aho(-1570952430));

	#endregion

	/// <summary>
	/// Parses the command line, sets up logging and the handlers of unhandled exceptions, then
	/// runs the main window until it closes.
	/// </summary>
	internal static void Run()
	{
		string[] args = Environment.GetCommandLineArgs();
		// The loop starts at index 1 because element 0 of GetCommandLineArgs is the program
		// itself, not an argument.
		for (int i = 1; i < args.Length; i++)
			argList.add(args[i]);

		LogManager.configureLogOutput(Path.Combine(Application.StartupPath, "log4net.config"),
			Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), Application.ProductName, Application.ProductName + ".log"));

		// ExceptionObject is typed object, so a thrown value that is not an Exception reaches
		// onException as null, and the log entry and message box then carry no message text.
		GlobalEventHandlers.UnhandledExceptionHandler = (sender, e) => onException(e.ExceptionObject as Exception);
		GlobalEventHandlers.ThreadExceptionHandler = (sender, e) => onException(e.Exception);
		AppDomain.CurrentDomain.UnhandledException += GlobalEventHandlers.UnhandledExceptionHandler;
		// SetUnhandledExceptionMode throws if a window already exists, so this setup must stay
		// ahead of the MainView construction below.
		Application.SetUnhandledExceptionMode(UnhandledExceptionMode.CatchException);
		Application.ThreadException += GlobalEventHandlers.ThreadExceptionHandler;

		Application.EnableVisualStyles();
		Application.SetCompatibleTextRenderingDefault(false);
		log.Info("Starting " + Application.ProductName);
		mainForm = new MainView();
		Application.Run(mainForm);
	}

	/// <summary>
	/// The main window, null before Run creates it.
	/// </summary>
	internal static MainView GetMainView() => mainForm;

	/// <summary>
	/// Logs an exception nobody caught and tells the user.
	/// </summary>
	private static void onException(Exception ex)
	{
		log.Fatal("Unhandled exception", ex);
		// The window is null if the failure happens before Run creates it, and disposed after it
		// closes; in both cases only the log and the message box report the exception.
		if (mainForm != null && !mainForm.IsDisposed)
			mainForm.addLogEntry(LogCtrl.LogLevel.Error, ex?.Message, ex);
		MessageBox.Show(mainForm, ex?.Message, Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Error);
	}

	#region class KeyValueDictionary
	private sealed class KeyValueDictionary : Dictionary<string, string>
	{
		private static readonly char[] separators = new char[] { ':', '=' };

		/// <summary>
		/// Adds an argument "-key:value", "/key=value" or "key"; a key without value gets an empty
		/// one.
		/// </summary>
		internal void add(string arg)
		{
			// Leading dashes and slashes are stripped, and the rest is split at the first ':' or
			// '=' only. For example, "-level:3" gives key "level" and value "3", and "/path=a=b"
			// gives "path" and "a=b". The indexer overwrites, so a repeated key keeps its last
			// value.
			string[] parts = arg.TrimStart('-', '/').Split(separators, 2);
			this[parts[0]] = parts.Length > 1 ? parts[1] : string.Empty;
		}
	}
	#endregion

	#region Application Thread Exception
	private static class GlobalEventHandlers
	{
		public static UnhandledExceptionEventHandler UnhandledExceptionHandler;
		public static ThreadExceptionEventHandler ThreadExceptionHandler;
		public static EventHandler EventHandlerOne;
		public static EventHandler EventHandlerTwo;
	}
	#endregion
}
#endregion

#region class CostTable
internal sealed class CostTable : Dictionary<string, decimal>
{
	/// <summary>
	/// Built once in the static constructor; jf hands out this same instance, so a change made
	/// through it is seen by every later caller.
	/// </summary>
	private static readonly CostTable defaultCosts;

	static CostTable()
	{
		defaultCosts = new CostTable
		{
			{ StringTable.aho(-1570952661), 200m },
			{ StringTable.aho(-1570952635), 150m },
			{ StringTable.aho(-1570952590), 50m },
			{ StringTable.aho(-1570947370), 200m },
			{ StringTable.aho(-1570952597), 50m },
			{ StringTable.aho(-1570952826), 50m },
		};
	}

	/// <summary>
	/// The cost of each licensed feature.
	/// </summary>
	internal static CostTable jf() => defaultCosts;
}
#endregion
