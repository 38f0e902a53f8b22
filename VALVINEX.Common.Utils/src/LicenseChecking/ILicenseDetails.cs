namespace VALVINEX.Common.Utils.LicenseChecking
{
    using System;

    /// <summary>
    /// Represents license decomosed view model
    /// </summary>
    public interface ILicenseDetails
    {
        /// <summary>
        /// Get the license type flag: Single key license VS Double key license
        /// </summary>
        bool IsSingleKeyLicense { get; }

        string OrderId { get; }

        string LicenseSummary { get; }

        int EvaluationDaysLeft { get; }

        bool IsSubscription { get; }

        int DaysLeft { get; }

        string LicenseEndDateString { get; }

        string LicenseStartDateString { get; }

        string LicenseType { get; }

        string MaintenanceEndDateString { get; }

        string MaintenanceLeft { get; }

        /// <summary>
        /// LicenseDetails treats a missing end date, or no loaded license, as unlimited. EndDate is
        /// then empty and MaintenanceLeft filled, and the reverse otherwise.
        /// </summary>
        bool IsUnlimited { get; }

        string EndDate { get; }

        string HolderName { get; }

        string ActivationEndDate { get; }

        DateTime RenewActivationLimit { get; }

        DateTime RenewActivationManualStart { get; }

    }
}
