/*
 * Code-behind for one weighting tab. Its buttons and hyperlinks call the matching actions on the
 * Tab in DataContext, each wrapped in AddIn.ExecIfPossibleSafeNoMessages.
 */
using System.Windows;
using Teldetix.Wpf;

namespace Teldetix.Ntable.Weighting
{
    internal partial class TabControl
    {
        public TabControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The as cast yields null when DataContext is not a Tab.
        /// </summary>
        private Tab Model { get { return DataContext as Tab; } }

        /// <summary>
        /// Scrolls to the end after adding so the newly appended item is in view.
        /// </summary>
        private void ButtonAddNewItem_Click(object sender, RoutedEventArgs e) { AddIn.ExecIfPossibleSafeNoMessages(() => { Model.AddNewItem(); ScrollViewer.ScrollToEnd(); }); }

        private void ButtonChangeTabName_Click(object sender, RoutedEventArgs e) { AddIn.ExecIfPossibleSafeNoMessages(Model.ChangeName); }

        private void HyperlinkTotalCellCount_Click(object sender, RoutedEventArgs e) { AddIn.ExecIfPossibleSafeNoMessages(Model.SelectCells); }

        private void HyperlinkColumnName_Click(object sender, RoutedEventArgs e) { AddIn.ExecIfPossibleSafeNoMessages(Model.SelectColumnHeader); }

        /// <summary>
        /// Each click toggles whether this tab is used for tabulation.
        /// </summary>
        private void ButtonUseForTabulation_Click(object sender, RoutedEventArgs e) { AddIn.ExecIfPossibleSafeNoMessages(() => Model.CurrentlyUsedForTabulation = !Model.CurrentlyUsedForTabulation); }
    }
}
