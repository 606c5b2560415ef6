/*
 * Runs DriveWiper's steps on temporary files instead of a disk. ZeroFill must blank every byte
 * without changing the length, and Verify must report the absolute offset of a stray byte.
 * BuildFormatScript must follow the chosen format and label, or return null when the disk is left
 * unallocated.
 */
using System;
using System.IO;
using Xunit;

namespace ZeroOut
{
    public class DriveWiperTests
    {
        [Fact]
        public void ZeroFillOverwritesEveryByteAndKeepsTheLength()
        {
            string path = Path.GetTempFileName();
            byte[] random = new byte[10000];
            // The fixed seed makes the random content the same on every run.
            new Random(1).NextBytes(random);
            File.WriteAllBytes(path, random);

            using (FileStream stream = new FileStream(path, FileMode.Open, FileAccess.ReadWrite))
            {
                // 10000 bytes in 4096-byte chunks is 4096 + 4096 + 1808, so the short last chunk
                // is covered as well.
                DriveWiper.ZeroFill(stream, random.Length, 4096, percent => { });
            }

            byte[] wiped = File.ReadAllBytes(path);
            File.Delete(path);
            Assert.Equal(random.Length, wiped.Length);
            Assert.All(wiped, b => Assert.Equal(0, b));
        }

        [Fact]
        public void VerifyNamesTheOffsetOfAByteThatIsNotZero()
        {
            string path = Path.GetTempFileName();
            byte[] data = new byte[10000];
            // Offset 5000 lies in the second 4096-byte chunk, so the error must give the absolute
            // offset and not the position within the chunk.
            data[5000] = 7;
            File.WriteAllBytes(path, data);

            using (FileStream stream = new FileStream(path, FileMode.Open, FileAccess.Read))
            {
                InvalidDataException error = Assert.Throws<InvalidDataException>(() => DriveWiper.Verify(stream, data.Length, 4096, percent => { }));
                // The trailing space stops a longer offset such as 50001 from matching.
                Assert.Contains("offset 5000 ", error.Message);
            }
            File.Delete(path);
        }

        [Fact]
        public void FormatScriptFollowsTheFormatAndLabel()
        {
            string ntfs = DriveWiper.BuildFormatScript(3, "NTFS", "Data");
            Assert.StartsWith("select disk 3\r\nclean\r\ncreate partition primary\r\n", ntfs);
            Assert.Contains("format fs=ntfs label=\"Data\" quick\r\nassign", ntfs);
            // The label "None" drops the label argument, and the file system name is written in
            // lower case.
            Assert.Contains("format fs=exfat quick\r\n", DriveWiper.BuildFormatScript(3, "exFAT", "None"));
            // Leaving the disk unallocated produces no script at all.
            Assert.Null(DriveWiper.BuildFormatScript(3, "RAW / Unallocated", "None"));
        }
    }
}
