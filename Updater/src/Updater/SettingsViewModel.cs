/*
 * Applies the saved UI language by merging the matching XAML string dictionary into the
 * application resources.
 */
using System;
using System.Windows;
using ValnoRa._0.Utils;

namespace Updater
{
    public class SettingsViewModel
    {
        private const string DefaultLanguage = "zh-CN";

        /// <summary>
        /// 读取设置，把该语言的字符串字典合并进程序资源
        /// </summary>
        public void Initialize()
        {
            var settings = SettingsUtil.Load();
            // Uses zh-CN when there is no settings file or Language is empty. The language name
            // becomes the file name, so "en-US" loads Languages/en-US.xaml.
            string language = string.IsNullOrEmpty(settings?.Language) ? DefaultLanguage : settings.Language;
            Application.Current.Resources.MergedDictionaries.Add(new ResourceDictionary
            {
                Source = new Uri("pack://application:,,,/Updater;component/src/Updater/Languages/" + language + ".xaml")
            });
        }
    }
}
