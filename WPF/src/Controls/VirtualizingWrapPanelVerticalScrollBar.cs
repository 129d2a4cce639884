/*
 * Vertical scroll bar for a VirtualizingWrapPanel: a Border holding a Canvas with one ScrollThumb
 * that DragMoveHelper lets the user drag only vertically. Setting Target hands the panel to the
 * thumb and subscribes to its VirtualViewChanged, so the bar collapses whenever the panel has
 * nothing to scroll. Clicking the track outside the thumb jumps the thumb to the click and calls
 * its OnDragMove.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using WPF.Controls.Helpers;

namespace WPF.Controls
{
    public class VirtualizingWrapPanelVerticalScrollBar:Border
    {

        public static readonly DependencyProperty ScrollThumbProperty = DependencyProperty.Register("ScrollThumb",
            typeof(ScrollThumb), typeof(VirtualizingWrapPanelVerticalScrollBar));

        public static readonly DependencyProperty TargetProperty = DependencyProperty.Register("Target",
            typeof(VirtualizingWrapPanel), typeof(VirtualizingWrapPanelVerticalScrollBar), new PropertyMetadata(null, OnTargetChanged));


        public VirtualizingWrapPanel Target
        {
            get
            {
                return (VirtualizingWrapPanel)GetValue(TargetProperty);
            }
            set
            {
                SetCurrentValue(TargetProperty, value);
            }
        }
    

        private static void OnTargetChanged(object sender, DependencyPropertyChangedEventArgs args)
        {
            VirtualizingWrapPanelVerticalScrollBar scrollBar = sender as VirtualizingWrapPanelVerticalScrollBar;
            // ScrollThumb is created in the constructor, so it exists whenever Target changes; the
            // -= before += keeps one subscription per panel.
            scrollBar.ScrollThumb.Target = scrollBar.Target;

            if (args.OldValue != null)
            {
                (args.OldValue as VirtualizingWrapPanel).VirtualViewChanged -= scrollBar.Target_VirtualViewChanged;
            }
            if (args.NewValue != null)
            {
                VirtualizingWrapPanel panel = args.NewValue as VirtualizingWrapPanel;
                panel.VirtualViewChanged -= scrollBar.Target_VirtualViewChanged;
                panel.VirtualViewChanged += scrollBar.Target_VirtualViewChanged;
            }

        }

        protected override void OnMouseLeftButtonDown(System.Windows.Input.MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonDown(e);
            // Only clicks on the track move the thumb here; a press that originates on the thumb
            // itself is ignored by this handler.
            if (e.OriginalSource != ScrollThumb)
            {
                double top = e.GetPosition(this).Y;
                // The thumb's top is set to the click's Y and kept inside the track: with
                // ActualHeight 300 and a 100-high thumb, a click at 250 puts the top at 200, and
                // negative values clamp to 0.
                if (top + ScrollThumb.ActualHeight > ActualHeight)
                {
                    top = ActualHeight - ScrollThumb.ActualHeight;
                }
                if (top < 0)
                {
                    top = 0;
                }
                Canvas.SetTop(ScrollThumb, top);
                ScrollThumb.OnDragMove();
            }
        }

        private void Target_VirtualViewChanged(object sender,EventArgs e)
        {
            // MaxVerticalOffset is 0 when all rows fit or after a refresh that cleared the items,
            // so the bar is collapsed then and shown otherwise.
            if (Target.MaxVerticalOffset ==0)
            {
                this.Visibility = Visibility.Collapsed;
            }
            else
            {
                this.Visibility = Visibility.Visible;
            }
        }
        public VirtualizingWrapPanelVerticalScrollBar()
        {
            // The thumb is built first because the Target callback and the Loaded handler both use
            // it.
            ScrollThumb = CreateScrollThumb();
            DragMoveHelper.SetIsDragMoveEnabled(ScrollThumb, true);
            DragMoveHelper.SetIsDragMoveXEnabled(ScrollThumb, false);
            Canvas panel = new Canvas();
            Child = panel;
            panel.Children.Add(ScrollThumb);
            this.Loaded += VirtualizingWrapPanelVerticalScrollBar_Loaded;
        }

        private void VirtualizingWrapPanelVerticalScrollBar_Loaded(object sender, RoutedEventArgs e)
        {
            ScrollThumb.RefreshVisual();
        }

        public ScrollThumb ScrollThumb
        {
            get
            {
                return (ScrollThumb)GetValue(ScrollThumbProperty);
            }
            protected set
            {
                SetCurrentValue(ScrollThumbProperty, value);
            }
        }

        /// <summary>
        /// Virtual so a subclass can supply its own thumb; it is called from the constructor, and
        /// the default is a gray vertical thumb 12 wide and 100 high.
        /// </summary>
        protected virtual ScrollThumb CreateScrollThumb()
        {
            return new ScrollThumb()
            {
                Background = new SolidColorBrush() { Color = Color.FromArgb(0xFF, 128, 128, 128)},
                Orientation=Orientation.Vertical,
                Width=12,
                Height=100
            };
        }

    }
}
