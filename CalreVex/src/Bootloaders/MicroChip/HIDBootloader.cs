/*
 * Drives a device bootloader over HID by writing fixed-length output reports through a FileStream
 * opened on the HID handle, with byte 0 left as a zero report ID and byte 1 holding a command,
 * then reading input reports back. QueryDevice must run before Program or Read, because it sets
 * the block size they divide by (zero until then, so the division would throw) and fills
 * MemoryRegions. Program and Read split a region's Data into whole blocks plus a residual, each
 * request carrying the address it covers. Close sends a reset when the handle is still usable and
 * then disposes the stream and the HidIO.
 */
using System;
using System.IO;
using System.Diagnostics;
using System.Collections.Generic;



using CalreVex.IO.USB;
namespace CalreVex.Bootloaders.MicroChip
{
    public partial class HIDBootloader : IDisposable
    {
        #region Private Members

        private HidIO _hid;
        private FileStream _hidFile;
        /// <summary>
        /// Bytes per program or read request, taken from the device's QueryDevice reply.
        /// </summary>
        private Byte _programBlockSize;

        private Device _device;

        /// <summary>
        /// Refilled by every QueryDevice call; each entry's Data stream is created there.
        /// </summary>
        public List<MemoryRegion> MemoryRegions;

        private bool _disposed;

        #endregion

        #region Constructor

        /// <summary>
        /// Takes ownership of the HidIO: Dispose closes both the stream built here and the HidIO
        /// itself.
        /// </summary>
        public HIDBootloader(HidIO hid)
        {
            MemoryRegions = new List<MemoryRegion>();
            _hid = hid;
            // The stream's buffer size is one output report, and the final true opens it for
            // asynchronous I/O.
            _hidFile = new FileStream(hid.Handle, FileAccess.ReadWrite, hid.OutputReportByteLength, true);
        }

        #endregion

        #region Public Methods

        public void QueryDevice()
        {
            Byte[] buffer = new Byte[_hid.OutputReportByteLength];

            // Prepare the query device
            buffer[1] = (byte)BootloaderCommands.QueryDevice;
            // Byte 0 stays zero as the report ID, and the command goes in byte 1.
            _hidFile.Write(buffer, 0, buffer.Length);

            // Prepare the input buffer
            Byte[] inBuffer = new Byte[_hid.InputReportByteLength];
            // Waits for one input report, which holds the query reply.
            _hidFile.Read(inBuffer, 0, inBuffer.Length);

            // Process the buffer
            using (BinaryReader reader = new BinaryReader(new MemoryStream(inBuffer, 1, inBuffer.Length-1)))
            {
                // The reader starts at report byte 1, so this first byte is the echoed command.
                reader.ReadByte(); // This is the command byte, already handled
                _programBlockSize = reader.ReadByte();
                _device = (Device)reader.ReadByte(); // Currently unused

                MemoryRegions.Clear();
                MemoryRegionTypes type;
                // Each region entry is one type byte followed by a little-endian 32-bit address
                // and size. A report that ends before REGION_END makes ReadByte throw
                // EndOfStreamException.
                while ((type = (MemoryRegionTypes)reader.ReadByte()) != MemoryRegionTypes.REGION_END)
                {
                    MemoryRegion region = new MemoryRegion();

                    region.Type = type;
                    region.Address = reader.ReadUInt32();
                    region.Size = reader.ReadUInt32();
                    region.Data = new MemoryStream();
                    // A config region of Size 14 gets 14 bytes of 0xFF. Other regions start with
                    // an empty stream, so Program and Read see a length of zero until the caller
                    // writes data into it.
                    if (type == MemoryRegionTypes.REGION_CONFIG)
                    {
                        for (UInt32 i = 0; i < region.Size; i++)
                        {
                            region.Data.WriteByte(0xFF);
                        }
                    }

                    MemoryRegions.Add(region);
                }
            }
        }

        public void LockConfiguration(Boolean lockCfg)
        {
            Byte[] buffer = new Byte[_hid.OutputReportByteLength];
            buffer[1] = (byte)BootloaderCommands.LockCfgBits;
            // Byte 2 carries the flag: 1 to lock, 0 to unlock.
            buffer[2] = (byte)(lockCfg ? 0x01 : 0x00);
            _hidFile.Write(buffer, 0, buffer.Length);

            // Sends a fresh query, which clears MemoryRegions and replaces every Data stream the
            // caller held.
            QueryDevice();
        }

        public void Erase()
        {
            Byte[] buffer = new Byte[_hid.OutputReportByteLength];

            buffer[1] = (byte)BootloaderCommands.EraseFlash;
            _hidFile.Write(buffer, 0, buffer.Length);

            // Reusing the buffer only changes byte 1, so this query makes the method wait for one
            // reply report, which is then discarded without touching MemoryRegions.
            buffer[1] = (byte)BootloaderCommands.QueryDevice;
            _hidFile.Write(buffer, 0, buffer.Length);

            Byte[] inBuffer = new Byte[_hid.InputReportByteLength];
            _hidFile.Read(inBuffer, 0, inBuffer.Length);
        }

        /// <summary>
        /// Each request is laid out as report ID, command, a 4-byte little-endian address at bytes
        /// 2 to 5, a count at byte 6 and data from byte 7. With a block size of 56 and 130 bytes of
        /// Data, two full blocks of 112 bytes are sent, then one request for the last 18.
        /// </summary>
        public void Program(MemoryRegion memoryRegion)
        {
            UInt32 _curMemAddress = memoryRegion.Address;
            int _curFilePosition = 0;
            Byte[] buffer = new Byte[_hid.OutputReportByteLength];
            long residual;

            // Program all whole blocks
            for (long blocks = memoryRegion.Data.Length / _programBlockSize; blocks > 0; blocks--)
            {
                using (BinaryWriter writer = new BinaryWriter(new MemoryStream(buffer)))
                {
                    writer.Write((byte)0);
                    writer.Write((byte)BootloaderCommands.ProgramFlash);
                    writer.Write(_curMemAddress);
                    writer.Write(_programBlockSize);
                    // GetBuffer exposes the stream's backing array, so bytes are copied from index
                    // _curFilePosition regardless of the stream's position.
                    writer.Write(memoryRegion.Data.GetBuffer(), _curFilePosition, _programBlockSize);

                    // Send the data
                    _hidFile.Write(buffer, 0, buffer.Length);
                }
                _curMemAddress += _programBlockSize;
                _curFilePosition += _programBlockSize;
            }

            if ((residual = memoryRegion.Data.Length % _programBlockSize) > 0)
            {
                // Room left before the region end, capped at one block; e.g. Address 0, Size
                // 0x8000 and current address 112 give 0x7F90, capped to 56.
                UInt32 remainingBytes = memoryRegion.Address + memoryRegion.Size - _curMemAddress;
                if (remainingBytes > _programBlockSize)
                    remainingBytes = _programBlockSize;

                using (BinaryWriter writer = new BinaryWriter(new MemoryStream(buffer)))
                {
                    buffer.Initialize();
            
                    writer.Write((byte)0);
                    writer.Write((byte)BootloaderCommands.ProgramFlash);
                    writer.Write(_curMemAddress);
                    writer.Write((byte)remainingBytes);

                    // Skips forward by the block size minus remainingBytes. With 18 bytes left in
                    // the region the skip is 38, so the data ends exactly at the end of the block
                    // area.
                    writer.Seek(_programBlockSize - (Byte)remainingBytes, SeekOrigin.Current);

                    writer.Write(memoryRegion.Data.GetBuffer(), _curFilePosition, (int)residual);
                    // Every byte after the data, up to the end of the report, is filled with 0xFF.
                    while (writer.BaseStream.Position < writer.BaseStream.Length)
                    {
                        writer.Write((Byte)0xFF);
                    }

                    // Send the data
                    _hidFile.Write(buffer, 0, buffer.Length);
                }
            }

            // Make sure the device writes all bits
            using (BinaryWriter writer = new BinaryWriter(new MemoryStream(buffer)))
            {
                buffer.Initialize();
                writer.Write((byte)0);
                // Sent once, after all blocks, so the device commits any data it still holds.
                writer.Write((byte)BootloaderCommands.FlushData);
                _hidFile.Write(buffer, 0, buffer.Length);
            }
        }

        /// <summary>
        /// Appends the device's bytes to Data at its current position. The number of whole blocks
        /// comes from Data.Length and is computed once, before the loop starts.
        /// </summary>
        public void Read(MemoryRegion memoryRegion)
        {
            UInt32 _curMemAddress = memoryRegion.Address;
            Byte[] buffer = new Byte[_hid.OutputReportByteLength];
            Byte[] inBuffer = new Byte[_hid.InputReportByteLength];
            long residual;

            // Read all whole blocks
            for (long blocks = memoryRegion.Data.Length / _programBlockSize; blocks > 0; blocks--)
            {
                using (BinaryWriter writer = new BinaryWriter(new MemoryStream(buffer)))
                {
                    // The request uses the same layout as Program, but with no data after the
                    // count byte.
                    writer.Write((byte)0); // Report byte
                    writer.Write((byte)BootloaderCommands.ReadFlash);
                    writer.Write(_curMemAddress);
                    writer.Write(_programBlockSize);

                    // Send the request
                    _hidFile.Write(buffer, 0, buffer.Length);
                }

                // Read the data
                _curMemAddress += _programBlockSize;
                _hidFile.Read(inBuffer, 0, inBuffer.Length);

                // Add the data to the file
                memoryRegion.Data.Write(inBuffer, 7, inBuffer[6]);
            }

            // Read the residual memory
            if ((residual = memoryRegion.Data.Length % _programBlockSize) > 0)
            {
                using (BinaryWriter writer = new BinaryWriter(new MemoryStream(buffer)))
                {
                    writer.Write((byte)0); // Report byte
                    writer.Write((byte)BootloaderCommands.ReadFlash);
                    writer.Write(_curMemAddress);
                    writer.Write((byte)residual);

                    // Send the request
                    _hidFile.Write(buffer, 0, buffer.Length);
                }

                // Read the data
                _hidFile.Read(inBuffer, 0, inBuffer.Length);

                // Add the data to the file
                memoryRegion.Data.Write(inBuffer, 7 + (_programBlockSize - inBuffer[6]), inBuffer[6]);
            }
        }

        public void Close()
        {
            // Reset is sent only on a handle that is neither closed nor invalid. Dispose runs
            // either way.
            if (!(_hidFile.SafeFileHandle.IsClosed || _hidFile.SafeFileHandle.IsInvalid))
            {
                Byte[] outBuffer = new Byte[_hid.OutputReportByteLength];
                outBuffer[1] = (byte)BootloaderCommands.ResetDevice;
                _hidFile.Write(outBuffer, 0, outBuffer.Length);
            }
            Dispose();
        }
        #endregion

        #region Public Properties

        public HidIO Hid
        {
            get { return _hid; }
        }
        #endregion

        #region IDisposable

        public void Dispose()
        {
            Dispose(true);

            GC.SuppressFinalize(this);
        }

        #endregion

        #region Helper Methods

        /// <summary>
        /// If disposing is true, dispose of managed objects
        /// </summary>
        private void Dispose(bool disposing)
        {
            // The flag makes repeated calls close the stream and the HidIO only once.
            if (!_disposed)
            {
                if (disposing)
                {
                    _hidFile.Close();
                    _hid.Dispose();
                }

            }

            _disposed = true;
        }
        #endregion

        #region Nested Classes

        /// <summary>
        /// Command codes written into byte 1 of each output report.
        /// </summary>
        private enum BootloaderCommands : byte
        {
            QueryDevice = 0x02,
            LockCfgBits = 0x03,
            EraseFlash = 0x04,
            ProgramFlash = 0x05,
            FlushData = 0x06,
            ReadFlash = 0x07,
            ResetDevice = 0x08
        };

        /// <summary>
        /// Type codes read from the QueryDevice reply. REGION_END marks the end of the list, and
        /// Invalid is never assigned by the code shown.
        /// </summary>
        public enum MemoryRegionTypes : byte
        {
            Invalid = 0x00,
            REGION_PROGRAM_MEM = 0x01,
            REGION_EEDATA = 0x02,
            REGION_CONFIG = 0x03,
            REGION_END = 0xFF
        };

        /// <summary>
        /// A value type, so a copy taken from MemoryRegions gets its own Type, Address and Size but
        /// shares the same Data stream.
        /// </summary>
        public struct MemoryRegion
        {
            public HIDBootloader.MemoryRegionTypes Type;
            public UInt32 Address;
            public UInt32 Size;
            public MemoryStream Data;
        }
        #endregion

    }
}
