/*
 * Decides whether to update and which files are needed by comparing the local AppInfo.xml and
 * files with the copy downloaded from RemoteDirectory. It also starts and kills the TubeMarking
 * process around the update. Nothing is cached, so each call to IsNeedUpdate, GetNewFiles or
 * GetLatestAppInfo downloads the remote AppInfo again. All local paths resolve from the
 * application base directory.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using Utils;

namespace Updater
{
    /// <summary>
    /// 比较本地与更新服务器上的程序信息，管理目标程序 TubeMarking
    /// </summary>
    public class AppManager
    {
        private const string AppInfoFileName = "AppInfo.xml";
        private const string TargetProcessName = "TubeMarking";

        /// <summary>
        /// 更新服务器上的目录（以 / 结尾），读自 App.config 的 RemoteDirectory
        /// </summary>
        public static string RemoteDirectory { get; set; } = ConfigUtil.GetAppSettingValue("RemoteDirectory");

        /// <summary>
        /// 服务器上的最新版本比本地新时需要更新
        /// </summary>
        public bool IsNeedUpdate()
        {
            AppInfo localAppInfo = GetLocalAppInfo();
            // A missing local AppInfo.xml counts as version 0, so any remote version above 0
            // triggers an update.
            return GetLatestAppInfo().VersionNumber > (localAppInfo == null ? 0 : localAppInfo.VersionNumber);
        }

        /// <summary>
        /// 最新版本中本地没有或 MD5 不同的文件
        /// </summary>
        public List<AppFile> GetNewFiles()
        {
            string appDirectory = GetAppDirectory().FullName;
            return GetLatestAppInfo().Files.Where(f =>
            {
                string path = Path.Combine(appDirectory, f.Name);
                // A file is new if it is absent or its hash differs; case is ignored because
                // GetMD5 yields uppercase hex.
                return !File.Exists(path) || !string.Equals(GetMD5(path), f.MD5, StringComparison.OrdinalIgnoreCase);
            }).ToList();
        }

        public AppInfo GetLatestAppInfo()
        {
            // RemoteDirectory is concatenated directly, so it must end with a slash.
            return XmlUtil.Deserialize<AppInfo>(WebClientUtil.Download(RemoteDirectory + AppInfoFileName));
        }

        public static DirectoryInfo GetAppDirectory()
        {
            return new DirectoryInfo(EnvironmentUtil.GetAppBaseDir());
        }

        public static void SaveLocalAppInfo(AppInfo appInfo)
        {
            File.WriteAllText(Path.Combine(GetAppDirectory().FullName, AppInfoFileName), XmlUtil.Serialize(appInfo));
        }

        public static void StartApp()
        {
            Process.Start(Path.Combine(GetAppDirectory().FullName, TargetProcessName + ".exe"));
        }

        public static void CloseTargetProcess()
        {
            foreach (Process process in Process.GetProcessesByName(TargetProcessName))
            {
                try
                {
                    process.Kill();
                    // Waits up to 5 seconds per process; a failure is logged and the loop goes on
                    // to the next process.
                    process.WaitForExit(5000);
                }
                catch (Exception ex)
                {
                    LogUtil.Log(ex, "");
                }
            }
        }

        private static AppInfo GetLocalAppInfo()
        {
            string path = Path.Combine(GetAppDirectory().FullName, AppInfoFileName);
            return File.Exists(path) ? XmlUtil.Deserialize<AppInfo>(File.ReadAllText(path)) : null;
        }

        private static string GetMD5(string path)
        {
            using (MD5 md5 = MD5.Create())
            using (FileStream stream = File.OpenRead(path))
            {
                // BitConverter gives hyphen-separated byte pairs; removing the hyphens leaves 32
                // uppercase hex characters.
                return BitConverter.ToString(md5.ComputeHash(stream)).Replace("-", "");
            }
        }
    }
}
