/*
 * Text box base class that declares increment and decrement repeat-button template parts and
 * carries a settable validation string.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace Dravenex.Windows.Controls
{
	/// <summary>
	/// Numeric text-box with mask validation support
	/// </summary>
    [TemplatePart(Name = "PART_Increment", Type = typeof (RepeatButton))]
    [TemplatePart(Name = "PART_Decrement", Type = typeof (RepeatButton))]
    public class NumberTextBoxBase : TextBox
	{
		public string ValidationString { get; set; }
	}
}
