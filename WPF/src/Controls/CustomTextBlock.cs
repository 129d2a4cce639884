/*
 * Draws a string itself in OnRender, adding character spacing, line spacing, justification,
 * underline, strikethrough and a print mode. Property callbacks invalidate measure, render or
 * both. MeasureOverride and GetAutoHeight ask TextUtil.GetRows for rows of FormattedText pieces
 * and add up their sizes. Render asks again with the width inside the padding and places each
 * piece by TextAlignment. Justified text longer than one character that fits the padded width is
 * drawn inline in OnRender as a single line; everything else goes through Render. Exceptions in
 * measuring and drawing are logged and swallowed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using System.Windows.Controls;
using Utils;

namespace WPF.Controls
{
    public class CustomTextBlock : Control
    {
        /// <summary>
        /// Text, LineSpacing and CharacterSpacing share OnTextChanged, so a change to any of them
        /// remeasures and redraws.
        /// </summary>
        public static DependencyProperty TextProperty = DependencyProperty.Register(
            "Text",
            typeof(string),
            typeof(CustomTextBlock),
            new PropertyMetadata(null, OnTextChanged)
        );
        public static DependencyProperty TextAlignmentProperty =
            DependencyProperty.Register(
            "TextAlignment",
            typeof(TextAlignment),
            typeof(CustomTextBlock),
            new PropertyMetadata(System.Windows.TextAlignment.Left, OnTextAlignmentChanged)
        );
        public static DependencyProperty TextDecorationsProperty =
            DependencyProperty.Register(
            "TextDecorations",
            typeof(TextDecorationCollection),
            typeof(CustomTextBlock),
            new PropertyMetadata(null, OnTextDecorationsChanged)
        );
        public static DependencyProperty LineSpacingProperty =
        DependencyProperty.Register(
        "LineSpacing",
        typeof(double),
        typeof(CustomTextBlock),
        new PropertyMetadata(0.0, OnTextChanged)
        );
        public static DependencyProperty IsPrintViewProperty
            = DependencyProperty.Register(
            "IsPrintView",
            typeof(bool),
            typeof(CustomTextBlock),
            new PropertyMetadata(false, OnIsPrintViewChanged)
            );
        public static DependencyProperty CharacterSpacingProperty
            = DependencyProperty.Register(
            "CharacterSpacing",
            typeof(double),
            typeof(CustomTextBlock),
            new PropertyMetadata(0.0, OnTextChanged)
            );

        /// <summary>
        /// Lowest height MeasureOverride and GetAutoHeight report for non-empty text.
        /// </summary>
        const double MinAutoHeight = 1.0;
        static CustomTextBlock()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(CustomTextBlock), new FrameworkPropertyMetadata(typeof(CustomTextBlock)));
        }

        public CustomTextBlock()
        {
            // Starts with an empty decoration collection instead of null. With ClipToBounds false
            // and GetLayoutClip returning null, text drawn past the measured size stays visible.
            this.TextDecorations = new TextDecorationCollection();
            this.ClipToBounds = false;
        }

        /// <summary>
        /// OnRender paints Background itself, so a background change needs an explicit redraw.
        /// </summary>
        protected override void OnPropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            base.OnPropertyChanged(e);
            if (e.Property == Control.BackgroundProperty)
            {
                this.InvalidateVisual();
            }
        }

        /// <summary>
        /// Null means no layout clip, so rows wider than the arranged slot are drawn past it.
        /// </summary>
        protected override Geometry GetLayoutClip(System.Windows.Size layoutSlotSize)
        {
            return null;
        }


        /// <summary>
        /// Print view draws aliased text and makes DrawText reformat each piece in Display mode;
        /// turning it off restores Auto rendering.
        /// </summary>
        static void OnIsPrintViewChanged(object sender, DependencyPropertyChangedEventArgs args)
        {
            var c = sender as CustomTextBlock;
            if (c.IsPrintView)
            {
                TextOptions.SetTextRenderingMode(c, TextRenderingMode.Aliased);
                c.InvalidateVisual();
            }
            else
            {
                TextOptions.SetTextRenderingMode(c, TextRenderingMode.Auto);
                c.InvalidateVisual();
            }
        }

        public bool IsPrintView
        {
            get { return (bool)GetValue(IsPrintViewProperty); }
            set { SetCurrentValue(IsPrintViewProperty, value); }
        }

        public double LineSpacing
        {
            get { return (double)GetValue(LineSpacingProperty); }
            set { SetCurrentValue(LineSpacingProperty, value); }
        }
        public double CharacterSpacing
        {
            get { return (double)GetValue(CharacterSpacingProperty); }
            set { SetCurrentValue(CharacterSpacingProperty, value); }
        }

        public TextDecorationCollection TextDecorations
        {
            get { return (TextDecorationCollection)GetValue(TextDecorationsProperty); }
            set { this.SetCurrentValue(TextDecorationsProperty, value); }
        }
        public TextAlignment TextAlignment
        {
            get { return (TextAlignment)GetValue(TextAlignmentProperty); }
            set { this.SetCurrentValue(TextAlignmentProperty, value); }
        }
        public string Text
        {
            get { return this.GetValue(TextProperty) as string; }
            set { this.SetCurrentValue(TextProperty, value); }
        }
        /// <summary>
        /// The static callbacks forward to instance methods, two of which are virtual so subclasses
        /// can react to text and alignment changes.
        /// </summary>
        static void OnTextChanged(DependencyObject sender, DependencyPropertyChangedEventArgs args)
        {
            (sender as CustomTextBlock).OnTextChanged();
        }
        static void OnTextAlignmentChanged(DependencyObject sender, DependencyPropertyChangedEventArgs args)
        {
            (sender as CustomTextBlock).OnTextAlignmentChanged(args);
        }
        static void OnTextDecorationsChanged(DependencyObject sender, DependencyPropertyChangedEventArgs args)
        {
            (sender as CustomTextBlock).OnTextDecorationsChanged(args);
        }

        private void OnTextDecorationsChanged(DependencyPropertyChangedEventArgs args)
        {
            this.InvalidateVisual();
        }

        protected virtual void OnTextAlignmentChanged(DependencyPropertyChangedEventArgs args)
        {
            // Justify changes ActualCharacterSpacing, and with it the measured size.
            this.InvalidateMeasure();
            this.InvalidateVisual();
        }

        protected virtual void OnTextChanged()
        {
            this.InvalidateMeasure();
            this.InvalidateVisual();
        }

        /// <summary>
        /// Justify reports 0 here, so TextUtil.GetRows measures with no extra gap. OnRender then
        /// spreads the spare width itself, or, when the pieces do not fit, Render draws them with
        /// no added gap. Example: CharacterSpacing 2 gives 2 for Left, Right and Center, and 0 for
        /// Justify.
        /// </summary>
        public double ActualCharacterSpacing
        {
            get
            {
                if (this.TextAlignment == System.Windows.TextAlignment.Justify)
                {
                    return 0;
                }
                return this.CharacterSpacing;
            }
        }

        /// <summary>
        /// Called by DrawText in print view. It always uses Display formatting and ignores both the
        /// element's TextOptions setting and the first-character rule in GetFormattedText.
        /// </summary>
        protected FormattedText GetRenderFormattedText(string text, Typeface typeface)
        {
            return new FormattedText(
                      text,
                      System.Globalization.CultureInfo.CurrentCulture,
                      FlowDirection.LeftToRight,
                      typeface,
                      this.FontSize,
                      this.Foreground,
                      null,
                       TextFormattingMode.Display);
        }

        /// <summary>
        /// Text whose first character is below 256, such as 'A' or 'é', is formatted in Ideal mode
        /// whatever mode was requested. Text starting with a higher character, such as '中', keeps
        /// the requested mode.
        /// </summary>
        protected FormattedText GetFormattedText(string text, Typeface typeface, TextFormattingMode textFormattingMode)
        {
            if (text != null && text.Length > 0 && text[0] < 256)
            {
                textFormattingMode = TextFormattingMode.Ideal;
            }
            return new FormattedText(
                     text,
                     System.Globalization.CultureInfo.CurrentCulture,
                     FlowDirection.LeftToRight,
                     typeface,
                     this.FontSize,
                     this.Foreground,
                     null,
                     textFormattingMode);
        }
        protected override void OnRender(DrawingContext drawingContext)
        {
            base.OnRender(drawingContext);
            try
            {
                Typeface typeface = new Typeface(this.FontFamily, this.FontStyle, this.FontWeight, this.FontStretch);
                double Height = this.ActualHeight;

                TextFormattingMode textFormattingMode = TextOptions.GetTextFormattingMode(this);

                // Background fills the whole render size, padding included, before any text is
                // drawn.
                drawingContext.DrawRectangle(this.Background, null, new Rect(0, 0, this.ActualWidth, this.ActualHeight));

                if (double.IsNaN(Height)) return;
                if (double.IsNaN(this.ActualWidth)) return;


                // Justify is drawn here only for non-null text longer than one character whose
                // pieces are narrower than the padded width; every other case falls through to
                // Render.
                if (this.TextAlignment == System.Windows.TextAlignment.Justify)
                {
                    var text = this.Text;
                    if (text != null)
                    {
                        // Space left for text between the left and right padding; both the fit
                        // test and the gap size use it.
                        var renderWidth = this.ActualWidth - this.Padding.Left - this.Padding.Right;
                        if (text.Length > 1)
                        {
                            // Each piece becomes its own FormattedText; the tallest piece height
                            // later places the strikethrough.
                            var splitStrs = Utils.StringUtil.SplitToStringList(text);
                            var formattedTexts = new List<FormattedText>();
                            double maxheight = 0;
                            foreach (var t in splitStrs)
                            {
                                var ft = GetFormattedText(t, typeface, textFormattingMode);
                                formattedTexts.Add(ft);
                                if (ft.Height > maxheight)
                                {
                                    maxheight = ft.Height;
                                }
                            }
                            var point = new Point();
                            point.Y += this.Padding.Top;
                            // Sum of the piece widths with no gaps; unless it is below
                            // renderWidth, this branch is skipped and Render draws the text.
                            var fontwidth = formattedTexts.Sum(f => f.GetActualWidth());
                            if (fontwidth < renderWidth)
                            {
                                var width = renderWidth - fontwidth;
                                // The spare width is split into equal gaps between neighbouring
                                // pieces. Example: renderWidth 100 and four pieces summing to 70
                                // give 30 / 3 = 10 per gap, so the last piece ends at the right
                                // padding edge.
                                double per = width / (splitStrs.Count - 1);

                                FormattedText firstft = formattedTexts[0];
                                // With no laid-out height, RenderSize is set to one line plus top
                                // and bottom padding.
                                if (this.ActualHeight == 0)
                                {
                                    double tempHeight = this.Padding.Top + this.Padding.Bottom + firstft.Height;
                                    this.RenderSize = new Size(this.ActualWidth, tempHeight);
                                }
                                point.X = this.Padding.Left;
                                DrawText(drawingContext, typeface, firstft, new Point(point.X, point.Y));
                                point.X += firstft.GetActualWidth();
                                // Each next piece starts one gap after the end of the previous
                                // one.
                                for (int i = 1; i < formattedTexts.Count; i++)
                                {
                                    FormattedText ft = formattedTexts[i];
                                    point.X += per;
                                    DrawText(drawingContext, typeface, ft, new Point(point.X, point.Y));
                                    point.X += ft.GetActualWidth();

                                }
                                var lp = firstft.Baseline - typeface.UnderlinePosition * FontSize;//下划线的位置是基于basline下降UnderlinePosition * FontSize
                                if (this.TextDecorations != null)
                                {
                                    // Justify decorations span the whole padded width, not just
                                    // the drawn pieces as in Render.
                                    double left = this.Padding.Left;
                                    double right = this.ActualWidth - this.Padding.Right;
                                    bool isUnderLine = false;
                                    bool isStrikethrough = false;
                                    if (this.TextDecorations != null)
                                    {
                                        foreach (TextDecoration decoration in this.TextDecorations)
                                        {
                                            if (decoration.Location == TextDecorationLocation.Strikethrough)
                                            {
                                                isStrikethrough = true;
                                                continue;
                                            }
                                            if (decoration.Location == TextDecorationLocation.Underline)
                                            {
                                                isUnderLine = true;
                                            }
                                        }
                                    }
                                    if (isStrikethrough)
                                    {
                                        // Strikethrough sits half the tallest piece's height below
                                        // the top padding.
                                        double lineY = point.Y + maxheight / 2;
                                        Pen strikePen = new Pen(this.Foreground, GetPenThickness(typeface.StrikethroughThickness * FontSize));

                                        drawingContext.DrawLine(strikePen, new Point(left, lineY), new Point(right, lineY));
                                    }
                                    if (isUnderLine)
                                    {
                                        double thickness = GetPenThickness(typeface.UnderlineThickness * FontSize);
                                        // The underline is drawn one pen thickness below the
                                        // computed underline position, the same offset Render
                                        // uses.
                                        double lineY = point.Y + lp + thickness;
                                        Pen underPen = new Pen(this.Foreground, thickness);

                                        drawingContext.DrawLine(underPen, new Point(left, lineY), new Point(right, lineY));

                                    }
                                }
                                // Returning here keeps Render from drawing the same text a second
                                // time.
                                return;
                            }

                        }
                    }
                }
                this.Render(drawingContext, typeface, textFormattingMode);
            }
            catch (Exception ex)
            {
                // Drawing stops at the first exception; anything already drawn, such as the
                // background, stays.
                LogUtil.Log(ex, "");
            }
        }

        /// <summary>
        /// Returns its input unchanged; both decoration pens take their width through it.
        /// </summary>
        private double GetPenThickness(double value)
        {
            return value;
        }

        /// <summary>
        /// Only an auto Height (NaN) is measured here; a set Height, or an exception, goes to
        /// base.MeasureOverride. The wrap width is Width, else MaxWidth, else the constraint width
        /// when the choice so far is NaN or infinite, as with the default infinite MaxWidth.
        /// </summary>
        protected override System.Windows.Size MeasureOverride(System.Windows.Size constraint)
        {
            try
            {
                if (double.IsNaN(this.Height))
                {
                    if (!string.IsNullOrEmpty(this.Text))
                    {
                        var constraintWidth = this.Width;
                        if (double.IsNaN(constraintWidth))
                        {
                            constraintWidth = this.MaxWidth;
                        }

                        if (double.IsNaN(constraintWidth) || double.IsInfinity(constraintWidth))
                        {
                            constraintWidth = constraint.Width;
                        }
                        var textFormattingMode = TextOptions.GetTextFormattingMode(this);
                        var rows = TextUtil.GetRows(
                            constraintWidth,
                            this.Text,
                            this.FontFamily,
                            this.FontSize,
                            this.ActualCharacterSpacing,
                            this.Foreground,
                            this.FontStyle,
                            this.FontWeight,
                            this.FontStretch,
                            textFormattingMode
                            );
                        // With empty rows dropped, First below always has a piece and blank rows
                        // add no height.
                        rows = rows.Where(t => t.Count > 0).ToList();//为了兼容之前的解决方案。
                        // Example: three rows whose first pieces are 16 high, LineSpacing 4 and
                        // vertical padding 2 + 2 give 48 + 8 + 4 = 60.
                        var height = rows.Sum(r => r.First().Height) + (rows.Count - 1) * LineSpacing + this.Padding.Top + this.Padding.Bottom;
                        if (height < MinAutoHeight) height = MinAutoHeight;
                        // Widest row, rounded up by GetWidth, plus horizontal padding, capped at
                        // the available width; non-finite or negative results become 0.
                        var width = GetWidth(rows) + this.Padding.Left + this.Padding.Right;
                        if (width > constraint.Width) width = constraint.Width;
                        if (double.IsInfinity(width) || double.IsNaN(width) || width < 0) width = 0;
                        if (double.IsInfinity(height) || double.IsNaN(height) || height < 0) height = 0;
                        return new Size(width, height);
                    }
                    else
                    {
                        // Empty text takes the available width, or 0 when that is unbounded, and
                        // no height.
                        var width = constraint.Width;
                        if (double.IsInfinity(width) || double.IsNaN(width) || width < 0) width = 0;
                        return new Size(width, 0);
                    }
                }
            }
            catch(Exception ex)
            {
                LogUtil.Log(ex, "");
            }
            return base.MeasureOverride(constraint);
        }

        /// <summary>
        /// Repeats MeasureOverride's height sum without a layout constraint, with two differences.
        /// Wrapping falls back to double.MaxValue only when both Width and MaxWidth are NaN, so an
        /// infinite MaxWidth is passed on as is. Empty rows are kept. Returns 0 for a set Height,
        /// empty text or any exception.
        /// </summary>
        public double GetAutoHeight()
        {
            try
            {
                if (double.IsNaN(this.Height))
                {
                    if (!string.IsNullOrEmpty(this.Text))
                    {
                        var constraintWidth = this.Width;
                        if (double.IsNaN(constraintWidth))
                        {
                            constraintWidth = this.MaxWidth;
                        }
                        if (double.IsNaN(constraintWidth)) constraintWidth = double.MaxValue;
                        var textFormattingMode = TextOptions.GetTextFormattingMode(this);
                        var rows = TextUtil.GetRows(
                            constraintWidth,
                            this.Text,
                            this.FontFamily,
                            this.FontSize,
                            this.ActualCharacterSpacing,
                            this.Foreground,
                            this.FontStyle,
                            this.FontWeight,
                            this.FontStretch,
                            textFormattingMode
                            );
                        var height = rows.Sum(r => r.First().Height) + (rows.Count - 1) * LineSpacing + this.Padding.Top + this.Padding.Bottom;
                        if (height < MinAutoHeight) height = MinAutoHeight;
                        return height;
                    }
                    else
                    {
                        return 0;
                    }
                }
            }
            catch(Exception ex)
            {
                LogUtil.Log(ex, "");
            }
            return 0;
        }

        /// <summary>
        /// A row's width is its piece widths plus ActualCharacterSpacing between pieces, matching
        /// how Render advances. Example: pieces 10, 12 and 8 with spacing 2 give 30 + 4 = 34; the
        /// widest row is returned rounded up.
        /// </summary>
        private double GetWidth(List<List<FormattedText>> texts)
        {
            double width = 0;
            foreach (var row in texts)
            {
                var w = row.Sum(t => t.GetActualWidth()) + (row.Count - 1) * this.ActualCharacterSpacing;
                if (w > width)
                {
                    width = w;
                }
            }
            return Math.Ceiling(width);
        }

        /// <summary>
        /// Lays the text out again at the current padded width and draws it row by row. Left and
        /// Justify start at Padding.Left, Right works back from the right padding edge, and any
        /// other alignment centres the row. Decorations run only across the drawn extent of each
        /// row.
        /// </summary>
        private void Render(DrawingContext drawingContext, Typeface typeface, TextFormattingMode textFormattingMode)
        {
            var text = this.Text;
            if (text == null) return;

            var splitStrs = Utils.StringUtil.SplitToStringList(text);

            bool isUnderLine = false;
            bool isStrikethrough = false;
            if (this.TextDecorations != null)
            {
                foreach (TextDecoration decoration in this.TextDecorations)
                {
                    if (decoration.Location == TextDecorationLocation.Strikethrough)
                    {
                        isStrikethrough = true;
                        continue;
                    }
                    if (decoration.Location == TextDecorationLocation.Underline)
                    {
                        isUnderLine = true;
                    }
                }
            }

            var dict = new Dictionary<int, FormattedText>();
            for (int i = 0; i < splitStrs.Count; i++)
            {
                var tr = splitStrs[i];
                var formattedText = GetFormattedText(tr, typeface, textFormattingMode);
                dict[i] = formattedText;
            }

            // Rows are recomputed from the arranged width here, not taken from measuring, so they
            // follow the actual size rather than the measure constraint.
            var renderWidth = this.ActualWidth - this.Padding.Left - this.Padding.Right;
            var rows = TextUtil.GetRows(
                renderWidth,
                text,
                this.FontFamily,
                this.FontSize,
                this.ActualCharacterSpacing,
                this.Foreground,
                this.FontStyle,
                this.FontWeight,
                this.FontStretch,
                textFormattingMode
                );
            double y = this.Padding.Top;

            foreach (var row in rows)
            {
                double renderLineStartX = 0, renderLineEndX = 0;
                double tempRenderLineStartX = renderLineStartX;
                // An empty row ends the method, since First below needs a piece.
                if (row.FirstOrDefault() == null) return;
                var lp = row.First().Baseline - typeface.UnderlinePosition * FontSize;//下划线的位置是基于basline下降UnderlinePosition * FontSize
                // Row height and the underline baseline come from the row's first piece.
                var rowHeight = row.First().Height;
                if (this.TextAlignment == System.Windows.TextAlignment.Left || this.TextAlignment == System.Windows.TextAlignment.Justify)
                {
                    renderLineStartX = Padding.Left;
                    tempRenderLineStartX = renderLineStartX;
                    foreach (var item in row)
                    {
                        DrawText(drawingContext, typeface, item, new Point(tempRenderLineStartX, y));
                        tempRenderLineStartX += item.GetActualWidth();
                        renderLineEndX = tempRenderLineStartX;
                        // The gap is added after the end is recorded, so renderLineEndX stops at
                        // the last piece instead of after a trailing gap.
                        tempRenderLineStartX += ActualCharacterSpacing;
                    }
                }
                else if (this.TextAlignment == System.Windows.TextAlignment.Right)
                {
                    // Pieces are placed from the last backwards, so renderLineStartX ends at the
                    // leftmost piece's left edge.
                    renderLineEndX = this.ActualWidth - Padding.Right;
                    tempRenderLineStartX = renderLineEndX;
                    for (int i = row.Count - 1; i >= 0; i--)
                    {
                        var item = row[i];
                        tempRenderLineStartX -= item.GetActualWidth();
                        renderLineStartX = tempRenderLineStartX;
                        DrawText(drawingContext, typeface, item, new Point(tempRenderLineStartX, y));
                        tempRenderLineStartX -= ActualCharacterSpacing;
                    }
                }
                else//居中
                {
                    var rowWidth = row.Sum(i => i.GetActualWidth()) + (row.Count - 1) * ActualCharacterSpacing;
                    // Example: renderWidth 100, row width 60 and Padding.Left 5 give a start of 5
                    // + 20 = 25.
                    renderLineStartX = this.Padding.Left + (renderWidth - rowWidth) / 2;
                    tempRenderLineStartX = renderLineStartX;
                    foreach (var item in row)
                    {
                        DrawText(drawingContext, typeface, item, new Point(tempRenderLineStartX, y));
                        tempRenderLineStartX += item.GetActualWidth();
                        renderLineEndX = tempRenderLineStartX;
                        tempRenderLineStartX += ActualCharacterSpacing;
                    }
                }
                if (isStrikethrough)
                {
                    // Strikethrough sits at half the row height.
                    double lineY = y + rowHeight / 2;
                    Pen strikePen = new Pen(this.Foreground, GetPenThickness(typeface.StrikethroughThickness * FontSize));
                    drawingContext.DrawLine(strikePen, new Point(renderLineStartX, lineY), new Point(renderLineEndX, lineY));
                }
                if (isUnderLine)
                {
                    double thickness = GetPenThickness(typeface.UnderlineThickness * FontSize);
                    double lineY = y + lp + thickness;
                    Pen underPen = new Pen(this.Foreground, thickness);
                    drawingContext.DrawLine(underPen, new Point(renderLineStartX, lineY), new Point(renderLineEndX, lineY));
                }
                // The next row starts after this row's height plus LineSpacing, the same sum
                // MeasureOverride uses.
                y += rowHeight;
                y += LineSpacing;
            }

        }
        /// <summary>
        /// X goes through LayoutRound, which leaves it unchanged; print view draws the piece's text
        /// reformatted by GetRenderFormattedText instead of the measured FormattedText.
        /// </summary>
        private void DrawText(DrawingContext context, Typeface typeface, FormattedText item, Point point)
        {
            if (this.IsPrintView)
            {
                var rft = GetRenderFormattedText(item.Text, typeface);
                context.DrawText(rft, new Point(this.LayoutRound(point.X), point.Y));
            }
            else
            {
                context.DrawText(item, new Point(this.LayoutRound(point.X), point.Y));
            }
        }
        private double LayoutRound(double value)
        {
            return value;
        }
    }
}
