/*
 * Reads and writes appSettings in the running executable's config file; a write saves to disk and
 * refreshes the cached section, so the next read sees it.
 */
using System.Configuration;

namespace WekChat.Common
{
    /// <summary>程序设置，存于程序旁的 .config 文件的 appSettings</summary>
    public static class Util
    {
        /// <summary>未保存过的键得 null</summary>
        public static string GetSettingString(string key)
        {
            return ConfigurationManager.AppSettings[key];
        }

        public static void UpdateSettingString(string key, string value)
        {
            var config = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None);
            var settings = config.AppSettings.Settings;
            // A new key is added and an existing one is overwritten, so each key keeps one entry.
            if (settings[key] == null)
                settings.Add(key, value);
            else
                settings[key].Value = value;
            config.Save(ConfigurationSaveMode.Modified);
            // Without this refresh, GetSettingString would keep returning the value cached before
            // the save.
            ConfigurationManager.RefreshSection("appSettings");
        }
    }
}
