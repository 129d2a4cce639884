/*
 * Reads and writes single pixels of a Bitmap. For 8, 24 and 32 bits per pixel it addresses the
 * locked pixel buffer directly; any other depth falls back to Bitmap.GetPixel and SetPixel. On the
 * fast path, call LockBits before any pixel access and UnlockBits afterwards; Width and Height are
 * set only in LockBits. In 8-bit mode each byte is treated as a grey level.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;


namespace Utils
{
    /// <summary>
    /// Fast Image Processing Bitmap IO Class
    /// Need enable "Permit unsafe code" in project setting to compile the class
    /// </summary>
    public class FastBitmapIO
    {
        public int Depth { get; private set; }
        public int Width { get; private set; }
        public int Height { get; private set; }
        /// <summary>
        /// Holds Scan0 of the locked buffer; it is valid only between LockBits and UnlockBits.
        /// </summary>
        private nint Iptr = IntPtr.Zero;
        private Bitmap source = null;
        BitmapData bitmapData = null;

        /// <summary>
        /// Decided by the bit depth alone and recomputed in LockBits.
        /// </summary>
        bool _isFastIOEnabled = true;
        public FastBitmapIO(Bitmap source)
        {
            this.source = source;
            this.Depth = Bitmap.GetPixelFormatSize(source.PixelFormat);
            _isFastIOEnabled = IsFastIOEnabled();
        }

        public void LockBits()
        {
            try
            {
                Width = source.Width;
                Height = source.Height;
                Rectangle rec = new Rectangle(0, 0, Width, Height);//The Height and Width of source to lock:
                Depth = Bitmap.GetPixelFormatSize(source.PixelFormat);
                _isFastIOEnabled = IsFastIOEnabled();
                if (_isFastIOEnabled)
                {
                    // Locks in the bitmap's own pixel format, so the byte layout matches Depth.
                    bitmapData = source.LockBits(rec, ImageLockMode.ReadWrite, source.PixelFormat);
                    Iptr = bitmapData.Scan0;
                }

            }
            catch (System.Exception ex)
            {
                throw ex;
            }
        }


        public void UnlockBits()
        {
            try
            {
                if (_isFastIOEnabled)
                {
                    // Unlocks only when LockBits took the lock, mirroring its condition.
                    source.UnlockBits(bitmapData);
                }
            }
            catch (System.Exception ex)
            {
                throw ex;
            }
        }

        public unsafe Color GetPixel(int x, int y)
        {
            if (_isFastIOEnabled)
            {
                byte* bytePtr = (byte*)(void*)Iptr;
                // Moves to row y by the stride, then to column x by its byte size. Example: 24
                // bpp, x = 10, y = 2 and stride 3000 give offset 6000 + 30 = 6030.
                bytePtr += bitmapData.Stride * y;
                bytePtr += Depth * x / 8;
                Color color = Color.Empty;

                if (Depth == 32)
                {
                    // 32-bit pixels are stored in memory as B, G, R, A, hence the reversed
                    // offsets.
                    byte A = *(bytePtr + 3);
                    int R = *(bytePtr + 2);
                    int G = *(bytePtr + 1);
                    int B = *(bytePtr + 0);
                    color = Color.FromArgb(A, R, G, B);
                }
                else if (Depth == 24)
                {
                    byte R = *(bytePtr + 2);
                    int G = *(bytePtr + 1);
                    int B = *(bytePtr + 0);
                    color = Color.FromArgb(R, G, B);
                }
                else if (Depth == 8)
                {
                    // The byte is used as a grey level for all three channels, not as a palette
                    // index.
                    byte L = *(bytePtr + 0);
                    color = Color.FromArgb(L, L, L);
                }
                return color;
            }
            else
            {
                // Per-pixel managed call for depths the fast path does not handle.
                return source.GetPixel(x, y);
            }
        }

        bool IsFastIOEnabled()
        {
            return Depth == 8 || Depth == 24 || Depth == 32;
        }

        public unsafe void SetPixel(int x, int y, Color c)
        {
            if (_isFastIOEnabled)
            {
                byte* bytePtr = (byte*)(void*)Iptr;
                bytePtr += bitmapData.Stride * y;
                bytePtr += Depth * x / 8;

                if (Depth == 32)
                {
                    *(bytePtr + 3) = c.A;
                    *(bytePtr + 2) = c.R;
                    *(bytePtr + 1) = c.G;
                    *(bytePtr + 0) = c.B;
                }
                else if (Depth == 24)
                {
                    *(bytePtr + 2) = c.R;
                    *(bytePtr + 1) = c.G;
                    *(bytePtr + 0) = c.B;
                }
                else if (Depth == 8)
                {
                    // The one grey-level byte that GetPixel reads back.
                    *(bytePtr + 0) = (byte)((c.R * 299 + c.G * 587 + c.B * 114) / 1000);
                }
            }
            else
            {
                source.SetPixel(x, y, c);
            }
        }
    }

}
