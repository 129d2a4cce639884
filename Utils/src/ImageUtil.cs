/*
 * Shifts a bitmap's content by an offset onto a white canvas of the same size.
 */
using System.Drawing;

namespace Utils
{
    public static class ImageUtil
    {
        /// <summary>
        /// 图片右移 left、下移 top 像素，尺寸不变，空出的部分为不透明白色。
        /// </summary>
        public static Bitmap Translate(Bitmap bitmap, int left, int top)
        {
            Bitmap result = new Bitmap(bitmap.Width, bitmap.Height);
            using (Graphics g = Graphics.FromImage(result))
            {
                g.Clear(Color.White);
                // Content moved past the edges is clipped and negative offsets shift left or up.
                // The source is left untouched and the caller owns the returned bitmap.
                g.DrawImage(bitmap, left, top, bitmap.Width, bitmap.Height);
            }
            return result;
        }

        public static Bitmap TranslateBitmap(Bitmap bitmap, int left, int top)
        {
            // Same as Translate under another name.
            return Translate(bitmap, left, top);
        }
    }
}
