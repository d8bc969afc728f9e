using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;


namespace Dravenex.Windows.Data
{
    /// <summary>
    /// Represents a method signature that will be used in a conversion on
    /// a binding. This signature can also be passed as a custom method to handle 
    /// any standard event handled through the Bindable class.
    /// </summary>
    /// <param name="elem">UI framework element. Will be the source of the <see cref="System.Windows.Data.Binding"/></param>
    /// <param name="binding">Data binding for a dependency property</param>
    /// <param name="dp">The dependency property that is being bound.</param>
    public delegate void ProcessBindingCallback(FrameworkElement elem, Binding binding, DependencyProperty dp);
}
