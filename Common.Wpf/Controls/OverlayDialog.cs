using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;

namespace Teldetix.Controls
{
    /// <summary>
    /// A UserControl laid over the whole pane: a dimmed backdrop with its content centred. When it
    /// becomes visible it takes keyboard focus, and Tab cycles inside it.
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

            KeyboardNavigation.SetTabNavigation(this, KeyboardNavigationMode.Cycle);
            IsVisibleChanged += OnIsVisibleChanged;
        }

        /// <summary>
        /// Focus goes only to an element that is laid out, so the move waits until layout has run.
        /// </summary>
        private void OnIsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if ((bool)e.NewValue)
                Dispatcher.BeginInvoke(DispatcherPriority.Input,
                    new Action(() => MoveFocus(new TraversalRequest(FocusNavigationDirection.First))));
        }
    }
}
