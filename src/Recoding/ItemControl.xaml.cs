/*
 * Code-behind for one recoding item's view. DataContext is the Item, and every handler forwards
 * its action to that Item or to child controls inside AddIn.ExecIfPossibleSafeNoMessages. A toggle
 * button shows or collapses the expression control, and text coming from that control is inserted
 * into the query box, which then takes focus. Clicking the colour rectangle opens a Windows Forms
 * colour dialog that is reused on later clicks.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Teldetix.Ntable.Controls;
using Teldetix;

namespace Teldetix.Ntable.Recoding
{
    internal partial class ItemControl : UserControl
    {
        /// <summary>
        /// Created on first use and then reused, so CustomColors comes from Model.Colors at the
        /// first open only.
        /// </summary>
        private System.Windows.Forms.ColorDialog _colorDialog;

        public ItemControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The cast throws if DataContext is not an Item.
        /// </summary>
        Item Model { get { return (Item)DataContext; } }

        private void ToggleButton_Checked(object sender, RoutedEventArgs e)
        {
            AddIn.ExecIfPossibleSafeNoMessages(() => ExpressionControl.Visibility = Visibility.Visible);
        }

        private void ToggleButton_Unchecked(object sender, RoutedEventArgs e)
        {
            AddIn.ExecIfPossibleSafeNoMessages(() => ExpressionControl.Visibility = Visibility.Collapsed);
        }

        private void RectangleBackground_MouseDown(object sender, MouseButtonEventArgs e)
        {
            AddIn.ExecIfPossibleSafeNoMessages(() =>
            {
                if (_colorDialog == null)
                    _colorDialog = new System.Windows.Forms.ColorDialog { AllowFullOpen = true, CustomColors = Model.Colors };
                // Every open starts from the item's current colour, and only OK writes the colour
                // back.
                _colorDialog.Color = Model.Color;
                if (_colorDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                    Model.Color = _colorDialog.Color;
            });
        }

        private void ButtonRemove_Click(object sender, RoutedEventArgs e)
        {
            AddIn.ExecIfPossibleSafeNoMessages(Model.Remove);
        }

        private void ExpressionControl_InsertText(string text)
        {
            AddIn.ExecIfPossibleSafeNoMessages(() =>
            {
                // Focus returns to the query box after insertion, so typing continues there.
                TextBoxQuery.InsertText(text);
                TextBoxQuery.FocusTextBox();
            });
        }

        private void ExpressionControl_InsertTextAndSelect(string text, int start, int length)
        {
            AddIn.ExecIfPossibleSafeNoMessages(() =>
            {
                TextBoxQuery.InsertTextAndSelectPart(text, start, length);
                TextBoxQuery.FocusTextBox();
            });
        }

        private void HyperlinkCellCount_Click(object sender, RoutedEventArgs e)
        {
            AddIn.ExecIfPossibleSafeNoMessages(Model.SelectCells);
        }


    }
}
