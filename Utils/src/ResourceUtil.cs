/*
 * Looks up a string resource by key in the current WPF application, returning the key when it is
 * absent or not a string.
 */
using System.Windows;

namespace Utils
{
    public static class ResourceUtil
    {
        /// <summary>
        /// 从程序资源（已加载的语言字典）取字符串，找不到时返回键本身。
        /// </summary>
        public static string GetString(string key)
        {
            return Application.Current?.TryFindResource(key) as string ?? key;
        }
    }
}
