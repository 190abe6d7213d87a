/*
 * Turns Intel HEX text into a binary image, one record per line. Each of the three ToBinary
 * overloads keeps an upper address base, adds it to each record's 16-bit offset, writes data bytes
 * at the resulting position, and checks every record's checksum. Extended segment records set that
 * base to value×16, and extended linear records set it to value×65536. The two MemoryRegion
 * overloads write into the region's Data stream relative to its Address and skip data records that
 * do not fit inside it. The Stream overload writes each byte at its absolute address. Each
 * overload leaves the output rewound to 0.
 */
using System;
using System.IO;
using static CalreVex.Bootloaders.MicroChip.HIDBootloader;

namespace CalreVex.Converters
{
    public static class IntelHexConverter
    {
        /// <summary>
        /// Values match the record type field, the two hex digits after the address on each line.
        /// </summary>
        private enum RecordType
        {
            Data = 0,
            EndOfFile = 1,
            ExtSegAddr = 2,
            StartSegment = 3,
            ExtLinearAddr = 4,
            StartLinear = 5
        }

        //simple Intel Hex to Binary Converter
        public static void ToBinary(StringReader hexString, MemoryRegion memoryRegion)
        {
            BinaryWriter binWriter = new BinaryWriter(memoryRegion.Data);
            string curLine;
            // Until an extended address record arrives, record offsets are taken as absolute
            // addresses from 0.
            int upperAddress = 0x00000000;
            bool endOfFile = false;

            // The loop stops after an end-of-file record, or when the input runs out if no such
            // record appears.
            while ((!endOfFile) & ((curLine = hexString.ReadLine()) != null))
            {
                // Every line, including a blank one, must start with a colon, or a
                // ConverterException is thrown.
                if (curLine.StartsWith(":"))
                {
                    // The record layout is a colon, then two hex digits of byte count, four of
                    // address, two of type, then the data pairs and a final checksum pair. For
                    // example, ":0300300002337A1E" has count 3, offset 0x0030, type 0, and data 02
                    // 33 7A. A line too short for these Substring calls throws
                    // ArgumentOutOfRangeException, and non-hex digits throw FormatException, not
                    // ConverterException.
                    byte byteCount = Convert.ToByte(curLine.Substring(1, 2), 16);
                    int lowerAddress = Convert.ToUInt16(curLine.Substring(3, 4), 16);
                    // Casting any byte to the enum succeeds, so a type above 5 gets here and is
                    // rejected by the default case.
                    var recordtype = (RecordType)Convert.ToByte(curLine.Substring(7, 2), 16);
                    bool outsideRegion = false;

                    // Every byte of the record, the checksum byte included, is summed. The record
                    // is valid when the low 8 bits of the sum are zero.
                    int checkSum = byteCount;
                    checkSum += lowerAddress & (0xFF);
                    checkSum += (lowerAddress >> 8) & (0xFF);
                    checkSum += (int)recordtype;

                    switch (recordtype)
                    {
                        case RecordType.Data:
                            // A record is accepted only if its first byte is at or above the
                            // region start and its end is at or below the region end. For a region
                            // at 0x1000 of size 0x100, 16 bytes at 0x10F0 end at 0x1100 and fit,
                            // but 17 would not.
                            if ((memoryRegion.Address <= (uint)(upperAddress + lowerAddress)) && ((memoryRegion.Address + memoryRegion.Size) >= (uint)(upperAddress + lowerAddress + byteCount)))
                            {
                                // The stream offset is the absolute address minus the region base,
                                // so address 0x10F0 in a region at 0x1000 lands at offset 0xF0.
                                binWriter.Seek(upperAddress + lowerAddress - (int)memoryRegion.Address, SeekOrigin.Begin);

                                for (int i = 0; i < byteCount; i++)
                                {
                                    var d = Convert.ToByte(curLine.Substring(9 + 2 * i, 2), 16);
                                    checkSum += d;
                                    binWriter.Write(d);
                                }
                            }
                            else
                            {
                                // The bytes of a rejected record are not read or summed, so the
                                // flag also turns off its checksum check below.
                                outsideRegion = true;
                            }
                            break;

                        case RecordType.EndOfFile:
                            // The end-of-file record still goes through the checksum check;
                            // ":00000001FF" sums to 0x100.
                            endOfFile = true;
                            break;

                        case RecordType.ExtSegAddr:
                            // The whole data field is read as one 16-bit value. A new extended
                            // record replaces the previous base rather than adding to it. For
                            // example, segment 0x1200 gives a base of 0x12000.
                            upperAddress = Convert.ToUInt16(curLine.Substring(9, 2 * byteCount), 16);
                            // Adding low and high bytes separately gives the same sum as adding
                            // the two data bytes in file order.
                            checkSum += (upperAddress) & 0xFF;
                            checkSum += (upperAddress >> 8) & 0xFF;
                            upperAddress = upperAddress << 4;
                            break;

                        case RecordType.ExtLinearAddr:
                            // Segment and linear records share upperAddress, so whichever came
                            // last sets the base for the data records that follow.
                            upperAddress = Convert.ToUInt16(curLine.Substring(9, 2 * byteCount), 16);
                            checkSum += (upperAddress) & 0xFF;
                            checkSum += (upperAddress >> 8) & 0xFF;
                            // A linear base is shifted left by 16. For example, 0x0001 gives a
                            // base of 0x10000. From 0x8000 up the base sets the sign bit, so
                            // the address sums are read as uint.
                            upperAddress = upperAddress << 16;
                            break;

                        // Start address records write nothing and leave the base unchanged.
                        case RecordType.StartSegment:
                        case RecordType.StartLinear:
                            // The start address is data too and counts in the checksum.
                            for (int i = 0; i < byteCount; i++)
                            {
                                checkSum += Convert.ToByte(curLine.Substring(9 + 2 * i, 2), 16);
                            }
                            break;

                        default:
                            // The rejected line is stored in Exception.Data under the key
                            // "curLine: " so callers can report it.
                            var ConvExceptionRecode = new ConverterException("Unsupported Record Type", null);
                            ConvExceptionRecode.Data.Add("curLine: ", curLine);
                            throw ConvExceptionRecode;
                    }

                    // The checksum pair follows the data, at 9 + 2×count. For example, it is at
                    // index 9 for a zero-length end-of-file record and at index 15 for three data
                    // bytes.
                    checkSum += Convert.ToByte(curLine.Substring(9 + 2 * byteCount, 2), 16);

                    // Using the earlier example, 03+00+30+00+02+33+7A = 0xE2, and adding the
                    // checksum 0x1E gives 0x100, whose low byte is 0.
                    if ((!outsideRegion) & ((checkSum & 0xFF) != 0))
                    {
                        var ConvExceptionCkSum = new ConverterException("Checksum invalid.", null);
                        ConvExceptionCkSum.Data.Add("curLine: ", curLine);
                        throw ConvExceptionCkSum;
                    }
                }
                else
                {
                    var ConvExceptionStartCode = new ConverterException("Record does not contain Start Code.", null);
                    ConvExceptionStartCode.Data.Add("curLine: ", curLine);
                    throw ConvExceptionStartCode;
                }
            }
            // Rewinds the region stream so the caller reads the image from its start.
            binWriter.Seek(0, SeekOrigin.Begin);
        }

        //simple Intel Hex to Binary Converter
        public static void ToBinary(Stream hexStream, MemoryRegion memoryRegion)
        {
            // Unlike the StringReader overload, this one rewinds the hex stream first, so the
            // stream must be seekable. Parsing is otherwise identical.
            hexStream.Seek(0, SeekOrigin.Begin);

            // The reader and writer are not disposed, so both the hex stream and the region stream
            // stay open for the caller.
            var hexReader = new StreamReader(hexStream);
            var binWriter = new BinaryWriter(memoryRegion.Data);
            string curLine;
            int upperAddress = 0x00000000;
            bool endOfFile = false;

            while ((!endOfFile) & ((curLine = hexReader.ReadLine()) != null))
            {
                if (curLine.StartsWith(":"))
                {
                    byte byteCount = Convert.ToByte(curLine.Substring(1, 2), 16);
                    int lowerAddress = Convert.ToUInt16(curLine.Substring(3, 4), 16);
                    var recordtype = (RecordType)Convert.ToByte(curLine.Substring(7, 2), 16);
                    bool outsideRegion = false;

                    int checkSum = byteCount;
                    checkSum += (lowerAddress) & (0xFF);
                    checkSum += (lowerAddress >> 8) & (0xFF);
                    checkSum += (int)recordtype;

                    switch (recordtype)
                    {
                        case RecordType.Data:
                            // The same range test as the StringReader overload. The uint casts
                            // matter once a linear base of 0x8000 or more makes the int sum
                            // negative.
                            if ((memoryRegion.Address <= (uint)(upperAddress + lowerAddress)) && ((memoryRegion.Address + memoryRegion.Size) >= (uint)(upperAddress + lowerAddress + byteCount)))
                            {
                                binWriter.Seek(upperAddress + lowerAddress - (int)memoryRegion.Address, SeekOrigin.Begin);

                                for (int i = 0; i < byteCount; i++)
                                {
                                    var d = Convert.ToByte(curLine.Substring(9 + 2 * i, 2), 16);
                                    checkSum += d;
                                    binWriter.Write(d);
                                }
                            }
                            else
                            {
                                // An out-of-range record is skipped without an error.
                                outsideRegion = true;
                            }
                            break;

                        case RecordType.EndOfFile:
                            endOfFile = true;
                            break;

                        case RecordType.ExtSegAddr:
                            upperAddress = Convert.ToUInt16(curLine.Substring(9, 2 * byteCount), 16);
                            checkSum += (upperAddress) & 0xFF;
                            checkSum += (upperAddress >> 8) & 0xFF;
                            upperAddress = upperAddress << 4;
                            break;

                        case RecordType.ExtLinearAddr:
                            upperAddress = Convert.ToUInt16(curLine.Substring(9, 2 * byteCount), 16);
                            checkSum += (upperAddress) & 0xFF;
                            checkSum += (upperAddress >> 8) & 0xFF;
                            upperAddress = upperAddress << 16;
                            break;

                        case RecordType.StartSegment:
                        case RecordType.StartLinear:
                            // The start address is data too and counts in the checksum.
                            for (int i = 0; i < byteCount; i++)
                            {
                                checkSum += Convert.ToByte(curLine.Substring(9 + 2 * i, 2), 16);
                            }
                            break;

                        default:
                            var ConvExceptionRecode = new ConverterException("Unsupported Record Type", null);
                            ConvExceptionRecode.Data.Add("curLine: ", curLine);
                            throw ConvExceptionRecode;
                    }

                    checkSum += Convert.ToByte(curLine.Substring(9 + 2 * byteCount, 2), 16);

                    // The checksum is enforced only for records whose bytes were summed.
                    if ((!outsideRegion) & ((checkSum & 0xFF) != 0))
                    {
                        var ConvExceptionCkSum = new ConverterException("Checksum invalid.", null);
                        ConvExceptionCkSum.Data.Add("curLine: ", curLine);
                        throw ConvExceptionCkSum;
                    }
                }
                else
                {
                    var ConvExceptionStartCode = new ConverterException("Record does not contain Start Code.", null);
                    ConvExceptionStartCode.Data.Add("curLine: ", curLine);
                    throw ConvExceptionStartCode;
                }
            }
            // Rewinds the region stream; the hex stream is left at whatever position reading
            // stopped.
            binWriter.Seek(0, SeekOrigin.Begin);
        }

        //simple Intel Hex to Binary Converter
        public static void ToBinary(Stream hexStream, Stream binStream)
        {
            // This overload does not rewind the hex stream, so reading starts at its current
            // position.
            var hexReader = new StreamReader(hexStream);
            var binWriter = new BinaryWriter(binStream);
            string curLine;
            int upperAddress = 0x00000000;
            bool endOfFile = false;

            while ((!endOfFile) & ((curLine = hexReader.ReadLine()) != null))
            {
                if (curLine.StartsWith(":"))
                {
                    byte byteCount = Convert.ToByte(curLine.Substring(1, 2), 16);
                    int lowerAddress = Convert.ToUInt16(curLine.Substring(3, 4), 16);
                    var recordtype = (RecordType)Convert.ToByte(curLine.Substring(7, 2), 16);

                    int checkSum = byteCount;
                    checkSum += (lowerAddress) & (0xFF);
                    checkSum += (lowerAddress >> 8) & (0xFF);
                    checkSum += (int)recordtype;

                    // The output position is the record's absolute address, so the image starts at
                    // address 0. For example, a base of 0x08000000 puts the first byte 128 MiB
                    // into the stream. The seek happens before every record type, not just data.
                    binWriter.BaseStream.Seek((uint)(upperAddress + lowerAddress), SeekOrigin.Begin);
                    switch (recordtype)
                    {
                        // There is no region filter here, so every data record is written and
                        // every record's checksum is checked.
                        case RecordType.Data:
                            for (int i = 0; i < byteCount; i++)
                            {
                                var d = Convert.ToByte(curLine.Substring(9 + 2 * i, 2), 16);
                                checkSum += d;
                                binWriter.Write(d);
                            }
                            break;

                        case RecordType.EndOfFile:
                            endOfFile = true;
                            break;

                        case RecordType.ExtSegAddr:
                            upperAddress = Convert.ToUInt16(curLine.Substring(9, 2 * byteCount), 16);
                            checkSum += (upperAddress) & 0xFF;
                            checkSum += (upperAddress >> 8) & 0xFF;
                            upperAddress = upperAddress << 4;
                            break;

                        case RecordType.ExtLinearAddr:
                            upperAddress = Convert.ToUInt16(curLine.Substring(9, 2 * byteCount), 16);
                            checkSum += (upperAddress) & 0xFF;
                            checkSum += (upperAddress >> 8) & 0xFF;
                            upperAddress = upperAddress << 16;
                            break;

                        case RecordType.StartSegment:
                        case RecordType.StartLinear:
                            // The start address is data too and counts in the checksum.
                            for (int i = 0; i < byteCount; i++)
                            {
                                checkSum += Convert.ToByte(curLine.Substring(9 + 2 * i, 2), 16);
                            }
                            break;

                        default:
                            var ConvExceptionRecode = new ConverterException("Unsupported Record Type", null);
                            ConvExceptionRecode.Data.Add("curLine: ", curLine);
                            throw ConvExceptionRecode;
                    }

                    checkSum += Convert.ToByte(curLine.Substring(9 + 2 * byteCount, 2), 16);

                    if ((checkSum & 0xFF) != 0)
                    {
                        var ConvExceptionCkSum = new ConverterException("Checksum invalid.", null);
                        ConvExceptionCkSum.Data.Add("curLine: ", curLine);
                        throw ConvExceptionCkSum;
                    }
                }
                else
                {
                    var ConvExceptionStartCode = new ConverterException("Record does not contain Start Code.", null);
                    ConvExceptionStartCode.Data.Add("curLine: ", curLine);
                    throw ConvExceptionStartCode;
                }
            }
            // Rewinds the output stream so the caller can read the image from position 0.
            binWriter.Seek(0, SeekOrigin.Begin);
        }
    }
}
