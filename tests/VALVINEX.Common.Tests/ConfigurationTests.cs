/*
 * Tests for the common configuration layer: reading the VALVINEX config section and the
 * per-machine settings, the DES helper, creating per-user settings, and merging old MSI Generator
 * settings into the suite's per-user config. Each test that touches per-user files first takes a
 * new folder from the shared LibrariesFixture and builds all paths under it. The tests therefore
 * expect the loaders to read and write below that folder. Saves are checked by handing the
 * exception recorded around the call to LibrariesFixture.AssertSaved, and some expectations change
 * when the fixture reports Mono.
 */
using System;
using System.IO;
using VALVINEX.Common.Configuration;
using VALVINEX.Common.Configuration.Helpers;
using VALVINEX.Common.Configuration.Settings;
using Xunit;

namespace VALVINEX.Common.Tests
{
    /// <summary>
    /// Being in the "Libraries" collection, these tests never run in parallel with the other
    /// classes of that collection, and they share its LibrariesFixture instance.
    /// </summary>
    [Collection("Libraries")]
    public class ConfigurationTests
    {
        private readonly LibrariesFixture _fixture;

        public ConfigurationTests(LibrariesFixture fixture) => _fixture = fixture;

        [Fact]
        public void LoadsTheValvinexConfigSection()
        {
            var config = new CommonConfigLoader().LoadCommonConfiguration();

            // The licence path is expected to be resolved against the application base directory,
            // and an unset Zendesk password is expected to come back as an empty string rather
            // than null.
            Assert.Equal(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "License.rtf"), config.LicensePath);
            Assert.Equal("http://127.0.0.1/support", config.SupportPortalUrl);
            Assert.Equal("agent@example.com", config.ZendeskLogin);
            Assert.Equal(string.Empty, config.ZendeskPassword);
        }

        [Fact]
        public void DesRoundTrip()
        {
            // Only checks that decryption inverts encryption; the ciphertext format itself is not
            // pinned down.
            Assert.Equal("s3cret pass", CryptoHelper.DesDecrypt(CryptoHelper.DesEncrypt("s3cret pass")));
        }

        [Fact]
        public void LoadsPerMachineSettingsAndStoresTheScaleRounded()
        {
            var settings = CommonSettingsLoader.LoadPerMachineSettings();

            // The expected path is built from HOME with a forward slash, so this assertion only
            // holds where HOME is set and '/' separates paths.
            Assert.Equal(Environment.GetEnvironmentVariable("HOME") + "/Projects", settings.ProjectsFolder);
            Assert.False(settings.CheckForUpdates);
            Assert.Equal(1.25, settings.UIGolbalScale);
            // Writing 1.15 and reading it back checks that the setter keeps that value exactly,
            // not just close to it.
            settings.UIGolbalScale = 1.15;
            Assert.Equal(1.15, settings.UIGolbalScale);
        }

        [Fact]
        public void CreatesAndLoadsPerUserSettings()
        {
            var data = _fixture.NewUserDataFolder();
            // Before anything is saved in the new folder, loading per-user settings gives null
            // rather than defaults.
            Assert.Null(CommonSettingsLoader.LoadPerUserSettings());

            LibrariesFixture.AssertSaved(Record.Exception(() => CommonSettingsLoader.SaveNewPerUserConfig()));

            Assert.True(File.Exists(Path.Combine(data, "VALVINEX Suite", "common.config")));
            var settings = CommonSettingsLoader.LoadPerUserSettings();
            // On Mono the deployment scripts folder is expected to stay null; elsewhere it is
            // expected to equal the loader's PerUserCmdScriptsFolderPath.
            Assert.Equal(LibrariesFixture.OnMono ? null : CommonSettingsLoader.PerUserCmdScriptsFolderPath, settings.PerUserDeploymentScriptsFolder);
        }

        [Fact]
        public void MergeTakesTheOldMsiGeneratorSettingsAndTheUsersOwnFilters()
        {
            var data = _fixture.NewUserDataFolder();
            var filters = Directory.CreateDirectory(Path.Combine(data, "MSI Generator", "Filters")).FullName;
            // Both filter files are empty, so only their names can tell the merge which one to
            // carry over: mine.exl must reach the per-user filter folder and standard.exl must
            // not.
            File.WriteAllText(Path.Combine(filters, "mine.exl"), "");
            File.WriteAllText(Path.Combine(filters, "standard.exl"), "");
            LibrariesFixture.WriteAppSettings(Path.Combine(data, "MSI Generator", "MSI Generator.config"),
                ("PackageFolder", "/old/packages"), ("StandardExclusionFilesFolder", filters), ("SerialKey", "OLD-KEY"));
            // A common.config with no settings is written, so the merge starts from an existing
            // but empty suite config.
            LibrariesFixture.WriteAppSettings(Path.Combine(data, "VALVINEX Suite", "common.config"));
            var manager = new CommonSettingsManager();

            LibrariesFixture.AssertSaved(Record.Exception(() => manager.MergeMsiGeneratorSettings()));

            Assert.True(File.Exists(Path.Combine(manager.PerUserFilterFolder, "mine.exl")));
            Assert.False(File.Exists(Path.Combine(manager.PerUserFilterFolder, "standard.exl")));
            if (!LibrariesFixture.OnMono)
            {
                var settings = CommonSettingsLoader.LoadPerUserSettings();
                // The old PackageFolder is expected as ProjectsFolder, the old SerialKey is
                // expected unchanged, and ExclusionFilters is expected to point at the new
                // per-user filter folder.
                Assert.Equal(("/old/packages", "OLD-KEY", manager.PerUserFilterFolder), (settings.ProjectsFolder, settings.SerialKey, settings.ExclusionFilters));
            }
        }

        [Fact]
        public void MergeArchivesPredefinedFiltersOfAnOwnFilterFolder()
        {
            var data = _fixture.NewUserDataFolder();
            // Here the old StandardExclusionFilesFolder is a folder outside the MSI Generator data
            // folder, and the merge is expected to leave mine.exl in place while standard.exl ends
            // up in its Archive subfolder.
            var own = _fixture.NewFolder();
            File.WriteAllText(Path.Combine(own, "mine.exl"), "");
            File.WriteAllText(Path.Combine(own, "standard.exl"), "");
            LibrariesFixture.WriteAppSettings(Path.Combine(data, "MSI Generator", "MSI Generator.config"), ("StandardExclusionFilesFolder", own));
            LibrariesFixture.WriteAppSettings(Path.Combine(data, "VALVINEX Suite", "common.config"));

            LibrariesFixture.AssertSaved(Record.Exception(() => new CommonSettingsManager().MergeMsiGeneratorSettings()));

            Assert.True(File.Exists(Path.Combine(own, "Archive", "standard.exl")));
            Assert.True(File.Exists(Path.Combine(own, "mine.exl")));
        }
    }
}
