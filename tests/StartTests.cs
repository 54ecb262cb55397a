using System;
using System.Threading;
using System.Windows.Forms;
using ASAP2Demo;
using Xunit;

// The tests share loopback ports and answer within fixed timeouts: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    public class StartTests
    {
        /// <summary>
        /// Runs the program's entry point on a UI thread of its own, waits for the main window to be
        /// shown with its dock panel, and closes it.
        /// </summary>
        [Fact]
        public void ProgramShowsTheMainWindowAndEndsWhenItCloses()
        {
            Exception error = null;
            var ui = new Thread(() =>
            {
                try { typeof(MainView).Assembly.EntryPoint.Invoke(null, null); }
                catch (Exception e) { error = e; }
            });
            ui.SetApartmentState(ApartmentState.STA);
            ui.Start();

            MainView view = null;
            var until = DateTime.Now.AddSeconds(60);
            while (!((view = AppState.GetMainView()) is object && view.IsHandleCreated && (bool)view.Invoke(new Func<bool>(() => view.Visible))))
            {
                Assert.True(DateTime.Now < until, "the main window was not shown");
                Thread.Sleep(100);
            }
            Assert.True((bool)view.Invoke(new Func<bool>(() => view.Controls.Find("dockPanel", false).Length == 1)));

            view.Invoke(new Action(view.Close));
            Assert.True(ui.Join(30000), "the program did not end");
            Assert.Null(error);
        }
    }
}
