using System;
using System.Windows;
using Teldetix.Controls;

namespace Teldetix.Ntable.Controls
{
    /// <summary>
    /// Says that the raw data has no "Valid?" column; OK asks for it to be created.
    /// </summary>
    public partial class NoValidColumnMessageBox : OverlayDialog
    {
        public NoValidColumnMessageBox()
        {
            InitializeComponent();
        }

        public event Action OkPressed;

        private void ButtonOk_Click(object sender, RoutedEventArgs e)
        {
            OkPressed?.Invoke();
        }
    }
}
