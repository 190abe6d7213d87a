/*
 * Presents a HID-class device as a non-seekable System.IO.Stream that carries UART data and also
 * exposes its configuration through HID feature reports. The constructor hooks the device's
 * input-report event, so incoming bytes are pushed into a bounded blocking byte queue that Read
 * drains with a timeout and a cancellation token. Write cuts the caller's bytes into fixed-size
 * output reports whose first byte holds the payload length. The other methods each fetch or send
 * one feature report and pack or unpack fields at fixed offsets. Most multi-byte fields are
 * reversed around BitConverter, which gives most-significant-byte-first order on a little-endian
 * host. Dispose unhooks the event, disposes the device and completes the queue so a blocked Read
 * can finish.
 */
using CalreVex.IO;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text;
using System.Threading;

namespace CalreVex.IO.USB.CP2110
{
    public class CP2110Stream : Stream, IDisposable
    {
        /// <summary>
        /// Owns the device after construction: Dispose unhooks from it, disposes it and sets it to
        /// null.
        /// </summary>
        private HidIO hidDevice;

        /// <summary>
        /// Set once by Dispose; CancelIo, Flush, Read and Write check it and throw
        /// ObjectDisposedException.
        /// </summary>
        private bool disposed;

        /// <summary>
        /// In milliseconds, handed straight to BlockingCollection.TryTake in Read, so -1 waits
        /// without limit.
        /// </summary>
        private int readTimeout;

        private int writeTimeout;

        /// <summary>
        /// Filled by OnInputReport on the device's event thread and drained by Read, so the two
        /// sides meet only through this thread-safe collection; its capacity comes from the
        /// constructor's bufferSize.
        /// </summary>
        private BlockingCollection<byte> receiveBuffer;

        /// <summary>
        /// Cancelled when the device reports a cancelled input read, which wakes a Read blocked on
        /// its token; Read then swaps in a fresh source.
        /// </summary>
        private CancellationTokenSource cancellationSource;

        public const UInt16 VendorId = 0x10C4;

        public const UInt16 ProductId = 0xEA80;

        public bool UartEnable
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // Byte 0 of a GetFeature result is the report ID, so the flag sits at index 1; any
                // nonzero value reads as true.
                return Convert.ToBoolean(this.hidDevice.GetFeature((byte)ReportID.UARTEnable)[1]);
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                // The payload is one byte, 1 for true and 0 for false.
                byte[] data = new byte[] { Convert.ToByte(value) };
                this.hidDevice.SetFeature((byte)ReportID.UARTEnable, data);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Reset()
        {
            // Unlike the other commands this one goes straight to the native call, so it builds
            // the full feature-report length itself: report ID in byte 0 and zeros after it.
            byte[] featureControl = new byte[this.hidDevice.FeatureReportByteLength];
            featureControl[0] = (byte)ReportID.ResetDevice;
            NativeMethods.HidD_SetFeature(this.hidDevice.Handle, featureControl, featureControl.Length);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void GetUartStatus(out UInt16 txFifo, out UInt16 rxFifo, out ErrorStatus errorStatus, out bool breakStatus)
        {
            var report = this.hidDevice.GetFeature((byte)ReportID.UARTStatus);
            // Bytes 1-2 are reversed into a big-endian count: report bytes 0x01, 0x20 give txFifo
            // 0x0120, that is 288.
            txFifo = BitConverter.ToUInt16(report.Skip(1).Take(2).Reverse().ToArray(), 0);
            rxFifo = BitConverter.ToUInt16(report.Skip(3).Take(2).Reverse().ToArray(), 0);
            // Bytes 5 and 6 follow the two FIFO counts; any nonzero break byte reads as true.
            errorStatus = (ErrorStatus)report[5];
            breakStatus = Convert.ToBoolean(report[6]);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void PurgeFifos(PurgeType purge)
        {
            // PurgeType values can be combined, as Flush does with TxFifo and RxFifo, and are sent
            // as one byte.
            byte[] data = new byte[] { Convert.ToByte(purge) };
            this.hidDevice.SetFeature((byte)ReportID.PurgeFIFOs, data);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public PinBitmask ReadLatch()
        {
            var report = this.hidDevice.GetFeature((byte)ReportID.GetGPIOValues);
            // Latch values come back as two bytes after the report ID, most significant first.
            return (PinBitmask)BitConverter.ToUInt16(report.Skip(1).Take(2).Reverse().ToArray(), 0);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void WriteLatch(PinBitmask value, PinBitmask mask)
        {
            var data = new byte[4];
            // The payload is four bytes: value in bytes 0-1 and mask in bytes 2-3, each most
            // significant byte first.
            BitConverter.GetBytes((UInt16)value).Reverse().ToArray().CopyTo(data, 0);
            BitConverter.GetBytes((UInt16)mask).Reverse().ToArray().CopyTo(data, 2);
            this.hidDevice.SetFeature((byte)ReportID.SetGPIOValues, data);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public PinConfiguration GetPinConfiguration()
        {
            var pinConfig = new PinConfiguration();
            var report = this.hidDevice.GetFeature((byte)ReportID.PinConfiguration);
            // Report bytes 1 to 13 hold one mode byte per pin, in the same order as Pin.Index, so
            // pin i gets name (Pin.Index)i; a shorter report yields fewer pins.
            var pins = report.Skip(1).Take(13).ToArray();
            pinConfig.Pins = new Pin[pins.Count()];
            for (var i = 0; i < pins.Count(); i++)
            {
                pinConfig.Pins[i].Name = (Pin.Index)i;
                pinConfig.Pins[i].Mode = (Pin.Configuration)pins[i];
            }
            // Two big-endian 16-bit fields at bytes 14-15 and 16-17 become the suspend value and
            // mode, in that argument order.
            pinConfig.Suspend = new Suspend(
                BitConverter.ToUInt16(report.Skip(14).Take(2).Reverse().ToArray(), 0),
                BitConverter.ToUInt16(report.Skip(16).Take(2).Reverse().ToArray(), 0)
            );
            pinConfig.RS485Level = (RS485Level)report[18];
            pinConfig.ClockOutDivider = report[19];
            return pinConfig;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetPinConfiguration(PinConfiguration pinConfig)
        {
            // Exactly 13 pins are needed because the payload gives each pin one slot at a fixed
            // offset.
            if (pinConfig.Pins.Count() != 13)
            {
                throw new ArgumentException(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.ol99ukmDA(668));
            }
            // The payload is the GetPinConfiguration layout without the report ID byte, so every
            // offset is one lower: modes at 0-12, suspend value at 13-14, suspend mode at 15-16,
            // then RS485 level and clock divider.
            var data = new byte[19];
            for (int i = 0; i < pinConfig.Pins.Count(); i++)
            {
                // Pins are written by array position, not by their Name, so the array must already
                // be in Pin.Index order.
                data[i] = (byte)pinConfig.Pins[i].Mode;
            }
            BitConverter.GetBytes(pinConfig.Suspend.susValue).Reverse().ToArray().CopyTo(data, 13);
            BitConverter.GetBytes(pinConfig.Suspend.susMode).Reverse().ToArray().CopyTo(data, 15);
            data[17] = (byte)pinConfig.RS485Level;
            data[18] = pinConfig.ClockOutDivider;
            this.hidDevice.SetFeature((byte)ReportID.PinConfiguration, data);
        }

        public override bool CanRead
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return true;
            }
        }

        public override bool CanSeek
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return false;
            }
        }

        public override bool CanTimeout
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return true;
            }
        }

        public override bool CanWrite
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return true;
            }
        }

        public override long Length
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                throw new NotSupportedException();
            }
        }

        public override long Position
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                throw new NotSupportedException();
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                throw new NotSupportedException();
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override long Seek(long offset, SeekOrigin origin)
        {
            throw new NotSupportedException();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void SetLength(long value)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Read uses this for each byte it waits on, not for the whole call.
        /// </summary>
        public override Int32 ReadTimeout
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.readTimeout;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                this.readTimeout = value;
            }
        }

        public override Int32 WriteTimeout
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.writeTimeout;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                this.writeTimeout = value;
            }
        }

        public String DevicePathName
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.hidDevice.DevicePathName;
            }
        }

        public Int32 NumberOfInputBuffers
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.hidDevice.NumberOfInputBuffers;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                this.hidDevice.NumberOfInputBuffers = value;
            }
        }

        /// <summary>
        /// The device must be usable before this runs, since the constructor subscribes to its
        /// event and starts input reports at once; bytes that arrive before the first Read wait in
        /// the queue.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public CP2110Stream(HidIO hidIO, Int32 readTimeout = 1000, Int32 writeTimeout = 1000, Int32 bufferSize = 1048576)
        {
            cJxwT5Abi5ieaPFhYb.VGBw0HDkD6ecRxNgrT.Gbtav4lzpckc1();
            this.cancellationSource = new System.Threading.CancellationTokenSource();
            this.hidDevice = hidIO;
            this.readTimeout = readTimeout;
            this.writeTimeout = writeTimeout;
            // Bounded capacity: once bufferSize bytes are waiting, Add in OnInputReport blocks
            // until Read takes some.
            this.receiveBuffer = new BlockingCollection<byte>(bufferSize);
            // Subscribing before StartInputReports ensures no report is raised before a handler is
            // attached.
            this.hidDevice.InputReportEvent += new EventHandler<InputReportEventArgs>(this.OnInputReport);
            this.hidDevice.StartInputReports();
        }

        /// <summary>
        /// Runs on whichever thread the device raises InputReportEvent on.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnInputReport(Object sender, InputReportEventArgs e)
        {
            if (!e.Cancelled)
            {
                var data = e.GetReportData();
                // The report ID is used as the byte count: a report with ID 5 adds the first five
                // bytes from GetReportData to the queue, in order.
                for (var i = 0; i < e.ReportId; i++)
                {
                    this.receiveBuffer.Add(data[i]);
                }
            }
            else
            {
                // Cancelling the token makes a Read waiting in TryTake throw
                // OperationCanceledException instead of waiting out its timeout.
                this.cancellationSource.Cancel(true);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public Boolean CancelIo()
        {
            if (this.disposed)
            {
                throw new ObjectDisposedException(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.ol99ukmDA(792));
            }
            return this.hidDevice.CancelIo();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void Flush()
        {
            if (this.disposed)
            {
                throw new ObjectDisposedException(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.ol99ukmDA(792));
            }
            // The device FIFOs are purged first, then the device-side buffer is flushed, and only
            // then are the queued bytes dropped, so stale data does not refill the queue
            // afterwards.
            this.PurgeFifos(PurgeType.TxFifo | PurgeType.RxFifo);
            this.hidDevice.Flush();
            try
            {
                Byte empty;
                // Empties the local queue without blocking; TryTake with no timeout returns false
                // as soon as it is empty.
                while (this.receiveBuffer.TryTake(out empty))
                { }
            }
            catch (InvalidOperationException)
            { }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override Int32 Read(Byte[] buffer, Int32 offset, Int32 count)
        {
            var bytesRead = 0;
            if (buffer == null)
            {
                throw new ArgumentNullException(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.ol99ukmDA(328));
            }
            // A request is rejected when offset plus count runs past the buffer, e.g. offset 10
            // and count 60 on a 64-byte buffer.
            if (buffer.Length < (count + offset))
            {
                throw new ArgumentOutOfRangeException(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.ol99ukmDA(328), btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.ol99ukmDA(820));
            }
            if (this.disposed)
            {
                throw new ObjectDisposedException(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.ol99ukmDA(792));
            }

            try
            {
                for (var i = 0; i < count; i++)
                {
                    // Each byte gets its own wait of up to ReadTimeout, so a read of n bytes can
                    // take up to n timeouts in total; the byte lands directly in the caller's
                    // buffer.
                    if (this.receiveBuffer.TryTake(out buffer[offset + i], this.ReadTimeout, this.cancellationSource.Token))
                    {
                        bytesRead++;
                    }
                    else if (this.receiveBuffer.IsCompleted)
                    {
                        this.receiveBuffer.Dispose();
                        this.receiveBuffer = null;
                        break;
                    }
                    else
                    {
                        // A timeout ends the read early, and the bytes already taken are returned.
                        // With none taken it throws, as SerialPort does, since zero would mean the
                        // end of the stream.
                        if (bytesRead == 0)
                        {
                            throw new TimeoutException();
                        }
                        break;
                    }
                }
            }
            catch (OperationCanceledException)
            {
                // A cancelled token cannot be reused, so a fresh source is made and input reports
                // are restarted before the exception goes on to the caller.
                this.cancellationSource.Dispose();
                this.cancellationSource = new CancellationTokenSource();
                this.hidDevice.StartInputReports();
                throw;
            }

            return bytesRead;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void Write(Byte[] buffer, Int32 offset, Int32 count)
        {
            if (buffer == null)
            {
                throw new ArgumentNullException(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.ol99ukmDA(328));
            }
            if ((buffer.Length) < (count + offset))
            {
                throw new ArgumentOutOfRangeException(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.ol99ukmDA(328), btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.ol99ukmDA(820));
            }
            if (this.disposed)
            {
                throw new ObjectDisposedException(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.ol99ukmDA(792));
            }

            // Each report carries one length byte and the rest as payload; with 64-byte reports
            // and count 130, this gives 2 full reports of 63 bytes and a final report of 4.
            var numberOfReports = count / (this.hidDevice.OutputReportByteLength - 1);
            var finalReportDataByteLength = count % (this.hidDevice.OutputReportByteLength - 1);
            var outputReport = new Byte[this.hidDevice.OutputReportByteLength];
            for (var i = 0; i < numberOfReports; i++)
            {
                // The first byte holds the payload length, mirroring OnInputReport's use of
                // ReportId as the byte count.
                outputReport[0] = (Byte)(this.hidDevice.OutputReportByteLength - 1);
                Buffer.BlockCopy(buffer, offset + i * (this.hidDevice.OutputReportByteLength - 1), outputReport, 1, (this.hidDevice.OutputReportByteLength - 1));
                this.hidDevice.WriteOutputReport(outputReport, 0, outputReport.Length);
            }
            // When count is an exact multiple of the payload size, or zero, no partial report is
            // sent.
            if (finalReportDataByteLength != 0)
            {
                outputReport.Initialize();
                // Only the first finalReportDataByteLength bytes after the length byte count as
                // data.
                outputReport[0] = (Byte)finalReportDataByteLength;
                Buffer.BlockCopy(buffer, offset + numberOfReports * (this.hidDevice.OutputReportByteLength - 1), outputReport, 1, finalReportDataByteLength);
                this.hidDevice.WriteOutputReport(outputReport, 0, outputReport.Length);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void Dispose(Boolean disposing)
        {
            // The base call comes first, and the disposed flag keeps a second call from touching
            // the device again.
            base.Dispose(disposing);
            if (!this.disposed)
            {
                if (disposing)
                {
                    if (this.hidDevice != null)
                    {
                        // A new delegate built from the same target and method compares equal to
                        // the one added in the constructor, so this removes that handler.
                        this.hidDevice.InputReportEvent -= new EventHandler<InputReportEventArgs>(this.OnInputReport);
                        this.hidDevice.Dispose();
                        this.hidDevice = null;
                    }
                    if ((this.receiveBuffer != null) && !this.receiveBuffer.IsAddingCompleted)
                    {
                        // Completing adding lets a Read blocked in TryTake return once the queue
                        // is empty, and it then takes the IsCompleted path.
                        this.receiveBuffer.CompleteAdding();
                    }
                }
                this.disposed = true;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void GetUartConfiguration(out UInt32 baudRate, out DataBits dataBits, out Parity parity, out StopBits stopBits, out FlowControl flowControl)
        {
            var configuration = this.hidDevice.GetFeature((byte)ReportID.UARTConfig);
            // Baud rate is four big-endian bytes at report bytes 1-4, followed by single bytes for
            // parity, flow control, data bits and stop bits.
            baudRate = BitConverter.ToUInt32(configuration.Skip(1).Take(4).Reverse().ToArray(), 0);
            parity = (Parity)configuration[5];
            flowControl = (FlowControl)configuration[6];
            dataBits = (DataBits)configuration[7];
            stopBits = (StopBits)configuration[8];
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetUartConfiguration(UInt32 baudRate, DataBits dataBits, Parity parity, StopBits stopBits, FlowControl flowControl)
        {
            // Rates above 0x000E1000, that is 921600, are rejected; each enum argument is checked
            // only against its highest member.
            if (baudRate > 0x000E1000)
            {
                throw new ArgumentException(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.ol99ukmDA(928));
            }
            if (dataBits > DataBits.EightBits)
            {
                throw new ArgumentException(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.ol99ukmDA(1016));
            }
            if (parity > Parity.Space)
            {
                throw new ArgumentException(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.ol99ukmDA(1090));
            }
            if (stopBits > StopBits.Long)
            {
                throw new ArgumentException(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.ol99ukmDA(1158));
            }
            if (flowControl > FlowControl.Hardware)
            {
                throw new ArgumentException(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.ol99ukmDA(1232));
            }
            var data = new byte[8];
            // The payload uses the same order as GetUartConfiguration, starting at offset 0
            // because it has no report ID byte.
            BitConverter.GetBytes(baudRate).Reverse().ToArray().CopyTo(data, 0);
            data[4] = (byte)parity;
            data[5] = (byte)flowControl;
            data[6] = (byte)dataBits;
            data[7] = (byte)stopBits;
            this.hidDevice.SetFeature((byte)ReportID.UARTConfig, data);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void TransmitLineBreak(byte milliseconds)
        {
            // Being a byte, the argument cannot be negative, so the allowed range is 0 to 125.
            if (milliseconds > 125)
            {
                throw new ArgumentException(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.ol99ukmDA(1312));
            }

            byte[] commandData = new byte[] { milliseconds };
            this.hidDevice.SetFeature((byte)ReportID.SetTxLineBreak, commandData);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void StopLineBreak()
        {
            // This command carries no payload; the report ID alone is sent.
            byte[] commandData = new byte[] { };
            this.hidDevice.SetFeature((byte)ReportID.SetStopLineBreak, commandData);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void GetUSBConfiguration(
            out UInt16 vid,
            out UInt16 pid,
            out Int32 power,
            out PowerMode powerMode,
            out UInt16 releaseVersion,
            out FlushBuffers flushBuffers)
        {
            var report = this.hidDevice.GetFeature((byte)ReportID.USBConfiguration);
            // VID and PID are read in host byte order with no reversal, unlike the release version
            // below, which is reversed.
            vid = BitConverter.ToUInt16(report, 1);
            pid = BitConverter.ToUInt16(report, 3);
            // The power byte is doubled: a raw 50 gives 100.
            power = (report[5] * 0x02);
            powerMode = (PowerMode)report[6];
            releaseVersion = BitConverter.ToUInt16(report.Skip(7).Take(2).Reverse().ToArray(), 0);
            flushBuffers = (FlushBuffers)report[9];
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetUsbConfiguration(
            UInt16 vid,
            UInt16 pid,
            Int32 power,
            PowerMode powerMode,
            UInt16 releaseVersion,
            FlushBuffers flushBuffers,
            ConfigurationMask mask
            )
        {
            var data = new byte[10];
            // VID and PID are written in host order, matching how GetUSBConfiguration reads them.
            BitConverter.GetBytes(vid).CopyTo(data, 0);
            BitConverter.GetBytes(pid).CopyTo(data, 2);
            // Halving is the inverse of the doubling on read, so odd values round down: 101
            // becomes 50. Above 511 the cast keeps only the low 8 bits, so 600 becomes 300 and
            // then 44.
            data[4] = (byte)(power / 2);
            data[5] = (byte)powerMode;
            // On a little-endian host index 1 is the high byte, so the release version goes out
            // most significant byte first, as GetUSBConfiguration reads it.
            data[6] = BitConverter.GetBytes(releaseVersion)[1];
            data[7] = BitConverter.GetBytes(releaseVersion)[0];
            data[8] = (byte)flushBuffers;
            data[9] = (byte)mask;
            this.hidDevice.SetFeature((byte)ReportID.USBConfiguration, data);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public VersionInfo GetVersionInformation()
        {
            return new VersionInfo(this.hidDevice.GetFeature((byte)ReportID.GetVersionInfo));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public LockBits GetLockbits()
        {
            // The lock bits are read as a 16-bit value in host order from report bytes 1-2.
            return (LockBits)BitConverter.ToUInt16(this.hidDevice.GetFeature((byte)ReportID.LockByte), 1);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetLockbits(LockBits lockbits)
        {
            var data = new byte[2];
            BitConverter.GetBytes((UInt16)lockbits).CopyTo(data, 0);
            this.hidDevice.SetFeature((byte)ReportID.LockByte, data);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public String GetManufacturerString()
        {
            var manufacturerPacket1 = this.hidDevice.GetFeature((byte)ReportID.ManufacturingString1);
            var manufacturerPacket2 = this.hidDevice.GetFeature((byte)ReportID.ManufacturingString2);
            // Packet 1 holds report ID, length byte, the value 3, then text; packet 2 loses its
            // own report ID and is appended. The length byte counts itself and the type byte, so 2
            // is subtracted: "ABC" has length 8 and gives 6 bytes of UTF-16LE text.
            return Encoding.Unicode.GetString(manufacturerPacket1.Concat(manufacturerPacket2.Skip(1)).Skip(3).Take(manufacturerPacket1[1] - 2).ToArray());
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetManufacturerString(String manufacturer)
        {
            if (manufacturer.Length > 62)
            {
                throw new ArgumentException();
            }
            // Builds a USB-string-descriptor-style block: total length, type 3, then UTF-16LE
            // text; "ABC" gives 8, 3 and six text bytes.
            var data = new byte[] { (Byte)(Encoding.Unicode.GetByteCount(manufacturer) + 2), 3 }.Concat(Encoding.Unicode.GetBytes(manufacturer));
            // At 62 characters the block is 124 + 2 = 126 bytes, which splits into 63 bytes for
            // each of the two reports.
            if (data.Count() > 63)
            {
                this.hidDevice.SetFeature((byte)ReportID.ManufacturingString1, data.Take(63).ToArray());
                this.hidDevice.SetFeature((byte)ReportID.ManufacturingString2, data.Skip(63).ToArray());
            }
            else
            {
                this.hidDevice.SetFeature((byte)ReportID.ManufacturingString1, data.ToArray());
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public String GetProductString()
        {
            var productPacket1 = this.hidDevice.GetFeature((byte)ReportID.ProductString1);
            var productPacket2 = this.hidDevice.GetFeature((byte)ReportID.ProductString2);
            // Same two-packet layout as GetManufacturerString: the length byte sets how many text
            // bytes follow the type byte.
            return Encoding.Unicode.GetString(productPacket1.Concat(productPacket2.Skip(1)).Skip(3).Take(productPacket1[1] - 2).ToArray());
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetProductString(String product)
        {
            if (product.Length > 62)
            {
                throw new ArgumentException();
            }
            // Same encoding and 63-byte split as SetManufacturerString.
            var data = new byte[] { (Byte)(Encoding.Unicode.GetByteCount(product) + 2), 3 }.Concat(Encoding.Unicode.GetBytes(product));
            if (data.Count() > 63)
            {
                this.hidDevice.SetFeature((byte)ReportID.ProductString1, data.Take(63).ToArray());
                this.hidDevice.SetFeature((byte)ReportID.ProductString2, data.Skip(63).ToArray());
            }
            else
            {
                this.hidDevice.SetFeature((byte)ReportID.ProductString1, data.ToArray());
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public String GetSerialString()
        {
            var serialPacket = this.hidDevice.GetFeature((byte)ReportID.SerialString);
            // The serial number comes in a single report: length byte at index 1, text from index
            // 3, length minus 2 bytes long.
            return Encoding.Unicode.GetString(serialPacket.Skip(3).Take(serialPacket[1] - 2).ToArray());
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetSerialString(String serial)
        {
            // The limit keeps the block in one report: 30 characters are 60 bytes plus 2 header
            // bytes, 62 in all.
            if (serial.Length > 30)
            {
                throw new ArgumentException(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.ol99ukmDA(1442));
            }
            var data = new byte[] { (Byte)(Encoding.Unicode.GetByteCount(serial) + 2), 3 }.Concat(Encoding.Unicode.GetBytes(serial));
            this.hidDevice.SetFeature((byte)ReportID.SerialString, data.ToArray());
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override String ToString()
        {
            // Each call queries the device for its serial string.
            return GetSerialString();
        }
    }

    /// <summary>
    /// The XML attributes let pin configurations be stored and loaded through XmlSerializer with
    /// short attribute names.
    /// </summary>
    public struct Pin
    {
        [System.Xml.Serialization.XmlAttribute("name")]
        public Pin.Index Name { get; set; }
        [System.Xml.Serialization.XmlAttribute("mode")]
        public Pin.Configuration Mode { get; set; }

        /// <summary>
        /// Values 0 to 12 match the pin byte positions in the pin configuration report.
        /// </summary>
        public enum Index
        {
            [System.Xml.Serialization.XmlEnum("GPIO0")]
            GPIO0_Clock = 0,
            [System.Xml.Serialization.XmlEnum("GPIO1")]
            GPIO1_RTS,
            [System.Xml.Serialization.XmlEnum("GPIO2")]
            GPIO2_CTS,
            [System.Xml.Serialization.XmlEnum("GPIO3")]
            GPIO3_RS485,
            [System.Xml.Serialization.XmlEnum("GPIO4")]
            GPIO4_TxToggle,
            [System.Xml.Serialization.XmlEnum("GPIO5")]
            GPIO5_RxToggle,
            /// <summary>
            /// Members without XmlEnum are serialized under their own names.
            /// </summary>
            GPIO6,
            GPIO7,
            GPIO8,
            GPIO9,
            TX,
            [System.Xml.Serialization.XmlEnum("SUSPEND")]
            Suspend,
            [System.Xml.Serialization.XmlEnum("SUSPEND_BAR")]
            SuspendBar
        }

        /// <summary>
        /// Backed by a byte because each value is copied to and from a single report byte as it
        /// stands.
        /// </summary>
        public enum Configuration : byte
        {
            [System.Xml.Serialization.XmlEnum("input")]
            Input,
            [System.Xml.Serialization.XmlEnum("opendrain")]
            OpenDrain,
            [System.Xml.Serialization.XmlEnum("pushpull")]
            PushPull,
            [System.Xml.Serialization.XmlEnum("function")]
            Function
        }
    }
}
