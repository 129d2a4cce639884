/*
 * Loads WPF cursors and images from application resource streams addressed by URI, turning any
 * failure into null. CreateResourceCursor wraps LoadCursor and falls back to the arrow cursor, so
 * its callers always get a usable cursor.
 */
using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;


namespace Utils
{
    public class CursorUtil
    {
        public static Cursor LoadCursor(string fileName)
        {
            try
            {
                return new Cursor(Application.GetResourceStream(new Uri(fileName, UriKind.RelativeOrAbsolute)).Stream);
            }
            catch
            {
                return null;
            }
        }
        public static ImageSource LoadImage(string fileName)
        {
            try
            {
                // Unlike LoadCursor, this accepts only relative URIs; an absolute one fails and
                // yields null.
                return BitmapFrame.Create(Application.GetResourceStream(new Uri(fileName, UriKind.Relative)).Stream);
            }
            catch
            {
                return null;
            }
        }
        public static Cursor CreateResourceCursor(string fileName)
        {
            try
            {
                Cursor cur = LoadCursor(fileName);
                if (cur != null)
                {
                    return cur;
                }
            }
            catch
            {
            }
            return Cursors.Arrow;
        }    
    }

}
