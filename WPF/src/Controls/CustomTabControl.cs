/*
 * Subclasses TabControl; its one override only calls the base method, so it behaves like
 * TabControl.
 */
using System.Windows.Controls;
using System.Windows;
using System.Windows.Markup;
using System.Windows.Controls.Primitives;

namespace WPF.Controls
{
    public class CustomTabControl : TabControl
    {
        protected override void OnVisualChildrenChanged(DependencyObject visualAdded, DependencyObject visualRemoved)
        {
            base.OnVisualChildrenChanged(visualAdded, visualRemoved);
        }
    }
}
