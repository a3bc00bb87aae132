/*
 * Code-behind for one tab's view. Every handler forwards to the Tab held in DataContext, wrapped
 * in AddIn.ExecIfPossibleSafeNoMessages.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using Teldetix.Ntable.RecodingAndWeighting;
using Teldetix.Ntable.Controls;
using Teldetix;

namespace Teldetix.Ntable.Recoding
{
    internal partial class TabControl : UserControl
    {
        public TabControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The as cast gives null when DataContext is not a Tab.
        /// </summary>
        private Tab Model { get { return DataContext as Tab; } }

        private void ButtonAddNewItem_Click(object sender, RoutedEventArgs e)
        {
            // After adding, the view scrolls to the bottom so the end of the item list is visible.
            AddIn.ExecIfPossibleSafeNoMessages(() => { Model.AddNewItem(); ScrollViewer.ScrollToEnd(); });
        }

        private void ButtonChangeTabName_Click(object sender, RoutedEventArgs e)
        {
            AddIn.ExecIfPossibleSafeNoMessages(Model.ChangeName);
        }

        private void HyperlinkTotalCellCount_Click(object sender, RoutedEventArgs e)
        {
            AddIn.ExecIfPossibleSafeNoMessages(Model.SelectCells);
        }

        private void HyperlinkColumnName_Click(object sender, RoutedEventArgs e)
        {
            AddIn.ExecIfPossibleSafeNoMessages(Model.SelectColumnHeader);
        }
    }
}
