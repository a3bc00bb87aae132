using System;
using System.Windows.Controls;

namespace Teldetix.Controls
{
    /// <summary>
    /// Base of the panes that the host shows: tells when the pane is shown or hidden and holds the
    /// pane's message box.
    /// </summary>
    public abstract class OwnedEmbeddedTaskPane : UserControl
    {
        protected OwnedEmbeddedTaskPane()
        {
            IsVisibleChanged += (sender, e) => VisibilityChanged?.Invoke((bool)e.NewValue);
        }

        protected internal abstract OverlayMessageBox OverlayMessageBox { get; }

        public event Action<bool> VisibilityChanged;
    }
}
