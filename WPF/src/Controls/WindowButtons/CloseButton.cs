/*
 * Closes the window containing the button after the base click handling; an exception from Close
 * is logged, not rethrown.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Utils;

namespace WPF.Controls.WindowButtons
{
    public class CloseButton : WindowButton
    {

        protected override void OnClick()
        {
            base.OnClick();
            try
            {
                ParentWindow?.Close();
            }
            catch (Exception ex)
            {
                LogUtil.Log(ex, "");
            }
        }
    }
}
