/*
 * Code-behind for a combo box whose items carry check boxes. It keeps Text as a summary of
 * ItemsSource, taken from its ToString result, or DefaultText when ItemsSource is null or gives an
 * empty string. The summary is rebuilt on Loaded, on each check box click, and when ItemsSource is
 * assigned through its CLR setter.
 */
using System.Windows;
using System.Windows.Controls;

namespace Dravenex.Windows.Controls
{
    public partial class ComboWithCheckBoxes
    {
        public static readonly DependencyProperty ItemsSourceProperty = DependencyProperty.Register(
            "ItemsSource", typeof(object), typeof(ComboWithCheckBoxes), new UIPropertyMetadata(null));

        public object ItemsSource
        {
            get { return GetValue(ItemsSourceProperty); }
            set
            {
                SetValue(ItemsSourceProperty, value);
                SetText();
            }
        }

        public static readonly DependencyProperty TextProperty = DependencyProperty.Register(
            "Text", typeof(string), typeof(ComboWithCheckBoxes), new UIPropertyMetadata(string.Empty));

        public string Text
        {
            get { return (string)GetValue(TextProperty); }
            set { SetValue(TextProperty, value); }
        }

        public static readonly DependencyProperty DefaultTextProperty = DependencyProperty.Register(
            "DefaultText", typeof(string), typeof(ComboWithCheckBoxes), new UIPropertyMetadata(string.Empty));

        public string DefaultText
        {
            get { return (string)GetValue(DefaultTextProperty); }
            set { SetValue(DefaultTextProperty, value); }
        }

        public ComboWithCheckBoxes()
        {
            InitializeComponent();
        }

        private void CheckBox_Click(object sender, RoutedEventArgs e)
        {
            SetText();
        }

        private void CheckableCombo_Loaded(object sender, RoutedEventArgs e)
        {
            SetText();
        }

        /// <summary>
        /// Example: with ItemsSource null and DefaultText "None", Text becomes "None". A source
        /// whose ToString returns "" also falls back to DefaultText.
        /// </summary>
        public void SetText()
        {
            Text = ItemsSource != null ? ItemsSource.ToString() : DefaultText;
            if (string.IsNullOrEmpty(Text))
                Text = DefaultText;
        }
    }
}
