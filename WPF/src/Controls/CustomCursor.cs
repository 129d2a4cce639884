/*
 * Turns a System.Drawing bitmap into a WPF Cursor: this SafeHandle holds the icon handle from
 * GetHicon, CursorInteropHelper.Create wraps it, and releasing the handle destroys the icon
 * through DestroyIcon.
 */
using System;
using System.Runtime.ConstrainedExecution;
using System.Runtime.InteropServices;
using System.Windows.Interop;
using System.Windows.Input;
using Microsoft.Win32.SafeHandles;
using System.Drawing;

namespace WPF.Controls
{
    public class CustomCursor : SafeHandle
    {
        [DllImport("user32")]
        private static extern bool DestroyIcon(IntPtr hIcon);

        public override bool IsInvalid
        {
            get { return (handle == new IntPtr(-1)); }
        }

        public static Cursor CreateBmpCursor(Bitmap cursorBitmap)
        {
            return CursorInteropHelper.Create(new CustomCursor(cursorBitmap));
        }

        /// <summary>
        /// -1 marks the handle invalid until the constructor stores the icon handle from GetHicon.
        /// </summary>
        protected CustomCursor(Bitmap cursorBitmap)
            : base(new IntPtr(-1), true)
        {
            handle = cursorBitmap.GetHicon();
        }

        #region SafeHandle overrides

        protected override bool ReleaseHandle()
        {
            bool destroyed = DestroyIcon(handle);
            // Resets to the -1 marker so IsInvalid reports true after release.
            handle = new IntPtr(-1);
            return destroyed;
        }
        #endregion
    }
}
