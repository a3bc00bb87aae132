/*
 * Task pane that hosts the recoding model. Init must run before any handler, because Model casts
 * the DataContext that Init sets. The pane subscribes to the engine's RawDataChanged so it can
 * show or hide a prompt when no valid column exists. Deleting the current tab asks for
 * confirmation in an OK/Cancel overlay.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Teldetix.Ntable.Controls;
using Teldetix.Controls;
using Teldetix.Ntable.RecodingAndWeighting;

namespace Teldetix.Ntable.Recoding
{
    public partial class RecodingControl : OwnedEmbeddedTaskPane
    {
        public RecodingControl()
        {
            InitializeComponent();
        }

        public void Init(IRecodingAndWeightingEngine recodingAndWeightingEngine)
        {
            DataContext = new Main(recodingAndWeightingEngine);
            recodingAndWeightingEngine.RawDataChanged += CheckValidColumn;
            // The first check covers the state before any RawDataChanged event arrives.
            CheckValidColumn();
        }

        private Main Model { get { return (Main)DataContext; } }

        private void ButtonAddNewItem_Click(object sender, RoutedEventArgs e)
        {
            AddIn.ExecIfPossibleSafeNoMessages(Model.AddNewTab);
        }

        private void ButtonClose_Click(object sender, RoutedEventArgs e)
        {
            // proc runs only when the overlay is confirmed with OK.
            Action proc = () => AddIn.ExecIfPossibleSafeNoMessages(Model.RemoveCurrentTab);
            OverlayMessageBox.ShowMessageOKCancel(this, "Delete this column?", "The corresponding column in the Rawdata sheet will be deleted.  Note that you cannot undo this action.", proc);
        }

        private void OnVisibilityChanged(bool visibility)
        {
            // While the pane is hidden, the engine's flag is set to true.
            AddIn.ExecIfPossibleSafeNoMessages(() => Model.Engine.DoNotSendRawDataColumnsChanged = !visibility);
        }

        protected override OverlayMessageBox OverlayMessageBox
        {
            get { return OverlayMessageBoxImpl; }
        }

        private void NoValidColumnMessageBox_OkPressed()
        {
            AddIn.ExecIfPossibleSafeNoMessages(() => Model.Engine.CreateValidColumn());
        }

        private void CheckValidColumn()
        {
            // Hidden, unlike Collapsed, keeps the prompt's layout space.
            NoValidColumnMessageBox.Visibility = Model.Engine.HasValidColumn ? Visibility.Hidden : Visibility.Visible;
        }
    }
}
