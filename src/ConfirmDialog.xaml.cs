/*
 * A confirmation window whose caller reads IsConfirmed after it closes. Yes sets it true and No
 * sets it false; closing any other way leaves it false. The optional title and button texts
 * replace the XAML defaults only when they are not blank.
 */
using System.Windows;
using System.Windows.Input;

namespace ZeroOut
{
    public partial class ConfirmDialog : Window
    {
        public bool IsConfirmed { get; private set; }

        public ConfirmDialog(string message, bool isSingleButtonMode = false, string customTitle = null, string customNoText = null, string customYesText = null)
        {
            InitializeComponent();
            WarningMessageTextBlock.Text = message;

            if (!string.IsNullOrWhiteSpace(customTitle))
            {
                DialogTitleTextBlock.Text = customTitle;
                this.Title = customTitle;
            }

            if (!string.IsNullOrWhiteSpace(customNoText))
            {
                NoBtn.Content = customNoText;
            }

            if (!string.IsNullOrWhiteSpace(customYesText))
            {
                YesBtn.Content = customYesText;
            }

            // This runs after the custom texts are applied, so Yes keeps a custom label or else
            // falls back to "Close Window".
            if (isSingleButtonMode)
            {
                NoBtn.Visibility = Visibility.Collapsed;
                YesBtn.Content = string.IsNullOrWhiteSpace(customYesText) ? "Close Window" : customYesText;
            }
        }

        private void YesBtn_Click(object sender, RoutedEventArgs e)
        {
            IsConfirmed = true;
            this.Close();
        }

        private void NoBtn_Click(object sender, RoutedEventArgs e)
        {
            IsConfirmed = false;
            this.Close();
        }

        private void Window_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // A left-button press anywhere on the window starts dragging it.
            if (e.ChangedButton == MouseButton.Left) this.DragMove();
        }
    }
}
