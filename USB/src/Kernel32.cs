/*
 * Declares the Win32 file and HID entry points that the device classes call through P/Invoke, plus
 * helpers that turn the last Win32 error into text. Every import sets SetLastError, so
 * GetLastError reads the code left by the latest such call on the calling thread.
 */
using Microsoft.Win32.SafeHandles;
using System;
using System.Runtime.InteropServices;
using System.Threading;

namespace USB
{
    public static class Kernel32
    {
        /// <summary>
        /// Unicode marshalling matches the wide-character entry point. Failure comes back as an
        /// invalid SafeFileHandle, not as an exception.
        /// </summary>
        [DllImport("kernel32.dll", CharSet = CharSet.Unicode, SetLastError = true, ThrowOnUnmappableChar = true)]
        internal static extern SafeFileHandle CreateFile([MarshalAs(UnmanagedType.LPTStr)] string lpFileName, uint dwDesiredAccess, uint dwShareMode, uint lpSecurityAttributes, uint dwCreationDisposition, uint dwFlagsAndAttributes, int hTemplateFile);

        /// <summary>
        /// Takes a raw pointer, so the caller must pin the buffer. Passing 0 for the overlapped
        /// argument makes this a plain blocking read.
        /// </summary>
        [DllImport("Kernel32.dll", SetLastError = true)]
        internal static extern unsafe bool ReadFile(IntPtr hFile, void* pBuffer, int nNumberOfBytesToRead, int* lpNumberOfBytesRead, int lpOverlapped);

        /// <summary>
        /// The overlapped structure is passed by reference. Its caller in this document passes a
        /// zeroed one on a handle opened without the overlapped flag.
        /// </summary>
        [DllImport("kernel32.dll", SetLastError = true)]
        public static extern bool WriteFile(IntPtr hFile, byte[] lpBuffer, uint nNumberOfBytesToWrite, out uint lpNumberOfBytesWritten, [In] ref NativeOverlapped lpOverlapped);

        [DllImport("kernel32.dll", SetLastError = true)]
        internal static extern bool CloseHandle(IntPtr hObject);

        /// <summary>
        /// Returns a status code (0 signaled, 0x102 timed out, 0xFFFFFFFF failed), not a boolean.
        /// </summary>
        [DllImport("kernel32.dll", SetLastError = true)]
        internal static extern uint WaitForSingleObject(IntPtr hHandle, int dwMilliseconds);

        [DllImport("kernel32.dll", SetLastError = true)]
        internal static extern bool GetOverlappedResult(IntPtr hHandle, ref NativeOverlapped lpOverlapped, ref UInt32 lpNumberOfBytesTransferred, bool bWait);
        
        [DllImport("hid.dll", SetLastError = true)]
        internal static extern bool HidD_GetPreparsedData(IntPtr hFile, out IntPtr lpData);

        [DllImport("hid.dll", SetLastError = true)]
        internal static extern int HidP_GetCaps(IntPtr lpData, out HidCaps oCaps);

        [DllImport("hid.dll", SetLastError = true)]
        internal static extern bool HidD_FreePreparsedData(IntPtr pData);

        /// <summary>
        /// Formats only the number. No system message text is looked up.
        /// </summary>
        internal static string GetSysErrMsg(int errCode)
        {
            return "errorCode:" + errCode;
        }

        /// <summary>
        /// 获取最后一次错误信息
        /// </summary>
        /// <returns>返回最后一次错误信息</returns>
        internal static string GetLastError()
        {
            // Must run right after the failing call on the same thread, before another P/Invoke
            // overwrites the code.
            int error = Marshal.GetLastWin32Error();
            return Kernel32.GetSysErrMsg(error);
        }
    }
}
