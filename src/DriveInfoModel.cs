/*
 * Holds one disk's details for display. Nearly every field is preformatted text with a placeholder
 * default such as "N/A" or "Unknown". RawByteSize keeps the size as a number.
 */
namespace ZeroOut
{
    public class DriveInfoModel
    {
        public string DisplayName { get; set; } = string.Empty;
        public string Details { get; set; } = string.Empty;
        public string SerialNumber { get; set; } = "N/A";
        public string InterfaceType { get; set; } = "Unknown";
        public string Partitions { get; set; } = "0";
        public string FirmwareRevision { get; set; } = "N/A";
        public string BytesPerSector { get; set; } = "N/A";
        public string TotalCapacity { get; set; } = "Unknown";
        public string FileSystem { get; set; } = "RAW / Unallocated";
        public string DriveLetter { get; set; } = "None";
        public string VolumeLabel { get; set; } = "Unlabeled";
        public ulong RawByteSize { get; set; }
        public string IconPathData { get; set; } = string.Empty;
        /// <summary>
        /// Starts at -1, so a model that never got a disk index can be told apart from disk 0.
        /// </summary>
        public int DiskIndex { get; set; } = -1;
    }
}
