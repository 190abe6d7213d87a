// Part of the USB device stand-in (see Bus.cs): a simulated Microchip HID bootloader (a PIC18 with
// one program memory region). It answers the commands that HIDBootloader sends, in 65-byte reports
// (report ID 0, command, little-endian address, size, data right-aligned in a 56-byte block), over
// a flash array that, as real flash, programming can only clear bits of and erasing sets to 0xFF.
using System;

namespace UsbDevices
{
    public sealed class HidBootloaderDevice : HidDevice
    {
        public const uint ProgramMemoryAddress = 0x1000;
        private const int BlockSize = 56;

        /// <summary>
        /// Program memory from ProgramMemoryAddress on. It starts fully programmed (all bits
        /// cleared), as with old firmware, so new firmware only goes in after an erase.
        /// </summary>
        public readonly byte[] Flash = new byte[0x7000];

        internal HidBootloaderDevice()
            : base(@"\\?\hid#vid_04d8&pid_003c#7&1d4b2a7&0&0000#{4d1e55b2-f16f-11cf-88cb-001111000030}",
                0x04D8, 0x003C, 0x0002, 65, 65, 0)
        {
        }

        internal override string Manufacturer { get { return "Microchip Technology Inc."; } }
        internal override string Product { get { return "HID Bootloader"; } }
        internal override string Serial { get { return null; } }

        internal override void OnOutputReport(byte[] report)
        {
            uint address = BitConverter.ToUInt32(report, 2);
            int size = report[6];
            long offset = (long)address - ProgramMemoryAddress;
            bool inFlash = offset >= 0 && size <= BlockSize && offset + size <= Flash.Length;
            switch (report[1])
            {
                case 0x02: // query: block size, family PIC18, the program memory region, end of list
                {
                    var answer = new byte[16];
                    answer[1] = 0x02;
                    answer[2] = BlockSize;
                    answer[3] = 0x01;
                    answer[4] = 0x01;
                    BitConverter.GetBytes(ProgramMemoryAddress).CopyTo(answer, 5);
                    BitConverter.GetBytes((uint)Flash.Length).CopyTo(answer, 9);
                    answer[13] = 0xFF;
                    SendInputReport(answer);
                    break;
                }
                case 0x04: // erase
                    for (int i = 0; i < Flash.Length; i++)
                    {
                        Flash[i] = 0xFF;
                    }
                    break;
                case 0x05: // program
                    for (int i = 0; inFlash && i < size; i++)
                    {
                        Flash[offset + i] &= report[7 + BlockSize - size + i];
                    }
                    break;
                case 0x07: // read
                    if (inFlash)
                    {
                        var answer = new byte[7 + BlockSize];
                        Array.Copy(report, 1, answer, 1, 6);
                        Array.Copy(Flash, offset, answer, 7 + BlockSize - size, size);
                        SendInputReport(answer);
                    }
                    break;
                // Lock configuration (0x03) has no configuration region to lock; flush (0x06) has
                // nothing left to write, as each block is written when it comes; reset (0x08)
                // leaves the flash as it is.
            }
        }
    }
}
