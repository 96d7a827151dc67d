/*
 * Checks that evaluateFW, run in batch mode on a copy of a known-good image, repairs corrupted
 * stamps so that the file on disk again matches the original byte for byte. Bytes are corrupted by
 * XOR with a fixed mask. The log lines starting with Calculated show which stamps were recomputed.
 */
using System.IO;
using System.Linq;
using Xunit;

namespace Upgrader.Tests
{
    /// <summary>
    /// The images in Data/ carry a correct signature, size stamp and CRC-32, computed apart from
    /// the program; part 314 keeps the size and CRC at 0x78 and 0x7C, part 552 at 0xC0 and 0xC4.
    /// </summary>
    public class FirmwareImageTests
    {
        /// <summary>
        /// Flips the bits of 0x5A in the byte at each given offset, then writes the result as
        /// fw.bin in the window's folder. It asserts that evaluateFW returns true and returns the
        /// file as that call left it. Batch mode is set before the call.
        /// </summary>
        static byte[] Evaluate(Window w, string image, params int[] brokenBytes)
        {
            string file = Path.Combine(w.Folder, "fw.bin");
            byte[] bytes = File.ReadAllBytes(Window.Data(image));
            foreach (int offset in brokenBytes)
            {
                bytes[offset] ^= 0x5A;
            }
            File.WriteAllBytes(file, bytes);
            w.Set("batch_mode", true);
            Assert.True((bool)w.Call("evaluateFW", new FileInfo(file)));
            return File.ReadAllBytes(file);
        }

        [Theory]
        [InlineData("firmware_314.bin", 0x78, 0x7C)]
        [InlineData("firmware_552.bin", 0xC0, 0xC4)]
        public void RepairedImageEvaluatesCleanTheSecondTime(string image, int sizeStamp, int crc)
        {
            using (Window w = new Window())
            {
                Assert.Equal(File.ReadAllBytes(Window.Data(image)), Evaluate(w, image, 0x14, sizeStamp, crc));
                Assert.Contains("Calculated signature", w.Log);
                Assert.Contains("Calculated file size=512", w.Log);
                Assert.Contains("Calculated crc", w.Log);

                // The log is cleared first, so any Calculated line after this point must come from
                // the second pass, which should find every stamp already correct.
                w.Get<System.Windows.Forms.RichTextBox>("rtbLog").Clear();
                w.Call("evaluateFW", new FileInfo(Path.Combine(w.Folder, "fw.bin")));
                Assert.DoesNotContain("Calculated", w.Log);
            }
        }

        [Theory]
        [InlineData(0x14, "signature crc")]   // the CRC covers the signature too
        [InlineData(0x79, "file size")]
        [InlineData(0x7E, "crc")]
        public void EachStampIsDetectedOnItsOwn(int brokenByte, string reported)
        {
            using (Window w = new Window())
            {
                Assert.Equal(File.ReadAllBytes(Window.Data("firmware_314.bin")), Evaluate(w, "firmware_314.bin", brokenByte));
                string[] lines = w.Log.Split('\n');
                // Takes the text between "Calculated " and the first equals sign on each such
                // line. For example, breaking 0x14 yields the two names signature and crc, joined
                // by one space.
                Assert.Equal(reported, string.Join(" ", System.Array.FindAll(lines, line => line.StartsWith("Calculated"))
                    .Select(line => line.Substring("Calculated ".Length, line.IndexOf('=') - "Calculated ".Length))));
            }
        }

        [Fact]
        public void UnterminatedDescriptionIsTerminatedBeforeTheCrc()
        {
            using (Window w = new Window())
            {
                // The description's last byte, 0x40 + 55, is its terminating zero.
                byte[] repaired = Evaluate(w, "firmware_full_description.bin", 0x40 + 55);
                Assert.Equal(File.ReadAllBytes(Window.Data("firmware_full_description.bin")), repaired);
            }
        }
    }
}
