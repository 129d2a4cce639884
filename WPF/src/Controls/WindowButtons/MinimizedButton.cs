/*
 * Minimizes the window containing the button after base click handling, and does nothing when the
 * button is in no window.
 */
using System.Windows;

namespace WPF.Controls.WindowButtons
{
    public class MinimizedButton : WindowButton
    {
        protected override void OnClick()
        {
            base.OnClick();
            var parentWindow = ParentWindow;
            if (parentWindow != null)
            {
                parentWindow.WindowState=WindowState.Minimized;
            }
        }
    }
}
