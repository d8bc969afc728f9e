/*
 * Builds a two-page wizard and prints what its modal dialog returns. The first page edits a width
 * that a bound property keeps in millimetres while the box shows centimetres, and a serial number
 * held as text, and it refuses to go on while either box is empty. The second page offers a colour
 * choice and a link that finishes the wizard from there. Pages appear in the order they are added
 * to wizard.Pages.
 */
using System;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;
using Dravenex.Numbers;
using Dravenex.Windows;
using Dravenex.Windows.Controls;
using Dravenex.Windows.Wizard;

namespace WizardExample
{
    /// <summary>
    /// A length stored in millimetres and shown in centimetres, and a serial number too long for
    /// a long.
    /// </summary>
    public class SizePage : WizardPage
    {
        private readonly StackPanel content = new StackPanel();
        private readonly DoubleTextBox width = new DoubleTextBox();
        private readonly BigNumberTextBox serial = new BigNumberTextBox();

        public SizePage()
        {
            title = "Size";
            caption = "Width and serial number";
            // Storing millimetres and showing centimetres divides by ten, so the Minimum and
            // Maximum of 10 and 2000 are the 1 to 200 that the label names, and a Width of 210
            // shows as 21.0 under the 0.0 format.
            width.ValueDescriptor = new NumericValueDescriptor<double>
            {
                Minimum = 10, Maximum = 2000, StepSmallDisplay = 0.5, Format = "0.0", NumberStyles = NumberStyles.Float,
                Measure = NumberMeasure.Length, UnitStorage = LengthUnit.Millimeter, UnitDisplay = LengthUnit.Centimeter,
            };
            // Bound, so that a value out of range or not a number is marked on the box.
            width.SetBinding(DoubleTextBox.ValueProperty, new Binding("Width") { Source = this });
            // Twenty digits, past the largest long, which has nineteen.
            serial.Value = new BigNumber { Text = "12345678901234567890" };

            content.Children.Add(new Label { Content = "Width (cm, 1 to 200):" });
            content.Children.Add(width);
            content.Children.Add(new Label { Content = "Serial number:" });
            content.Children.Add(serial);
        }

        public double Width { get; set; } = 210;

        public override FrameworkElement PageContent
        {
            get { return content; }
        }

        protected override void GetData(bool validate)
        {
            // An emptied box keeps its last Value, so its text tells that it was left empty.
            if (width.Text.Length == 0)
                throw new ControlValidationException("Enter a width.", width);
            // Checks stop at the first empty box, and the exception carries that box along with
            // its message.
            if (serial.Text.Length == 0)
                throw new ControlValidationException("Enter a serial number.", serial);
        }
    }

    public class ColorPage : WizardPage
    {
        private readonly StackPanel content = new StackPanel();

        public ColorPage()
        {
            title = "Colour";
            caption = "Colour and finish";
            ColorPicker picker = new ColorPicker { HorizontalAlignment = HorizontalAlignment.Left, Transparent = true };
            picker.Values = new ObservableCollection<Color> { Colors.Black, Colors.White, Colors.Red, Colors.Green, Colors.Blue, Colors.Yellow, Colors.Orange };
            picker.Value = Colors.Red;

            content.Children.Add(new Label { Content = "Colour:" });
            content.Children.Add(picker);
            // Its Command is WizardWindow.FinishCommand, so a click acts as the wizard's own
            // finish while this page is shown.
            content.Children.Add(new CommandLink
            {
                Content = "Finish now",
                Description = "Closes the wizard with the values shown.",
                Command = WizardWindow.FinishCommand,
            });
        }

        public override FrameworkElement PageContent
        {
            get { return content; }
        }
    }

    public static class Program
    {
        /// <summary>
        /// WPF windows and controls must be created on a single-threaded apartment thread.
        /// </summary>
        [STAThread]
        public static void Main()
        {
            Application application = new Application();
            Wizard wizard = new Wizard();
            wizard.Window.WizardCaption = "Wizard example";
            wizard.Window.Window.Width = 480;
            wizard.Window.Window.Height = 360;
            wizard.Pages.Add(new SizePage());
            wizard.Pages.Add(new ColorPage());

            Console.WriteLine("Result: {0}", wizard.ShowDialog());
        }
    }
}
