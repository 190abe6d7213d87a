/*
 * Exercises the CalreVex USB library end to end against the devices exposed by the Bus class. It
 * covers HID enumeration and raw reports through HidIO, the CP2110 UART bridge through
 * CP2110Stream, plug and unplug tracking with CP2110StreamCollection and DeviceManagement, and
 * flashing through HIDBootloader. Each test opens its own HidIO by path and disposes it. Device
 * state outlives a test, so several tests put back what they changed: feature values, the product
 * string and the plugged state. Tests that need a window handle first call XDisplay.Ensure.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using System.Xml.Serialization;
using CalreVex.Bootloaders.MicroChip;
using CalreVex.Converters;
using CalreVex.IO;
using CalreVex.IO.USB;
using CalreVex.IO.USB.CP2110;
using UsbDevices;
using Xunit;

namespace DRAVOLIA.Tests.CalreVex
{
    /// <summary>
    /// The library's jobs against the USB device stand-in (stubs/UsbDevices). One class, so the
    /// tests, which share the simulated devices, run one after the other.
    /// </summary>
    public class UsbDeviceTests
    {
        private static string PathOf(HidDevice device)
        {
            // Looks up the device's path in the enumeration with a case-insensitive match and
            // returns the enumerated spelling. Single throws if the device is absent or listed
            // twice, which fails the test early.
            return HidIO.GetDevicePathNames().Single(p => p.Equals(device.Path, StringComparison.OrdinalIgnoreCase));
        }

        [Fact]
        public void ListsTheAttachedHidDevices()
        {
            var paths = HidIO.GetDevicePathNames();

            // The order is checked too: the CP2110 first, then the bootloader.
            Assert.Equal(new[] { Bus.CP2110.Path, Bus.Bootloader.Path }, paths);
        }

        [Fact]
        public void OpensTheCP2110AndReadsWhoItIs()
        {
            using (var hid = new HidIO(PathOf(Bus.CP2110)))
            {
                Assert.Equal(0x10C4, hid.VendorID);
                Assert.Equal(0xEA80, hid.ProductID);
                Assert.Equal(0x0100, hid.VersionNumber);
                // The input, output and feature report lengths are each 64 bytes, the size used
                // for the report buffer below.
                Assert.Equal(new[] { 64, 64, 64 }, new[] { hid.InputReportByteLength, hid.OutputReportByteLength, hid.FeatureReportByteLength });
                Assert.Equal("Silicon Laboratories", hid.GetManufacturerString());
                Assert.Equal("CP2110 HID USB-to-UART Bridge", hid.GetProductString());
                Assert.Equal("0001", hid.GetSerialNumberString());
            }
        }

        [Fact]
        public void ExchangesRawFeatureInputAndOutputReports()
        {
            using (var hid = new HidIO(PathOf(Bus.CP2110)))
            using (var received = new BlockingCollectionOfReports())
            {
                // SetFeature takes the report ID and the payload. GetFeature returns the whole
                // report, so the payload's first byte sits at index 1, after the ID.
                hid.SetFeature(0x41, new byte[] { 1 });
                Assert.Equal(1, hid.GetFeature(0x41)[1]);
                hid.NumberOfInputBuffers = 64;
                Assert.Equal(64, hid.NumberOfInputBuffers);
                Assert.Throws<System.ComponentModel.Win32Exception>(() => hid.NumberOfInputBuffers = 1);
                // A 64-byte payload plus its ID byte would need 65 bytes, one more than the
                // feature report length, and is refused.
                Assert.Throws<ArgumentOutOfRangeException>(() => hid.SetFeature(0x41, new byte[64]));

                // The handler is attached before StartInputReports, so no report raised by the
                // read thread is missed.
                hid.InputReportEvent += received.Add;
                hid.StartInputReports();
                var report = new byte[64];
                // Byte 0 is the report ID and the rest is data; the input that comes back must
                // carry the same ID and bytes.
                report[0] = 3;
                report[1] = (byte)'a';
                report[2] = (byte)'b';
                report[3] = (byte)'c';
                hid.WriteOutputReport(report, 0, report.Length);
                // Take waits up to five seconds for the event raised on the read thread.
                InputReportEventArgs input = received.Take();

                Assert.Equal(3, input.ReportId);
                Assert.Equal("abc", System.Text.Encoding.ASCII.GetString(input.GetReportData(), 0, 3));
                hid.Flush();
                // The feature value set at the start is put back to 0 so later tests find the
                // device as before.
                hid.SetFeature(0x41, new byte[] { 0 });
            }
        }

        [Fact]
        public void SendsUartBytesThroughTheCP2110AndReadsThemBack()
        {
            using (var uart = new CP2110Stream(new HidIO(PathOf(Bus.CP2110))))
            {
                // The UART is enabled for this test and disabled again at the end, so the device
                // returns to its earlier state.
                uart.UartEnable = true;
                // 150 bytes go out as reports of 63, 63 and 24.
                byte[] sent = Enumerable.Range(0, 150).Select(i => (byte)(i * 7)).ToArray();
                uart.Write(sent, 0, sent.Length);
                var received = new byte[sent.Length];
                int count = 0;
                // Read may return fewer bytes than asked for, so reads repeat until all 150 have
                // arrived. A zero return fails at once instead of looping forever.
                while (count < received.Length)
                {
                    int read = uart.Read(received, count, received.Length - count);
                    Assert.True(read > 0);
                    count += read;
                }

                Assert.Equal(sent, received);
                uart.UartEnable = false;
            }
        }

        [Fact]
        public void ReadingTheCP2110TimesOutWhenNoByteComes()
        {
            // The second argument sets the read timeout. With nothing sent, Read throws
            // TimeoutException rather than returning 0.
            using (var uart = new CP2110Stream(new HidIO(PathOf(Bus.CP2110)), 100))
            {
                Assert.Throws<TimeoutException>(() => uart.Read(new byte[1], 0, 1));
            }
        }

        [Fact]
        public void SetsAndReadsBackTheCP2110UartConfigurationAndLatch()
        {
            using (var uart = new CP2110Stream(new HidIO(PathOf(Bus.CP2110))))
            {
                // Every field is given a value, and reading them all back proves that each one was
                // stored.
                uart.SetUartConfiguration(57600, DataBits.SevenBits, Parity.Even, StopBits.Long, FlowControl.Hardware);
                uart.GetUartConfiguration(out uint baudRate, out DataBits dataBits, out Parity parity, out StopBits stopBits, out FlowControl flowControl);
                Assert.Equal(57600u, baudRate);
                Assert.Equal(new object[] { DataBits.SevenBits, Parity.Even, StopBits.Long, FlowControl.Hardware },
                    new object[] { dataBits, parity, stopBits, flowControl });
                // Values outside the defined members of StopBits and FlowControl are refused with
                // ArgumentException.
                Assert.Throws<ArgumentException>(() => uart.SetUartConfiguration(9600, DataBits.EightBits, Parity.None, (StopBits)2, FlowControl.None));
                Assert.Throws<ArgumentException>(() => uart.SetUartConfiguration(9600, DataBits.EightBits, Parity.None, StopBits.Short, (FlowControl)2));

                PinBitmask latch = uart.ReadLatch();
                // WriteLatch takes the new levels and a mask of pins to change. TX is in both and
                // goes high, GPIO9 is only in the mask and goes low, and the other pins keep their
                // levels.
                uart.WriteLatch(PinBitmask.TX, PinBitmask.TX | PinBitmask.GPIO9);
                Assert.Equal((latch | PinBitmask.TX) & ~PinBitmask.GPIO9, uart.ReadLatch());

                // The line break is started and seen through GetUartStatus, then stopped and seen
                // cleared.
                uart.TransmitLineBreak(100);
                uart.GetUartStatus(out ushort txFifo, out ushort rxFifo, out ErrorStatus errors, out bool lineBreak);
                Assert.True(lineBreak);
                uart.StopLineBreak();
                uart.GetUartStatus(out txFifo, out rxFifo, out errors, out lineBreak);
                Assert.False(lineBreak);
                // 126 is refused while 100 was accepted, so the break duration has an upper bound
                // between the two.
                Assert.Throws<ArgumentException>(() => uart.TransmitLineBreak(126));

                // After Reset the baud rate reads 115200 again, undoing the 57600 set above.
                uart.Reset();
                uart.GetUartConfiguration(out baudRate, out dataBits, out parity, out stopBits, out flowControl);
                Assert.Equal(115200u, baudRate);
            }
        }

        [Fact]
        public void CustomizesTheCP2110ThroughItsPinXmlUsbConfigurationStringsAndLocks()
        {
            using (var uart = new CP2110Stream(new HidIO(PathOf(Bus.CP2110))))
            {
                // The pin configuration goes through its XML form and back into the device.
                var serializer = new XmlSerializer(typeof(PinConfiguration));
                var xml = new StringWriter();
                PinConfiguration pins = uart.GetPinConfiguration();
                // Pin 1, the suspend settings and the RS485 level are changed, so the read-back
                // can tell whether they survived serialization.
                pins.Pins[1].Mode = Pin.Configuration.Function;
                pins.Suspend = new Suspend { Value = "1F", Mode = "3", Use = true };
                pins.RS485Level = RS485Level.ActiveHigh;
                serializer.Serialize(xml, pins);
                uart.SetPinConfiguration((PinConfiguration)serializer.Deserialize(new StringReader(xml.ToString())));
                PinConfiguration stored = uart.GetPinConfiguration();
                Assert.Equal(Pin.Configuration.Function, stored.Pins[1].Mode);
                // Pin 12 is checked by name to show that an untouched pin keeps its identity
                // through the round trip.
                Assert.Equal(Pin.Index.SuspendBar, stored.Pins[12].Name);
                Assert.Equal(new[] { "1F", "3" }, new[] { stored.Suspend.Value, stored.Suspend.Mode });
                Assert.True(stored.Suspend.Use);
                Assert.Equal(RS485Level.ActiveHigh, stored.RS485Level);

                // Only the fields named in the mask change.
                uart.SetUsbConfiguration(0x1234, 0x5678, 200, PowerMode.self_vregen, 0x0203, FlushBuffers.RxOnOpen, ConfigurationMask.Power | ConfigurationMask.ReleaseVersion);
                // The mask holds Power and ReleaseVersion, so 200 and 0x0203 are stored. VID, PID,
                // power mode and flush keep the device's values, as the expected array shows.
                uart.GetUSBConfiguration(out ushort vid, out ushort pid, out int power, out PowerMode powerMode, out ushort release, out FlushBuffers flush);
                Assert.Equal(new object[] { (ushort)0x10C4, (ushort)0xEA80, 200, PowerMode.bus, (ushort)0x0203, FlushBuffers.None },
                    new object[] { vid, pid, power, powerMode, release, flush });

                // The product string is saved first and restored afterwards, so later tests still
                // see the original name.
                string product = uart.GetProductString();
                uart.SetProductString("Water-jet head");
                Assert.Equal("Water-jet head", uart.GetProductString());
                uart.SetProductString(product);
                Assert.Equal("Silicon Laboratories", uart.GetManufacturerString());
                Assert.Equal(0x0A, uart.GetVersionInformation().PartNumber);
                // ~LockBits.SerialString sets every lock bit except the serial string's, and the
                // same value must read back.
                uart.SetLockbits(~LockBits.SerialString);
                Assert.Equal(~LockBits.SerialString, uart.GetLockbits());
            }
        }

        [Fact]
        public void FollowsCP2110sAsTheyArePluggedAndUnplugged()
        {
            // Creating a Form needs a display; form.Handle is the window handle the collection is
            // given.
            XDisplay.Ensure();
            using (var form = new Form())
            using (var bridges = new CP2110StreamCollection(form.Handle))
            {
                // Scan fills the collection with the bridges attached now; after that it follows
                // plugging and unplugging, as the next steps check.
                bridges.Scan();
                Assert.Equal(new[] { Bus.CP2110.Path }, bridges.Select(b => b.DevicePathName));
                try
                {
                    // Unplugging is undone in finally, so the CP2110 is back for the remaining
                    // tests even if the assertion fails.
                    Bus.Unplug(Bus.CP2110);
                    Assert.Empty(bridges);
                }
                finally
                {
                    Bus.Plug(Bus.CP2110);
                }
                // After replugging, the collection holds exactly one bridge again, and that bridge
                // can talk to the device.
                CP2110Stream bridge = Assert.Single(bridges);
                Assert.Equal("0001", bridge.GetSerialString());
            }
        }

        [Fact]
        public void HearsDeviceArrivalsAfterTheFormRecreatesItsWindow()
        {
            XDisplay.Ensure();
            using (var form = new Form())
            using (var devices = new DeviceManagement(form, Bus.HidGuid))
            {
                var arrived = new System.Collections.Generic.List<string>();
                devices.DeviceConnectEvent += (sender, e) => arrived.Add(e.DevicePathName);
                // The arrival below is heard only if DeviceManagement follows the form onto its
                // new window handle.
                form.ShowInTaskbar = false; // recreates the form's window
                Bus.Unplug(Bus.CP2110);
                Bus.Plug(Bus.CP2110);
                // Only the arrival is recorded; the removal adds nothing to this list.
                Assert.Equal(new[] { Bus.CP2110.Path }, arrived);
            }
        }

        [Fact]
        public void FlashesAHexImageThroughTheBootloaderAndReadsItBack()
        {
            // 70 bytes: one whole 56-byte block and a rest of 14.
            string hex = string.Join("\n",
                ":020000040000FA",
                ":10100000000306090C0F1215181B1E2124272A2D78",
                ":10101000303336393C3F4245484B4E5154575A5D68",
                ":10102000606366696C6F7275787B7E8184878A8D58",
                ":10103000909396999C9FA2A5A8ABAEB1B4B7BABD48",
                ":06104000EF04F0001200B5",
                ":00000001FF");
            // QueryDevice is called first; the memory regions read next come from its answer.
            var bootloader = new HIDBootloader(new HidIO(PathOf(Bus.Bootloader)));
            bootloader.QueryDevice();
            HIDBootloader.MemoryRegion program = Assert.Single(bootloader.MemoryRegions);
            Assert.Equal(HidBootloaderDevice.ProgramMemoryAddress, program.Address);
            // The image is placed in the region's stream at offsets relative to its Address and
            // left rewound for Program.
            IntelHexConverter.ToBinary(new StringReader(hex), program);
            // Erase comes before Program, on a blank device.
            bootloader.Erase();
            bootloader.Program(program);
            HIDBootloader.MemoryRegion check = program;
            // The read target is a zero-filled stream of the image's length, so Read fetches just
            // the programmed span.
            check.Data = new MemoryStream(new byte[program.Data.Length]);
            bootloader.Read(check);
            bootloader.Close();

            Assert.Equal(70, program.Data.Length);
            Assert.Equal(program.Data.ToArray(), check.Data.ToArray());
            // Byte 70, just past the image, still reads 0xFF, so nothing was written beyond the 70
            // bytes.
            Assert.Equal(0xFF, Bus.Bootloader.Flash[70]);
        }

        /// <summary>
        /// Collects input reports raised on the read thread for the test thread.
        /// </summary>
        private sealed class BlockingCollectionOfReports : IDisposable
        {
            /// <summary>
            /// BlockingCollection lets the read thread add reports while the test thread waits with
            /// a timeout, without further locking.
            /// </summary>
            private readonly System.Collections.Concurrent.BlockingCollection<InputReportEventArgs> reports =
                new System.Collections.Concurrent.BlockingCollection<InputReportEventArgs>();

            public void Add(object sender, InputReportEventArgs e)
            {
                reports.Add(e);
            }

            public InputReportEventArgs Take()
            {
                // A missing report fails the assertion with a message after five seconds, instead
                // of hanging the test run.
                Assert.True(reports.TryTake(out InputReportEventArgs report, 5000), "no input report");
                return report;
            }

            public void Dispose()
            {
                reports.Dispose();
            }
        }

        /// <summary>
        /// WinForms under Mono needs an X display: without one, an Xvfb is started that ends five
        /// seconds after its last client, this process, has gone.
        /// </summary>
        private static class XDisplay
        {
            /// <summary>
            /// The static readonly initializer runs Start once, on first use of the class, so every
            /// test that calls Ensure shares one display.
            /// </summary>
            private static readonly object started = Start();

            public static void Ensure()
            {
                // Reading the field is what triggers the one-time start; the assertion only uses
                // it.
                Assert.NotNull(started);
            }

            private static object Start()
            {
                // An existing DISPLAY, as in a desktop session, is used as it is.
                if (!string.IsNullOrEmpty(Environment.GetEnvironmentVariable("DISPLAY")))
                    return true;
                // Picks the first display number from 90 to 189 whose X socket file is absent,
                // taking that number as free.
                int display = Enumerable.Range(90, 100).First(n => !File.Exists("/tmp/.X11-unix/X" + n));
                // -nolisten tcp keeps the server on local sockets only; the server's output is
                // redirected away from the test output.
                Process.Start(new ProcessStartInfo("Xvfb", ":" + display + " -nolisten tcp -terminate 5")
                {
                    UseShellExecute = false,
                    RedirectStandardOutput = true,
                    RedirectStandardError = true,
                });
                // Waits up to about ten seconds, 100 checks 100 ms apart, for the socket file that
                // shows the server is up; it carries on even if the file never appears.
                for (int i = 0; i < 100 && !File.Exists("/tmp/.X11-unix/X" + display); i++)
                    Thread.Sleep(100);
                // Setting DISPLAY in this process lets WinForms, started later, connect to the new
                // server.
                Environment.SetEnvironmentVariable("DISPLAY", ":" + display);
                return true;
            }
        }
    }
}
