/*
 * Positions a content element on a Canvas inside a panel from scroll offsets, and reports
 * rectangles computed from both elements' actual sizes. SetHorizontalOffset and SetVerticalOffset
 * each read VirtualViewRect, scale the offset by its ratio to the panel size, and write the
 * resulting Canvas left or top, which ViewprotRect reads back.
 */
using System.Windows;
using System.Windows.Controls;

namespace WPF.Controls
{
    public class VirtualScrollViewBox 
    {
        #region Constructor
        public VirtualScrollViewBox(FrameworkElement panel,FrameworkElement content)
        {
            Panel = panel;
            Content = content;
        }
        #endregion
        #region Publi Methods

        public FrameworkElement Panel { private set; get; }

        public FrameworkElement Content {private set; get; }

        public Rect ViewprotRect
        {
            get
            {
                double right = Canvas.GetLeft(Content);
                double left = Panel.ActualWidth - right;

                double bottom = Canvas.GetTop(Content);
                double top = Panel.ActualHeight - bottom;

                return new Rect(left, top, Panel.ActualWidth, Panel.ActualHeight);
            }
        }

        public Rect VirtualViewRect
        {
            get
            {

                // The span runs from one content size plus half the spare space to the left of the
                // panel, to the same distance past its right edge, so the width is 2 × panel +
                // content; a 400-wide panel with 200-wide content gives -300 to 700, width 1000.
                double left = -((Panel.ActualWidth - Content.ActualWidth) / 2 + Content.ActualWidth);
                double right = Panel.ActualWidth + (Panel.ActualWidth - Content.ActualWidth) / 2 + Content.ActualWidth;

                double top = -((Panel.ActualHeight - Content.ActualHeight) / 2 + Content.ActualHeight);
                double bottom = Panel.ActualHeight + (Panel.ActualHeight - Content.ActualHeight) / 2 + Content.ActualHeight;

                return new Rect(0, 0, right - left, bottom - top);
            }
        }

        public void SetHorizontalOffset(double offset)
        {
            Rect virtualRect = VirtualViewRect;
            // The offset is scaled from panel units to virtual units and subtracted from the panel
            // width: with the 1000/400 example, offset 0 puts the content's left at 400 and offset
            // 400 puts it at -600.
            double virtualOffset = virtualRect.Width * offset / Panel.ActualWidth;
            double left = Panel.ActualWidth - virtualOffset;
            Canvas.SetLeft(Content, left);
        }
        public void SetVerticalOffset(double offset)
        {
            Rect virtualRect = VirtualViewRect;
            double virtualOffset = virtualRect.Height * offset / Panel.ActualHeight;
            double top = Panel.ActualHeight - virtualOffset;
            Canvas.SetTop(Content, top);
        }
        #endregion

    }
}
