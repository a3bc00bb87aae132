using System;
using System.Windows;

namespace Teldetix.Controls
{
    /// <summary>
    /// A message with OK and Cancel over a pane, hidden until shown.
    /// </summary>
    public partial class OverlayMessageBox : OverlayDialog
    {
        private Action _okAction;

        public OverlayMessageBox()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Shows the message in the owner's box; OK hides it and runs okAction, Cancel only hides it.
        /// </summary>
        public static void ShowMessageOKCancel(OwnedEmbeddedTaskPane owner, string title, string text, Action okAction)
        {
            var box = owner.OverlayMessageBox;
            box.TitleText.Text = title;
            box.MessageText.Text = text;
            box._okAction = okAction;
            box.Visibility = Visibility.Visible;
        }

        private void ButtonOk_Click(object sender, RoutedEventArgs e)
        {
            Visibility = Visibility.Collapsed;
            _okAction();
        }

        private void ButtonCancel_Click(object sender, RoutedEventArgs e)
        {
            Visibility = Visibility.Collapsed;
        }
    }
}
