/*
 * Subclasses the TabPanel primitive without adding members or changing behavior.
 */
using System.Windows.Controls.Primitives;

namespace WPF.Controls
{
    public class CustomStackPanel : TabPanel
    {
    }
}
