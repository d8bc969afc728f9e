/*
 * Scrolls the selected item into view once, on the first render after each Loaded event: the
 * Loaded handler raises a flag and OnRender consumes it. Setting IsNeedScrollIntoView to true from
 * outside asks for one more scroll on the next render.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Dravenex.Windows.Controls
{

public class BringToViewListBox : ListBox
{
    public BringToViewListBox()
    {
        Loaded += BringToViewListBox_Loaded;
    }

    public bool IsNeedScrollIntoView { get; set; }

    void BringToViewListBox_Loaded(object sender, RoutedEventArgs e)
    {
        IsNeedScrollIntoView = true;
    }

    protected override void OnRender(DrawingContext drawingContext)
    {
        base.OnRender(drawingContext);

        if (IsNeedScrollIntoView)
        {
            if (SelectedItem != null)
            {
                ScrollIntoView(SelectedItem);
            }
	
	        // The flag is cleared even when nothing is selected, so later renders do not scroll.
	        IsNeedScrollIntoView = false;
        }
    }
}
}
