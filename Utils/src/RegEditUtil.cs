/*
 * Registers a file association under HKEY_CLASSES_ROOT and reports success as a boolean.
 */
using Microsoft.Win32;
using System;
using System.IO;

namespace Utils
{
    public static class RegEditUtil
    {
        /// <summary>
        /// 在 HKEY_CLASSES_ROOT 注册文件类型：.extension 指向 progId，progId 用本工具目录下的 TubeMarking.exe 打开。
        /// </summary>
        /// <param name="extension">不带点的扩展名</param>
        public static bool SetClassesRoot(string progId, string extension)
        {
            try
            {
                // Example: extension "abc" with progId "Sample.File" sets the default value of
                // .abc to Sample.File. It also sets Sample.File\shell\open\command to the quoted
                // exe path plus "%1", which the shell replaces with the opened file's path.
                using (RegistryKey key = Registry.ClassesRoot.CreateSubKey("." + extension))
                {
                    key.SetValue("", progId);
                }
                string exePath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "TubeMarking.exe");
                using (RegistryKey key = Registry.ClassesRoot.CreateSubKey(progId + @"\shell\open\command"))
                {
                    key.SetValue("", "\"" + exePath + "\" \"%1\"");
                }
                return true;
            }
            catch (Exception ex)
            {
                // Any failure, such as denied registry access, is logged and returned as false
                // instead of propagating.
                LogUtil.Log(ex, "注册文件类型失败：" + extension);
                return false;
            }
        }
    }
}
