/*
 * Code-behind for the add-tab dialog. It forwards button clicks, keys and clicks on two text
 * blocks to the AddNewTabDialogModel held in DataContext, wrapping each call in
 * AddIn.ExecIfPossibleSafeNoMessages. Enter confirms only when the model reports its input correct
 * and not empty, while the Ok button calls Model.Ok without that check.
 */
using System.Windows;
using System.Windows.Input;
using Teldetix.Wpf;

namespace Teldetix.Ntable.Weighting
{
    internal partial class AddNewTabDialog
    {
        public AddNewTabDialog()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The cast throws if DataContext holds another type, so an AddNewTabDialogModel must be
        /// set before any handler runs.
        /// </summary>
        private AddNewTabDialogModel Model { get { return (AddNewTabDialogModel)DataContext; } }

        private void ButtonOk_Click(object sender, RoutedEventArgs e) { AddIn.ExecIfPossibleSafeNoMessages(Model.Ok); }

        private void ButtonCancel_Click(object sender, RoutedEventArgs e) { AddIn.ExecIfPossibleSafeNoMessages(Model.Cancel); }

        private void UserControl_KeyDown(object sender, KeyEventArgs e)
        {
            AddIn.ExecIfPossibleSafeNoMessages(
                () =>
                    {
                        if (e.Key.IsEnter())
                        {
                            // Both conditions must hold; otherwise Enter does nothing.
                            if (Model.IsCorrect && !Model.IsEmpty)
                                Model.Ok();
                        }
                        else if (e.Key == Key.Escape)
                            Model.Cancel();
                    }
            );
        }

        /// <summary>
        /// Each click flips the flag, so a second click undoes the first.
        /// </summary>
        private void TextBlockSelectAlreadyExisted_MouseDown(object sender, MouseButtonEventArgs e) { 
            AddIn.ExecIfPossibleSafeNoMessages(
                ()=>Model.DialogSelectAlreadyExisted = !Model.DialogSelectAlreadyExisted); 
        }

        private void TextBlockCreateNew_MouseDown(object sender, MouseButtonEventArgs e) { AddIn.ExecIfPossibleSafeNoMessages(()=>Model.DialogCreateNew = !Model.DialogCreateNew); }
    }
}
