/*
 * Lets the user drag a FrameworkElement inside a Canvas by changing its Canvas.Left and Canvas.Top
 * with the mouse. An instance hooks the element's left-button press. The press records the start
 * pointer and position, captures the mouse and hooks the move and release handlers; each move
 * shifts the element by the pointer's travel, and release ends the capture. The CanDragMove
 * attached property, true by default, is checked on the press and on every move.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Utils
{
    public class DragMoveHelper : DependencyObject
    {
        public static DependencyProperty CanDragMoveProperty = DependencyProperty.RegisterAttached
            ("CanDragMove", typeof(bool), typeof(FrameworkElement), new PropertyMetadata(true));

        public DragMoveHelper(FrameworkElement element)
        {

            Element = element;

            element.MouseLeftButtonDown += Element_MouseLeftButtonDown;

        }


        public static void SetCanDragMove(FrameworkElement element, bool value)
        {
            element.SetCurrentValue(CanDragMoveProperty, value);
        }

        public static bool GetCanDragMove(FrameworkElement element)
        {
            return (bool)element.GetValue(CanDragMoveProperty);
        }


        public FrameworkElement Element { get; private set; }
        Point _dragStartPoint;
        double _startLeft;
        double _startTop;

        void Element_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (!GetCanDragMove(Element))
            {
                return;
            }

            // Pointer positions are taken relative to the parent, so the element's own movement
            // does not shift the reference point.
            _dragStartPoint = e.GetPosition((Element.Parent as UIElement));
            _startLeft = Canvas.GetLeft(Element);
            // An unset Canvas.Left reads as NaN and is treated as 0.
            if (double.IsNaN(_startLeft))
            {
                _startLeft = 0;
            }

            _startTop = Canvas.GetTop(Element);
            if (double.IsNaN(_startTop))
            {
                _startTop = 0;
            }
            // Capture keeps move and release events arriving even after the pointer leaves the
            // element.
            e.MouseDevice.Capture(Element);

            // Removing each handler before adding it stops repeated presses from stacking
            // duplicate handlers.
            Element.MouseMove -= Element_MouseMove;
            Element.MouseMove += Element_MouseMove;

            Element.MouseUp -= Element_MouseUp;
            Element.MouseUp += Element_MouseUp;
        }

        void Element_MouseUp(object sender, MouseButtonEventArgs e)
        {
            Element.ReleaseMouseCapture();
            // MouseUp stays hooked; the next press removes it and adds it again.
            Element.MouseMove -= Element_MouseMove;
        }

        void Element_MouseMove(object sender, MouseEventArgs e)
        {
            if (!GetCanDragMove(Element))
            {
                return;
            }

            // For example, pressed at (100,50) with Left 20 and Top 30, a pointer at (130,40)
            // gives Left 50 and Top 20.
            var vector = e.GetPosition(Element.Parent as UIElement) - _dragStartPoint;
            double left = _startLeft + vector.X;
            double top = _startTop + vector.Y;

            // SetCurrentValue changes the value without replacing any binding on the property.
            Element.SetCurrentValue(Canvas.LeftProperty, left);
            Element.SetCurrentValue(Canvas.TopProperty, top);
        }
    }
}
