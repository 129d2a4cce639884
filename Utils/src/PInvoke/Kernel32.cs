/*
 * Exposes the Win32 SetThreadExecutionState call, which keeps the system or display awake.
 */
using System.Runtime.InteropServices;

namespace Utils.PInvoke
{
    public class Kernel32
    {
        [DllImport("kernel32.dll")]
        public static extern System.UInt32 SetThreadExecutionState(ExecutionState esFlags);

    }
}
