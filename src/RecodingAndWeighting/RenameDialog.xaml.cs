/*
 * Code-behind for the rename overlay, forwarding buttons and keys to the Rename model set as
 * DataContext.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Teldetix.Controls;
using Teldetix.Wpf;
namespace Teldetix.Ntable.RecodingAndWeighting
{

    partial class RenameDialog : OverlayDialog
    {
        public RenameDialog()
        {
            InitializeComponent();
        }

        private Rename Model
        {
            get { return (Rename)DataContext; }
        }

        private void ButtonOk_Click(object sender, RoutedEventArgs e)
        {
            AddIn.ExecIfPossibleSafeNoMessages(() => Model.Ok());
        }

        private void ButtonCancel_Click(object sender, RoutedEventArgs e)
        {
            AddIn.ExecIfPossibleSafeNoMessages(() => Model.Cancel());
        }

        /// <summary>
        /// Enter confirms only when the name is valid and not empty; Escape always cancels.
        /// </summary>
        private void UserControl_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            AddIn.ExecIfPossibleSafeNoMessages(() =>
            {
                if (e.Key.IsEnter())
                {
                    if (Model.IsCorrect && !Model.IsEmpty)
                        Model.Ok();
                }
                else if (e.Key == Key.Escape)
                    Model.Cancel();
            });
        }

    }
}
