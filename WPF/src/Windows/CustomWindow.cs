/*
 * A Window subclass used as a base class; it adds no members.
 */
using System.Windows;

namespace WPF.Windows
{
    /// <summary>
    /// 自定义窗口的基类
    /// </summary>
    public class CustomWindow : Window
    {
        public CustomWindow()
        {
        }
    }
}
