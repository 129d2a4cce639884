/*
 * Adds an attached AllowSpace flag. Setting it to false on a UIElement blocks the Space key and
 * cancels any paste of text that contains a space, while setting it back to true detaches both
 * handlers. With the default of true, no handler is ever attached.
 */
using System.Windows;
using System.Windows.Input;

namespace WPF.Controls
{
    /// <summary>
    /// Dependency Property
    /// </summary>
    public class InputExtend : DependencyObject
    {
        /// <summary>
        /// 是否允许输入空格
        /// </summary>
        public static readonly DependencyProperty AllowSpaceProperty = DependencyProperty.RegisterAttached("AllowSpace", typeof(bool), typeof(InputExtend), new PropertyMetadata(true, OnAllowSpaceChanged));

        /// <summary>
        /// Both handlers are always removed first and added back only for false, so an element
        /// never carries more than one subscription of each. Objects that are not a UIElement are
        /// ignored.
        /// </summary>
        private static void OnAllowSpaceChanged(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs args)
        {
            if (dependencyObject is UIElement element)
            {
                element.PreviewKeyDown -= new KeyEventHandler(Element_PreviewKeyDown);
                DataObject.RemovePastingHandler(element, PastingHandler);
                if (!(bool)args.NewValue)
                {
                    element.PreviewKeyDown += new KeyEventHandler(Element_PreviewKeyDown);
                    DataObject.AddPastingHandler(element, PastingHandler);
                }
            }
        }

        /// <summary>
        /// The same cached delegate instance is passed to both AddPastingHandler and
        /// RemovePastingHandler.
        /// </summary>
        static DataObjectPastingEventHandler PastingHandler = new DataObjectPastingEventHandler(OnPasting);

        /// <summary>
        /// 防止粘贴带有空格的字符
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected static void OnPasting(object sender, DataObjectPastingEventArgs e)
        {
            if (e.DataObject.GetDataPresent(typeof(string)))
            {
                string clipboard = (string)e.DataObject.GetData(typeof(string));
                // Only the plain space character is checked. For example, pasting "ab c" cancels
                // the whole paste, while "abc" goes through unchanged.
                if (clipboard != null && clipboard.Contains(" "))
                {
                    e.CancelCommand();
                }
            }
        }

        /// <summary>
        /// 设置是否可以输入空格属性
        /// </summary>
        /// <param name="dependencyObject"></param>
        /// <param name="value"></param>
        public static void SetAllowSpace(DependencyObject dependencyObject, bool value)
        {
            // SetCurrentValue changes the effective value without replacing a binding already set
            // on the element.
            dependencyObject.SetCurrentValue(AllowSpaceProperty, value);
        }

        /// <summary>
        /// 获取是否可以输入空格属性
        /// </summary>
        /// <param name="dependencyObject"></param>
        /// <returns></returns>
        public static bool GetAllowSpace(DependencyObject dependencyObject)
        {
            return (bool)dependencyObject.GetValue(AllowSpaceProperty);
        }

        private static void Element_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Marking Space as handled in the preview phase stops the key before the control
            // processes it, so no space is typed from the keyboard.
            if (e.Key == Key.Space)
            {
                e.Handled = true;
            }
        }
    }
}
