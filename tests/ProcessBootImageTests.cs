using System.Diagnostics;
using Xunit;

namespace Tests
{
    public class ProcessBootImageTests
    {
        readonly string dir = Directory.CreateTempSubdirectory().FullName;

        (int code, string err) Run(params string[] args)
        {
            var psi = new ProcessStartInfo("dotnet") { WorkingDirectory = dir, RedirectStandardError = true };
            psi.ArgumentList.Add(Path.Combine(AppContext.BaseDirectory, "ProcessBootImage.dll"));
            foreach (var a in args) psi.ArgumentList.Add(a);
            using var p = Process.Start(psi);
            var err = p.StandardError.ReadToEnd();
            p.WaitForExit();
            return (p.ExitCode, err);
        }

        void Write(string name, params string[] lines) => File.WriteAllLines(Path.Combine(dir, name), lines);

        [Fact]
        public void ConvertsBootloaderAndApplicationWithCrc()
        {
            // bootloader: 12 bytes at byte 0x10000 (word 0x8000); application for the 2801 (entry word
            // 0x3F4000, CRC word 0x3F6FFF): 4 bytes at the entry and 2 bytes at word 0x3F4080
            Write("boot.hex", ":020000040001F9", ":0C0000000102030405060708090A0B0CA6", ":00000001FF");
            Write("app.hex", ":02000004007E7C", ":048000001234567868", ":02810000AABB18", ":00000001FF");

            var (code, err) = Run("2801", "boot.hex", "app.hex", "out.bin");

            Assert.Equal(0, code);
            Assert.Contains("out.bin was Successfully created ---DSP Type is 2801 (CRC:0x41D5)", err);
            var expected =
                "8000" + "000c" + "0102030405060708090a0b0c" +     // RAM block at word 0x8000
                "8000" + "0000" +                                   // RAM end block
                "003f4000" + "000a" + "12345678ffffffffffff" +     // flash block, padded to 10 bytes
                "003f4080" + "000a" + "aabbffffffffffffffff" +
                "003f6fff" + "0002" + "41d5" +                      // CRC 0xD541, low byte first
                "003f4000" + "0000";                                // end block: lowest flash word
            Assert.Equal(expected, Convert.ToHexString(File.ReadAllBytes(Path.Combine(dir, "out.bin"))).ToLower());
        }

        [Fact]
        public void PadsAShortBootloaderTailWith0xFFAfterItsData()
        {
            // bootloader: 4 bytes at byte 0x10002 (word 0x8001), above the start of the RAM window
            Write("boot.hex", ":020000040001F9", ":04000200A1A2A3A470", ":00000001FF");
            Write("app.hex", ":02000004007E7C", ":048000001234567868", ":00000001FF");

            Assert.Equal(0, Run("2801", "boot.hex", "app.hex", "out.bin").code);
            Assert.StartsWith("8001" + "000a" + "a1a2a3a4ffffffffffff" + "8001" + "0000",
                Convert.ToHexString(File.ReadAllBytes(Path.Combine(dir, "out.bin"))).ToLower());
        }

        [Theory]
        [InlineData(1, "Usage")]
        [InlineData(3, "does not support 9999", "9999", "a.hex", "b.hex", "o.bin")]
        [InlineData(1, "Usage", "28035", "a.hex")]
        [InlineData(2, "bootloader hex file missing.hex not found", "2801", "missing.hex", "missing.hex", "o.bin")]
        public void ReportsErrors(int code, string message, params string[] args)
        {
            var result = Run(args);
            Assert.Equal(code, result.code);
            Assert.Contains(message, result.err);
        }
    }
}
