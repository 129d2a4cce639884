/*
 * Exposes the Windows natural-order comparison, so that "file2" sorts before "file10".
 */
using System.Runtime.InteropServices;

namespace Utils.PInvoke
{
    public class Shlwapi
    {
        [DllImport("shlwapi.dll", CharSet = CharSet.Unicode)]
        public static extern int StrCmpLogicalW(string psz1, string psz2);

    }
}
