/*
 * Writes one configuration value into two copies of appsettings.json, one under the host content
 * root and one beside the running assembly, then runs a caller-supplied callback. Each file is
 * read whole into a dynamic JSON object, the colon-separated path is walked by
 * SetValueRecursively, and the result is written back indented.
 */
using Tordadex.VALVINEX.ApplicationMonitor.DataModel.Interfaces;
using Microsoft.AspNetCore.Hosting;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.IO;

namespace VALVINEX.Services
{
    public class AppSettingsService : IAppSettingsService
    {
        private readonly IWebHostEnvironment _hostEnvironment;
        /// <summary>
        /// Optional callback that runs after both files are updated; a null value is skipped.
        /// </summary>
        private readonly Action _refreshJwtBearer;

        public AppSettingsService(IWebHostEnvironment hostEnvironment, Action refreshJwtBearer)
        {
            _hostEnvironment = hostEnvironment;
            _refreshJwtBearer = refreshJwtBearer;
        }

        public void AddOrUpdateAppSetting<T>(string sectionPathKey, T value)
        {
            string appSettingsFilePath = Path.Combine(_hostEnvironment.ContentRootPath, "appsettings.json");
            string appSettingsFilePathPublish = Path.Combine(AppContext.BaseDirectory, "appsettings.json");

            AddOrUpdateAppSettingFile(sectionPathKey, value, appSettingsFilePath);
            // If the first write throws, this second file and the callback are both skipped.
            AddOrUpdateAppSettingFile(sectionPathKey, value, appSettingsFilePathPublish);
            _refreshJwtBearer?.Invoke();
        }

        private void AddOrUpdateAppSettingFile<T>(string sectionPathKey, T value, string filePath)
        {
            try
            {
                string json = File.ReadAllText(filePath);
                dynamic jsonObj = JsonConvert.DeserializeObject(json);
                SetValueRecursively(sectionPathKey, jsonObj, value);
                string output = JsonConvert.SerializeObject(jsonObj, Formatting.Indented);
                File.WriteAllText(filePath, output);
            }
            catch (Exception ex)
            {
                throw new Exception($"Error writing app settings | {ex.Message}", ex);
            }
        }

        private void SetValueRecursively<T>(string sectionPathKey, dynamic jsonObj, T value)
        {
            // Splits off only the first segment, so "Jwt:Key" gives ["Jwt", "Key"] and the
            // recursion descends into jsonObj["Jwt"]. Intermediate sections must already exist,
            // while the last key is added if it is absent.
            var remainingSections = sectionPathKey.Split(":", 2);
            var currentSection = remainingSections[0];

            if (remainingSections.Length > 1)
            {
                var nextSection = remainingSections[1];
                SetValueRecursively(nextSection, jsonObj[currentSection], value);
            }
            else
            {
                jsonObj[currentSection] = value;
            }
        }
    }
}
