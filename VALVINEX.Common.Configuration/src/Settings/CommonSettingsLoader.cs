/*
 * Locates and opens the two common.config files and wraps each in CommonSettings: a per-machine
 * file next to the application and a per-user file under Local Application Data. Writing always
 * goes back through the CommonSettings object's own section. SaveNewPerUserConfig creates the
 * per-user file, along with its directory, when it does not exist yet.
 */
using System;
using System.Configuration;
using VALVINEX.Common.Configuration;
using ZetaLongPaths;

namespace VALVINEX.Common.Configuration.Settings
{
    public static class CommonSettingsLoader
    {
        #region Fields
        private const string CommonSettingsConfigName = "common.config";
        public const string ValvinexSuiteFolderName = "VALVINEX Suite";
        public static readonly string ScriptsFolderName = $"Deployment scripts";
        #endregion
        #region Properties
        /// <summary>
        /// This folder is under the user profile, distinct from the per-user storage under Local
        /// Application Data, and nothing here creates it.
        /// </summary>
        public static string ValvinexSuiteInstallFolderPath => ZlpPathHelper.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ValvinexSuiteFolderName);
        public static string PerUserCmdScriptsFolderPath => ZlpPathHelper.Combine(ValvinexSuiteInstallFolderPath, ScriptsFolderName);
        public static string ValvinexSuitePerUserStorage
        {
            get
            {
                var appDataPath = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
                return ZlpPathHelper.Combine(appDataPath, ValvinexSuiteFolderName);
            }
        }
        #endregion

        #region DataLoader methods
        public static CommonSettings LoadPerMachineSettings()
        {
            // Unlike the per-user load, no existence check is made before this file is opened.
            var path = ZlpPathHelper.Combine(AppDomain.CurrentDomain.BaseDirectory, CommonSettingsConfigName);
            var configFileMap = new ExeConfigurationFileMap
            {
                ExeConfigFilename = path
            };
            var config = ConfigurationManager.OpenMappedExeConfiguration(configFileMap, ConfigurationUserLevel.None);
            return new CommonSettings(config.AppSettings);
        }
        public static CommonSettings LoadPerUserSettings()
        {
            var path = ZlpPathHelper.Combine(ValvinexSuitePerUserStorage, CommonSettingsConfigName);
            // Null signals that the per-user file has not been created yet; callers use this to
            // decide whether to call SaveNewPerUserConfig.
            if (!ZlpIOHelper.FileExists(path))
            {
                return null;
            }
            var configFileMap = new ExeConfigurationFileMap
            {
                ExeConfigFilename = path
            };
            var config = ConfigurationManager.OpenMappedExeConfiguration(configFileMap, ConfigurationUserLevel.None);
            return new CommonSettings(config.AppSettings);
        }
        #endregion
        #region DataSaver methods
        public static void SaveSettings(CommonSettings commonSettings)
        {
            // Minimal mode writes only values that differ from inherited ones, and forceSaveAll
            // set to false skips unchanged sections.
            commonSettings.Section.CurrentConfiguration.Save(ConfigurationSaveMode.Minimal, false);
        }

        public static CommonSettings SaveNewPerUserConfig()
        {
            // The directory must exist before the first save can write the file into it.
            if (!ZlpIOHelper.DirectoryExists(ValvinexSuitePerUserStorage))
            {
                ZlpIOHelper.CreateDirectory(ValvinexSuitePerUserStorage);
            }
            var path =  ZlpPathHelper.Combine(ValvinexSuitePerUserStorage, CommonSettingsConfigName);
            var configFileMap = new ExeConfigurationFileMap
            {
                ExeConfigFilename = path
            };
            var config = ConfigurationManager.OpenMappedExeConfiguration(configFileMap, ConfigurationUserLevel.None);
            // This forced save is what first writes common.config to disk; the scripts folder is
            // then filled in and saved a second time.
            config.Save(ConfigurationSaveMode.Minimal, true);
            var settings = new CommonSettings(config.AppSettings);
            settings.PerUserDeploymentScriptsFolder = PerUserCmdScriptsFolderPath;
            SaveSettings(settings);
            return settings;
        }

        #endregion

    }
}
