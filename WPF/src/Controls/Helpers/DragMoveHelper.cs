/*
 * Lets a FrameworkElement placed in a Canvas be dragged with the left mouse button by rewriting
 * its Canvas.Left and Canvas.Top. Setting the attached IsDragMoveEnabled to true creates a helper
 * for the element and keeps it in a static dictionary keyed by that element, and setting it to
 * false disposes the helper and removes it. A left press records the pointer position in the
 * parent and the element's start coordinates, then hooks MouseMove and MouseUp. Each move adds the
 * pointer offset to the start coordinates, clamps them, writes each enabled axis and raises
 * events. A release ends the drag and unhooks the handlers. Subclasses change the drag condition
 * and the clamp bounds through virtual methods.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace WPF.Controls.Helpers
{
    public class DragMoveHelper : DependencyObject, IDisposable
    {
        #region 附加属性
        /// <summary>
        /// Its change callback is the only place helpers are created and destroyed; the X, Y and
        /// out-of-parent flags below are read on every move, so changing them mid-drag takes effect
        /// at the next move.
        /// </summary>
        public static DependencyProperty IsDragMoveEnabledProperty = DependencyProperty.RegisterAttached("IsDragMoveEnabled", typeof(bool), typeof(DragMoveHelper), new PropertyMetadata(false, OnIsDragMoveEnabledPropertyChanged));
        public static void SetIsDragMoveEnabled(FrameworkElement element, bool value)
        {
            // SetCurrentValue changes the effective value without replacing a binding or style
            // that set the property.
            element.SetCurrentValue(IsDragMoveEnabledProperty, value);
        }
        public static bool GetIsDragMoveEnabled(FrameworkElement element)
        {
            return (bool)element.GetValue(IsDragMoveEnabledProperty);
        }

        /// <summary>
        /// Defaults to true; when false, moves still compute and clamp a left value but never write
        /// Canvas.Left.
        /// </summary>
        public static DependencyProperty IsDragMoveXEnabledProperty = DependencyProperty.RegisterAttached("IsDragMoveXEnabled", typeof(bool), typeof(DragMoveHelper), new PropertyMetadata(true));
        public static void SetIsDragMoveXEnabled(FrameworkElement element, bool value)
        {
            element.SetCurrentValue(IsDragMoveXEnabledProperty, value);
        }
        public static bool GetIsDragMoveXEnabled(FrameworkElement element)
        {
            return (bool)element.GetValue(IsDragMoveXEnabledProperty);
        }

        public static DependencyProperty IsDragMoveYEnabledProperty = DependencyProperty.RegisterAttached("IsDragMoveYEnabled", typeof(bool), typeof(DragMoveHelper), new PropertyMetadata(true));
        public static void SetIsDragMoveYEnabled(FrameworkElement element, bool value)
        {
            element.SetCurrentValue(IsDragMoveYEnabledProperty, value);
        }
        public static bool GetIsDragMoveYEnabled(FrameworkElement element)
        {
            return (bool)element.GetValue(IsDragMoveYEnabledProperty);
        }

        /// <summary>
        /// Defaults to false, so by default each move is clamped between the Get min and max
        /// methods.
        /// </summary>
        public static DependencyProperty IsDragOutOfParentEnabledProperty = DependencyProperty.RegisterAttached("IsDragOutOfParentEnabled", typeof(bool), typeof(DragMoveHelper), new PropertyMetadata(false));
        public static void SetIsDragOutOfParentEnabled(FrameworkElement element, bool value)
        {
            element.SetCurrentValue(IsDragOutOfParentEnabledProperty, value);
        }
        public static bool GetIsDragOutOfParentEnabled(FrameworkElement element)
        {
            return (bool)element.GetValue(IsDragOutOfParentEnabledProperty);
        }

        /// <summary>
        /// Keyed by element; each entry holds a strong reference to its element until
        /// IsDragMoveEnabled is set back to false.
        /// </summary>
        private static Dictionary<object, DragMoveHelper> _cache = new Dictionary<object, DragMoveHelper>();
        private static void OnIsDragMoveEnabledPropertyChanged(object sender, DependencyPropertyChangedEventArgs args)
        {
            var frameworkElement = sender as FrameworkElement;
            if ((bool)args.NewValue)
            {
                var instance = new DragMoveHelper(frameworkElement);
                _cache[frameworkElement] = instance;
            }
            else
            {
                // Only elements that were enabled have an entry, so turning off an element that
                // was never enabled does nothing.
                if (_cache.ContainsKey(frameworkElement))
                {
                    _cache[frameworkElement].Dispose();
                    _cache.Remove(frameworkElement);
                }
            }

        }
        #endregion

        public FrameworkElement Element { get; private set; }

        /// <summary>
        /// Pointer position relative to the parent at press time; every move measures its offset
        /// from here, not from the previous move.
        /// </summary>
        private Point _dragStartPoint;
        /// <summary>
        /// Canvas coordinates at press time, with an unset (NaN) Left or Top taken as 0 so the
        /// arithmetic stays finite.
        /// </summary>
        private double _startLeft;
        private double _startTop;

        private bool _isDragMoving;

        /// <summary>
        /// Only the press is hooked here; move and release handlers are attached per press in
        /// StartDragMove.
        /// </summary>
        public DragMoveHelper(FrameworkElement element)
        {
            this.Element = element;
            element.MouseLeftButtonDown += Element_MouseLeftButtonDown;
        }

        private void Element_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            StartDragMove();
        }


        /// <summary>
        /// Capture is taken only when CanDragMove allows it, but the move and release handlers are
        /// hooked either way, because each move checks CanDragMove again and can take capture then.
        /// </summary>
        public virtual void StartDragMove()
        {
            _dragStartPoint = Mouse.GetPosition(Element.Parent as UIElement);
            _startLeft = Canvas.GetLeft(Element);
            if (double.IsNaN(_startLeft)) _startLeft = 0;

            _startTop = Canvas.GetTop(Element);
            if (double.IsNaN(_startTop)) _startTop = 0;

            if (CanDragMove())
            {
                Element.CaptureMouse();
            }

            // Removing before adding keeps each handler subscribed at most once if a second press
            // arrives before a release.
            Element.MouseMove -= Element_MouseMove;
            Element.MouseMove += Element_MouseMove;
            Element.MouseUp -= Element_MouseUp;
            Element.MouseUp += Element_MouseUp;
        }

        private void Element_MouseUp(object sender, MouseButtonEventArgs e)
        {
            OnMouseUp();
        }
        
        /// <summary>
        /// Raises DragMoveStart or DragMoveEnd only on a real change, so one drag of many moves
        /// gives one start and one end; a press and release with no move gives neither.
        /// </summary>
        public bool IsDragMoving
        {
            get
            {
                return _isDragMoving;
            }
            set
            {
                if (_isDragMoving != value)
                {
                    _isDragMoving = value;
                    if (_isDragMoving)
                    {
                        DragMoveStart?.Invoke(this, new EventArgs());
                    }
                    else
                    {
                        DragMoveEnd?.Invoke(this, new EventArgs());
                    }
                }
            }
        }

        public event EventHandler DragMoveStart;

        public event EventHandler DragMoveEnd;

        /// <summary>
        /// Shared by MouseUp and by a move seen with the left button up, which ends the drag when
        /// the release happened outside the element without capture.
        /// </summary>
        private void OnMouseUp()
        {
            IsDragMoving = false;
            Element.ReleaseMouseCapture();
            Element.MouseUp -= Element_MouseUp;
            Element.MouseMove -= Element_MouseMove;
        }

        /// <summary>
        /// The base rule allows every drag; ViewBoxDragMoveHelper narrows it.
        /// </summary>
        protected virtual bool CanDragMove()
        {
            return true;
        }

        private void Element_MouseMove(object sender, MouseEventArgs e)
        {
            if (e.MouseDevice.LeftButton == MouseButtonState.Pressed)
            {
                // When the condition fails mid-drag, capture is released but the handlers stay
                // hooked, so the drag resumes on a later move once the condition holds again.
                if (!CanDragMove())
                {
                    Element.ReleaseMouseCapture();
                    return;
                }
                else
                {
                    if (!Element.IsMouseCaptured) Element.CaptureMouse();
                }
                //鼠标的偏移
                var parent = Element.Parent as FrameworkElement;
                // Example: pressed at (100,50) with Left 20 and Top 10, pointer now at (130,40)
                // gives an offset of (30,-10), so left is 50 and top is 0 before clamping.
                Vector movePoint = e.GetPosition(parent) - _dragStartPoint;

                double left = _startLeft + movePoint.X;
                double top = _startTop + movePoint.Y;

                //如果没有启用拖拽出父控件则控制坐标位置在范围内
                if (!GetIsDragOutOfParentEnabled(Element))
                {
                    // Minimums are applied before maximums, so a parent narrower than the element
                    // lets the maximum win: parent width 100 and element width 150 give maxLeft
                    // -50, and left ends at -50.
                    double minLeft = GetMinLeft();
                    double minTop = GetMinTop();
                    if (left < minLeft) left = minLeft;
                    if (top < minTop) top = minTop;
                    double maxLeft = GetMaxLeft();
                    double maxTop = GetMaxTop();
                    if (left > maxLeft) left = maxLeft;
                    if (top > maxTop) top = maxTop;
                }

                // Stays false when both axes are disabled, in which case nothing moves and no
                // events fire.
                bool isDragMove = false;
                if (GetIsDragMoveXEnabled(Element))
                {
                    Element.SetCurrentValue(Canvas.LeftProperty, left);
                    isDragMove = true;
                }

                if (GetIsDragMoveYEnabled(Element))
                {
                    Element.SetCurrentValue(Canvas.TopProperty, top);
                    isDragMove = true;
                }

                if (isDragMove)
                {
                    IsDragMoving = true;
                    // The element's own callback runs before PositionChanged subscribers are told.
                    if (Element is IDragMoveTarget)
                    {
                        (Element as IDragMoveTarget).OnDragMove();
                    }
                    PositionChanged?.Invoke(this, new EventArgs());
                }
            }
            else
            {
                OnMouseUp();
            }
        }
        /// <summary>
        /// The base bounds keep the element wholly inside the parent's rendered size: left from 0
        /// to parent width minus element width, and top likewise.
        /// </summary>
        protected virtual double GetMinLeft()
        {
            return 0;
        }
        protected virtual double GetMaxLeft()
        {
            return (Element.Parent as FrameworkElement).ActualWidth - Element.ActualWidth;
        }
        protected virtual double GetMinTop()
        {
            return 0;
        }
        protected virtual double GetMaxTop()
        {
            return (Element.Parent as FrameworkElement).ActualHeight - Element.ActualHeight;
        }

        /// <summary>
        /// Unhooks all three handlers and clears Element; it does not release capture or raise
        /// DragMoveEnd.
        /// </summary>
        public void Dispose()
        {
            Element.MouseLeftButtonDown -= Element_MouseLeftButtonDown;
            Element.MouseMove -= Element_MouseMove;
            Element.MouseUp -= Element_MouseUp;
            Element = null;
        }

        public event EventHandler PositionChanged;

    }

    /// <summary>
    /// Implemented by an element that wants a call on every applied move.
    /// </summary>
    public interface IDragMoveTarget
    {
        void OnDragMove();
    }

    /// <summary>
    /// Drags only while Control is held and widens the bounds so the element can sit just outside
    /// the parent: parent width 400 and element width 100 allow left from -100 to 400. The attached
    /// property only creates the base helper, so this class is constructed directly.
    /// </summary>
    class ViewBoxDragMoveHelper : DragMoveHelper
    {
        public ViewBoxDragMoveHelper(FrameworkElement element) : base(element)
        {
        }

        protected override bool CanDragMove()
        {
            // Any modifier set that includes Control passes, for example Ctrl+Shift.
            return (Keyboard.Modifiers & ModifierKeys.Control) != 0 && base.CanDragMove();
        }

        protected override double GetMinLeft()
        {
            return -Element.ActualWidth;
        }
        protected override double GetMaxLeft()
        {
            return (Element.Parent as FrameworkElement).ActualWidth;
        }
        protected override double GetMinTop()
        {
            return -Element.ActualHeight;
        }
        protected override double GetMaxTop()
        {
            return (Element.Parent as FrameworkElement).ActualHeight;
        }
    }
}
