/*
 * Keeps long text scrolled to its end. After every text change the base TextBox handling runs
 * first, then the box finds the ScrollViewer inside its template and scrolls it fully to the
 * right.
 */
using System;
using Utils;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace WPF.Controls
{
    /// <summary>
    /// 解决TextBox长文本不能滚动到最右侧的问题
    /// </summary>
    public class LongTextBox : TextBox
    {

        /// <summary>
        /// 文本框内容改变时事件
        /// </summary>
        /// <param name="e"></param>
        protected override void OnTextChanged(TextChangedEventArgs e)
        {
            //先触发父级事件（保持组件原来的功能）
            base.OnTextChanged(e);
            try
            {
                //设置滚动条滚动到最右
                if (VisualTreeHelper.GetChildrenCount(this) > 0)
                {
                    // Only a tree whose first child holds a ScrollViewer as its own first child is
                    // handled. Any other shape leaves the scroll position as it is.
                    DependencyObject obj = VisualTreeHelper.GetChild(this, 0);
                    if (obj != null)
                    {
                        if (VisualTreeHelper.GetChildrenCount(obj) > 0)
                        {
                            ScrollViewer sv = VisualTreeHelper.GetChild(obj, 0) as ScrollViewer;
                            if (sv != null)
                            {
                                sv.ScrollToRightEnd();
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                LogUtil.Log(ex);
            }
        }
    }
}
