/*
 * Code-behind for one weighting item row. It shows or hides the expression helper from a toggle
 * button and inserts helper text into the query box. It also opens a Windows Forms color picker
 * for the item's color and forwards remove and cell-count clicks to the Item in DataContext, each
 * through AddIn.ExecIfPossibleSafeNoMessages.
 */
using System.Drawing;
using System.Windows;
using System.Windows.Input;
using Teldetix.Ntable.RecodingAndWeighting;

namespace Teldetix.Ntable.Weighting
{
    internal partial class ItemControl
    {
        /// <summary>
        /// Created on first use and kept, so custom colors picked once are offered again next time.
        /// CustomColors is read from Model.Colors only when the dialog is created.
        /// </summary>
        private System.Windows.Forms.ColorDialog _colorDialog;

        public ItemControl()
        {
            InitializeComponent();
        }

        private Item Model { get { return (Item)DataContext; } }

        private void ToggleButton_Checked(object sender, RoutedEventArgs e) { AddIn.ExecIfPossibleSafeNoMessages(() => ExpressionControl.Visibility = Visibility.Visible); }

        /// <summary>
        /// Collapsed also frees the panel's layout space, unlike Hidden.
        /// </summary>
        private void ToggleButton_Unchecked(object sender, RoutedEventArgs e) { AddIn.ExecIfPossibleSafeNoMessages(() => ExpressionControl.Visibility = Visibility.Collapsed); }

        private void RectangleBackground_MouseDown(object sender, MouseButtonEventArgs e) { 
            AddIn.ExecIfPossibleSafeNoMessages(
                ()=>
                    {
                        if (_colorDialog == null)
                            _colorDialog = new System.Windows.Forms.ColorDialog { AllowFullOpen = true, CustomColors = Model.Colors };
                        
                        // The current color is preloaded, and the model is written only on OK, so
                        // cancelling leaves the color unchanged.
                        _colorDialog.Color = Model.Color;
                        if (_colorDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                        {
                            Model.Color = _colorDialog.Color;
                        }
                    });
        }

        private void ButtonRemove_Click(object sender, RoutedEventArgs e) { AddIn.ExecIfPossibleSafeNoMessages(Model.Remove); }

        /// <summary>
        /// Focus returns to the query box so typing continues after the inserted text; the select
        /// variant highlights length characters from start.
        /// </summary>
        private void ExpressionControl_InsertText(string text) { AddIn.ExecIfPossibleSafeNoMessages(() => { TextBoxQuery.InsertText(text); TextBoxQuery.FocusTextBox(); }); }

        private void ExpressionControl_InsertTextAndSelect(string text, int start, int length) { AddIn.ExecIfPossibleSafeNoMessages(() => { TextBoxQuery.InsertTextAndSelectPart(text, start, length); TextBoxQuery.FocusTextBox(); }); }

        private void HyperlinkCellCount_Click(object sender, RoutedEventArgs e) { AddIn.ExecIfPossibleSafeNoMessages(Model.SelectCells); }
    }
}
