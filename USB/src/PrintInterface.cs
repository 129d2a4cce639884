/*
 * Declares stdcall entry points of a native print library. Each one sends a command buffer to the
 * device named by vpath, and the read variants copy a reply into the byte passed by reference.
 * Strings are marshalled as ANSI and the command array as a pointer, so len must not exceed the
 * array length.
 */
using System;
using System.Runtime.InteropServices;

namespace USB
{
    public class PrintInterface
    {
        /// <summary>
        /// output receives a reply through one byte's address. Callers pass the first element of a
        /// larger array, so the library writes into the rest of that array.
        /// </summary>
        [DllImport("PtPrintDll.dll", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Ansi, SetLastError = true)]
        public static extern bool Send_Print_read_Cmd([MarshalAs(UnmanagedType.LPArray)] byte[] printDoc, string vpath,
uint len, ref Byte output);
        /// <summary>
        /// Same as Send_Print_read_Cmd with an extra timeout argument, which PtPrintUsbDevice fills
        /// from its readTimeOut or a fixed 1000.
        /// </summary>
        [DllImport("PtPrintDll.dll", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Ansi, SetLastError = true)]
        public static extern bool Send_Print_read_Cmd1([MarshalAs(UnmanagedType.LPArray)] byte[] printDoc, string vpath,
uint len, ref Byte output, uint overtime);


        [DllImport("PtPrintDll.dll", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Ansi, SetLastError = true)]
        public static extern bool Send_Print_write_Cmd([MarshalAs(UnmanagedType.LPArray)] byte[] printDoc, string vpath, uint len);
        [DllImport("PtPrintDll.dll", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Ansi, SetLastError = true)]
        public static extern bool Send_Print_write_Cmd_SPLIT([MarshalAs(UnmanagedType.LPArray)] byte[] printDoc, string vpath, uint len, uint splitLen);
        [DllImport("PtPrintDll.dll", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Ansi, SetLastError = true)]
        public static extern bool Send_Print_write_Cmd_SPLIT_1([MarshalAs(UnmanagedType.LPArray)] byte[] printDoc, string vpath, uint len, uint splitLen, uint theRestLen);
    }
}
