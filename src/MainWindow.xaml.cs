/*
 * Lists the machine's physical disks through WMI and wipes the chosen one with zeros on a
 * background thread, using settings that the user can change in a dialog. LoadDrives finds each
 * disk's lettered volumes by following its partitions, turns the raw properties into models
 * through DriveInfoBuilder and binds them to the list. The wipe click confirms the choice,
 * disables both buttons and starts RunWipe at the chosen priority. RunWipe hands the settings to
 * DriveWiper.Wipe and posts progress to the UI. It then shows the result, re-enables the buttons
 * and reloads the list.
 */
using System;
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
            // The query returns one object per physical disk, and the loop reads each object's
            // properties by name.
            using (ManagementObjectSearcher searcher = new ManagementObjectSearcher("SELECT * FROM Win32_DiskDrive"))
            {
                foreach (ManagementObject disk in searcher.Get())
                {
                    // This list collects every lettered volume across all of the disk's
                    // partitions, so a disk with no mounted volume passes an empty list.
                    List<(string DriveLetter, string FileSystem, string VolumeLabel)> volumes = new List<(string DriveLetter, string FileSystem, string VolumeLabel)>();
                    foreach (ManagementObject partition in disk.GetRelated("Win32_DiskPartition"))
                    {
                        foreach (ManagementObject logicalDisk in partition.GetRelated("Win32_LogicalDisk"))
                        {
                            // The "as" casts turn a missing property into null instead of
                            // throwing, and the builder supplies fallback text for it.
                            volumes.Add((logicalDisk["DeviceID"] as string, logicalDisk["FileSystem"] as string, logicalDisk["VolumeName"] as string));
                        }
                    }
                    // Index is unboxed as uint before the conversion, because a boxed uint can't
                    // be unboxed straight to int. The nullable casts let numeric properties that
                    // are absent arrive as null.
                    drives.Add(DriveInfoBuilder.Create((int)(uint)disk["Index"], disk["Model"] as string, disk["SerialNumber"] as string, disk["InterfaceType"] as string,
                        disk["Partitions"] as uint?, disk["FirmwareRevision"] as string, disk["BytesPerSector"] as uint?, disk["Size"] as ulong?, volumes));
                }
            }
            // Sorting by disk index fixes the display order, so disks found as 2, 0, 1 are listed
            // as 0, 1, 2.
            drives.Sort((a, b) => a.DiskIndex.CompareTo(b.DiskIndex));
            // A fresh list is assigned on each call, which is how the refreshed drives appear
            // after a wipe.
            DrivesListBox.ItemsSource = drives;
        }

        private void SettingsBtn_Click(object sender, RoutedEventArgs e)
        {
            // The dialog opens on the current values, so a save that changes nothing leaves the
            // settings as they were.
            SettingsDialog dialog = new SettingsDialog(volumeLabel, postFormat, verifyAfterWipe, playSoundOnComplete, threadPriority) { Owner = this };
            dialog.ShowDialog();
            // Values are copied back only when the dialog reports a save; any other close keeps
            // the previous settings.
            if (dialog.IsSaved)
            {
                volumeLabel = dialog.SelectedVolumeLabel;
                postFormat = dialog.SelectedPostFormat;
                verifyAfterWipe = dialog.VerifyAfterWipe;
                playSoundOnComplete = dialog.PlaySoundOnComplete;
                threadPriority = dialog.SelectedThreadPriority;
            }
        }

        private void WipeBtn_Click(object sender, RoutedEventArgs e)
        {
            DriveInfoModel drive = DrivesListBox.SelectedItem as DriveInfoModel;
            // SelectedItem is null when nothing is selected, and the "as" cast also yields null
            // for anything that isn't a DriveInfoModel.
            if (drive == null)
            {
                new ConfirmDialog("Select a drive to wipe first.", true, "No drive selected") { Owner = this }.ShowDialog();
                return;
            }

            ConfirmDialog confirm = new ConfirmDialog($"Every byte of disk {drive.DiskIndex}, {drive.DisplayName} ({drive.TotalCapacity}), will be overwritten with zeros. Everything on it will be lost.",
                false, "Wipe this drive?", "Cancel", "Wipe") { Owner = this };
            confirm.ShowDialog();
            if (!confirm.IsConfirmed)
            {
                return;
            }

            // Settings stays disabled until the wipe ends, so the thread reads settings that can't change.
            WipeBtn.IsEnabled = false;
            SettingsBtn.IsEnabled = false;
            // As a background thread, the wipe doesn't keep the process alive after the window
            // closes; its priority comes from the settings.
            Thread wipeThread = new Thread(() => RunWipe(drive)) { IsBackground = true, Priority = threadPriority };
            wipeThread.Start();
        }

        private void RunWipe(DriveInfoModel drive)
        {
            // The title assumes success, and the catch below replaces both the title and the
            // message.
            string title = "Wipe complete";
            string message;
            try
            {
                // The progress callback runs on the wipe thread, so it posts its UI changes to the
                // Dispatcher without waiting for them.
                DriveWiper.Wipe(drive, verifyAfterWipe, postFormat, volumeLabel, (phase, percent) => Dispatcher.InvokeAsync(() =>
                {
                    StatusTextBlock.Text = $"{phase}: {percent}%";
                    WipeProgressBar.Value = percent;
                }));
                // With verify on and exFAT chosen, this reads "Disk 2 was overwritten with zeros
                // and verified, then formatted as exFAT."
                message = $"Disk {drive.DiskIndex} was overwritten with zeros" + (verifyAfterWipe ? " and verified" : string.Empty)
                    + (postFormat == "RAW / Unallocated" ? ", and left unallocated." : $", then formatted as {postFormat}.");
            }
            catch (Exception ex)
            {
                title = "Wipe failed";
                // Any exception from the wipe becomes the text of the failure dialog; the success
                // message is built only if Wipe returned.
                message = ex.Message;
            }

            // InvokeAsync keeps this behind the progress updates already queued.
            Dispatcher.InvokeAsync(() =>
            {
                if (playSoundOnComplete)
                {
                    SettingsDialog.PlayCompletionChime();
                }
                StatusTextBlock.Text = title;
                // ShowDialog blocks here, so the buttons come back and the list reloads only after
                // the user closes the result.
                new ConfirmDialog(message, true, title) { Owner = this }.ShowDialog();
                WipeBtn.IsEnabled = true;
                SettingsBtn.IsEnabled = true;
                // Reloading shows the disk's new partitions and file system after the wipe.
                LoadDrives();
            });
        }
    }
}
