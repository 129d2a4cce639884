/*
 * Points the default style key at this subclass so its own theme style applies.
 */
using System.Windows;
using System.Windows.Controls;

namespace WPF.Controls
{
    public class CustomScrollViewer : ScrollViewer
    {
        static CustomScrollViewer()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(CustomScrollViewer), new FrameworkPropertyMetadata(typeof(CustomScrollViewer)));
        }
    }
}
