/*
 * A window button that toggles its window between maximized and normal and mirrors the window's
 * state in its own WindowState property, so a style can show a maximize or restore look. The
 * mirror is set on Loaded and kept current through the window's StateChanged event.
 */
using System;
using System.Windows;

namespace WPF.Controls.WindowButtons
{
    public class MaximizedButton : WindowButton
    {
        public static readonly DependencyProperty WindowStateProperty = DependencyProperty.Register(
            "WindowState",
            typeof(WindowState),
            typeof(MaximizedButton),
            new PropertyMetadata(WindowState.Normal));

        public WindowState WindowState
        {
            get { return (WindowState)GetValue(WindowStateProperty); }
            // SetCurrentValue keeps any binding on WindowState when the mirror updates.
            set { this.SetCurrentValue(WindowStateProperty, value); }
        }

        public MaximizedButton()
        {
            Loaded += WindowButton_Loaded;
        }

        private void WindowButton_Loaded(object sender, RoutedEventArgs e)
        {
            if (ParentWindow != null)
            {
                WindowState = ParentWindow.WindowState;
                // Removing before adding keeps one subscription across repeated Loaded events.
                ParentWindow.StateChanged -= ParentWindow_StateChanged;
                ParentWindow.StateChanged += ParentWindow_StateChanged;
            }
        }

        private void ParentWindow_StateChanged(object sender, EventArgs e)
        {
            // The window that raised the event; once the button has left it, the handler goes
            // and Loaded subscribes again.
            var window = (Window)sender;
            if (ParentWindow != window)
            {
                window.StateChanged -= ParentWindow_StateChanged;
                return;
            }
            WindowState = window.WindowState;
        }

        #region MethodOverride

        protected override void OnClick()
        {
            base.OnClick();
            var parentWindow = ParentWindow;
            if (parentWindow != null)
            {
                // Any state other than Maximized, including Minimized, goes to Maximized.
                if (parentWindow.WindowState == WindowState.Maximized)
                {
                    parentWindow.WindowState = WindowState.Normal;
                }
                else
                {
                    parentWindow.WindowState = WindowState.Maximized;
                }
            }
        }

        #endregion

    }
}
