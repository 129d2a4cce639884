/*
 * Answers questions about the host environment: whether a process with a fixed name is running
 * (cached after the first check), whether the config marks a test environment, and how much memory
 * is in use or installed. It also builds folder paths beside the executable and under the user's
 * Documents folder. The path methods chain, so a login-info path is built from a data folder,
 * which is built from a base folder. Each folder is created only when its autoCreate flag is true,
 * and the flag's default differs between methods.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Management;

namespace Utils
{
    public static class EnvironmentUtil
    {
        /// <summary>
        /// Caches the result of the first process check, so a later start or exit of that process
        /// is not noticed.
        /// </summary>
        private static bool? _isLDRunning = null;

        private static readonly string _dataFolder = "Data";
        private static readonly string _tempFolder = "Temp";
        private static readonly string _loginInfoFileName = "LoginInfo.json";

        public static bool IsLDRunning()
        {
            if (_isLDRunning == null)
            {
                //判断模拟器进程是否存在
                Process[] processes = Process.GetProcessesByName("LdTerm");

                _isLDRunning = (processes != null && processes.Length > 0);
            }

            return _isLDRunning.Value;
        }
      
        //判断是否测试环境
        public static bool IsTest()
        {
            try
            {
                // A missing Environment setting reads as null and counts as not a test
                // environment; the comparison ignores case.
                string Environment = ConfigUtil.GetAppSettingValue("Environment");
                return "Test".Equals(Environment, StringComparison.OrdinalIgnoreCase);
            }
            catch (Exception ex)
            {
                LogUtil.Log(ex);
            }
            return false;
        }




        //获取旧程序的应用程序域名
        public static string GetOldAppDomainName()
        {
            return "NorlenexEditor";
        }


        //获取程序的应用程序域名
        public static string GetAppDomainName()
        {
            return "TubeMarking";
        }

     
        // 应用程序所在目录
        public static string GetAppBaseDir()
        {
            return AppDomain.CurrentDomain.BaseDirectory;
        }
  
        // 获取旧版程序在《用户》《文档》中保存程序的数据目录
        public static string GetOldDocBaseDir(bool autoCreate = false)
        {
            // The folder lies under the user's Documents folder, in a fixed subfolder named by
            // GetOldAppDomainName. With autoCreate false, the path is returned even when the
            // folder does not exist.
            string dir = Path.Combine(
                                Environment.GetFolderPath(Environment.SpecialFolder.Personal),
                                "Norlenex", GetOldAppDomainName());
            if (Directory.Exists(dir) == false)
            {
                if (autoCreate)
                {
                    Directory.CreateDirectory(dir);
                }
            }
            return dir;
        }

        // 获取在《用户》《文档》中保存程序的数据目录
        public static string GetDocBaseDir(bool autoCreate = true)
        {
            // Same layout as the older base folder but named by GetAppDomainName, and created by
            // default.
            string dir = Path.Combine(
                                Environment.GetFolderPath(Environment.SpecialFolder.Personal),
                                "Norlenex", GetAppDomainName());
            if (Directory.Exists(dir) == false)
            {
                if (autoCreate)
                {
                    Directory.CreateDirectory(dir);
                }
            }
            return dir;
        }


        // 数据程序的数据目录
        public static string GetAppDataDir(bool autoCreate = false)
        {
            // The data folder beside the executable is not created unless the caller asks for it.
            string AppDataDir = Path.Combine(GetAppBaseDir(), _dataFolder);
            if (Directory.Exists(AppDataDir) == false)
            {
                if (autoCreate)
                {
                    Directory.CreateDirectory(AppDataDir);
                }
            }
            return AppDataDir;
        }

        //获取旧版程序在《用户》《文档》中保存程序的数据目录
        public static string GetOldDocDataDir(bool autoCreate = false)
        {
            string dir = Path.Combine(GetOldDocBaseDir(autoCreate), _dataFolder);
            if (Directory.Exists(dir) == false)
            {
                if (autoCreate)
                {
                    Directory.CreateDirectory(dir);
                }
            }
            return dir;
        }
        // 获取在《用户》《文档》中保存程序的数据目录
        public static string GetDocDataDir(bool autoCreate = true)
        {
            // Passing autoCreate down means the base folder is created in the same call.
            string dir = Path.Combine(GetDocBaseDir(autoCreate), _dataFolder);
            if (Directory.Exists(dir) == false)
            {
                if (autoCreate)
                {
                    Directory.CreateDirectory(dir);
                }
            }
            return dir;
        }

        // 数据程序的临时目录
        public static string GetAppTempDir(bool autoCreate = false)
        {
            string dir = Path.Combine(GetAppBaseDir(), _tempFolder);
            if (Directory.Exists(dir) == false)
            {
                if (autoCreate)
                {
                    Directory.CreateDirectory(dir);
                }
            }
            return dir;
        }

        // 获取在《用户》《文档》中保存程序的临时目录
        public static string GetDocTempDir(bool autoCreate = true)
        {
            string dir = Path.Combine(GetDocBaseDir(autoCreate), _tempFolder);
            if (Directory.Exists(dir) == false)
            {
                if (autoCreate)
                {
                    Directory.CreateDirectory(dir);
                }
            }
            return dir;
        }

        //过期的登录目录信息文件的路径
        public static string GetOldLoginInfoFileName()
        {
            // Only builds the path; neither the file nor its folder is created.
            return Path.Combine(GetAppDataDir(false), _loginInfoFileName);
        }

        //账户的登录目录信息文件的路径
        public static string GetLoginInfoFileName()
        {
            // Creating the Documents data folder is a side effect, so a caller can write the file
            // straight away.
            return Path.Combine(GetDocDataDir(true), _loginInfoFileName);
        }

  
        //获取进程内存使用量
        public static double GetProcessMemory(Process process = null)
        {
            try
            {
                if (process == null)
                {
                    process = Process.GetCurrentProcess();
                }
                // Converts private bytes to MiB; for example, 52,428,800 bytes gives 50.0. A
                // failure, such as reading a process that has exited, is logged and reported as 0.
                return process.PrivateMemorySize64 / 1024.0 / 1024;
            }
            catch (Exception ex)
            {
                LogUtil.Log(ex);
                return 0;
            }
        }

        //获取总计物理内存
        public static double GetTotalPhysicalMemory()
        {
            double memory = 0;
            try
            {
                ManagementClass mcInfo = new ManagementClass("Win32_PhysicalMemory");
                foreach (ManagementObject obj in mcInfo.GetInstances())
                {
                    // Capacity is given per memory module in bytes and the modules are summed; for
                    // example, two modules of 8,589,934,592 bytes give 16384 MiB.
                    memory += long.Parse(obj.Properties["Capacity"].Value.ToString());
                }
                memory = memory / 1024.0 / 1024.0;
            }
            catch (Exception ex)
            {
                LogUtil.Log(ex);
                // Any failure discards the partial sum and reports 0.
                memory = 0;
            }
            return memory;
        }
    }
}
