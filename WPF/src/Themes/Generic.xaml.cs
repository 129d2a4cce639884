/*
 * Handles a pick in a tab drop-down list. The ListBox lives in a Popup whose PlacementTarget is a
 * TabItemDropDownButton; the picked item is matched to the TabItem in the button's TargetPanel
 * whose DataContext equals it, that tab is selected, and the popup closes.
 */
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using WPF.Controls;

namespace WPF.Themes
{
    public partial class Generic : ResourceDictionary
    {
        /// <summary>
        /// 选中下拉列表中的一项：选中对应的标签页并关闭弹出框
        /// </summary>
        private void DropDownList_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var listBox = (ListBox)sender;
            var button = (LogicalTreeHelper.GetParent(listBox) as Popup)?.PlacementTarget as TabItemDropDownButton;
            if (listBox.SelectedItem == null || button == null)
            {
                return;
            }
            var tabItem = button.TargetPanel?.Children.OfType<TabItem>().FirstOrDefault(t => t.DataContext == listBox.SelectedItem);
            if (tabItem != null)
            {
                tabItem.IsSelected = true;
            }
            // Clearing the selection lets the same item be picked again later; the
            // SelectionChanged it raises re-enters this handler with a null item, which returns
            // early.
            listBox.SelectedItem = null;
            button.ClosePopup();
        }
    }
}
