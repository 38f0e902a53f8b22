/*
 * Migrates settings into the per-user common.config. Values come from an older MSI Generator
 * per-user config when it is present and from the per-machine common.config otherwise.
 * MergeSettings is the entry point: it makes sure the per-user file exists, then calls
 * MergeMsiGeneratorSettings, which fills only settings that are still empty and saves the per-user
 * file once at the end. MergeFilters reconciles exclusion filter files, using GetPredefinedFilters
 * to tell filters shipped with the application apart from user-made ones.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Reflection;
using VALVINEX.Common.Logging;
using ZetaLongPaths;

namespace VALVINEX.Common.Configuration.Settings
{
    public class CommonSettingsManager
    {
        private const string MsiGeneratorConfigName = "MSI Generator.config";
        private const string MsiGeneratorFolderName = "MSI Generator";
        private const string PackageFolderKey = "PackageFolder";
        private const string ExclusionFilterFolderKey = "StandardExclusionFilesFolder";
        private const string SerialKey = "SerialKey";

        private const string ExclusionFilterExtension = "*.exl";
        private const string FiltersFolderName = "Filters";
        private const string ArchiveFolderName = "Archive";
        private const string ValvinexSuiteFolderName = "VALVINEX Suite";
        private const string ExclusionFiltersFolderName = "Exclusion filters";

        #region Properties
        
        /// <summary>
        /// The paths of the older MSI Generator per-user data all sit under Local Application
        /// Data\MSI Generator.
        /// </summary>
        public string MsiGeneratorPerUserStorage
        {
            get
            {
                var appDataPath = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
                return ZlpPathHelper.Combine(appDataPath, MsiGeneratorFolderName);
            }
        }

        /// <summary>
        /// Target folder for migrated filters: Local Application Data\VALVINEX Suite\Exclusion
        /// filters.
        /// </summary>
        public string PerUserFilterFolder
        {
            get
            {
                var appDataPath = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
                return ZlpPathHelper.Combine(appDataPath, ValvinexSuiteFolderName, ExclusionFiltersFolderName);
            }
        }

        public string MsiGeneratorPerUserConfig => ZlpPathHelper.Combine(MsiGeneratorPerUserStorage, MsiGeneratorConfigName);

        public string StandartMsiGeneratorFilterFolder => ZlpPathHelper.Combine(MsiGeneratorPerUserStorage,
            FiltersFolderName);

        #endregion

        #region Methods

        public AppSettingsSection LoadConfigAppSettings(string configPath)
        {
            var configFileMap = new ExeConfigurationFileMap
            {
                ExeConfigFilename = configPath
            };
            var config = ConfigurationManager.OpenMappedExeConfiguration(configFileMap, ConfigurationUserLevel.None);
            return config.AppSettings;
        }

        #region Common Settings

        /// <summary>
        /// Requires the per-user common.config to exist, because LoadPerUserSettings returns null
        /// otherwise and the first property access throws; MergeSettings guarantees this by
        /// creating the file first. Existing non-empty values are never overwritten, so a repeated
        /// run leaves settings already filled unchanged.
        /// </summary>
        public void MergeMsiGeneratorSettings()
        {
            var perUserSettings = CommonSettingsLoader.LoadPerUserSettings();
            var perMachineSettings = CommonSettingsLoader.LoadPerMachineSettings();
            AppSettingsSection msiGeneratorConfig = null;
            // The old MSI Generator config is optional; when it is null, each setting falls back
            // to its default source.
            if (ZlpIOHelper.FileExists(MsiGeneratorPerUserConfig))
            {
                msiGeneratorConfig = LoadConfigAppSettings(MsiGeneratorPerUserConfig);
            }
            if (string.IsNullOrEmpty(perUserSettings.ProjectsFolder))
            {
                if (msiGeneratorConfig != null && msiGeneratorConfig.Settings.AllKeys.Contains(PackageFolderKey))
                {
                    var oldPackageFolder = msiGeneratorConfig.Settings[PackageFolderKey].Value;
                    perUserSettings.ProjectsFolder = oldPackageFolder;
                }
                else
                {
                    // The per-machine getter expands environment variables, so the per-user file
                    // receives the expanded path, whereas a folder copied from the old config is
                    // stored as written.
                    perUserSettings.ProjectsFolder = perMachineSettings.ProjectsFolder;
                }
            }
            if (string.IsNullOrEmpty(perUserSettings.ExclusionFilters))
            {
                MergeFilters(msiGeneratorConfig, perUserSettings);
            }
            // The serial key has no per-machine fallback and stays empty when the old config lacks
            // it.
            if (string.IsNullOrEmpty(perUserSettings.SerialKey))
            {
                if (msiGeneratorConfig != null && msiGeneratorConfig.Settings.AllKeys.Contains(SerialKey))
                {
                    var serialKey = msiGeneratorConfig.Settings[SerialKey].Value;
                    perUserSettings.SerialKey = serialKey;
                }
            }
            if (string.IsNullOrEmpty(perUserSettings.PerUserDeploymentScriptsFolder))
            {
                perUserSettings.PerUserDeploymentScriptsFolder = CommonSettingsLoader.PerUserCmdScriptsFolderPath;
            }
            // Only the per-user file is written; the per-machine settings are read but never
            // saved.
            CommonSettingsLoader.SaveSettings(perUserSettings);
        }

        /// <summary>
        /// Chooses the exclusion filter folder. With no old config or key, or when the old folder
        /// no longer exists, the per-user filter folder is created and used. When the old folder is
        /// the standard MSI Generator Filters folder, user filters are copied out of it. When it is
        /// a custom folder, it stays in use and the shipped filters are moved out of it.
        /// </summary>
        private void MergeFilters(AppSettingsSection msiGeneratorConfig, CommonSettings perUserSettings)
        {
            if (msiGeneratorConfig != null &&
                msiGeneratorConfig.Settings.AllKeys.Contains(ExclusionFilterFolderKey))
            {
                var oldFilterFolder = msiGeneratorConfig.Settings[ExclusionFilterFolderKey].Value;
                if (ZlpIOHelper.DirectoryExists(oldFilterFolder))
                {
                    // The path comparison ignores case, so a stored path that differs only in
                    // letter case still matches the standard folder.
                    if (new ZlpDirectoryInfo(oldFilterFolder).EqualsNoCase(StandartMsiGeneratorFilterFolder))
                    {
                        if (!ZlpIOHelper.DirectoryExists(PerUserFilterFolder)) ZlpIOHelper.CreateDirectory(PerUserFilterFolder);
                        var predefinedFiltersNames = GetPredefinedFilters();
                        foreach (var file in ZlpIOHelper.GetFiles(oldFilterFolder, ExclusionFilterExtension))
                        {
                            // Only user-made filters are copied, overwriting same-named files
                            // already in the per-user folder; shipped ones, recognised by file
                            // name, are left behind.
                            if (!predefinedFiltersNames.Contains(file.Name))
                            {
                                var destPath = ZlpPathHelper.Combine(PerUserFilterFolder, file.Name);
                                ZlpIOHelper.CopyFile(file.FullName, destPath, true);
                            }
                        }
                        perUserSettings.ExclusionFilters = PerUserFilterFolder;
                    }
                    else
                    {
                        var predefinedFiltersNames = GetPredefinedFilters();
                        var archiveFolderPath = ZlpPathHelper.Combine(oldFilterFolder, ArchiveFolderName);
                        foreach (var file in ZlpIOHelper.GetFiles(oldFilterFolder, ExclusionFilterExtension))
                        {
                            // Shipped filters are moved into an Archive subfolder so the custom
                            // folder keeps only user-made ones.
                            if (predefinedFiltersNames.Contains(file.Name))
                            {
                                var archivedPath = ZlpPathHelper.Combine(archiveFolderPath, file.Name);
                                try
                                {
                                    if (!ZlpIOHelper.DirectoryExists(archiveFolderPath)) ZlpIOHelper.CreateDirectory(archiveFolderPath);
                                    ZlpIOHelper.MoveFile(file.FullName, archivedPath);
                                }
                                catch (Exception exc)
                                {
                                    // A failed move is logged and skipped so the rest of the
                                    // migration continues, and that file stays in the custom
                                    // folder.
                                    Logger.Log(LogLevel.Error, exc, $"Moving filter {file.FullName} to archive folder failed.");
                                }
                            }
                        }
                        perUserSettings.ExclusionFilters = oldFilterFolder;
                    }
                }
                else
                {
                    if (!ZlpIOHelper.DirectoryExists(PerUserFilterFolder)) ZlpIOHelper.CreateDirectory(PerUserFilterFolder);
                    perUserSettings.ExclusionFilters = PerUserFilterFolder;
                }
            }
            else
            {
                if (!ZlpIOHelper.DirectoryExists(PerUserFilterFolder)) ZlpIOHelper.CreateDirectory(PerUserFilterFolder);
                perUserSettings.ExclusionFilters = PerUserFilterFolder;
            }
        }

        /// <summary>
        /// Collects the .exl file names in the Filters folder beside this assembly, or returns an
        /// empty list when that folder is missing. Matching is by exact, case-sensitive name, so
        /// Default.exl and default.exl count as different files.
        /// </summary>
        private List<string> GetPredefinedFilters()
        {
            var result = new List<string>();
            var filtersFolderPath = ZlpPathHelper.Combine(
                ZlpPathHelper.GetParentPath(Assembly.GetExecutingAssembly().Location), FiltersFolderName);
            if (ZlpIOHelper.DirectoryExists(filtersFolderPath))
            {
                foreach (var file in ZlpIOHelper.GetFiles(filtersFolderPath, ExclusionFilterExtension))
                {
                    result.Add(file.Name);
                }
            }
            return result;
        }
        public void MergeSettings()
        {
            CommonSettings commonSettings;
            // A load failure is logged and treated like a missing file, so SaveNewPerUserConfig is
            // called next.
            try
            {
                commonSettings = CommonSettingsLoader.LoadPerUserSettings();
            }
            catch (Exception exc)
            {
                Logger.Log(LogLevel.Error, exc,"Can`t load common per user config");
                commonSettings = null;
            }
            if (commonSettings == null)
            {
                CommonSettingsLoader.SaveNewPerUserConfig();
            }
            // This step runs even when the file already existed, filling any settings that are
            // still empty.
            MergeMsiGeneratorSettings();
        }

        #endregion
        #endregion
    }
}
