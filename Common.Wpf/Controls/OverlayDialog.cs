using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Teldetix.Controls
{
    /// <summary>
    /// A UserControl laid over the whole pane: a dimmed backdrop with its content centred.
    /// </summary>
    public class OverlayDialog : UserControl
    {
        public OverlayDialog()
        {
            Background = new SolidColorBrush(Color.FromArgb(128, 0, 0, 0));

            var presenter = new FrameworkElementFactory(typeof(ContentPresenter));
            var box = new FrameworkElementFactory(typeof(Border));
            box.SetValue(Border.BackgroundProperty, Brushes.White);
            box.SetValue(Border.PaddingProperty, new Thickness(12));
            box.SetValue(HorizontalAlignmentProperty, HorizontalAlignment.Center);
            box.SetValue(VerticalAlignmentProperty, VerticalAlignment.Center);
            box.AppendChild(presenter);
            var backdrop = new FrameworkElementFactory(typeof(Border));
            backdrop.SetValue(Border.BackgroundProperty, new TemplateBindingExtension(BackgroundProperty));
            backdrop.AppendChild(box);
            Template = new ControlTemplate(typeof(OverlayDialog)) { VisualTree = backdrop };
        }
    }
}
