/*
 * Checks that DriveInfoBuilder.Create turns raw disk properties into display text. It does this
 * twice: once with every value reported, and once with nulls and empty values to get each fallback
 * string.
 */
using System.Collections.Generic;
using Xunit;

namespace ZeroOut
{
    public class DriveInfoBuilderTests
    {
        [Fact]
        public void FillsEveryFieldFromTheReportedValuesAndKeepsDefaultsForTheRest()
        {
            List<(string DriveLetter, string FileSystem, string VolumeLabel)> volumes = new List<(string DriveLetter, string FileSystem, string VolumeLabel)>
            {
                ("E:", "NTFS", "Data"),
                ("F:", "exFAT", "Backup")
            };
            // The serial number is passed with surrounding spaces and is expected back trimmed.
            DriveInfoModel usb = DriveInfoBuilder.Create(2, "SanDisk Cruzer", " 4C53000 ", "USB", 2, "1.00", 512, 16008609792, volumes);

            Assert.Equal(2, usb.DiskIndex);
            Assert.Equal("SanDisk Cruzer", usb.DisplayName);
            Assert.Equal("4C53000", usb.SerialNumber);
            Assert.Equal("2", usb.Partitions);
            Assert.Equal("512", usb.BytesPerSector);
            Assert.Equal(16008609792UL, usb.RawByteSize);
            // 16008609792 bytes divided by 1073741824 is about 14.91, so capacity is shown in
            // 1024-based gigabytes rounded to one decimal.
            Assert.Equal("14.9 GB", usb.TotalCapacity);
            // Several volumes are joined with ", " in the order they were passed.
            Assert.Equal("E:, F:", usb.DriveLetter);
            Assert.Equal("NTFS, exFAT", usb.FileSystem);
            Assert.Equal("Data, Backup", usb.VolumeLabel);
            Assert.Contains("14.9 GB", usb.Details);

            // An empty interface type is expected to give "Unknown" just as a null would.
            DriveInfoModel bare = DriveInfoBuilder.Create(0, "Disk", null, "", null, null, null, null, new List<(string, string, string)>());

            Assert.Equal("N/A", bare.SerialNumber);
            Assert.Equal("Unknown", bare.InterfaceType);
            Assert.Equal("0", bare.Partitions);
            Assert.Equal("Unknown", bare.TotalCapacity);
            Assert.Equal("RAW / Unallocated", bare.FileSystem);
            Assert.Equal("None", bare.DriveLetter);
            Assert.Equal("Unlabeled", bare.VolumeLabel);
            // The two icons differ, so the icon is chosen from the reported values and isn't
            // fixed.
            Assert.NotEqual(usb.IconPathData, bare.IconPathData);
        }
    }
}
