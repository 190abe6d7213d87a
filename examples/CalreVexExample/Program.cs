/*
 * Drives three device paths in turn. It enumerates HID devices through HidIO, printing each one's
 * identity and report sizes and remembering the path of the device with the given vendor and
 * product ID. It then opens the first CP2110 through a CP2110StreamCollection bound to a form's
 * window handle, configures its UART, writes a text and reads it back. Last, it converts an Intel
 * HEX image into the bootloader's program region, erases, programs and reads the region back. The
 * exit code is 0 when the read-back matches and 1 otherwise.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using CalreVex.Bootloaders.MicroChip;
using CalreVex.Converters;
using CalreVex.IO.USB;
using CalreVex.IO.USB.CP2110;

namespace CalreVexExample
{
    /// <summary>
    /// Lists the attached HID devices, sends text through a CP2110 and reads it back, then flashes
    /// a firmware image through a Microchip HID bootloader and reads it back to verify it.
    /// </summary>
    public static class Program
    {
        /// <summary>
        /// Intel HEX text that IntelHexConverter.ToBinary writes into the program region found
        /// below.
        /// </summary>
        private const string Firmware =
            ":020000040000FA\n" +
            ":10100000000306090C0F1215181B1E2124272A2D78\n" +
            ":10101000303336393C3F4245484B4E5154575A5D68\n" +
            ":10102000606366696C6F7275787B7E8184878A8D58\n" +
            ":10103000909396999C9FA2A5A8ABAEB1B4B7BABD48\n" +
            ":06104000EF04F0001200B5\n" +
            ":00000001FF\n";

        /// <summary>
        /// The Form created below needs a single-threaded apartment.
        /// </summary>
        [STAThread]
        public static int Main()
        {
            string bootloaderPath = null;
            foreach (string path in HidIO.GetDevicePathNames())
            {
                using (var hid = new HidIO(path))
                {
                    Console.WriteLine("{0:X4}:{1:X4} v{2:X4} {3} / {4}, reports in {5}, out {6}, feature {7}",
                        hid.VendorID, hid.ProductID, hid.VersionNumber, hid.GetManufacturerString(), hid.GetProductString(),
                        hid.InputReportByteLength, hid.OutputReportByteLength, hid.FeatureReportByteLength);
                    // When several devices match, the last one enumerated is kept; when none
                    // matches, bootloaderPath stays null until it reaches HidIO further down.
                    if (hid.VendorID == 0x04D8 && hid.ProductID == 0x003C)
                        bootloaderPath = path;
                }
            }

            // The live list of CP2110s follows device notifications sent to a window.
            using (var form = new Form())
            using (var bridges = new CP2110StreamCollection(form.Handle))
            {
                // Scan fills the collection before First reads it; if no CP2110 is found, First
                // throws InvalidOperationException.
                bridges.Scan();
                CP2110Stream uart = bridges.First();
                // 9600 baud, eight data bits, no parity, short stop bit and no flow control; the
                // UART is enabled only after this.
                uart.SetUartConfiguration(9600, DataBits.EightBits, Parity.None, StopBits.Short, FlowControl.None);
                uart.UartEnable = true;
                VersionInfo version = uart.GetVersionInformation();
                // The serial slot formats the stream object itself through its ToString.
                Console.WriteLine("CP2110 part {0:X2} version {1}, serial {2}", version.PartNumber, version.DeviceVersion, uart);
                byte[] sent = Encoding.ASCII.GetBytes("Hello through the CP2110");
                uart.Write(sent, 0, sent.Length);
                var received = new byte[sent.Length];
                // Read may return fewer bytes than requested, so only count bytes are decoded.
                int count = uart.Read(received, 0, received.Length);
                Console.WriteLine("UART echo: " + Encoding.ASCII.GetString(received, 0, count));
            }

            var bootloader = new HIDBootloader(new HidIO(bootloaderPath));
            bootloader.QueryDevice();
            // First throws if QueryDevice reported no program-memory region.
            HIDBootloader.MemoryRegion program = bootloader.MemoryRegions.First(r => r.Type == HIDBootloader.MemoryRegionTypes.REGION_PROGRAM_MEM);
            IntelHexConverter.ToBinary(new StringReader(Firmware), program);
            // The calls go in the order query, convert, erase, program, then read back.
            bootloader.Erase();
            bootloader.Program(program);
            HIDBootloader.MemoryRegion check = program;
            // A zero-filled stream as long as the programmed data receives the read-back.
            check.Data = new MemoryStream(new byte[program.Data.Length]);
            bootloader.Read(check);
            // Compares the two images byte for byte; the result decides both the message and the
            // exit code.
            bool verified = check.Data.ToArray().SequenceEqual(program.Data.ToArray());
            bootloader.Close();
            Console.WriteLine("Flashed {0} bytes at 0x{1:X}: {2}", program.Data.Length, program.Address, verified ? "verified" : "MISMATCH");
            return verified ? 0 : 1;
        }
    }
}
