/*
 * Loads the picture that a symbol's Data names as a WPF BitmapImage.
 */
using System;
using System.Windows.Media.Imaging;

namespace Norlenex.Symbols
{
    public static class SymbolsManager
    {
        /// <summary>
        /// 符号数据所指的图片，按给定宽度解码
        /// </summary>
        public static BitmapImage GetImageSource(Symbol symbol, int size)
        {
            var image = new BitmapImage();
            image.BeginInit();
            image.UriSource = new Uri(symbol.Data, UriKind.RelativeOrAbsolute);
            image.DecodePixelWidth = size;
            // OnLoad reads the whole image during EndInit, so the source is not kept open
            // afterwards; setting only the width keeps the aspect ratio.
            image.CacheOption = BitmapCacheOption.OnLoad;
            image.EndInit();
            return image;
        }
    }
}
