/*
 * Appends timestamped, level-tagged lines to a per-day file under Logs in the application base
 * directory. Every public method goes through Write.
 */
using System;
using System.IO;

namespace Utils
{
    /// <summary>
    /// 日志：按天写入程序目录下 Logs 文件夹；线程安全，从不抛出异常。
    /// </summary>
    public static class LogUtil
    {
        private static readonly object _lock = new object();

        public static void Log(Exception ex, string message = "")
        {
            // With an empty message the entry is just the exception text; otherwise the message
            // comes first and the exception follows on the next line.
            Write("ERROR", string.IsNullOrEmpty(message) ? Convert.ToString(ex) : message + Environment.NewLine + ex);
        }

        public static void Debug(string message)
        {
            Write("DEBUG", message);
        }

        public static void Info(string message)
        {
            Write("INFO", message);
        }

        private static void Write(string level, string message)
        {
            try
            {
                // The lock serializes appends from threads of this process. The empty catch
                // swallows any I/O failure, so logging cannot throw.
                lock (_lock)
                {
                    string dir = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Logs");
                    Directory.CreateDirectory(dir);
                    string line = string.Format("{0:yyyy-MM-dd HH:mm:ss.fff} [{1}] {2}{3}", DateTime.Now, level, message, Environment.NewLine);
                    // The file name is the current date, so each day starts a new file.
                    File.AppendAllText(Path.Combine(dir, DateTime.Now.ToString("yyyy-MM-dd") + ".log"), line);
                }
            }
            catch
            {
            }
        }
    }
}
