/*
 * Opens valvinex.config from the application's base directory, rather than the running
 * executable's own config file, and returns its valvinexCommonConfiguration section as
 * ICommonConfiguration.
 */
using System;
using System.Configuration;
using System.IO;

namespace VALVINEX.Common.Configuration
{

    public class CommonConfigLoader : ICommonConfigLoader
    {
        private const string ValvinexCommonConfigName = "valvinex.config";

        #region Implementation of ICommonConfigLoader
        public ICommonConfiguration LoadCommonConfiguration()
        {
            var configFileMap = new ExeConfigurationFileMap
            {
                ExeConfigFilename = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, ValvinexCommonConfigName)
            };
            var config = ConfigurationManager.OpenMappedExeConfiguration(configFileMap, ConfigurationUserLevel.None);
            // GetSection returns null when the file declares no such section, and the explicit
            // cast passes that null through to the caller.
            return (ICommonConfiguration)config.GetSection("valvinexCommonConfiguration");
        }

        public ICommonUserConfiguration LoadCommonUserConfiguration()
        {
            throw new NotImplementedException();
        } 
        #endregion
    }
}
