using System;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using ASAP2Demo;
using ASAP2Demo.CAN;
using bravelia.Comm.CAN;
using Stubs.Bus;
using Xunit;

namespace Tests
{
    public class CanScreenTests
    {
        private static T field<T>(object o, string name)
        {
            return (T)o.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(o);
        }

        /// <summary>
        /// A new CAN interface as the user makes it: the provider "Simulator" and port "Ch 8" chosen
        /// in the CAN configuration dialog, OK, then activated as the CAN interfaces view does;
        /// its frames reach a node on the channel wired to it (channel 6 with 7).
        /// </summary>
        [Fact]
        public void ConfigurationDialogSetsUpTheSimulatorWhoseFramesReachTheWiredChannel()
        {
            Exception error = null;
            var ui = new Thread(() =>
            {
                try
                {
                    CANProviderConfiguration cp;
                    using (var dlg = new CANConfDlg())
                    {
                        var hardware = field<ComboBox>(dlg, "cbCANHardware");
                        hardware.SelectedItem = "Simulator";
                        dlg.GetType().GetMethod("OnCANHardwareIndexChanged", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(dlg, new object[] { hardware, EventArgs.Empty });
                        field<ComboBox>(dlg, "cbPort").SelectedItem = "Ch 8";
                        dlg.GetType().GetMethod("OnButtonClicked", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(dlg, new object[] { dlg.getButton(AppBase.DialogForm.ButtonsType.OK), EventArgs.Empty });
                        cp = dlg.GetSelectedProvider();
                    }
                    Assert.Equal(7, cp.Configuration.Channel);
                    cp.State = ProviderState.Configured;
                    Assert.True(cp.reConfigure(true, null));
                    using (var node = new SimulatorCAN())
                    {
                        var got = new ManualResetEvent(false);
                        CANFrame frame = null;
                        Assert.True(node.open(new CANConfiguration { Channel = 6 }));
                        node.registerClient(0x123u, (sender, e) => { frame = e.Frame; got.Set(); });
                        Assert.Equal(2, cp.Provider.send(0x123, new byte[] { 1, 2 }, FrameType.CAN20B));
                        Assert.True(got.WaitOne(5000));
                        Assert.Equal(new byte[] { 1, 2 }, frame.Data);
                    }
                    cp.reConfigure(false, null);
                }
                catch (Exception e) { error = e; }
            });
            ui.SetApartmentState(ApartmentState.STA);
            ui.Start();
            ui.Join();
            Assert.Null(error);
        }
    }
}
