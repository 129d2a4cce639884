/*
 * Tells whether the system is Windows 10 or later: non-NT platforms are ruled out first, then the
 * major version is read from the registry.
 */
using Microsoft.Win32;
using System;

namespace Utils
{
    public static class SystemUtil
    {
        /// <summary>
        /// 是否 Windows 10 及以上系统
        /// </summary>
        public static bool IsNoLowerThanWindow10()
        {
            if (Environment.OSVersion.Platform != PlatformID.Win32NT)
            {
                return false;
            }
            // OSVersion 在没有清单的程序里停在 6.2，所以读注册表中的主版本号。
            object major = Registry.GetValue(@"HKEY_LOCAL_MACHINE\SOFTWARE\Microsoft\Windows NT\CurrentVersion", "CurrentMajorVersionNumber", 0);
            // A missing value gives the default 0 and a missing key gives null; either one, or any
            // value that is not an int, yields false.
            return major is int value && value >= 10;
        }
    }
}
