/*
 * A Button whose default style is looked up under its own type and which adds a Description
 * property of any object type. A change to Description passes through a static callback to the
 * virtual OnDescriptionChanged, which does nothing here, so a subclass can react.
 */
using System.Windows;
using System.Windows.Controls;

namespace Dravenex.Windows.Controls
{
    public class CommandLink : Button
    {
        static CommandLink()
        {
            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(CommandLink), new FrameworkPropertyMetadata(typeof(CommandLink)));
        }

        /// <summary>
        /// The metadata sets no default, so Description starts as null.
        /// </summary>
        public static readonly DependencyProperty DescriptionProperty = DependencyProperty.Register
        (
            "Description", typeof(object), typeof(CommandLink),
            new PropertyMetadata(new PropertyChangedCallback(CommandLink.OnDescriptionPropertyChanged))
        );

        public object Description
        {
            get { return this.GetValue(DescriptionProperty); }
            set { this.SetValue(DescriptionProperty, value); }
        }
         

        private static void OnDescriptionPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            CommandLink control = d as CommandLink;
            if (control != null)
            {
                control.OnDescriptionChanged(e);
            }
        }

        protected virtual void OnDescriptionChanged(DependencyPropertyChangedEventArgs e)
        {
        }
    }
}
