/*
 * Wraps the appSettings section of one loaded configuration file and exposes its keys as typed
 * properties. Every getter looks the key up first and returns a default when it is missing. Every
 * setter either adds a new key/value element or overwrites the existing one, so the section never
 * holds duplicates for these keys. Changes live only in the in-memory section until the owning
 * configuration is saved, for example through CommonSettingsLoader.SaveSettings.
 */
using System;
using System.Configuration;
using System.Linq;
using ZetaLongPaths;

namespace VALVINEX.Common.Configuration.Settings
{
    public class CommonSettings
    {

        #region Fields
        /// <summary>
        /// These strings are the keys stored in the files; changing one hides any value already
        /// saved under the old text.
        /// </summary>
        private const string ExclusionFiltersPropertyName = "ExclusionFilters";
        private const string ProjectsFolderPropertyName = "ProjectsFolder";
        private const string SerialKeyPropertyName = "SerialKey";
        private const string LicenseKeyPropertyName = "LicenseKey";
        private const string ResponseKeyPropertyName = "ResponseKey";
        private const string CheckForUpdatesPropertyName = "ChekForUpdates";
        private const string DeploymentScriptsFolderPropertyName = "DeploymentScriptsFolder";
        private const string UIGolbalScalePropertyName = "UIGolbalScale";
        private const string BypassSslValidationPropertyName = "BypassSslValidation";

        /// <summary>
        /// Scale returned when UIGolbalScale is missing or cannot be parsed; 1 means 100 percent.
        /// </summary>
        private const double DefaultScale = 1;

        #endregion
        #region Properties

        /// <summary>
        /// Returns null when the key is absent; otherwise the stored value is returned unchanged,
        /// with no trimming or expansion.
        /// </summary>
        public string SerialKey
        {
            get
            {
                if (!Section.Settings.AllKeys.Contains(SerialKeyPropertyName)) return null;
                return Section.Settings[SerialKeyPropertyName].Value;
            }
            set
            {
                if (!Section.Settings.AllKeys.Contains(SerialKeyPropertyName))
                {
                    Section.Settings.Add(new KeyValueConfigurationElement(SerialKeyPropertyName, value));
                }
                else
                {
                    Section.Settings[SerialKeyPropertyName].Value = value;
                }
            }
        }

        public string LicenseKey
        {
            get
            {
                // Follows the same rule as SerialKey: an absent key reads as null.
                if (!Section.Settings.AllKeys.Contains(LicenseKeyPropertyName)) return null;
                return Section.Settings[LicenseKeyPropertyName].Value;
            }
            set
            {
                if (!Section.Settings.AllKeys.Contains(LicenseKeyPropertyName))
                {
                    Section.Settings.Add(new KeyValueConfigurationElement(LicenseKeyPropertyName, value));
                }
                else
                {
                    Section.Settings[LicenseKeyPropertyName].Value = value;
                }
            }
        }

        /// <summary>
        /// Reads as false both when the key is absent and when its text is not a valid Boolean such
        /// as True or false.
        /// </summary>
        public bool BypassSslValidation
        {
            get
            {
                if (Section.Settings.AllKeys.Contains(BypassSslValidationPropertyName))
                {
                    if (bool.TryParse(Section.Settings[BypassSslValidationPropertyName].Value, out var value))
                        return value;

                }
                return false;
            }
            set
            {
                if (!Section.Settings.AllKeys.Contains(BypassSslValidationPropertyName))
                {
                    // The value is stored through bool.ToString, so the file holds True or False.
                    Section.Settings.Add(new KeyValueConfigurationElement(BypassSslValidationPropertyName, value.ToString()));
                }
                else
                {
                    Section.Settings[BypassSslValidationPropertyName].Value = value.ToString();
                }
            }
        }

        public string ResponseKey
        {
            get
            {
                if (!Section.Settings.AllKeys.Contains(ResponseKeyPropertyName)) return null;
                return Section.Settings[ResponseKeyPropertyName].Value;
            }
            set
            {
                if (!Section.Settings.AllKeys.Contains(ResponseKeyPropertyName))
                {
                    Section.Settings.Add(new KeyValueConfigurationElement(ResponseKeyPropertyName, value));
                }
                else
                {
                    Section.Settings[ResponseKeyPropertyName].Value = value;
                }
            }
        }

        /// <summary>
        /// An absent key means true, but a present key whose text does not parse gives false,
        /// because TryParse sets value to false on failure and its result is ignored.
        /// </summary>
        public bool CheckForUpdates
        {
            get
            {
                if (!Section.Settings.AllKeys.Contains(CheckForUpdatesPropertyName)) return true;
                bool.TryParse(Section.Settings[CheckForUpdatesPropertyName].Value, out var value);
                return value;
            }
            set
            {
                if (!Section.Settings.AllKeys.Contains(CheckForUpdatesPropertyName))
                {
                    Section.Settings.Add(new KeyValueConfigurationElement(CheckForUpdatesPropertyName, value.ToString()));
                }
                else
                {
                    Section.Settings[CheckForUpdatesPropertyName].Value = value.ToString();
                }
            }
        }

        /// <summary>
        /// Expands environment variables on read, so %USERPROFILE%\Projects comes back as the full
        /// profile path; the setter stores the unexpanded text.
        /// </summary>
        public string ProjectsFolder
        {
            get
            {
                if (!Section.Settings.AllKeys.Contains(ProjectsFolderPropertyName)) return null;
                var value = Section.Settings[ProjectsFolderPropertyName].Value;
                return Environment.ExpandEnvironmentVariables(value);
            }
            set
            {
                if (!Section.Settings.AllKeys.Contains(ProjectsFolderPropertyName))
                {
                    Section.Settings.Add(new KeyValueConfigurationElement(ProjectsFolderPropertyName, value));
                }
                else
                {
                    Section.Settings[ProjectsFolderPropertyName].Value = value;
                }
            }
        }


        /// <summary>
        /// Stored as a whole percentage: setting 1.25 writes 125, and reading 125 returns 1.25. A
        /// stored value that is not an integer, such as 1.5, reads as DefaultScale.
        /// </summary>
        public double UIGolbalScale
        {
            get
            {
                if (!Section.Settings.AllKeys.Contains(UIGolbalScalePropertyName)) return DefaultScale;
                var value = Section.Settings[UIGolbalScalePropertyName].Value;
                if (int.TryParse(value, out var scale))
                {
                    return scale / 100.0;
                }
                else
                {
                    return DefaultScale;
                }

            }
            set
            {
                // Math.Round uses banker's rounding by default, so 0.875 gives 87.5 and then 88,
                // while 0.125 gives 12.5 and then 12.
                var scaleValue = ((int)Math.Round(value * 100)).ToString();
                if (!Section.Settings.AllKeys.Contains(UIGolbalScalePropertyName))
                {
                    Section.Settings.Add(new KeyValueConfigurationElement(UIGolbalScalePropertyName, scaleValue));
                }
                else
                {
                    Section.Settings[UIGolbalScalePropertyName].Value = scaleValue;
                }
            }
        }

        /// <summary>
        /// Uses the same environment-variable expansion as ProjectsFolder; CommonSettingsManager
        /// stores a folder of exclusion filter files here.
        /// </summary>
        public string ExclusionFilters
        {
            get
            {
                if (!Section.Settings.AllKeys.Contains(ExclusionFiltersPropertyName)) return null;
                var value = Section.Settings[ExclusionFiltersPropertyName].Value;
                return Environment.ExpandEnvironmentVariables(value);
            }
            set
            {
                if (!Section.Settings.AllKeys.Contains(ExclusionFiltersPropertyName))
                {
                    Section.Settings.Add(new KeyValueConfigurationElement(ExclusionFiltersPropertyName, value));
                }
                else
                {
                    Section.Settings[ExclusionFiltersPropertyName].Value = value;
                }

            }
        }

        /// <summary>
        /// Unlike ProjectsFolder, this value is returned without environment-variable expansion.
        /// </summary>
        public string PerUserDeploymentScriptsFolder
        {
            get
            {
                if (!Section.Settings.AllKeys.Contains(DeploymentScriptsFolderPropertyName)) return null;
               return Section.Settings[DeploymentScriptsFolderPropertyName].Value;
            }
            set
            {
                if (!Section.Settings.AllKeys.Contains(DeploymentScriptsFolderPropertyName))
                {
                    Section.Settings.Add(new KeyValueConfigurationElement(DeploymentScriptsFolderPropertyName, value));
                }
                else
                {
                    Section.Settings[DeploymentScriptsFolderPropertyName].Value = value;
                }
            }
        }
        /// <summary>
        /// The wrapped section; its CurrentConfiguration is what CommonSettingsLoader.SaveSettings
        /// writes back to disk.
        /// </summary>
        public AppSettingsSection Section { get; }
        #endregion

        #region Methods
        /// <summary>
        /// The section is stored without a null check, so a null argument only surfaces on the
        /// first property access.
        /// </summary>
        public CommonSettings(AppSettingsSection section)
        {
            Section = section;
        }
        #endregion

    }
}
