/*
 * A window whose look comes from a theme style keyed by its own type and which opens centered on
 * its owner. It closes when ApplicationCommands.Close is raised inside it, and it logs any
 * exception from closing instead of throwing.
 */
using System;
using System.Windows;
using System.Windows.Input;
using Utils;

namespace WPF.Windows
{
    /// <summary>
    /// 无标题栏的窗口
    /// </summary>
    /// <remarks>
    /// 无标题栏的窗口
    /// </remarks>
    public class SimpleWindow : CustomWindow
    {
        static SimpleWindow()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(SimpleWindow), new FrameworkPropertyMetadata(typeof(SimpleWindow)));
        }

        public SimpleWindow()
        {
            WindowStartupLocation = WindowStartupLocation.CenterOwner;

            CommandBindings.Add(new CommandBinding(ApplicationCommands.Close, CloseExecute));
        }

        private void CloseExecute(object sender, RoutedEventArgs args)
        {
            try
            {
                Close();
            }
            catch (Exception e)
            {
                LogUtil.Log(e, "");
            }
        }
    }
}
