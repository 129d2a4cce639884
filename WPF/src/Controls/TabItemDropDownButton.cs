/*
 * Collapses the tabs that no longer fit the width of their panel's templated parent and lists
 * their DataContexts in DropDownList. That list is the DataContext of a Popup that opens below the
 * button when it is clicked. The check runs on every layout pass of TargetPanel. The button is
 * made Visible while at least one tab is hidden, and Hidden otherwise, so it keeps its layout
 * space.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace WPF.Controls
{
    public class TabItemDropDownButton : Button
    {
        public static DependencyProperty TargetPanelProperty = DependencyProperty.Register(nameof(TargetPanel), typeof(Panel), typeof(TabItemDropDownButton), new PropertyMetadata(null, OnTargetPanelChanged));

        public TabItemDropDownButton()
        {
            this.Click += TabItemDropDownButton_Click;
            DropDownList = new ObservableCollection<object>();
            Popup = new Popup();
            // StaysOpen false lets a click outside the Popup close it.
            Popup.StaysOpen = false;
            Popup.PlacementTarget = this;
            Popup.Placement = PlacementMode.Bottom;
            Popup.DataContext = DropDownList;
        }
        public Popup Popup { get; private set; }

        private void TabItemDropDownButton_Click(object sender, RoutedEventArgs e)
        {
            // The popup style is looked up on the first click and kept once found; if the lookup
            // finds nothing, it is tried again on the next click.
            if (Popup.Style == null)
            {
                Popup.Style = (Style)TryFindResource("TabItemDropDownListPopupStyle");
            }
            Popup.IsOpen = true;
        }

        public void ClosePopup()
        {
            Popup.IsOpen = false;
        }


        public Panel TargetPanel
        {
            get => (Panel)GetValue(TargetPanelProperty);
            set => SetCurrentValue(TargetPanelProperty, value);
        }

        private static void OnTargetPanelChanged(object sender, DependencyPropertyChangedEventArgs args)
        {
            (sender as TabItemDropDownButton).OnTargetPanelChanged(args);
        }
        protected virtual void OnTargetPanelChanged(DependencyPropertyChangedEventArgs args)
        {
            if (args.OldValue != null)
            {
                (args.OldValue as Panel).LayoutUpdated -= TargetPanel_LayoutUpdated;
            }
            if (args.NewValue != null)
            {
                Panel newTarget = args.NewValue as Panel;
                // Removing the handler before adding it means that reassigning the same panel
                // never attaches the handler twice.
                newTarget.LayoutUpdated -= TargetPanel_LayoutUpdated;
                newTarget.LayoutUpdated += TargetPanel_LayoutUpdated;
            }
        }

        public ObservableCollection<object> DropDownList { get; private set; }

        private void TargetPanel_LayoutUpdated(object sender, EventArgs e)
        {
            bool hidden = false;
            if (TargetPanel.Children != null)
            {
                FrameworkElement target = TargetPanel.TemplatedParent as FrameworkElement;
                // A tab counts as overflowing when its right edge, measured in panel coordinates,
                // passes the templated parent's width. For example, X 250 plus width 80 is 330,
                // which is past 300.
                foreach (TabItem item in TargetPanel.Children)
                {
                    Point point = item.TranslatePoint(new Point(), TargetPanel);
                    if (point.X + item.ActualWidth > target.ActualWidth)
                    {
                        hidden = true;
                        item.Visibility = Visibility.Collapsed;
                        // The Contains checks keep each DataContext in the list at most once, and
                        // remove it when its tab fits again.
                        if (!DropDownList.Contains(item.DataContext))
                        {
                            DropDownList.Add(item.DataContext);
                        }
                    }
                    else
                    {
                        item.Visibility = Visibility.Visible;
                        if (DropDownList.Contains(item.DataContext))
                        {
                            DropDownList.Remove(item.DataContext);
                        }
                    }
                }
            }

            if (hidden)
            {
                this.Visibility = Visibility.Visible;
            }
            else
            {
                this.Visibility = Visibility.Hidden;
            }
        }
    }
}
