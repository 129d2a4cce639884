/*
 * Sizes and places a Border on a Canvas so that it acts as a scroll thumb for a
 * VirtualizingWrapPanel. Each VirtualViewChanged event from the panel recomputes the thumb from
 * the panel's visible height, its virtual height and its VerticalOffset. OnDragMove maps the
 * thumb's Canvas position back to a VerticalOffset. While it does that, _isUpdateByScrollThumb
 * makes RefreshVisual return early, so the thumb does not reposition itself while it is being
 * dragged.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using WPF.Controls.Helpers;

namespace WPF.Controls
{
    public class ScrollThumb : Border, IDragMoveTarget
    {
        /// <summary>
        /// Assigning a panel moves the subscription to that panel's VirtualViewChanged event;
        /// removing the handler before adding it prevents a double subscription.
        /// </summary>
        public static DependencyProperty TargetProperty = DependencyProperty.Register(nameof(Target), typeof(VirtualizingWrapPanel), typeof(ScrollThumb), new PropertyMetadata(null, OnTargetChanged));

        public VirtualizingWrapPanel Target
        {
            get => (VirtualizingWrapPanel)GetValue(TargetProperty);
            set => SetCurrentValue(TargetProperty, value);
        }

        /// <summary>
        /// Chooses which axis RefreshVisual sizes and positions along.
        /// </summary>
        public Orientation Orientation { get; set; }

        #region override
        private static void OnTargetChanged(object sender, DependencyPropertyChangedEventArgs args)
        {
            ScrollThumb scrollThumb = sender as ScrollThumb;
            if (args.OldValue != null)
            {
                (args.OldValue as VirtualizingWrapPanel).VirtualViewChanged -= scrollThumb.Target_VirtualViewChanged;
            }
            if (args.NewValue != null)
            {
                VirtualizingWrapPanel newTarget = args.NewValue as VirtualizingWrapPanel;
                newTarget.VirtualViewChanged -= scrollThumb.Target_VirtualViewChanged;
                newTarget.VirtualViewChanged += scrollThumb.Target_VirtualViewChanged;
            }
        }

        private void Target_VirtualViewChanged(object sender, EventArgs e)
        {
            RefreshVisual();
        }

        private void Parent_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            RefreshVisual();
        }

        #endregion

        private void NewTarget_LayoutUpdated(object sender, EventArgs e)
        {
            RefreshVisual();
        }

        private void NewTarget_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            RefreshVisual();
        }

        /// <summary>
        /// Set only for the duration of OnDragMove.
        /// </summary>
        private bool _isUpdateByScrollThumb;
        public virtual void RefreshVisual()
        {
            // Returns early when there is no target, when the target has no parent, or while a
            // drag is writing the offset.
            if (Target == null || Target.Parent == null) return;

            if (_isUpdateByScrollThumb) return;

            FrameworkElement parent = this.Parent as FrameworkElement;

            Rect contentViewport = new Rect(0, Target.VerticalOffset, Target.ActualWidth, Target.ActualHeight);
            // A negative, NaN or zero virtual height, or a zero width, leaves the thumb unchanged.
            if (Target.VirtualHeight < 0 || double.IsNaN(Target.VirtualHeight)) return;
            Rect scrollableViewport = new Rect(0, 0, Target.ActualWidth, Target.VirtualHeight);
            if (scrollableViewport.Width <= 0 || scrollableViewport.Height <= 0) return;

            if (Orientation == Orientation.Horizontal)
            {
                if (contentViewport.IsEmpty)
                {
                    this.Width = 0;
                    return;
                }
                double width = parent.ActualWidth * contentViewport.Width / scrollableViewport.Width;
                if (this.Width != width)
                    this.Width = width;
                double left = contentViewport.Left * parent.ActualWidth / scrollableViewport.Width;
                if (Canvas.GetLeft(this) != left)
                {
                    Canvas.SetLeft(this, left);
                }
            }
            else
            {
                if (contentViewport.IsEmpty)
                {
                    this.Height = 0;
                    return;
                }
                // The thumb's height is the track height multiplied by the visible fraction, and
                // its top is the offset mapped onto the track. For example, a 200 px track with a
                // 400 px viewport, a 2000 virtual height and offset 500 gives height 40 and top
                // 50.
                this.Height = parent.ActualHeight * contentViewport.Height / scrollableViewport.Height;
                Canvas.SetTop(this, contentViewport.Top * parent.ActualHeight / scrollableViewport.Height);
            }
        }

        public void OnDragMove()
        {
            FrameworkElement parent = Parent as FrameworkElement;
            FrameworkElement scrollable = Target.Parent as FrameworkElement;
            _isUpdateByScrollThumb = true;
            if (Orientation == Orientation.Horizontal)
            {
                double position = Canvas.GetLeft(this);
            }
            else
            {
                double position = Canvas.GetTop(this);
                double scrollableHeight = parent.ActualHeight;
                // Inverse of the mapping in RefreshVisual: top 50 on a 200 px track with a 2000
                // virtual height gives offset 500.
                double offset = position * Target.VirtualHeight / scrollableHeight;
                Target.VerticalOffset = offset;
            }
            _isUpdateByScrollThumb = false;
        }
    }
}
