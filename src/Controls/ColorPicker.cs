/*
 * A drop-down colour chooser: the chosen Value is shown through ShowValue, and the control offers
 * a palette list, an optional transparent entry and a button that opens the Windows Forms colour
 * dialog to add a custom colour. Opening the drop-down stores the current Value so Escape can
 * restore it. A mouse press sets NeedClose, so the next Value change closes the drop-down, while
 * arrow keys and Space clear it, so picking with the keyboard leaves it open. The template parts
 * are fetched by name in OnApplyTemplate, and each keyboard path checks them for null first.
 * Moving the mouse off the control closes it.
 */
using System;
using System.Windows;
using System.Windows.Data;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Collections.ObjectModel;
using Forms = System.Windows.Forms;
using Drawing = System.Drawing;
   
namespace Dravenex.Windows.Controls
{
    public class ColorPicker : Control
    {
        /// <summary>
        /// Value captured each time IsOpen becomes true; Escape writes it back, which discards any
        /// colour picked while the drop-down was open.
        /// </summary>
        private Color SavedColor;
        /// <summary>
        /// Set by any mouse press, so the next Value change closes the picker. Arrow keys and Space
        /// clear it, so a Value change after keyboard navigation leaves it open.
        /// </summary>
        private bool NeedClose;

        /// <summary>
        /// Template parts found by name in OnApplyTemplate; each is null when the applied template
        /// has no element of that name, so every use checks first.
        /// </summary>
        private ListBox ColorList;
        private Button button;
        private ListBox TransparentValue;

        /// <summary>
        /// Built once for the type from the localized transparent label and Colors.Transparent, and
        /// shared by every instance.
        /// </summary>
        static public readonly GenericItemData<Color>[] TransparentItem = 
                                          new GenericItemData<Color>[] 
                                                  { new GenericItemData<Color>(Data.Localizer.GetString("COLPIC_Transparent"), Colors.Transparent ) };
        /// <summary>
        /// Localized text read once, when the type is initialised.
        /// </summary>
        static public readonly string OtherItem = Data.Localizer.GetString("COLPIC_Other");

        public static readonly DependencyProperty ValueProperty;
        public static readonly DependencyProperty ShowValueProperty;
        public static readonly DependencyProperty ValuesProperty;
        public static readonly DependencyProperty TransparentProperty;
        public static readonly DependencyProperty IsOpenProperty;

        static ColorPicker()
        {
            // Makes the theme look up a style keyed by ColorPicker, which holds its template parts.
            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(ColorPicker), new FrameworkPropertyMetadata(typeof(ColorPicker)));

            // Value binds two-way by default and pushes to its source on every change, not on lost
            // focus; the default is black, and the callback refreshes ShowValue and may close the
            // drop-down.
            ValueProperty = DependencyProperty.Register("Value", typeof(Color), typeof(ColorPicker),
                                                        new FrameworkPropertyMetadata(Colors.Black,
                                                                                      FrameworkPropertyMetadataOptions.BindsTwoWayByDefault,
                                                                                      new PropertyChangedCallback(OnValuePropertyChanged),
                                                                                      null,
                                                                                      false,
                                                                                      UpdateSourceTrigger.PropertyChanged));
            // Display colour derived from Value; inside this class only OnValuePropertyChanged
            // writes it.
            ShowValueProperty = DependencyProperty.Register("ShowValue", typeof(Color), typeof(ColorPicker),
                                                        new FrameworkPropertyMetadata(Colors.Black));
            // Has no default value, so it stays null until a collection is assigned or bound.
            ValuesProperty = DependencyProperty.Register("Values", typeof(ObservableCollection<Color>), typeof(ColorPicker));
            TransparentProperty = DependencyProperty.Register("Transparent", typeof(bool), typeof(ColorPicker));
            // IsOpen also binds two-way with immediate updates; its callback saves the colour and
            // takes focus when the drop-down opens.
            IsOpenProperty = DependencyProperty.Register("IsOpen", typeof(bool), typeof(ColorPicker),
                                                        new FrameworkPropertyMetadata(false,
                                                                                      FrameworkPropertyMetadataOptions.BindsTwoWayByDefault,
                                                                                      new PropertyChangedCallback(OnIsOpenPropertyChanged),
                                                                                      null,
                                                                                      false,
                                                                                      UpdateSourceTrigger.PropertyChanged));
        }

        /// <summary>
        /// The static callback only casts and forwards to the virtual instance method, so a
        /// subclass can override the reaction without touching registration.
        /// </summary>
        private static void OnValuePropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ColorPicker cp = d as ColorPicker;
            if (cp != null)
            {
                cp.OnValuePropertyChanged(e);
            }
        }
        
        private static void OnIsOpenPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ColorPicker cp = d as ColorPicker;
            if (cp != null)
            {
                cp.OnIsOpenPropertyChanged(e);
            }
        }
        

        protected virtual void OnValuePropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            // Transparent is displayed as white; for example, Value Transparent gives ShowValue
            // White, and any other colour is shown unchanged.
            ShowValue = Value == Colors.Transparent ? Colors.White : Value;
            // The drop-down closes only when the change followed a mouse press; clearing the flag
            // means one press closes it at most once.
            if (NeedClose)
            {
                IsOpen = false;
                NeedClose = false;
            }
        }


        protected virtual void OnIsOpenPropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            // Only opening does anything here. Focus is taken so the control itself sits on the
            // route of the preview key events handled below.
            if (IsOpen)
            {
                SavedColor = this.Value;
                this.Focus();
            }
        }
        

        public bool IsOpen
        {
            get { return (bool)GetValue(IsOpenProperty); }
            set { SetValue(IsOpenProperty, value); }
        }
        
        public Color ShowValue
        {
            get { return (Color)GetValue(ShowValueProperty); }
            set { SetValue(ShowValueProperty, value); }
        }
        
        public Color Value
        {
            get { return (Color)GetValue(ValueProperty); }
            set { SetValue(ValueProperty, value); }
        }


        public ObservableCollection<Color> Values
        {
            get { return (ObservableCollection<Color>)GetValue(ValuesProperty); }
            set { SetValue(ValuesProperty, value); }
        }

        public bool Transparent
        {
            get { return (bool)GetValue(TransparentProperty); }
            set { SetValue(TransparentProperty, value); }
        }
        

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            // Each part must carry exactly these names in the template; a missing or differently
            // typed element leaves the field null.
            this.button = this.GetTemplateChild("NewColor") as Button;
            this.ColorList = this.GetTemplateChild("ListColor") as ListBox;
            this.TransparentValue = this.GetTemplateChild("TransparentValue") as ListBox;

            if (this.button != null)
            {
                this.button.Click += new RoutedEventHandler(DefineNewColor);
            }
        }

        /// <summary>
        /// Leaving the control with the mouse closes the drop-down without restoring SavedColor, so
        /// a colour picked while open is kept.
        /// </summary>
        protected override void OnMouseLeave(MouseEventArgs e)
        {
            if (this.IsOpen)
            {
                this.IsOpen = false;
            }
            base.OnMouseLeave(e);
        }

        /// <summary>
        /// The preview event reaches this control before its children, so the flag is set before a
        /// click on a list item changes Value.
        /// </summary>
        protected override void OnPreviewMouseDown(MouseButtonEventArgs e)
        {
            this.NeedClose = true;
            base.OnPreviewMouseDown(e);
        }
       
        protected override void OnPreviewKeyDown(KeyEventArgs e)
        {
            switch (e.Key)
            {
                // NeedClose is cleared first so the Transparent assignment does not close the
                // drop-down; Space then toggles IsOpen either way.
                case Key.Space:
                    this.NeedClose = false;
                    if (this.TransparentValue != null)
                    {
                        if (this.TransparentValue.IsFocused)
                        {
                            this.Value = Colors.Transparent;
                        }
                    }
                    this.IsOpen = !this.IsOpen;
                    this.Focus();
                    e.Handled = true;
                    break;
                // Closes first, then restores the saved colour; when the drop-down is already
                // closed, Escape is left unhandled.
                case Key.Escape:
                    if (this.IsOpen)
                    {
                        this.IsOpen = false;
                        this.Value = this.SavedColor;
                        this.Focus();
                        e.Handled = true;
                    }
                    break;
                // Cycles focus among the parts only while open and only when all three exist:
                // Transparent, list, button, then back when the transparent list is visible,
                // otherwise list, button, list; in any other state Tab is left unhandled.
                case Key.Tab:
                    if ((this.ColorList != null) && (this.button != null) && (this.TransparentValue != null) && (this.IsOpen))
                    {
                        if (this.TransparentValue.IsVisible)
                        {
                            if (this.TransparentValue.IsFocused)
                            {
                                this.ColorList.Focus();
                            }
                            else if (this.ColorList.IsFocused)
                            {
                                this.button.Focus();
                            }
                            else
                            {
                                this.TransparentValue.Focus();
                            }
                        }
                        else
                        {
                            if (this.ColorList.IsFocused)
                            {
                                this.button.Focus();
                            }
                            else
                            {
                                this.ColorList.Focus();
                            }
                        }
                        e.Handled = true;
                    }
                    break;
                // Moves one item at a time and stops at the last; for example, with 20 items,
                // index 19 stays at 19.
                case Key.Right:
                    this.NeedClose = false;
                    if ((this.ColorList != null) && (this.IsOpen) && (this.ColorList.SelectedIndex < this.ColorList.Items.Count - 1))
                    {
                        this.ColorList.SelectedIndex += 1;
                    }
                    // Arrow keys are marked handled even when the drop-down is closed or the
                    // selection is at an edge, so they do not go on to other handlers.
                    e.Handled = true;
                    break;
                case Key.Left:
                    this.NeedClose = false;
                    if ((this.ColorList != null) && (this.IsOpen) && (this.ColorList.SelectedIndex > 0))
                    {
                        this.ColorList.SelectedIndex -= 1;
                    }
                    e.Handled = true;
                    break;
                // Down selects the first item when nothing is selected, otherwise it jumps 7 items
                // if that index exists; with 40 items, index 30 becomes 37, while 35 stays put
                // because 42 is not below 40.
                case Key.Down:
                    this.NeedClose = false;
                    if ((this.ColorList != null) && (this.IsOpen))
                    {
                        if (this.ColorList.SelectedIndex < 0)
                        {
                            this.ColorList.SelectedIndex = 0;
                        }
                        else if (this.ColorList.SelectedIndex + 7 < this.ColorList.Items.Count)
                        {
                            this.ColorList.SelectedIndex += 7;
                        }
                    }
                    e.Handled = true;
                    break;
                case Key.Up:
                    this.NeedClose = false;
                    // Up jumps back 7 only when the result stays at or above 0; index 10 becomes
                    // 3, and index 5 stays.
                    if ((this.ColorList != null) && (this.IsOpen) && (this.ColorList.SelectedIndex - 7 >= 0))
                    {
                        this.ColorList.SelectedIndex -= 7;
                    }
                    e.Handled = true;
                    break;
                // These four keys are matched but change nothing and are not marked handled.
                case Key.PageUp :
                    break;
                case Key.PageDown :
                    break;
                case Key.End :
                    break;
                case Key.Home :
                    break;
            }
            // Runs for every key, after the switch has set Handled where it applies.
            base.OnPreviewKeyDown(e);
        }

        /// <summary>
        /// Opens the colour dialog; on OK it selects the chosen colour, appending it to Values
        /// first if it is not already there. The dialog is disposed and the drop-down closed
        /// whether the user confirmed or cancelled.
        /// </summary>
        private void DefineNewColor(object sender, RoutedEventArgs e)
        {
            Forms.ColorDialog newColor = new Forms.ColorDialog();
            if (newColor.ShowDialog() == Forms.DialogResult.OK)
            {
                // Only red, green and blue are copied and FromRgb sets alpha to 255, so a custom
                // colour is always opaque.
                Color c = Color.FromRgb(newColor.Color.R, newColor.Color.G, newColor.Color.B);
                bool found = false;
                // A linear search for an equal colour keeps Values free of duplicates from this
                // path.
                for (int i = 0; i < this.Values.Count; i++)
                {
                    if (this.Values[i] == c)
                    {
                        this.Value = c;
                        found = true;
                        break;
                    }
                }
                if (!found)
                {
                    this.Values.Add(c);
                    this.Value = c;
                }
            }
            newColor.Dispose();
            this.IsOpen = false;
        }
     }
}
