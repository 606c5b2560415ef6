using System.Collections.Generic;
using System.Management;
using System.Threading;
using System.Windows;

namespace ZeroOut
{
    public partial class MainWindow : Window
    {
        // The settings start as SettingsDialog's own defaults and last while the program runs.
        private string volumeLabel = "Blank";
        private string postFormat = "exFAT";
        private bool verifyAfterWipe = true;
        private bool playSoundOnComplete = true;
        private ThreadPriority threadPriority = ThreadPriority.Normal;

        public MainWindow()
        {
            InitializeComponent();
            LoadDrives();
        }

        private void LoadDrives()
        {
            List<DriveInfoModel> drives = new List<DriveInfoModel>();
            using (ManagementObjectSearcher searcher = new ManagementObjectSearcher("SELECT * FROM Win32_DiskDrive"))
            {
                foreach (ManagementObject disk in searcher.Get())
                {
                    List<(string DriveLetter, string FileSystem, string VolumeLabel)> volumes = new List<(string DriveLetter, string FileSystem, string VolumeLabel)>();
                    foreach (ManagementObject partition in disk.GetRelated("Win32_DiskPartition"))
                    {
                        foreach (ManagementObject logicalDisk in partition.GetRelated("Win32_LogicalDisk"))
                        {
                            volumes.Add((logicalDisk["DeviceID"] as string, logicalDisk["FileSystem"] as string, logicalDisk["VolumeName"] as string));
                        }
                    }
                    drives.Add(DriveInfoBuilder.Create((int)(uint)disk["Index"], disk["Model"] as string, disk["SerialNumber"] as string, disk["InterfaceType"] as string,
                        disk["Partitions"] as uint?, disk["FirmwareRevision"] as string, disk["BytesPerSector"] as uint?, disk["Size"] as ulong?, volumes));
                }
            }
            drives.Sort((a, b) => a.DiskIndex.CompareTo(b.DiskIndex));
            DrivesListBox.ItemsSource = drives;
        }

        private void SettingsBtn_Click(object sender, RoutedEventArgs e)
        {
            SettingsDialog dialog = new SettingsDialog(volumeLabel, postFormat, verifyAfterWipe, playSoundOnComplete, threadPriority) { Owner = this };
            dialog.ShowDialog();
            if (dialog.IsSaved)
            {
                volumeLabel = dialog.SelectedVolumeLabel;
                postFormat = dialog.SelectedPostFormat;
                verifyAfterWipe = dialog.VerifyAfterWipe;
                playSoundOnComplete = dialog.PlaySoundOnComplete;
                threadPriority = dialog.SelectedThreadPriority;
            }
        }
    }
}
