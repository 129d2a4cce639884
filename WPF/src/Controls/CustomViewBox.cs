/*
 * Sizes a Viewbox to its child's explicit Width and Height times Scale and BaseScale, and
 * positions it through Canvas.Left and Canvas.Top. It recenters in its parent on load, on each
 * parent resize and after a data context change. Scale and BaseScale both resize through
 * UpdateSize, and OnChildDesiredSizeChanged repeats that sizing whenever the child's desired size
 * changes. UpdateScaleOnMouseWheel steps Scale through a fixed ascending list while Ctrl is held,
 * then shifts the box so the content under the pointer stays put. StartDragMove is forwarded to
 * the ViewBoxDragMoveHelper built in the constructor.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using WPF.Controls.Helpers;
using System.Windows.Input;

namespace WPF.Controls
{
    public class CustomViewBox:Viewbox
    {
        private ViewBoxDragMoveHelper _viewBoxDragMoveHelper;
        /// <summary>
        /// Parent captured at Loaded, so Unloaded detaches from the same element it subscribed to.
        /// </summary>
        private FrameworkElement _parent;
        public CustomViewBox()
        {
            this.Loaded += CustomViewBox_Loaded;
            this.Unloaded += CustomViewBox_Unloaded;
            _viewBoxDragMoveHelper = new ViewBoxDragMoveHelper(this);
        }

        /// <summary>
        /// Clearing and then restoring the child's DataContext, with a layout pass after each,
        /// makes the child's bindings evaluate against null and then against the new context. The
        /// box is then resized from the child. Recentering is deferred through
        /// Utils.UIAction.DelayRun with 10.
        /// </summary>
        private void CustomViewBox_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            var child = this.Child as FrameworkElement;
            child.DataContext = null;
            this.Child.UpdateLayout();

            child.DataContext = this.DataContext;
            this.Child.UpdateLayout();

            OnChildDesiredSizeChanged(this.Child);
            this.UpdateLayout();
            Utils.UIAction.DelayRun(() =>
            {
                MoveToParentCenter();
            }, 10);
        }

        private void CustomViewBox_Loaded(object sender, RoutedEventArgs e)
        {
            var parent = _parent = this.Parent as FrameworkElement;
            // Removing before adding keeps a single subscription when Loaded runs again after the
            // box is unloaded and reloaded.
            parent.SizeChanged -= Parent_SizeChanged;
            parent.SizeChanged += Parent_SizeChanged;

            MoveToParentCenter();

            // DataContextChanged is handled only after the first Loaded, so a data context set
            // earlier triggers no refresh or recentering.
            this.DataContextChanged -= CustomViewBox_DataContextChanged;
            this.DataContextChanged += CustomViewBox_DataContextChanged;
        }
        /// <summary>
        /// The parent that Loaded subscribed to lets the box go; Loaded subscribes again.
        /// </summary>
        private void CustomViewBox_Unloaded(object sender, RoutedEventArgs e)
        {
            _parent.SizeChanged -= Parent_SizeChanged;
        }
        void Parent_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            MoveToParentCenter();
        }

        /// <summary>
        /// Uses Width and Height, the values UpdateSize sets, not the actual size. A 400 by 300 box
        /// in an 800 by 600 parent gets Left 200 and Top 150; a box larger than its parent gets
        /// negative offsets.
        /// </summary>
        public void MoveToParentCenter()
        {
            var parentBox = this.Parent as FrameworkElement;
            double left = (parentBox.ActualWidth - this.Width) / 2;
            double top = (parentBox.ActualHeight - this.Height) / 2;
            Canvas.SetLeft(this, left);
            Canvas.SetTop(this, top);
        }

        /// <summary>
        /// Default 1. Changing either Scale or BaseScale resizes the box through UpdateSize.
        /// </summary>
        public static readonly DependencyProperty ScaleProperty = DependencyProperty.Register("Scale", typeof(double), typeof(CustomViewBox)
             , new PropertyMetadata(1.0, new PropertyChangedCallback(OnScaleChanged)));
        public double Scale
        {
            get { return (double)GetValue(ScaleProperty); }
            set { this.SetCurrentValue(ScaleProperty, value); }
        }

        public static readonly DependencyProperty BaseScaleProperty = DependencyProperty.Register("BaseScale", typeof(double), typeof(CustomViewBox)
             , new PropertyMetadata(1.0, new PropertyChangedCallback(OnScaleChanged)));
        public double BaseScale
        {
            get { return (double)GetValue(BaseScaleProperty); }
            set { this.SetCurrentValue(BaseScaleProperty, value); }
        }

        private static void OnScaleChanged(object sender, DependencyPropertyChangedEventArgs args)
        {
            (sender as CustomViewBox).UpdateSize();
        }
        /// <summary>
        /// Factor applied to the child's size; for example, Scale 2 with BaseScale 0.5 gives 1.
        /// </summary>
        public double ActualScale
        {
            get
            {
                return Scale * BaseScale;
            }
        }

        /// <summary>
        /// Needs an explicit Width and Height on the child; if either is NaN (Auto), the box keeps
        /// its current size. A 200 by 100 child at ActualScale 1.5 gives a 300 by 150 box.
        /// </summary>
        private void UpdateSize()
        {
            if(Child != null&& Child is FrameworkElement )
            {
                var element = Child as FrameworkElement;

                if (double.IsNaN(element.Width)||double.IsNaN(element.Height))
                {
                    return;
                }
                this.Width = element.Width * ActualScale;
                this.Height = element.Height * ActualScale;

            }
        }
        /// <summary>
        /// Zoom steps for the mouse wheel; they must stay in ascending order for the search in
        /// UpdateScaleOnMouseWheel.
        /// </summary>
        static List<double> _scales = new List<double>()
        {
            0.0625,
            0.08333333333333333,
            0.125,
            0.16666666666666666,
            0.25,
            0.3333333333333333,
            0.5,
            0.6666666666666666,
            1,
            1.5,
            2,
            3,
            4,
            6,
            8, 
            12 ,
            16,
            24,
        };
        public static List<double> DefalutScaleList
        {
            // Returns a copy, so callers cannot change the shared steps.
            get { return new List<double>(_scales); }
        }

        /// <summary>
        /// Same sizing rule as UpdateSize, re-run whenever the child's desired size changes so the
        /// box follows the child.
        /// </summary>
        protected override void OnChildDesiredSizeChanged(UIElement child)
        {
            base.OnChildDesiredSizeChanged(child);
            if (child != null && child is FrameworkElement)
            {
                var element = child as FrameworkElement;
                if (double.IsNaN(element.Width) || double.IsNaN(element.Height))
                {
                    return;
                }
                this.Width = element.Width * ActualScale;
                this.Height = element.Height * ActualScale;
            }
        }

        public void StartDragMove()
        {
            _viewBoxDragMoveHelper.StartDragMove();
        }
        /// <summary>
        /// Walks up the logical Parent chain and returns the nearest CustomViewBox ancestor. The
        /// starting element itself is never returned, and the walk stops with null at a parent that
        /// is not a FrameworkElement.
        /// </summary>
        public static CustomViewBox FindViewBox(FrameworkElement element)
        {
            while (element!=null)
            {
                if (element.Parent != null && element.Parent is CustomViewBox)
                {
                    return element.Parent as CustomViewBox;
                }
                element = element.Parent as FrameworkElement;
            }
            return null;

        }

        /// <summary>
        /// Acts only while Ctrl is held. The old Scale, size and pointer positions relative to the
        /// box and its parent are captured first, because setting Scale resizes the box at once
        /// through OnScaleChanged.
        /// </summary>
        public void UpdateScaleOnMouseWheel(MouseWheelEventArgs e)
        {
            base.OnPreviewMouseWheel(e);
            var keyboardModifiers = Keyboard.Modifiers;
            if ((keyboardModifiers & ModifierKeys.Control) == ModifierKeys.Control)
            {
                var s = Scale;
                var w = this.Width;
                var h = this.Height;
                var p = e.GetPosition(this);
                var p0 = e.GetPosition(this.Parent as IInputElement);

                int addIndex = 0;
                // Finds the step equal to the current Scale, or the one just below it, so a Scale
                // between steps moves to a real step. Below the first step addIndex becomes -1, so
                // a wheel up lands on index 0; above the last it becomes Count, so a wheel down
                // lands on the last step.
                for (int i = 0; i < _scales.Count; i++)
                {
                    if (_scales[i] == s)
                    {
                        addIndex = i;
                        break;
                    }
                    else if (_scales[i] > s)
                    {
                        addIndex = i - 1;
                        break;
                    }
                    else
                    {
                        addIndex = i + 1;
                    }
                }
                // A positive Delta moves one step up and any other value one step down. The index
                // is then clamped, so at 0.0625 a wheel down keeps the same step and nothing
                // moves.
                if (e.Delta > 0)
                {
                    addIndex++;
                }
                else
                {
                    addIndex--;
                }
                if (addIndex < 0)
                {
                    addIndex = 0;
                }
                if (addIndex > _scales.Count - 1)
                {
                    addIndex = _scales.Count - 1;
                }

                // For example, Scale 1 is found at index 8, and a wheel up sets 1.5.
                this.Scale = _scales[addIndex];


                var newScale = this.Scale;

                if (s != newScale)
                {
                    // Repositions only when the pointer was inside the old bounds, keeping its
                    // fraction of the size. With w 400 and p.X 100 the fraction is 0.25. If the
                    // width becomes 600, nx is 150, and with p0.X 300, Left becomes 150.
                    var re = new Rect(0, 0, w, h);
                    if (re.Contains(p))
                    {
                        var percenterX = p.X / w;
                        var percenterY = p.Y / h;
                        var newW = this.Width;
                        var newH = this.Height;
                        var nx = newW * percenterX;
                        var ny = newH * percenterY;
                        var left = p0.X - nx;
                        var top = p0.Y - ny;
                        Canvas.SetLeft(this, left);
                        Canvas.SetTop(this, top);
                    }
                }
            }
        }
    }
}
