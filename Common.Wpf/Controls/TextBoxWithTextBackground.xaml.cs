using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace Teldetix.Controls
{
    /// <summary>
    /// A text box that shows a grey hint, TextBackground, behind its text while it is empty.
    /// </summary>
    public partial class TextBoxWithTextBackground : UserControl
    {
        public static readonly DependencyProperty TextProperty = DependencyProperty.Register(
            "Text", typeof(string), typeof(TextBoxWithTextBackground),
            new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault)
            {
                DefaultUpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
            });

        public static readonly DependencyProperty TextBackgroundProperty = DependencyProperty.Register(
            "TextBackground", typeof(string), typeof(TextBoxWithTextBackground));

        public TextBoxWithTextBackground()
        {
            InitializeComponent();
        }

        public string Text
        {
            get { return (string)GetValue(TextProperty); }
            set { SetValue(TextProperty, value); }
        }

        public string TextBackground
        {
            get { return (string)GetValue(TextBackgroundProperty); }
            set { SetValue(TextBackgroundProperty, value); }
        }

        /// <summary>
        /// Replaces the selection with text and puts the caret after it.
        /// </summary>
        public void InsertText(string text)
        {
            InsertTextAndSelectPart(text, text.Length, 0);
        }

        /// <summary>
        /// Inserts as InsertText does, then selects length characters from start within the
        /// inserted text.
        /// </summary>
        public void InsertTextAndSelectPart(string text, int start, int length)
        {
            var position = InnerTextBox.SelectionStart;
            InnerTextBox.SelectedText = text;
            InnerTextBox.Select(position + start, length);
        }

        public void FocusTextBox()
        {
            InnerTextBox.Focus();
        }
    }
}
