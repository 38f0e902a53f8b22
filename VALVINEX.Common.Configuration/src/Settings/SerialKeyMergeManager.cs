/*
 * Moves the serial key from an application's own per-user config into the shared per-user
 * common.config when that common file is first created. Derived classes supply the path of their
 * config through PerUserConfigFilePath. CopyCommonInfoIfNeeded does nothing when the common file
 * already exists.
 */
using System;
using System.Configuration;
using System.Linq;
using ZetaLongPaths;
using VALVINEX.Common.Logging;

namespace VALVINEX.Common.Configuration.Settings
{
    public abstract class SerialKeyMergeManager
    {
        #region Fields

        private const string SerialKey = "SerialKey";

        #endregion

        #region Properties

        protected abstract string PerUserConfigFilePath { get; }

        #endregion

        #region Methods

        public void CopyCommonInfoIfNeeded()
        {
            try
            {
                var commonSettings = CommonSettingsLoader.LoadPerUserSettings();
                // Only a newly created common file receives the key, so a key left in the
                // application config after that point is never copied.
                if (commonSettings == null)
                {
                    commonSettings = CommonSettingsLoader.SaveNewPerUserConfig();
                    if (ZlpIOHelper.FileExists(PerUserConfigFilePath))
                    {
                        var perUserConfigData = LoadConfigAppSettings(PerUserConfigFilePath);
                        if (perUserConfigData != null && perUserConfigData.Settings.AllKeys.Contains(SerialKey))
                        {
                            var serialKey = perUserConfigData.Settings[SerialKey].Value;
                            commonSettings.SerialKey = serialKey;
                            // The common file is saved before the key is removed from the source,
                            // so a failure in between leaves the key in both files rather than in
                            // neither.
                            CommonSettingsLoader.SaveSettings(commonSettings);
                            perUserConfigData.Settings.Remove(SerialKey);
                            perUserConfigData.CurrentConfiguration.Save();
                        }
                    }
                }
            }
            catch (Exception exc)
            {
                Logger.Log(LogLevel.Error, exc, "An error occured during Common settings management.");
                
                // rethrow because following configuartion cant be retrieved without serial key 
                throw;
            }
        }

        /// <summary>
        /// Opens any file path as a configuration and returns its appSettings section.
        /// </summary>
        public static AppSettingsSection LoadConfigAppSettings(string configPath)
        {
            var configFileMap = new ExeConfigurationFileMap
            {
                ExeConfigFilename = configPath
            };
            var config = ConfigurationManager.OpenMappedExeConfiguration(configFileMap, ConfigurationUserLevel.None);
            return config.AppSettings;
        }

        #endregion
    }
}
