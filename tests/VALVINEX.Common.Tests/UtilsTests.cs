/*
 * Tests for the licence-checking service, the licence details models, EnumHelper and the
 * integrity-check launcher. The service reads its codes and dates from the in-memory KeysLoader at
 * the end of the file. LicenseParser, LicenseCodesCheckHelper and ActivationsKeysHelper throw
 * LicenseCheckException for every code, so every licence check here is expected to fail. The tests
 * pin down how each failure surfaces: as false, as null, or as an exception.
 */
using System;
using Tordadex.VALVINEX.LicenseChecking;
using VALVINEX.Common.Utils.IntegrityCheckSupport;
using VALVINEX.Common.Utils.LicenseChecking;
using VALVINEX.Common.Utils.LicenseChecking.Helper;
using VALVINEX.Common.Utils.LicenseChecking.RestoredDetails;
using Xunit;

namespace VALVINEX.Common.Tests
{
    [Collection("Libraries")]
    public class UtilsTests
    {
        [Fact]
        public void LicenceServiceRefusesSingleKeys()
        {
            var keys = new KeysLoader { Single = "VSX-1111-2222-3333" };
            var service = new LicenseCheckService(keys, LicenseToolCode.ValvinexSuite);

            // With a single-key licence, each check answers false instead of throwing, and
            // LoadLicenceDetails gives null.
            Assert.False(service.IsLicenseStructureValid(keys.Single));
            Assert.False(service.IsLicenseStructureValidAndLicenseIsActive(keys.Single, out _));
            Assert.False(service.IsSavedKeyValidAndLicenseIsActive());
            Assert.False(service.IsLicensedActive());
            Assert.Null(service.LoadLicenceDetails());
        }

        [Fact]
        public void LicenceServiceRefusesKeyPairs()
        {
            var keys = new KeysLoader { Double = "LIC-1111-2222", Response = "RSP-3333-4444" };
            var service = new LicenseCheckService(keys, LicenseToolCode.ValvinexSuite);

            Assert.False(service.IsLicensedActive());
            Assert.False(service.IsSavedKeyValid());
            // With a key pair whose codes cannot be read, IsActivationNeeded is expected to answer
            // false.
            Assert.False(service.IsActivationNeeded(out _));
            // The two failures surface differently: creating a request code lets the library's
            // LicenseCheckException through, while the response-code check is expected to throw
            // the service's own LicenseCheckServiceException.
            Assert.Throws<LicenseCheckException>(() => service.CreateRequestCode(out _));
            Assert.Throws<LicenseCheckServiceException>(() => service.CheckIsResponseCodeStructureValidAndLicenseIsActiveAndActivationIsActive(keys.Response));
        }

        [Fact]
        public void LicenceDetailsModelsStartAsAnUnlimitedEmptyLicence()
        {
            var details = new LicenseDetails();
            var model = new LicenseDetailsViewModel();

            Assert.True(details.IsUnlimited && model.IsUnlimited && model.IsSingleKeyLicense);
            // The double space and " ( )" in the summary are the empty pieces of a default
            // licence. Type and end date are empty strings, and maintenance left is "0 days".
            Assert.Equal(("Licensed for  ( )", string.Empty, "0 days", string.Empty), (details.LicenseSummary, details.LicenseType, details.MaintenanceLeft, details.EndDate));
            Assert.Null(model.HolderName);
            model.SetDetails(details);
            // HolderName stays null until SetDetails runs, and then it is built from the empty
            // holder fields as " ( )".
            Assert.Equal(" ( )", model.HolderName);
        }

        [Fact]
        public void EnumHelperMapsDescriptionsBothWays()
        {
            Assert.Equal("VALVINEX Packager Hub", EnumHelper.GetEnumDescription(LicenseToolCode.ValvinexPackagerHub));
            // The descriptions are expected in declaration order: days, months, years.
            Assert.Equal(new[] { "Day(s)", "Month(s)", "Year(s)" }, EnumHelper.GetDescriptions(typeof(LicensePeriodMultiplier)));
            Assert.Equal(LicenseAudienceCode.ServiceProvider, EnumHelper.GetValueFromDescription<LicenseAudienceCode>("ServiceProvider"));
            // The lookup matches the exact text: "ServiceProvider" is found, "Service Provider"
            // throws ArgumentException.
            Assert.Throws<ArgumentException>(() => EnumHelper.GetValueFromDescription<LicenseAudienceCode>("Service Provider"));
        }

        [Fact]
        public void LauncherAnswersThatNoCodeSectionIsStored()
        {
            // Both launchers are expected to throw InvalidOperationException for these targets;
            // any object is enough as the argument.
            Assert.Throws<InvalidOperationException>(() => IntegrityCheckerLauncher.InvokeEditorStoredCode(EditorLaunchTargets.RegistryTab, new object()));
            Assert.Throws<InvalidOperationException>(() => IntegrityCheckerLauncher.InvokeGeneratorStoredCode(GeneratorLaunchTargets.ImportFiles, new object()));
        }

        /// <summary>
        /// Keeps the codes in public fields, so anything the service saves or deletes is visible to
        /// the test. The build date is ten days before today, and the licensing date is today.
        /// </summary>
        private class KeysLoader : ILicenseKeysLoader
        {
            public string Single, Double, Response;

            public string LoadSingleKeyLicense() => Single;
            public string LoadDoubleKeyLicense() => Double;
            public string LoadDoubleKeyLicenseActivationKey() => Response;
            public DateTime GetBuildDateTime() => DateTime.Today.AddDays(-10);
            public DateTime GetCurrentDateForLicensing() => DateTime.Today;
            public void SaveSingleKeySerial(string key) => Single = key;
            public void SaveDoubleKeySerial(string key) => Double = key;
            public void SaveDoubleKeyResponseCode(string key) => Response = key;
            public void DeleteSingleKeySerial() => Single = null;
            public void DeleteDoubleKeySerial() => Double = null;
            public bool LoadBypassSslValidationFlag() => false;
        }
    }
}
