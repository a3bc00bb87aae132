using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace Teldetix.Controls
{
    /// <summary>
    /// A button whose content is given where it is placed.
    /// </summary>
    public class ImageButton : Button
    {
    }

    /// <summary>
    /// A toggle button with an arrow that points right when unchecked and down when checked.
    /// </summary>
    public class ArrowedToggleButton : ToggleButton
    {
        public ArrowedToggleButton()
        {
            Content = "\u25B6";
        }

        protected override void OnChecked(RoutedEventArgs e)
        {
            Content = "\u25BC";
            base.OnChecked(e);
        }

        protected override void OnUnchecked(RoutedEventArgs e)
        {
            Content = "\u25B6";
            base.OnUnchecked(e);
        }
    }
}
