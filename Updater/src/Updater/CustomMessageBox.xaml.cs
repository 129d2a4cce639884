/*
 * Shows a modal message box that blocks and returns which button closed it, or shows a modeless
 * box that is kept per key and reused. The static Show overloads build the window, pick an owner
 * or fall back to Topmost, then read MessageBoxResult once ShowDialog returns.
 * ShowSingleMessageBox stores each new box in a static dictionary and marks it IsSingle.
 * OKButton_Click then hides such a box instead of closing it, so the cached window can be shown
 * again.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;
using Utils;

namespace Updater
{
    /// <summary>
    /// CustomMessageBox.xaml 的交互逻辑
    /// </summary>
    public partial class CustomMessageBox : Window
    {
        /// <summary>
        /// Registered with OK as its default, so a box built without a button choice reports OK.
        /// The setter is private and only the constructors set it.
        /// </summary>
        public static DependencyProperty MessageBoxButtonProperty = DependencyProperty.Register("MessageBoxButton",
            typeof(MessageBoxButton), typeof(CustomMessageBox), new PropertyMetadata(MessageBoxButton.OK));
        /// <summary>
        /// Keyed by the caller's key. Nothing in this class removes an entry, so each single box
        /// stays cached for the rest of the run.
        /// </summary>
        private static Dictionary<string, CustomMessageBox> _singleMessageBoxCached = new Dictionary<string, CustomMessageBox>();

        private CustomMessageBox(string msg, string caption, MessageBoxButton messageBoxButton = MessageBoxButton.OK)
        {
            InitializeComponent();
            // Only a loaded main window is used as owner. Otherwise the box is built with no
            // owner.
            if (Application.Current.MainWindow != null && Application.Current.MainWindow.IsLoaded)
            {
                this.Owner = Application.Current.MainWindow;
            }
            MessageBoxButton = messageBoxButton;
            this.Title = caption;
            MessageTextBlock.Text = msg;
        }

        private CustomMessageBox(string msg, string caption, Window owner, MessageBoxButton messageBoxButton = MessageBoxButton.OK)
        {
            InitializeComponent();
            if(owner != null && owner.IsLoaded)
            {
                this.Owner = owner;
            }
            MessageBoxButton = messageBoxButton;
            this.Title = caption;
            MessageTextBlock.Text = msg;
        }

        public static void ShowSingleMessageBox(string key, string msg)
        {
            // For a key that is already cached, the stored box is shown again with the text it was
            // built with. The msg passed in is not used on this path.
            if(_singleMessageBoxCached.ContainsKey(key))
            {
                _singleMessageBoxCached[key].Show();
            }else
            {
                CustomMessageBox customMessageBox = new CustomMessageBox(msg, ResourceUtil.GetString("MessageBox.Caption"), MessageBoxButton.OK);
                // IsSingle makes the OK button hide this box instead of closing it, which keeps
                // the cached window usable.
                customMessageBox.IsSingle = true;
                _singleMessageBoxCached[key] = customMessageBox;
                // Modeless, so this returns at once and gives the caller no result.
                customMessageBox.Show();
            }
        }

        public MessageBoxButton MessageBoxButton
        {
            get { return (MessageBoxButton)GetValue(MessageBoxButtonProperty); }
            private set { this.SetCurrentValue(MessageBoxButtonProperty, value); }
        }
        public MessageBoxResult MessageBoxResult { get; private set; }
        public bool IsSingle { get; private set; }

        public static MessageBoxResult Show(string msg, string caption, MessageBoxButton messageBoxButton = MessageBoxButton.OK)
        {
            CustomMessageBox customMessageBox = new CustomMessageBox(msg, caption, messageBoxButton);
            if (Application.Current.MainWindow != null && Application.Current.MainWindow.IsLoaded)
            {
                customMessageBox.Owner = Application.Current.MainWindow;
            }
            else
            {
                // With no loaded main window there is no owner, so Topmost keeps the modal box
                // from opening behind other windows.
                customMessageBox.Topmost = true;
            }
            // Blocks until the box closes. If it is closed from the title bar, no handler runs and
            // the result stays None.
            customMessageBox.ShowDialog();
            return customMessageBox.MessageBoxResult;
        }

        public static MessageBoxResult Show(string msg, Window owner, MessageBoxButton messageBoxButton = MessageBoxButton.OK)
        {
            // Only a loaded owner is set: one not yet shown can't own the box.
            CustomMessageBox customMessageBox = new CustomMessageBox(msg, ResourceUtil.GetString("MessageBox.Caption"), owner, messageBoxButton);
            customMessageBox.ShowDialog();
            return customMessageBox.MessageBoxResult;
        }

        public static MessageBoxResult Show(string msg, MessageBoxButton messageBoxButton = MessageBoxButton.OK)
        {
            CustomMessageBox customMessageBox = new CustomMessageBox(msg, ResourceUtil.GetString("MessageBox.Caption"), messageBoxButton);
            if (Application.Current.MainWindow != null && Application.Current.MainWindow.IsLoaded)
            {
                customMessageBox.Owner = Application.Current.MainWindow;
            }
            else
            {
                customMessageBox.Topmost = true;
            }
            customMessageBox.ShowDialog();
            return customMessageBox.MessageBoxResult;
        }

        private void CancelButton_Click(object sender, RoutedEventArgs e)
        {
            // Cancel closes the box even when it is a single box. A WPF window cannot be shown
            // again after Close.
            MessageBoxResult = MessageBoxResult.Cancel;
            this.Close();
        }

        private void OKButton_Click(object sender, RoutedEventArgs e)
        {
            MessageBoxResult = MessageBoxResult.OK;
            // Hide keeps the window alive for the next ShowSingleMessageBox call with the same
            // key. Close would make a later Show on it throw.
            if (IsSingle)
            {
                this.Hide();
            }
            else
            {
                this.Close();
            }
        }

        private void CustomMessageBox_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // DragMove throws if the left button is no longer down when it runs. The empty
                // catch ignores that so a click cannot crash the box.
                this.DragMove();
            }
            catch (Exception)
            {
            }
        }

        private void YesButton_Click(object sender, RoutedEventArgs e)
        {
            MessageBoxResult = MessageBoxResult.Yes;
            this.Close();
        }

        private void NoButton_Click(object sender, RoutedEventArgs e)
        {
            MessageBoxResult = MessageBoxResult.No;
            this.Close();
        }
    }
}
