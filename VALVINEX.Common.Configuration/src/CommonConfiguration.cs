/*
 * Binds the valvinexCommonConfiguration section of a configuration file to typed properties and
 * exposes them through ICommonConfiguration. Each raw attribute is read through the
 * ConfigurationSection indexer, using the name constants below. A few values are then processed
 * further: relative paths are resolved against the application base directory, and the Zendesk
 * credentials are decrypted with CryptoHelper. The processed results are cached in private fields
 * on first read, so the section must be fully loaded before those getters are used.
 */
using System;
using System.Configuration;
using System.IO;
using VALVINEX.Common.Configuration.Helpers;

namespace VALVINEX.Common.Configuration
{
    internal class CommonConfiguration : ConfigurationSection, ICommonConfiguration
    {
        #region ConfigurationProperties

        /// <summary>
        /// These attribute names must match the attribute names in existing config files exactly.
        /// </summary>
        private const string LicensePathName = "licensePath";
        private const string HelpUrlName = "helpUrl";
        private const string HelpPathName = "helpPath";
        private const string ProductWebsiteUrlName = "productWebsiteUrl";
        private const string BuyNowUrlName = "buyNowUrl";
        private const string SupportPortalUrlName = "supportPortalUrl";
        private const string EvaluationUrlName = "evaluationUrl";
        private const string SupportEmailName = "supportEmail";
        private const string ZendeskApiUrlName = "zendeskUrl";
        private const string ZendeskLoginName = "zendeskLogin";
        private const string ZendeskPasswordName = "zendeskPwd";
        private const string licenseServerUrl = "licenseServerUrl";
        private const string licenseServerRequesttimeoutMs = "licenseServerRequesttimeoutMs";
        #endregion

        #region Implementation of ICommonConfiguration
        /// <summary>
        /// Resolves LicensePathProperty against the application base directory on first read and
        /// caches the result. A relative value such as lic\app.lic becomes
        /// &lt;base&gt;\lic\app.lic, while Path.Combine returns a rooted value unchanged.
        /// </summary>
        public string LicensePath
        {
            get
            {
                // The first non-empty result is kept for the life of this object, so later changes
                // to LicensePathProperty are not seen here.
                if (string.IsNullOrEmpty(licensePath))
                {
                    licensePath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, LicensePathProperty);
                }
                return licensePath;
            }
        }

        /// <summary>
        /// Uses the same lazy resolve-and-cache scheme as LicensePath, applied to HelpPathProperty.
        /// </summary>
        public string HelpPath
        {
            get
            {
                if (string.IsNullOrEmpty(helpPath))
                {
                    helpPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, HelpPathProperty);
                }
                return helpPath;
            }

        }

        #endregion

        #region Properties

        /// <summary>
        /// IsRequired makes loading the section fail when this attribute is absent from the file.
        /// </summary>
        [ConfigurationProperty(LicensePathName, IsRequired = true)]
        public string LicensePathProperty
        {
            get => (string)this[LicensePathName];
            set => this[LicensePathName] = value;
        }

        [ConfigurationProperty(HelpUrlName, IsRequired = true)]
        public string HelpUrl
        {
            get => (string)this[HelpUrlName];
            set => this[HelpUrlName] = value;
        }

        [ConfigurationProperty(HelpPathName, IsRequired = true)]
        public string HelpPathProperty
        {
            get => (string)this[HelpPathName];
            set => this[HelpPathName] = value;
        }


        [ConfigurationProperty(ProductWebsiteUrlName, IsRequired = true)]
        public string ProductWebsiteUrl
        {
            get => (string)this[ProductWebsiteUrlName];
            set => this[ProductWebsiteUrlName] = value;
        }


        /// <summary>
        /// This attribute is optional, unlike most here, so files without a license server entry
        /// still load.
        /// </summary>
        [ConfigurationProperty(licenseServerUrl, IsRequired = false)]
        public string LicenseServerUrl
        {
            get => (string)this[licenseServerUrl];
            set => this[licenseServerUrl] = value;
        }

        /// <summary>
        /// The timeout is kept as text; any conversion to a number is left to the caller.
        /// </summary>
        [ConfigurationProperty(licenseServerRequesttimeoutMs, IsRequired = false)]
        public string LicenseServerRequestTimeoutMs
        {
            get => (string)this[licenseServerRequesttimeoutMs];
            set => this[licenseServerRequesttimeoutMs] = value;
        }

        [ConfigurationProperty(BuyNowUrlName, IsRequired = true)]
        public string BuyNowUrl
        {
            get => (string)this[BuyNowUrlName];
            set => this[BuyNowUrlName] = value;
        }

        [ConfigurationProperty(EvaluationUrlName, IsRequired = true)]
        public string EvaluationUrl
        {
            get => (string)this[EvaluationUrlName];
            set => this[EvaluationUrlName] = value;
        }

        [ConfigurationProperty(SupportPortalUrlName, IsRequired = true)]
        public string SupportPortalUrl
        {
            get => (string)this[SupportPortalUrlName];
            set => this[SupportPortalUrlName] = value;
        }

        [ConfigurationProperty(SupportEmailName, IsRequired = true)]
        public string SupportEmail
        {
            get => (string)this[SupportEmailName];
            set => this[SupportEmailName] = value;
        }

        /// <summary>
        /// Decrypts ZendeskLoginProperty with CryptoHelper.DesDecrypt on first read and caches the
        /// result. DesDecrypt returns an empty string on any failure, so a value that cannot be
        /// decrypted is never cached and is decrypted again on every read.
        /// </summary>
        public string ZendeskLogin
        {
            get => string.IsNullOrEmpty(zendeskLogin) ? zendeskLogin = CryptoHelper.DesDecrypt(ZendeskLoginProperty) : zendeskLogin;
        }

        /// <summary>
        /// Uses the same decrypt-and-cache rule as ZendeskLogin, applied to
        /// ZendeskPasswordProperty.
        /// </summary>
        public string ZendeskPassword
        {
            get => string.IsNullOrEmpty(zendeskPassword) ? zendeskPassword = CryptoHelper.DesDecrypt(ZendeskPasswordProperty) : zendeskPassword;
        }

        /// <summary>
        /// Holds the encrypted Base64 text exactly as written in the file; ZendeskLogin is its
        /// decrypted form.
        /// </summary>
        [ConfigurationProperty(ZendeskLoginName, IsRequired = true)]
        public string ZendeskLoginProperty
        {
            get => (string)this[ZendeskLoginName];
            set => this[ZendeskLoginName] = value;
        }

        [ConfigurationProperty(ZendeskPasswordName, IsRequired = true)]
        public string ZendeskPasswordProperty
        {
            get => (string)this[ZendeskPasswordName];
            set => this[ZendeskPasswordName] = value;
        }

        [ConfigurationProperty(ZendeskApiUrlName, IsRequired = true)]
        public string ZendeskApiUrl
        {
            get => (string)this[ZendeskApiUrlName];
            set => this[ZendeskApiUrlName] = value;
        }

        #endregion

        #region Fields

        /// <summary>
        /// These caches are filled lazily by the getters above; null or empty means the value has
        /// not been computed yet.
        /// </summary>
        private string licensePath;
        private string helpPath;
        private string zendeskLogin;
        private string zendeskPassword;

        #endregion
    }
}
