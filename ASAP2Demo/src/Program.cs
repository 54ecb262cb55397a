/*
 * Entry point that starts the application by handing control to AppState.Run on an STA thread.
 */
using System;
static class Program {
	[STAThread]
	private static void Main () {
		AppState.Run ();
	}
}
