/*
 * Opens a URL in the user's default browser by finding the browser executable in the registry and
 * starting it with the URL as its argument. On Windows 10 or later it first tries the per-user
 * .htm file association and falls back to the http handler under HKEY_CLASSES_ROOT; earlier
 * systems use only that fallback. Any failure in the process, including a missing registry key, is
 * logged and the method returns.
 */
using Microsoft.Win32;
using System;
using System.Diagnostics;

namespace Utils
{
    public class WebUtil
    {
        /// <summary>
        /// 使用默认浏览器打开指定url
        /// </summary>
        /// <param name="url"></param>
        public static void OpenUrlInDefaultBrowser(string url)
        {
            try
            {
                string filePath = "";
                if (SystemUtil.IsNoLowerThanWindow10())//win10以上系统
                {
                    filePath = GetWin10DefaultBrowser();
                    // GetWin10DefaultBrowser catches its own errors and returns an empty string,
                    // and that empty result triggers the fallback.
                    if (string.IsNullOrEmpty(filePath))
                    {
                        filePath = DefaultWebBrowserFilePath();
                    }
                }
                else
                {
                    filePath = DefaultWebBrowserFilePath();
                }
                // If the fallback throws, for example because the http key is missing, the catch
                // below logs it.
                Process.Start(filePath, url);
            }
            catch (Exception ex)
            {
                LogUtil.Log(ex);
            }
        }

        /// <summary>
        /// 取得win10以上的系统的默认浏览器路径
        /// </summary>
        /// <returns></returns>
        public static string GetWin10DefaultBrowser()
        {
            string BrowserPath = string.Empty;
            RegistryKey key = null;
            try
            {
                using (RegistryKey userChoiceKey = Registry.CurrentUser.OpenSubKey(@"Software\Microsoft\Windows\CurrentVersion\Explorer\FileExts\.htm\UserChoice", false))
                {
                    // ProgId names the class key under HKEY_CLASSES_ROOT whose shell\open\command
                    // holds the launch command.
                    var progIdValue = userChoiceKey.GetValue("ProgId");
                    key = Registry.ClassesRoot.OpenSubKey(progIdValue + @"\shell\open\command", false);
                }
                // The default value is lower-cased and stripped of quotes, so "C:\X\b.exe" --flag
                // "%1" becomes c:\x\b.exe --flag %1.
                BrowserPath = key.GetValue((string)null).ToString().ToLower().Replace("\"", "");
                if (!BrowserPath.EndsWith("exe"))
                {
                    // The text is cut just after its last ".exe": c:\x\b.exe --flag %1 becomes
                    // c:\x\b.exe.
                    BrowserPath = BrowserPath.Substring(0, BrowserPath.LastIndexOf(".exe") + 4);
                }

            }
            catch (Exception ex)
            {
                LogUtil.Log(ex);
            }
            finally
            {
                // The UserChoice key is closed by its using block, but the class key is opened
                // inside it and used afterward, so it is closed here.
                if (key != null)
                {
                    key.Close();
                }
            }
            return BrowserPath;
        }

        /// <summary>
        /// 获取默认浏览器的路径。
        /// </summary>
        /// <returns>默认浏览器的路径</returns>
        public static string DefaultWebBrowserFilePath()
        {
            // There is no try block here, so a missing key or value throws to the caller.
            RegistryKey key = Registry.ClassesRoot.OpenSubKey(@"http\shell\open\command", false);
            string exePath = key.GetValue("").ToString();
            if (exePath.Contains(@""""))
            {
                // A quoted command has its leading quote removed and is cut at the next quote:
                // "C:\X\b.exe" -- "%1" gives C:\X\b.exe. An unquoted value is returned whole.
                exePath = exePath.TrimStart('"');
                exePath = exePath.Substring(0, exePath.IndexOf('"'));
            }
            key.Close();
            return exePath;
        }
    }
}
