/*
 * Finds Settings.json in the document data directory and reads it with Json.NET, returning null
 * when the file does not exist.
 */
using System.IO;
using Newtonsoft.Json;
using ValnoRa._0.Models;

namespace ValnoRa._0.Utils
{
    /// <summary>
    /// 读取程序设置文件（文档数据目录下的 Settings.json）
    /// </summary>
    public static class SettingsUtil
    {
        public static string FilePath
        {
            // The path is recomputed on every read, so it follows whatever GetDocDataDir returns
            // at that moment.
            get { return Path.Combine(global::Utils.EnvironmentUtil.GetDocDataDir(false), "Settings.json"); }
        }

        /// <summary>
        /// 没有设置文件时返回 null
        /// </summary>
        public static Settings Load()
        {
            string filePath = FilePath;
            return File.Exists(filePath) ? JsonConvert.DeserializeObject<Settings>(File.ReadAllText(filePath)) : null;
        }
    }
}
