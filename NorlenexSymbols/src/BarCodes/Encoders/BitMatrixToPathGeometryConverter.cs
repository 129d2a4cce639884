/*
 * Turns a BitMatrix into WPF geometry by making each horizontal run of true cells into one
 * rectangle, so a wide bar is a single shape rather than one per module.
 */
using System.Windows;
using System.Windows.Media;
using ZXing.Common;

namespace Norlenex.BarCodes.Encoders
{
    public class BitMatrixToPathGeometryConverter
    {
        /// <summary>
        /// 每行的每段连续的条画成一个矩形，一个模块一个单位
        /// </summary>
        public PathGeometry ToPathGeometry(BitMatrix bitMatrix)
        {
            var geometry = new PathGeometry();
            for (int y = 0; y < bitMatrix.Height; y++)
            {
                for (int x = 0; x < bitMatrix.Width; x++)
                {
                    if (!bitMatrix[x, y])
                    {
                        continue;
                    }
                    int start = x;
                    // Advances x past the run; the for loop's increment then skips the cell that
                    // ended it, which is false or past the edge. Example: row 1,1,0,1 gives
                    // rectangles (0,0,2,1) and (3,0,1,1).
                    while (x < bitMatrix.Width && bitMatrix[x, y])
                    {
                        x++;
                    }
                    geometry.AddGeometry(new RectangleGeometry(new Rect(start, y, x - start, 1)));
                }
            }
            return geometry;
        }
    }
}
