using System;
using System.Threading;
using Xunit;

namespace Tests
{
    internal static class UiThread
    {
        /// <summary>
        /// Runs the action on a thread of its own for the windows and dialogs, as the program's UI
        /// thread; an exception there fails the test.
        /// </summary>
        internal static void run(Action action)
        {
            Exception error = null;
            var ui = new Thread(() =>
            {
                try { action(); }
                catch (Exception e) { error = e; }
            });
            ui.SetApartmentState(ApartmentState.STA);
            ui.Start();
            ui.Join();
            Assert.Null(error);
        }
    }
}
