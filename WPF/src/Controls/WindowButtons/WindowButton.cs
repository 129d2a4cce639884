/*
 * Base for window caption buttons; the window is looked up again on every read.
 */
using System.Windows;
using System.Windows.Controls;

namespace WPF.Controls.WindowButtons
{
    public abstract class WindowButton : Button
    {
        public Window ParentWindow => Window.GetWindow(this);
    }
}
