/*
 * Tests IntelHexConverter.ToBinary, which reads Intel HEX records from a TextReader or a Stream.
 * It writes their bytes either into a bootloader MemoryRegion, placed relative to the region's
 * Address and clipped to its Size, or into a plain stream at each record's absolute address.
 * Records are first written to a temp file, so the same content can be read both as text and as a
 * file stream. Bad input surfaces as ConverterException.
 */
using System;
using System.IO;
using CalreVex.Converters;
using Xunit;
using static CalreVex.Bootloaders.MicroChip.HIDBootloader;

namespace DRAVOLIA.Tests.CalreVex
{
    public class IntelHexConverterTests : IDisposable
    {
        /// <summary>
        /// The temp files are created per test instance and deleted in Dispose; each WriteHex call
        /// overwrites hexFile.
        /// </summary>
        private readonly string hexFile = Path.GetTempFileName();
        private readonly string binFile = Path.GetTempFileName();

        public void Dispose()
        {
            File.Delete(hexFile);
            File.Delete(binFile);
        }

        private string WriteHex(params string[] records)
        {
            File.WriteAllLines(hexFile, records);
            return hexFile;
        }

        private static MemoryRegion Region(uint address, uint size)
        {
            // Each region gets an empty MemoryStream, so its length after conversion shows how far
            // the converter wrote.
            return new MemoryRegion { Address = address, Size = size, Data = new MemoryStream() };
        }

        [Fact]
        public void PlacesRecordsInsideTheRegionAndAcceptsAStartLinearAddress()
        {
            WriteHex(":020000040000FA", ":04100400DEADBEEFB0", ":0420000001020304D2", ":04000005000000CD2A", ":00000001FF");
            MemoryRegion region = Region(0x1000, 0x100);

            // A StringReader exercises the TextReader overload; the later tests use the Stream
            // overload.
            IntelHexConverter.ToBinary(new StringReader(File.ReadAllText(hexFile)), region);

            // The record at 0x2000 lies outside the region and is left out.
            Assert.Equal(new byte[] { 0, 0, 0, 0, 0xDE, 0xAD, 0xBE, 0xEF }, region.Data.ToArray());
            // The stream is left rewound to position 0, so a caller can read the image straight
            // away.
            Assert.Equal(0, region.Data.Position);
        }

        [Fact]
        public void ReadsHighLinearAddressesAndAStartSegmentAddress()
        {
            WriteHex(":020000049D005D", ":0300100011223387", ":0400000300001234B3", ":00000001FF");
            MemoryRegion region = Region(0x9D000000, 0x1000);

            using (var hex = File.OpenRead(hexFile))
            {
                IntelHexConverter.ToBinary(hex, region);
            }

            byte[] data = region.Data.ToArray();
            // A length of 0x13 shows that the stream ends at the last byte written, not at the
            // region's Size of 0x1000.
            Assert.Equal(0x13, data.Length);
            Assert.Equal(new byte[] { 0x11, 0x22, 0x33 }, new[] { data[0x10], data[0x11], data[0x12] });
        }

        [Fact]
        public void WritesRecordsAtTheirAbsoluteAddressesAboveTwoGigabytes()
        {
            WriteHex(":0200000480007A", ":02000200A55AFD", ":04000005000000CD2A", ":00000001FF");

            using (var hex = File.OpenRead(hexFile))
            using (var bin = new FileStream(binFile, FileMode.Create, FileAccess.ReadWrite))
            {
                IntelHexConverter.ToBinary(hex, bin);

                // An absolute offset above 2 GB needs a long position; the length is the last
                // written offset plus one, 0x80000003 + 1.
                Assert.Equal(0x80000004L, bin.Length);
                bin.Seek(0x80000002L, SeekOrigin.Begin);
                Assert.Equal(0xA5, bin.ReadByte());
                Assert.Equal(0x5A, bin.ReadByte());
            }
        }

        [Fact]
        public void RefusesABadChecksumOrAMissingStartCodeInEveryForm()
        {
            const string badChecksum = ":021000000102EC";
            WriteHex(badChecksum, ":00000001FF");

            var fromText = Assert.Throws<ConverterException>(() =>
                IntelHexConverter.ToBinary(new StringReader(File.ReadAllText(hexFile)), Region(0x1000, 0x100)));
            // The exception's Data dictionary holds the failing line under the key "curLine: ",
            // with its trailing colon and space.
            Assert.Equal(badChecksum, fromText.Data["curLine: "]);
            // The same bad file must also fail through the Stream overload, both for a region
            // target and for a plain stream target.
            using (var hex = File.OpenRead(hexFile))
            {
                Assert.Throws<ConverterException>(() => IntelHexConverter.ToBinary(hex, Region(0x1000, 0x100)));
            }
            using (var hex = File.OpenRead(hexFile))
            {
                Assert.Throws<ConverterException>(() => IntelHexConverter.ToBinary(hex, new MemoryStream()));
            }

            // A record type that the converter does not handle gives the message checked below.
            WriteHex(":00000006FA", ":00000001FF");
            Assert.Equal("Unsupported Record Type", Assert.Throws<ConverterException>(() =>
                IntelHexConverter.ToBinary(new StringReader(File.ReadAllText(hexFile)), Region(0x1000, 0x100))).Message);

            // This line lacks the leading colon that every other record here starts with.
            WriteHex("021000000102EB");
            Assert.Throws<ConverterException>(() =>
                IntelHexConverter.ToBinary(new StringReader(File.ReadAllText(hexFile)), Region(0x1000, 0x100)));
        }
    }
}
