/*
 * Reads and writes the appSettings section of the running executable's configuration file, or of
 * another executable's file given by path. The write saves the file and refreshes the cached
 * section, so later reads through ConfigurationManager.AppSettings see the new value. Failures are
 * logged through LogUtil and reported by the return value.
 */
using System;
using System.Configuration;

namespace Utils
{
    public static class ConfigUtil
    {
        public static string GetConfigValue(string key)
        {
            // Opens the file on every call and returns null when the key is absent.
            string configValue = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None).AppSettings.Settings[key]?.Value;
            return configValue;
        }

        public static bool SetConfigValue(string key, string value)
        {
            try
            {
                var config = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None);
                {
                    // Updates an existing key or adds a new one, so calling twice with the same
                    // key does not duplicate it.
                    if (config.AppSettings.Settings[key] != null)
                    {
                        config.AppSettings.Settings[key].Value = value;
                    }
                    else
                    {
                        config.AppSettings.Settings.Add(key, value);
                    }
                    config.Save(ConfigurationSaveMode.Modified);
                    ConfigurationManager.RefreshSection("appSettings");//强制重新载入配置文件的setting节点
                    return true;
                }
            }
            catch (Exception ex)
            {
                LogUtil.Log(ex);
                return false;
            }
        }
        public static string GetAppSettingValue(string key)
        {
            try
            {
                // A missing key yields null here; the empty string comes only from an exception.
                return ConfigurationManager.AppSettings[key];
            }
            catch (Exception ex)
            {
                LogUtil.Log(ex);
            }
            return string.Empty;
        }
        public static string GetAppSettingValue(string exePath,string key)
        {
            try
            {
                var config = ConfigurationManager.OpenExeConfiguration(exePath);
                // A missing key leaves Settings[key] null, and the resulting exception is logged
                // before the empty string is returned.
                return config.AppSettings.Settings[key].Value;
            }
            catch (Exception ex)
            {
                LogUtil.Log(ex);
            }
            return string.Empty;
        }
    }  
}
