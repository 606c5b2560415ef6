using System;
using System.Diagnostics;
using System.IO;

namespace ZeroOut
{
    /// <summary>
    /// Wipes one physical drive: diskpart cleans it, it is overwritten with zeros, read back if
    /// asked, then formatted unless the format is RAW. It holds no WPF type, so tests run its
    /// steps on a file.
    /// </summary>
    public static class DriveWiper
    {
        public static void Wipe(DriveInfoModel drive, bool verifyAfterWipe, string postFormat, string volumeLabel, Action<string, int> reportProgress)
        {
            // Windows refuses writes to a disk while it holds volumes on it, so they go first.
            reportProgress("Cleaning", 0);
            RunDiskpart($"select disk {drive.DiskIndex}\r\nclean\r\n");

            // Raw disk writes must be whole sectors. 1 MiB is a multiple of every common sector
            // size, so an unreported size falls back to 512.
            int sectorSize = int.TryParse(drive.BytesPerSector, out int reported) ? reported : 512;
            int chunkSize = 1048576 / sectorSize * sectorSize;
            long length = (long)drive.RawByteSize;
            using (FileStream disk = new FileStream($@"\\.\PhysicalDrive{drive.DiskIndex}", FileMode.Open, FileAccess.ReadWrite, FileShare.ReadWrite, 0))
            {
                ZeroFill(disk, length, chunkSize, percent => reportProgress("Writing zeros", percent));
                if (verifyAfterWipe)
                {
                    disk.Position = 0;
                    Verify(disk, length, chunkSize, percent => reportProgress("Verifying", percent));
                }
            }

            string formatScript = BuildFormatScript(drive.DiskIndex, postFormat, volumeLabel);
            if (formatScript != null)
            {
                reportProgress("Formatting", 0);
                RunDiskpart(formatScript);
                reportProgress("Formatting", 100);
            }
        }

        public static void ZeroFill(Stream stream, long length, int chunkSize, Action<int> reportPercent)
        {
            byte[] zeros = new byte[chunkSize];
            int lastPercent = -1;
            for (long offset = 0; offset < length; offset += chunkSize)
            {
                int count = (int)Math.Min(chunkSize, length - offset);
                stream.Write(zeros, 0, count);
                lastPercent = ReportPercent(offset + count, length, lastPercent, reportPercent);
            }
            stream.Flush();
        }

        public static void Verify(Stream stream, long length, int chunkSize, Action<int> reportPercent)
        {
            byte[] buffer = new byte[chunkSize];
            int lastPercent = -1;
            for (long offset = 0; offset < length; offset += chunkSize)
            {
                int count = (int)Math.Min(chunkSize, length - offset);
                stream.ReadExactly(buffer, 0, count);
                int index = buffer.AsSpan(0, count).IndexOfAnyExcept((byte)0);
                if (index >= 0)
                {
                    throw new InvalidDataException($"Verification failed: the byte at offset {offset + index} is not zero.");
                }
                lastPercent = ReportPercent(offset + count, length, lastPercent, reportPercent);
            }
        }

        /// <summary>
        /// Returns null for RAW, which gets no format step. The label "None" leaves out label=.
        /// </summary>
        public static string BuildFormatScript(int diskIndex, string postFormat, string volumeLabel)
        {
            if (postFormat == "RAW / Unallocated")
            {
                return null;
            }
            string label = volumeLabel == "None" ? string.Empty : $" label=\"{volumeLabel}\"";
            return $"select disk {diskIndex}\r\nclean\r\ncreate partition primary\r\nformat fs={postFormat.ToLowerInvariant()}{label} quick\r\nassign\r\n";
        }

        // Only a change of percent is reported, so a large drive doesn't flood the Dispatcher.
        private static int ReportPercent(long done, long length, int lastPercent, Action<int> reportPercent)
        {
            int percent = (int)(done * 100 / length);
            if (percent != lastPercent)
            {
                reportPercent(percent);
            }
            return percent;
        }

        private static void RunDiskpart(string script)
        {
            string scriptPath = Path.GetTempFileName();
            try
            {
                File.WriteAllText(scriptPath, script);
                ProcessStartInfo startInfo = new ProcessStartInfo("diskpart", $"/s \"{scriptPath}\"")
                {
                    UseShellExecute = false,
                    RedirectStandardOutput = true,
                    CreateNoWindow = true
                };
                using (Process diskpart = Process.Start(startInfo))
                {
                    string output = diskpart.StandardOutput.ReadToEnd();
                    diskpart.WaitForExit();
                    if (diskpart.ExitCode != 0)
                    {
                        throw new InvalidOperationException(output);
                    }
                }
            }
            finally
            {
                File.Delete(scriptPath);
            }
        }
    }
}
