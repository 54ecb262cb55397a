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
/// <summary>
/// Static application state: the main form, parsed arguments, logger and config file path.
/// </summary>
internal static class AppState
{
	#region static members

	private static MainView mainForm;

	private static readonly KeyValueDictionary argList = new KeyValueDictionary();

	private static readonly ILog log = LogManager.GetLogger(typeof(AppState));

	/// <summary>
	/// The config file sits in the application's startup folder.
	/// </summary>
	public static readonly string ConfigFilePath = Path.Combine(Application.StartupPath, StringTable.aho(-1570952430));

	#endregion

	#region class KeyValueDictionary
	private sealed class KeyValueDictionary : Dictionary<string, string>
	{
		private static readonly char[] separators = new char[] { ':', '=' };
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
/// <summary>
/// Maps a string key to a decimal cost.
/// </summary>
internal sealed class CostTable : Dictionary<string, decimal>
{
	private static readonly CostTable defaultCosts;

	static CostTable()
	{
		// The collection initializer calls Add, so a duplicate key throws while the type
		// initializes. That surfaces as a TypeInitializationException on first use of CostTable.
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
}
#endregion
