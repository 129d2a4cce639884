/*
 * Shows a message in a modal box with OK, Cancel, Yes or No buttons; each click stores its
 * MessageBoxResult before the window closes, and the static Show overloads return that result
 * after ShowDialog. ShowSingleMessageBox instead keeps one modeless box per key in a static
 * dictionary. A repeat call with the same key rewrites and reshows the cached box; OK only hides
 * it, so it stays cached, and closing it removes the entry so the next call builds a new one.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;

namespace WPF.Windows
{
    /// <summary>
    /// CustomMessageBox.xaml 的交互逻辑
    /// </summary>
    public partial class CustomMessageBox
    {
        public static DependencyProperty MessageBoxButtonProperty =
            DependencyProperty.Register("MessageBoxButton", typeof(MessageBoxButton), typeof(CustomMessageBox),
                new PropertyMetadata(MessageBoxButton.OK));

        /// <summary>
        /// Maps keys to single boxes; each entry is removed by its box's Closed handler, not when
        /// the box is hidden.
        /// </summary>
        private static Dictionary<string, CustomMessageBox> _singleMessageBoxCached =
            new Dictionary<string, CustomMessageBox>();

        #region Constructors

        private CustomMessageBox(string msg, string caption, MessageBoxButton messageBoxButton = MessageBoxButton.OK)
        {
            InitializeComponent();

            // WPF throws when Owner is set to a window that has not been shown, so the main window
            // becomes the owner only once it is loaded.
            if (Application.Current.MainWindow != null && Application.Current.MainWindow.IsLoaded)
            {
                Owner = Application.Current.MainWindow;
            }

            MessageBoxButton = messageBoxButton;
            Title = caption;
            MessageTextBlock.Text = msg;
        }

        /// <summary>
        /// Lets ShowSingleMessageBox reuse a cached box for a new message.
        /// </summary>
        public void UpdateMessage(string message, string caption)
        {
            Title = caption;
            MessageTextBlock.Text = message;
        }

        private CustomMessageBox(string msg, string caption, Window owner, MessageBoxButton messageBoxButton = MessageBoxButton.OK)
        {
            InitializeComponent();

            if (owner != null && owner.IsLoaded)
            {
                Owner = owner;
            }

            MessageBoxButton = messageBoxButton;
            Title = caption;
            MessageTextBlock.Text = msg;
        }

        #endregion

        public MessageBoxButton MessageBoxButton
        {
            get { return (MessageBoxButton)GetValue(MessageBoxButtonProperty); }
            private set { SetCurrentValue(MessageBoxButtonProperty, value); }
        }

        /// <summary>
        /// Stays None if the box closes by a path that sets no result, such as Button_Click.
        /// </summary>
        public MessageBoxResult MessageBoxResult { get; private set; }

        // 单实例CustomMessageBox
        public bool IsSingle { get; private set; }

        public static void ShowSingleMessageBox(string key, string msg)
        {
            // The cached box may be hidden after an OK click or still open; Show works for both
            // and does not block.
            if (_singleMessageBoxCached.ContainsKey(key))
            {
                var exitedMessageBox = _singleMessageBoxCached[key];
                exitedMessageBox.UpdateMessage(msg, Utils.ResourceUtil.GetString("MessageBox.Caption"));
                exitedMessageBox.Show();
            }
            else
            {
                var messageBox = new CustomMessageBox(msg, Utils.ResourceUtil.GetString("MessageBox.Caption"));
                messageBox.IsSingle = true;
                // The lambda captures key, so closing removes exactly this entry and a later call
                // with the key creates a fresh box.
                messageBox.Closed += (sender, e) => _singleMessageBoxCached.Remove(key);
                _singleMessageBoxCached[key] = messageBox;
                messageBox.Show();
            }
        }

        public static MessageBoxResult Show(string msg, string caption, MessageBoxButton messageBoxButton = MessageBoxButton.OK)
        {
            var win = new CustomMessageBox(msg, caption, messageBoxButton);
            // With no loaded main window the box has no owner, so it is kept on top to stay
            // visible above other windows.
            if (Application.Current.MainWindow != null &&
                Application.Current.MainWindow.IsLoaded)
            {
                win.Owner = Application.Current.MainWindow;
            }
            else
            {
                win.Topmost = true;
            }
            // ShowDialog blocks until the box closes; the result set by the clicked button is then
            // returned.
            win.ShowDialog();

            return win.MessageBoxResult;
        }

        public static MessageBoxResult Show(string msg, Window owner, MessageBoxButton messageBoxButton = MessageBoxButton.OK)
        {
            // An owner not yet shown can't own the box, so it opens on top instead, as in the other
            // overloads.
            var win = new CustomMessageBox(msg, Utils.ResourceUtil.GetString("MessageBox.Caption"), messageBoxButton);
            if (owner != null && owner.IsLoaded)
            {
                win.Owner = owner;
            }
            else
            {
                win.Topmost = true;
            }
            win.ShowDialog();

            return win.MessageBoxResult;
        }

        public static MessageBoxResult Show(string msg, MessageBoxButton messageBoxButton = MessageBoxButton.OK)
        {
            var win = new CustomMessageBox(msg, Utils.ResourceUtil.GetString("MessageBox.Caption"), messageBoxButton);
            if (Application.Current.MainWindow != null &&
                Application.Current.MainWindow.IsLoaded)
            {
                win.Owner = Application.Current.MainWindow;
            }
            else
            {
                win.Topmost = true;
            }
            win.ShowDialog();

            return win.MessageBoxResult;
        }

        private void CancelButton_Click(object sender, RoutedEventArgs e)
        {
            // Cancel closes even a single box, which drops it from the cache.
            MessageBoxResult = MessageBoxResult.Cancel;

            Close();
        }

        private void OKButton_Click(object sender, RoutedEventArgs e)
        {
            MessageBoxResult = MessageBoxResult.OK;

            // A single box is hidden so the cached instance can be shown again; any other box
            // closes.
            if (IsSingle)
            {
                Hide();
            }
            else
            {
                Close();
            }
        }

        private void CustomMessageBox_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // DragMove throws when the left button is no longer down; the exception is ignored
                // and the window stays where it is.
                DragMove();
            }
            catch (Exception)
            {

            }
        }

        private void YesButton_Click(object sender, RoutedEventArgs e)
        {
            MessageBoxResult = MessageBoxResult.Yes;

            Close();
        }

        private void NoButton_Click(object sender, RoutedEventArgs e)
        {
            MessageBoxResult = MessageBoxResult.No;

            Close();
        }

        private void StackPanel_MouseDown(object sender, MouseButtonEventArgs e)
        {

        }

        private void StackPanel_MouseMove(object sender, MouseEventArgs e)
        {

        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            // Closes without setting a result, so Show returns None.
            Close();
        }
    }
}
