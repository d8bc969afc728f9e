/*
 * Makes the combo box drop-down scroll by pixels rather than by whole items. After the template is
 * applied, it finds the part named DropDownBorder, searches its visual tree depth-first for the
 * first ScrollViewer, and sets CanContentScroll to false on it.
 */
using System;
using System.Windows.Controls;
using System.Windows;
using System.Windows.Media;

namespace Dravenex.Windows.Controls
{
	public class GroupComboBox :ComboBox
	{
		public override void OnApplyTemplate()
		{
			base.OnApplyTemplate();

			Border dropDownBorder = this.GetTemplateChild("DropDownBorder") as Border;
			if (dropDownBorder != null)
			{
				var scrollViewer = GetScrollViewer(dropDownBorder);
				if (scrollViewer != null)
				{
					scrollViewer.CanContentScroll = false;
				}
			}
		}

		private static ScrollViewer GetScrollViewer(Visual refVisual)
		{
			Visual childVisual = null;
			for (int i = 0; i < VisualTreeHelper.GetChildrenCount(refVisual); i++)
			{
				childVisual = VisualTreeHelper.GetChild(refVisual, i) as Visual;
				// A child matches only when its runtime type name is exactly ScrollViewer, so a
				// subclass with another name is not matched here.
				if (childVisual != null && childVisual.GetType().Name.CompareTo("ScrollViewer") == 0)
					break;
				// The recursion returns either a ScrollViewer or null, so the search stops at the
				// first hit in depth-first order.
				childVisual = GetScrollViewer(childVisual); // the comparison below used only to accelerate search
				if (childVisual != null && childVisual.GetType().Name.CompareTo("ScrollViewer") == 0)
					break;
			}
			return childVisual as ScrollViewer;
		}
	}
}
