using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Xml.Serialization;
using ASAP2Demo;
using bravelia.Comm.CAN;
using bravelia.Comm.LIN;
using Stubs.Bus;
using Xunit;

namespace Tests
{
    public class CanCoreTests
    {
        private sealed class Client
        {
            internal readonly List<CANFrame> Frames = new List<CANFrame>();
            internal readonly ManualResetEvent Got = new ManualResetEvent(false);

            internal void OnFrame(object sender, CANEventArgs e)
            {
                lock (Frames)
                    Frames.Add(e.Frame);
                Got.Set();
            }
        }

        /// <summary>
        /// Two providers on one channel of the bus stand-in: each frame the one sends reaches, on
        /// the other, only the clients registered for its ID (standard, extended, FD).
        /// </summary>
        [Fact]
        public void FramesReachOnlyTheClientsRegisteredForTheirID()
        {
            var config = new CANConfiguration { Channel = 6, Baudrate = CANBaudrate._500kBit, BaudrateFD = CANFDBaudrate._2MBit };
            using (var ecu = new SimulatorCAN())
            using (var tool = new SimulatorCAN())
            {
                Assert.True(ecu.open(config));
                Assert.True(tool.open(new CANConfiguration { Channel = 7, Baudrate = CANBaudrate._500kBit, BaudrateFD = CANFDBaudrate._2MBit }));
                Client std = new Client(), ext = new Client(), fd = new Client();
                ecu.registerClient(0x7E0, std.OnFrame);
                ecu.registerClient(new uint[] { 0x80001234, 0x80005678 }, ext.OnFrame);
                ecu.registerClient(0x123, fd.OnFrame);
                ecu.registerClient(0x456, fd.OnFrame);
                ecu.unregisterClient(fd.OnFrame);
                ecu.registerClient(0x700, fd.OnFrame);
                Assert.Equal(3, ecu.ClientCount);

                tool.send(0x7DF, new byte[] { 1 }, true);
                tool.send(0x123, new byte[] { 2 }, true);
                tool.send(0x7E0, new byte[] { 0x02, 0x10, 0x01 }, true);
                tool.send(0x00001234, new byte[] { 3 }, true);
                tool.send(0x80001234, new byte[] { 4, 5 }, true);
                Assert.Equal(64, tool.sendMsg(0x700, Enumerable.Range(0, 50).Select(i => (byte)i).ToArray(), false, 0, 0xAA));

                Assert.True(std.Got.WaitOne(5000) && ext.Got.WaitOne(5000) && fd.Got.WaitOne(5000));
                Thread.Sleep(200);
                Assert.Equal(new uint[] { 0x7E0 }, std.Frames.Select(f => f.ID));
                Assert.Equal(new byte[] { 0x02, 0x10, 0x01 }, std.Frames[0].Data);
                Assert.Equal(new uint[] { 0x80001234 }, ext.Frames.Select(f => f.ID));
                Assert.Equal(new uint[] { 0x700 }, fd.Frames.Select(f => f.ID));
                Assert.Equal(FrameType.FD | FrameType.BRS, fd.Frames[0].Type);
                Assert.Equal(64, fd.Frames[0].Data.Length);
                Assert.Equal(0xAA, fd.Frames[0].Data[63]);
                Assert.Equal(6, tool.FramesSent);
                Assert.Equal(6, ecu.FramesReceived);
            }
        }

        /// <summary>
        /// The simulator entry of the provider list, stored in and read back from its XML setting,
        /// creates its provider by assembly and type name and opens it when activated.
        /// </summary>
        [Fact]
        public void ProviderConfigurationFromXmlSettingOpensItsProvider()
        {
            var list = new CANProviderConfigurationList();
            var entry = new CANProviderConfiguration(CANProviderConfigurationList.Defaults.Single(c => c.AssemblyName == "Simulator"));
            entry.Configuration.Channel = 5;
            entry.State = ProviderState.Configured;
            list.Add(entry);
            var serializer = new XmlSerializer(typeof(CANProviderConfigurationList));
            var text = new StringWriter();
            serializer.Serialize(text, list);
            var read = (CANProviderConfigurationList)serializer.Deserialize(new StringReader(text.ToString()));

            var cfg = read.Single();
            Assert.Equal(ProviderState.Configured, cfg.State);
            Assert.True(cfg.reConfigure(true, null));
            try
            {
                Assert.Equal(ProviderState.Activated, cfg.State);
                Assert.IsType<SimulatorCAN>(cfg.Provider);
                Assert.True(cfg.Activated);
                Assert.Equal("Simulator_Ch6", cfg.ToString());
            }
            finally
            {
                cfg.Provider.Dispose();
            }

            // A listed provider whose driver cannot be loaded stays configured, not activated.
            var kvaser = new CANProviderConfiguration(CANProviderConfigurationList.Defaults.Single(c => c.TypeName.EndsWith(".KvaserCAN")));
            kvaser.State = ProviderState.Configured;
            Assert.False(kvaser.reConfigure(true, null));
            Assert.Equal(ProviderState.Configured, kvaser.State);
        }

        /// <summary>
        /// The vendor entries of the CAN and LIN provider lists create their providers by assembly
        /// and type name; each fails on its vendor library, which is missing here, not on its type.
        /// </summary>
        [Fact]
        public void VendorProvidersOfTheListsFailOnlyOnTheirMissingLibrary()
        {
            var types = new[] { "IntrepidCAN", "NIXNET", "VectorCAN", "KvaserLIN", "IXXATLIN" };
            var entries = CANProviderConfigurationList.Defaults.Select(c => Tuple.Create(c.AssemblyName, c.TypeName))
                .Concat(LINProviderConfigurationList.createDefaults(new LINProviderConfigurationList()).Select(c => Tuple.Create(c.AssemblyName, c.TypeName)))
                .Where(e => types.Contains(e.Item2.Split('.').Last())).ToList();
            Assert.Equal(types.Length, entries.Count);
            foreach (var entry in entries)
            {
                Exception ex = Record.Exception(() =>
                {
                    // The CAN providers and Kvaser LIN load their library when created, IXXAT LIN when opened.
                    var provider = (ILINProvider)Activator.CreateInstance(entry.Item1, entry.Item2).Unwrap();
                    provider.open(new LINConfiguration());
                });
                Assert.IsType<DllNotFoundException>(ex is System.Reflection.TargetInvocationException ? ex.InnerException : ex);
            }
        }
    }
}
