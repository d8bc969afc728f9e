/*
 * Combo box that copies its MaxLength dependency property onto the editable text box in its
 * template when the template is applied. The default of -1 leaves the text box limit as the
 * template set it.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;

namespace Dravenex.Windows.Controls
{
    public class MaxLengthComboBox : ComboBox
    {
        public static readonly DependencyProperty MaxLengthProperty =
            DependencyProperty.Register("MaxLength", typeof (int), typeof (MaxLengthComboBox), new FrameworkPropertyMetadata(-1));

        #region Overrides of Control
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            // A template without this part is skipped, and MaxLength is read only here, when the
            // template is applied.
            var tb = GetTemplateChild("PART_EditableTextBox") as TextBox;
            if (tb != null)
            {
                if (MaxLength >= 0)
                {
                    tb.MaxLength = MaxLength;
                }
            }
        }

        #endregion

        public int MaxLength
        {
            get { return (int)GetValue(MaxLengthProperty); }
            set { SetValue(MaxLengthProperty, value); }
        }
    }
}
