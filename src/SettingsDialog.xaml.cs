/*
 * Shows a settings window for a wipe job. The constructor maps the incoming volume label,
 * post-wipe format, verify flag, sound flag and thread priority onto a text box, radio buttons and
 * checkboxes. Save reads them back into properties with private setters and sets IsSaved, so the
 * caller can tell a save from a cancel. The format options and the sound checkbox enable or dim
 * dependent controls through change handlers. A public static chime routine can be called without
 * creating a dialog.
 */
using System;
using System.Media;
using System.IO;
using System.Windows;
using System.Windows.Input;
using System.Windows.Resources;
using System.Threading;

namespace ZeroOut
{
    public partial class SettingsDialog : Window
    {
        public bool IsSaved { get; private set; }
        public string SelectedVolumeLabel { get; private set; } = "Blank";
        public string SelectedPostFormat { get; private set; } = "exFAT";
        public bool VerifyAfterWipe { get; private set; } = true;
        public bool PlaySoundOnComplete { get; private set; } = true;
        public ThreadPriority SelectedThreadPriority { get; private set; } = ThreadPriority.Normal;

        public SettingsDialog(string currentLabel, string currentFormat, bool currentVerify, bool currentSound, ThreadPriority currentPriority)
        {
            InitializeComponent();
            VolumeLabelTextBox.Text = currentLabel;
            // Any string not matched below selects exFAT, including values that differ only by
            // case or spacing, such as "ntfs" or "NTFS ".
            switch (currentFormat)
            {
                case "NTFS": FmtNtfs.IsChecked = true; break;
                case "FAT32": FmtFat32.IsChecked = true; break;
                case "ReFS": FmtRefs.IsChecked = true; break;
                case "RAW / Unallocated": FmtRaw.IsChecked = true; break;
                default: FmtExFat.IsChecked = true; break;
            }
            // Called directly so the label box starts disabled when RAW was passed in, whether or
            // not the change handler already ran.
            UpdateVolumeLabelState();

            VerifyCheckBox.IsChecked = currentVerify;
            SoundAlertCheckBox.IsChecked = currentSound;

            // Any priority other than the four listed, including Normal itself, selects the Normal
            // button.
            switch (currentPriority)
            {
                case ThreadPriority.Lowest: PrioLowest.IsChecked = true; break;
                case ThreadPriority.BelowNormal: PrioBelowNormal.IsChecked = true; break;
                case ThreadPriority.AboveNormal: PrioAboveNormal.IsChecked = true; break;
                case ThreadPriority.Highest: PrioHighest.IsChecked = true; break;
                default: PrioNormal.IsChecked = true; break;
            }
        }

        /// <summary>
        /// Tries three sources in order: the packed Assets resource, then Alarm10.wav in the
        /// Windows Media folder, then the system Asterisk sound. Each attempt swallows its
        /// exceptions and returns only after Play is called, so a missing resource or file falls
        /// through to the next source.
        /// </summary>
        public static void PlayCompletionChime()
        {
            try
            {
                Uri sourceResourceUri = new Uri("pack://application:,,,/Assets/Alarm10.wav", UriKind.Absolute);
                StreamResourceInfo resourceInfo = Application.GetResourceStream(sourceResourceUri);
                if (resourceInfo != null && resourceInfo.Stream != null)
                {
                    using (SoundPlayer resourcePlayer = new SoundPlayer(resourceInfo.Stream))
                    {
                        resourcePlayer.Play();
                        return;
                    }
                }
            }
            catch
            {
            }

            try
            {
                string windowsPath = Environment.GetFolderPath(Environment.SpecialFolder.Windows);
                string systemSoundPath = Path.Combine(Path.Combine(windowsPath, "Media"), "Alarm10.wav");

                if (File.Exists(systemSoundPath))
                {
                    using (SoundPlayer systemPlayer = new SoundPlayer(systemSoundPath))
                    {
                        systemPlayer.Play();
                        return;
                    }
                }
            }
            catch
            {
            }

            SystemSounds.Asterisk.Play();
        }

        private void TestChimeBtn_Click(object sender, RoutedEventArgs e)
        {
            PlayCompletionChime();
        }

        private void SoundCheckBox_Changed(object sender, RoutedEventArgs e)
        {
            // Checkbox change events may fire while InitializeComponent is still building the
            // window, before the button exists; this early return avoids a null reference.
            if (TestChimeBtn == null)
            {
                return;
            }

            bool isEnabled = SoundAlertCheckBox.IsChecked == true;
            TestChimeBtn.IsEnabled = isEnabled;
            // 0.35 is the same dimmed opacity used for the disabled volume label box.
            TestChimeBtn.Opacity = isEnabled ? 1.0 : 0.35;
        }

        private void FormatOption_Changed(object sender, RoutedEventArgs e)
        {
            UpdateVolumeLabelState();
        }

        private void UpdateVolumeLabelState()
        {
            if (VolumeLabelTextBox == null)
            {
                return;
            }

            // RAW disables the label because SaveBtn_Click replaces any label with "None" for RAW.
            if (FmtRaw != null && FmtRaw.IsChecked == true)
            {
                VolumeLabelTextBox.IsEnabled = false;
                VolumeLabelTextBox.Opacity = 0.35;
            }
            else
            {
                VolumeLabelTextBox.IsEnabled = true;
                VolumeLabelTextBox.Opacity = 1.0;
            }
        }

        private void SaveBtn_Click(object sender, RoutedEventArgs e)
        {
            // If no format button is checked, the chain falls back to exFAT, matching the
            // constructor's default.
            if (FmtNtfs.IsChecked == true) SelectedPostFormat = "NTFS";
            else if (FmtFat32.IsChecked == true) SelectedPostFormat = "FAT32";
            else if (FmtRefs.IsChecked == true) SelectedPostFormat = "ReFS";
            else if (FmtRaw.IsChecked == true) SelectedPostFormat = "RAW / Unallocated";
            else SelectedPostFormat = "exFAT";

            // Examples: RAW gives "None" whatever was typed; "  Backup  " gives "Backup"; an empty
            // or all-space box gives "None".
            SelectedVolumeLabel = SelectedPostFormat == "RAW / Unallocated" || string.IsNullOrWhiteSpace(VolumeLabelTextBox.Text) ? "None" : VolumeLabelTextBox.Text.Trim();
            VerifyAfterWipe = VerifyCheckBox.IsChecked == true;
            PlaySoundOnComplete = SoundAlertCheckBox.IsChecked == true;

            if (PrioLowest.IsChecked == true) SelectedThreadPriority = ThreadPriority.Lowest;
            else if (PrioBelowNormal.IsChecked == true) SelectedThreadPriority = ThreadPriority.BelowNormal;
            else if (PrioAboveNormal.IsChecked == true) SelectedThreadPriority = ThreadPriority.AboveNormal;
            else if (PrioHighest.IsChecked == true) SelectedThreadPriority = ThreadPriority.Highest;
            else SelectedThreadPriority = ThreadPriority.Normal;

            // Only Save sets IsSaved to true, and the Selected properties change only here; after
            // a cancel or any other close they keep their previous values.
            IsSaved = true;
            Close();
        }

        private void CancelBtn_Click(object sender, RoutedEventArgs e)
        {
            IsSaved = false;
            Close();
        }

        /// <summary>
        /// A left-button press that reaches this handler lets the user drag the window by its body.
        /// </summary>
        private void Window_MouseDown(object sender, MouseButtonEventArgs e)
        {
            if (e.ChangedButton == MouseButton.Left)
            {
                DragMove();
            }
        }
    }
}
