/*
 * Draws measurement rulers around the content of a Border: a strip along the top and a strip down
 * the left, each with numbered ticks. The tick spacing follows Scale times BaseScale, and the
 * position of zero follows Origin. While a Target is set, Origin is recomputed on every layout
 * pass of that Target, from the Target's top-left corner measured in this ruler's coordinates.
 * Padding keeps room for the visible strips so the child is laid out beside them. When
 * SelectedRect is set, its four edges are drawn as cursor marks on the strips. Changes to any
 * property that affects drawing only call InvalidateVisual, so all drawing happens in OnRender.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace WPF.Controls
{
    public class Ruler : Border
    {
        /// <summary>
        /// Each ruler strip defaults to visible, and a change here recomputes the padding.
        /// </summary>
        public static readonly DependencyProperty IsHorizontalRulerVisibleProperty = DependencyProperty.Register(nameof(IsHorizontalRulerVisible), typeof(bool), typeof(Ruler), new UIPropertyMetadata(true, OnRulerSizeChanged));

        public static readonly DependencyProperty IsVerticalRulerVisibleProperty = DependencyProperty.Register(nameof(IsVerticalRulerVisible), typeof(bool), typeof(Ruler), new UIPropertyMetadata(true, OnRulerSizeChanged));

        /// <summary>
        /// Changing RulerHeight or a ruler's visibility sets the left/top padding again, as the
        /// constructor does.
        /// </summary>
        public static readonly DependencyProperty RulerHeightProperty = DependencyProperty.Register(nameof(RulerHeight), typeof(double), typeof(Ruler), new UIPropertyMetadata(36.0, OnRulerSizeChanged));

        /// <summary>
        /// Scale and BaseScale are always multiplied together, so either one can act as the zoom.
        /// </summary>
        public static readonly DependencyProperty ScaleProperty = DependencyProperty.Register(nameof(Scale), typeof(double), typeof(Ruler), new UIPropertyMetadata(1.0, OnVisualValueChanged));

        public static readonly DependencyProperty BaseScaleProperty = DependencyProperty.Register(nameof(BaseScale), typeof(double), typeof(Ruler), new UIPropertyMetadata(1.0, OnVisualValueChanged));

        /// <summary>
        /// Origin is the offset in pixels of content zero from the inner corner of the strips;
        /// Target_LayoutUpdated overwrites it while a Target is set.
        /// </summary>
        public static readonly DependencyProperty OriginProperty = DependencyProperty.Register(nameof(Origin), typeof(Point), typeof(Ruler), new UIPropertyMetadata(new Point(), OnVisualValueChanged));

        /// <summary>
        /// Brush for labels of ticks below zero; those labels show the absolute value, so colour is
        /// the only sign.
        /// </summary>
        public static readonly DependencyProperty NegativeForegroundProperty = DependencyProperty.Register(nameof(NegativeForeground), typeof(Brush), typeof(Ruler), new UIPropertyMetadata(Brushes.Red, OnVisualValueChanged));

        /// <summary>
        /// Null draws no cursor marks.
        /// </summary>
        public static readonly DependencyProperty SelectedRectProperty = DependencyProperty.Register(nameof(SelectedRect), typeof(Rect?), typeof(Ruler), new PropertyMetadata(null, OnVisualValueChanged));

        public static readonly DependencyProperty CursorBrushProperty = DependencyProperty.Register(nameof(CursorBrush), typeof(Brush), typeof(Ruler), new PropertyMetadata(Brushes.Green, OnVisualValueChanged));

        /// <summary>
        /// The Target's LayoutUpdated event is what keeps Origin current.
        /// </summary>
        public static readonly DependencyProperty TargetProperty = DependencyProperty.Register(nameof(Target), typeof(FrameworkElement), typeof(Ruler), new PropertyMetadata(null, OnTargetChanged));


        public FrameworkElement Target
        {
            get => (FrameworkElement)GetValue(TargetProperty);
            set => SetCurrentValue(TargetProperty, value);
        }

        /// <summary>
        /// Foreground, FontSize and the other font properties reuse the Control properties, because
        /// Border does not define them; the static constructor hooks them so that any change
        /// redraws.
        /// </summary>
        public Brush Foreground
        {
            get => (Brush)GetValue(Control.ForegroundProperty);
            set => SetCurrentValue(Control.ForegroundProperty, value);
        }
        public double FontSize
        {
            get => (double)GetValue(Control.FontSizeProperty);
            set => SetCurrentValue(Control.FontSizeProperty, value);
        }
        public FontFamily FontFamily
        {
            get => (FontFamily)GetValue(Control.FontFamilyProperty);
            set => SetCurrentValue(Control.FontFamilyProperty, value);
        }
        public FontStretch FontStretch
        {
            get => (FontStretch)GetValue(Control.FontStretchProperty);
            set => SetCurrentValue(Control.FontStretchProperty, value);
        }
        public FontStyle FontStyle
        {
            get => (FontStyle)GetValue(Control.FontStyleProperty);
            set => SetCurrentValue(Control.FontStyleProperty, value);
        }
        public FontWeight FontWeight
        {
            get => (FontWeight)GetValue(Control.FontWeightProperty);
            set => SetCurrentValue(Control.FontWeightProperty, value);
        }

        public Brush CursorBrush
        {
            get => (Brush)GetValue(CursorBrushProperty);
            set => SetCurrentValue(CursorBrushProperty, value);
        }

        public Rect? SelectedRect
        {
            get => (Rect?)GetValue(SelectedRectProperty);
            set => SetCurrentValue(SelectedRectProperty, value);
        }

        public bool IsHorizontalRulerVisible
        {
            get => (bool)GetValue(IsHorizontalRulerVisibleProperty);
            set => SetValue(IsHorizontalRulerVisibleProperty, value);
        }

        public bool IsVerticalRulerVisible
        {
            get => (bool)GetValue(IsVerticalRulerVisibleProperty);
            set => SetValue(IsVerticalRulerVisibleProperty, value);
        }

        public double RulerHeight
        {
            get => (double)GetValue(RulerHeightProperty);
            set => SetValue(RulerHeightProperty, value);
        }

        public Point Origin
        {
            get => (Point)GetValue(OriginProperty);
            set => SetValue(OriginProperty, value);
        }

        public double Scale
        {
            get => (double)GetValue(ScaleProperty);
            set => SetValue(ScaleProperty, value);
        }

        public double BaseScale
        {
            get => (double)GetValue(BaseScaleProperty);
            set => SetValue(BaseScaleProperty, value);
        }

        public Brush NegativeForeground
        {
            get => (Brush)GetValue(NegativeForegroundProperty);
            set => SetValue(NegativeForegroundProperty, value);
        }

        /// <summary>
        /// Focus is turned off, and ClipToBounds is on so ticks past the edge are cut off. FontSize
        /// defaults to 10.5, and every font and foreground change triggers a redraw.
        /// </summary>
        static Ruler()
        {
            FocusableProperty.OverrideMetadata(typeof(Ruler), new FrameworkPropertyMetadata(false));
            ClipToBoundsProperty.OverrideMetadata(typeof(Ruler), new FrameworkPropertyMetadata(true));
            SnapsToDevicePixelsProperty.OverrideMetadata(typeof(Ruler), new FrameworkPropertyMetadata(true));
            Control.FontFamilyProperty.OverrideMetadata(typeof(Ruler), new FrameworkPropertyMetadata(OnVisualValueChanged));
            Control.FontSizeProperty.OverrideMetadata(typeof(Ruler), new FrameworkPropertyMetadata(10.5, OnVisualValueChanged));
            Control.FontStretchProperty.OverrideMetadata(typeof(Ruler), new FrameworkPropertyMetadata(OnVisualValueChanged));
            Control.FontStyleProperty.OverrideMetadata(typeof(Ruler), new FrameworkPropertyMetadata(OnVisualValueChanged));
            Control.FontWeightProperty.OverrideMetadata(typeof(Ruler), new FrameworkPropertyMetadata(OnVisualValueChanged));
            Control.ForegroundProperty.OverrideMetadata(typeof(Ruler), new FrameworkPropertyMetadata(OnVisualValueChanged));
        }
        public Ruler()
        {
            // Left padding is the width of the vertical strip and top padding is the height of the
            // horizontal strip, using the default values at construction; OnRulerSizeChanged
            // recomputes both later.
            var rulerActivityHeight = IsVerticalRulerVisible ? RulerHeight : 0;
            var rulerTextHeight = IsHorizontalRulerVisible ? RulerHeight : 0;
            this.Padding = new Thickness(rulerActivityHeight, rulerTextHeight, 0, 0);
        }


        /// <summary>
        /// Builds tick label text in the current culture with the ruler's typeface. The negative
        /// flag picks NegativeForeground over Foreground.
        /// </summary>
        protected FormattedText GetFormattedText(string text, bool negative)
        {
            return new FormattedText(text, CultureInfo.CurrentCulture,
                FlowDirection.LeftToRight,
                new Typeface(this.FontFamily, this.FontStyle, this.FontWeight, this.FontStretch),
                this.FontSize, negative ? NegativeForeground : Foreground);
        }

        private static void OnTargetChanged(object sender, DependencyPropertyChangedEventArgs args)
        {
            Ruler ruler = sender as Ruler;
            if (args.OldValue != null)
            {
                (args.OldValue as FrameworkElement).LayoutUpdated -= ruler.Target_LayoutUpdated;
            }
            if (args.NewValue != null)
            {
                FrameworkElement newTarget = args.NewValue as FrameworkElement;
                // Removing the handler before adding it means that a repeated assignment never
                // attaches the same handler twice.
                newTarget.LayoutUpdated -= ruler.Target_LayoutUpdated;
                newTarget.LayoutUpdated += ruler.Target_LayoutUpdated;
            }
        }

        private void Target_LayoutUpdated(object sender, EventArgs e)
        {
            // The Target's top-left corner in ruler coordinates. Subtracting the padding makes
            // Origin relative to the inner corner of the strips, which is where OnRender and the
            // cursor methods start counting.
            Point targetOrigin = Target.TranslatePoint(new Point(), this);

            var origin = new Point()
            {
                X = targetOrigin.X - Padding.Left,
                Y = targetOrigin.Y - Padding.Top
            };
            // A change in Origin triggers a redraw, so Origin is written only when the value
            // actually moved.
            if (Origin != origin)
            {
                Origin = origin;
            }
        }

        protected override void OnRender(DrawingContext drawingContext)
        {
            base.OnRender(drawingContext);
            // Nothing is drawn when both strips are hidden.
            if (!IsHorizontalRulerVisible && !IsVerticalRulerVisible) return;
            var pen = new Pen(Foreground, 1);
            pen.Freeze();

            // Picks a step in content units so that adjacent ticks are at least about one pixel
            // apart. For example, scale 0.5 gives step 5*ceil(2)=10 with ticks 5 px apart, and
            // scale 2 gives step ceil(2.5)=3 with ticks 6 px apart.
            var intervalPix = 1;
            long step = 5;
            double scale = Scale * BaseScale;
            if (scale <= 1)
            {
                step = 5 * (long)Math.Ceiling(intervalPix / scale);
            }
            else
            {
                step = (long)Math.Ceiling(5 * intervalPix / scale);
            }
            // Distance in pixels between adjacent ticks.
            double intervalReal = scale * step;

            // Where each tick length starts, measured down the strip. With RulerHeight 36,
            // labelled ticks start at 3.6, every fifth tick at 19.8 and the rest at 27, and all of
            // them end at the strip's inner edge.
            double offset1 = RulerHeight * 2.0 / 20;
            double offset2 = RulerHeight * 11.0 / 20;
            double offset3 = RulerHeight * 15.0 / 20;
            double textOffset = RulerHeight * 0.5 / 20;
            double textMargin = 3;

            if (IsHorizontalRulerVisible && this.ActualWidth > RulerHeight)
            {
                double xOffset = IsVerticalRulerVisible ? RulerHeight : 0;
                // Tick index at the strip's start, which can be a fraction. For example, Origin.X
                // 12 with ticks 5 px apart gives -2.4, so the first tick drawn is index -2, placed
                // 2 px in, and zero lands at xOffset plus 12.
                double rulerXOrigin = -Origin.X / intervalReal;
                long xPos = (long)Math.Ceiling(rulerXOrigin);
                double x = xOffset + (xPos - rulerXOrigin) * intervalReal;
                while (x < this.ActualWidth)
                {
                    // C# keeps the sign in %, so -10 % 10 is 0 and negative indices get the same
                    // long, medium and short pattern. Every tenth tick is labelled with index
                    // times step.
                    if (xPos % 10 == 0)
                    {
                        FormattedText ft = GetFormattedText(Math.Abs(xPos * step).ToString(), xPos < 0);
                        drawingContext.DrawText(ft, new Point(x + textMargin, textOffset));
                        drawingContext.DrawLine(pen, new Point(x, offset1), new Point(x, RulerHeight));
                    }
                    else if (xPos % 5 == 0)
                    {
                        drawingContext.DrawLine(pen, new Point(x, offset2), new Point(x, RulerHeight));
                    }
                    else
                    {
                        drawingContext.DrawLine(pen, new Point(x, offset3), new Point(x, RulerHeight));
                    }
                    x += intervalReal;
                    xPos = xPos + 1;
                }

                // Baseline along the inner edge. It starts one pixel before xOffset so it meets
                // the vertical strip's edge line.
                drawingContext.DrawLine(pen, new Point(xOffset - 1, RulerHeight), new Point(this.ActualWidth, RulerHeight));
            }

            if (IsVerticalRulerVisible && this.ActualHeight > RulerHeight)
            {
                // The ticks start below the horizontal ruler only while that ruler is visible.
                double yOffset = IsHorizontalRulerVisible ? RulerHeight : 0;
                // The same tick walk as the horizontal strip, using Origin.Y and the height.
                double rulerYOrigin = -Origin.Y / intervalReal;
                long yPos = (long)Math.Ceiling(rulerYOrigin);
                double y = yOffset + (yPos - rulerYOrigin) * intervalReal;
                while (y < this.ActualHeight)
                {
                    if (yPos % 10 == 0)
                    {
                        FormattedText ft = GetFormattedText(Math.Abs(yPos * step).ToString(), yPos < 0);
                        drawingContext.DrawText(ft, new Point(textOffset, y + textMargin));
                        drawingContext.DrawLine(pen, new Point(offset1, y), new Point(RulerHeight, y));
                    }
                    else if (yPos % 5 == 0)
                    {
                        drawingContext.DrawLine(pen, new Point(offset2, y), new Point(RulerHeight, y));
                    }
                    else
                    {
                        drawingContext.DrawLine(pen, new Point(offset3, y), new Point(RulerHeight, y));
                    }
                    y += intervalReal;
                    yPos = yPos + 1;
                }

                // Edge line of the vertical strip, starting one pixel above yOffset.
                drawingContext.DrawLine(pen, new Point(RulerHeight, yOffset - 1), new Point(RulerHeight, this.ActualHeight));
            }

            // Cursor marks are drawn last so they sit on top of the ticks.
            DrawCursor(drawingContext);
        }

        private void DrawCursor(DrawingContext drawingContext)
        {
            if (SelectedRect != null)
            {
                var rect = SelectedRect.Value;
                // The left and right edges go on the top strip and the top and bottom edges go on
                // the left strip; each helper returns early when its strip is hidden.
                DrawHorizontalCursor(drawingContext, rect.Left);
                DrawHorizontalCursor(drawingContext, rect.Right);
                DrawVerticalCursor(drawingContext, rect.Top);
                DrawVerticalCursor(drawingContext, rect.Bottom);
            }
        }

        private void DrawHorizontalCursor(DrawingContext drawingContext, double x)
        {
            if (!IsHorizontalRulerVisible) return;
            var currentScale = BaseScale * Scale;
            // Turns a content coordinate into a ruler pixel by applying the zoom, then Origin,
            // then the width of the strip. For example, x 10 at scale 2 with Origin.X 12 and
            // RulerHeight 36 lands at 68.
            var distance = x * currentScale + Origin.X + RulerHeight;
            drawingContext.DrawLine(new Pen(CursorBrush, 2), new Point(distance, 0), new Point(distance, RulerHeight));
        }

        private void DrawVerticalCursor(DrawingContext drawingContext, double y)
        {
            if (!IsVerticalRulerVisible) return;
            var currentScale = BaseScale * Scale;
            // The same mapping as the horizontal cursor, applied to y with Origin.Y.
            var distance = y * currentScale + Origin.Y + RulerHeight;
            drawingContext.DrawLine(new Pen(CursorBrush, 2), new Point(0, distance), new Point(RulerHeight, distance));
        }

        /// <summary>
        /// Used by RulerHeight and the two visibility properties, so the strips and the padding
        /// stay in step.
        /// </summary>
        protected static void OnRulerSizeChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            (d as Ruler).Padding = new Thickness((d as Ruler).IsVerticalRulerVisible ? (d as Ruler).RulerHeight : 0, (d as Ruler).IsHorizontalRulerVisible ? (d as Ruler).RulerHeight : 0, 0, 0);
            (d as Ruler).InvalidateVisual();
        }

        /// <summary>
        /// Shared redraw callback, also attached to the overridden font and foreground properties.
        /// </summary>
        protected static void OnVisualValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            (d as UIElement).InvalidateVisual();
        }
    }
}
