/*
 * Raises events instead of editing text itself: a host subscribes to InsertText and
 * InsertTextAndSelect and writes into its own box, and these signatures match
 * TextBoxWithTextBackground's InsertText and InsertTextAndSelectPart. Setting Variables refills
 * the combo box and resets it to entry 0, so that entry serves as a prompt. Picking any later
 * entry raises the event and snaps the box back to the prompt.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace Teldetix.Ntable.Controls
{
    /// <summary>
    /// Helps write a query: a variable chosen from the list, whose first entry is the prompt, is
    /// offered as "name=value" with value selected; the buttons add "and" and "or".
    /// </summary>
    public partial class ExpressionControl : UserControl
    {
        /// <summary>
        /// The callback runs ShowVariables only when a different list object is set; changing items
        /// inside the same list does not call it.
        /// </summary>
        public static readonly DependencyProperty VariablesProperty = DependencyProperty.Register(
            "Variables", typeof(IEnumerable<string>), typeof(ExpressionControl),
            new PropertyMetadata(null, (d, e) => ((ExpressionControl)d).ShowVariables()));

        public ExpressionControl()
        {
            InitializeComponent();
        }

        public IEnumerable<string> Variables
        {
            get { return (IEnumerable<string>)GetValue(VariablesProperty); }
            set { SetValue(VariablesProperty, value); }
        }

        public event Action<string> InsertText;

        public event Action<string, int, int> InsertTextAndSelect;

        private void ShowVariables()
        {
            ComboBoxVariables.ItemsSource = Variables;
            // Setting index 0 raises SelectionChanged, which returns at once because of the check
            // there.
            ComboBoxVariables.SelectedIndex = 0;
        }

        private void ComboBoxVariables_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Index 0 is the prompt and -1 means nothing is selected. Both are ignored, which also
            // stops the reset below from re-entering this handler.
            if (ComboBoxVariables.SelectedIndex <= 0)
                return;
            var name = (string)ComboBoxVariables.SelectedItem;
            // Going back to the prompt lets the same variable be picked again, because choosing an
            // item that is already selected raises no change.
            ComboBoxVariables.SelectedIndex = 0;
            // For the name Age the text is Age=value: start 4 is just past '=' and length 5 covers
            // "value", so typing replaces the placeholder.
            InsertTextAndSelect?.Invoke(name + "=value", name.Length + 1, 5);
        }

        private void ButtonAnd_Click(object sender, RoutedEventArgs e)
        {
            // The surrounding spaces keep the word apart from the terms on either side.
            InsertText?.Invoke(" and ");
        }

        private void ButtonOr_Click(object sender, RoutedEventArgs e)
        {
            InsertText?.Invoke(" or ");
        }
    }
}
