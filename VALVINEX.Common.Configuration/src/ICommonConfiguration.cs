/*
 * Read-only view of the common configuration. In CommonConfiguration, LicensePath and HelpPath
 * come back as absolute paths and the Zendesk credentials come back already decrypted.
 */
namespace VALVINEX.Common.Configuration
{
    public interface ICommonConfiguration
    {
        string LicensePath { get; }
        string HelpUrl { get; }
        string HelpPath { get; }
        string ProductWebsiteUrl { get; }
        string LicenseServerUrl { get; }
        string LicenseServerRequestTimeoutMs { get; }
        string BuyNowUrl { get; }
        string EvaluationUrl { get; }
        string SupportPortalUrl { get; }
        string SupportEmail { get; }

        string ZendeskLogin { get; }
        string ZendeskPassword { get; }
        string ZendeskApiUrl { get; }
    }
}
