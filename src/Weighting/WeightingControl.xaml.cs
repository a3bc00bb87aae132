/*
 * Hosts the weighting panel. Init builds the Main model from the engine. The buttons add tabs, and
 * remove the current tab after confirmation. A notice is hidden or shown depending on whether the
 * engine has a valid column, and it is re-evaluated on every RawDataChanged event.
 */
using System;
using System.Windows;
using Teldetix.Controls;
using Teldetix.Ntable.Controls;
using Teldetix.Ntable.RecodingAndWeighting;


namespace Teldetix.Ntable.Weighting
{
	/// <summary>
	/// Interaction logic for WeightingControl.xaml
	/// </summary>
	public partial class WeightingControl
	{
        public WeightingControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Must be called before any handler, since Model casts DataContext to Main. The first
        /// CheckValidColumn call sets the notice before any data change arrives.
        /// </summary>
        public void Init(IRecodingAndWeightingEngine recodingAndWeightingEngine)
        {
            DataContext = new Main(recodingAndWeightingEngine);
            recodingAndWeightingEngine.RawDataChanged += CheckValidColumn;
            CheckValidColumn();
        }

	    private Main Model { get { return (Main)DataContext; } }

	    private void ButtonAddNewItem_Click(object sender, RoutedEventArgs e) { AddIn.ExecIfPossibleSafeNoMessages(Model.AddNewTab); }

        private void ButtonClose_Click(object sender, RoutedEventArgs e)
        {
            // Removal runs only when the user confirms with OK in the overlay.
            Action okPressed = () => AddIn.ExecIfPossibleSafeNoMessages(Model.RemoveCurrentTab);
            OverlayMessageBox.ShowMessageOKCancel(this, "Delete this column?", "The corresponding column in the Rawdata sheet will be deleted.  Note that you cannot undo this action.", okPressed);
        }

        /// <summary>
        /// While the control is hidden, the engine is told not to send raw-data column change
        /// notifications.
        /// </summary>
        private void OnVisibilityChanged(bool visibility) { AddIn.ExecIfPossibleSafeNoMessages(() => Model.Engine.DoNotSendRawDataColumnsChanged = !visibility); }

        protected override OverlayMessageBox OverlayMessageBox { get { return OverlayMessageBoxImpl; } }

        private void NoValidColumnMessageBox_OkPressed() { AddIn.ExecIfPossibleSafeNoMessages(() => Model.Engine.CreateValidColumn()); }

        /// <summary>
        /// Hidden keeps the notice's layout space. The notice is visible whenever HasValidColumn is
        /// false.
        /// </summary>
        private void CheckValidColumn() { NoValidColumnMessageBox.Visibility = Model.Engine.HasValidColumn ? Visibility.Hidden : Visibility.Visible; }
	}
}
