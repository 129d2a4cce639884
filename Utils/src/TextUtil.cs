/*
 * Lays text out in rows of FormattedText pieces for drawing within a width. StringUtil.Split
 * yields the text elements, each element becomes its own FormattedText, and GetRows fills the
 * current row until the next piece plus the character spacing would pass the width. GetActualWidth
 * measures each piece including trailing whitespace, so spaces count toward a row's width.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Windows;
using System.Windows.Media;

namespace Utils
{
    public static class TextUtil
    {
        /// <summary>
        /// 按宽度把文本元素贪心地排成多行：换行符另起一行，超宽的单个元素独占一行，不产生空行。
        /// </summary>
        public static List<List<FormattedText>> GetRows(double width, string text, FontFamily fontFamily, double fontSize,
            double characterSpacing, Brush foreground, FontStyle fontStyle, FontWeight fontWeight, FontStretch fontStretch,
            TextFormattingMode textFormattingMode)
        {
            var rows = new List<List<FormattedText>>();
            var row = new List<FormattedText>();
            double rowWidth = 0;
            var typeface = new Typeface(fontFamily, fontStyle, fontWeight, fontStretch);
            foreach (var piece in StringUtil.Split(text))
            {
                // Whether the enumerator gives \r\n as one element or as two, the pair ends only
                // one row, because a break on an empty row adds nothing; for the same reason blank
                // lines never make empty rows.
                if (piece == "\r\n" || piece == "\n" || piece == "\r")
                {
                    if (row.Count > 0)
                    {
                        rows.Add(row);
                    }
                    row = new List<FormattedText>();
                    continue;
                }
                // 与 CustomTextBlock.GetFormattedText 一致：首字符小于 256 时用 Ideal 模式。
                var ft = new FormattedText(piece, CultureInfo.CurrentCulture, FlowDirection.LeftToRight, typeface, fontSize, foreground, null,
                    piece[0] < 256 ? TextFormattingMode.Ideal : textFormattingMode);
                var pieceWidth = ft.GetActualWidth();
                // The row.Count check places a piece wider than the whole width on an empty row
                // anyway, so it sits alone there instead of looping.
                if (row.Count > 0 && rowWidth + characterSpacing + pieceWidth > width)
                {
                    rows.Add(row);
                    row = new List<FormattedText>();
                }
                // After a break rowWidth is stale, but an empty row restarts it from the piece.
                // With width 20, spacing 1 and 8-wide pieces the running widths are 8, then 17,
                // then 26, which is over 20, so the third piece starts a new row at 8.
                rowWidth = row.Count == 0 ? pieceWidth : rowWidth + characterSpacing + pieceWidth;
                row.Add(ft);
            }
            // The last row is kept only if it has pieces, so empty or null text gives an empty
            // list.
            if (row.Count > 0)
            {
                rows.Add(row);
            }
            return rows;
        }

        /// <summary>
        /// 含尾部空白的宽度，使空格也有宽度。
        /// </summary>
        public static double GetActualWidth(this FormattedText formattedText)
        {
            return formattedText.WidthIncludingTrailingWhitespace;
        }
    }
}
