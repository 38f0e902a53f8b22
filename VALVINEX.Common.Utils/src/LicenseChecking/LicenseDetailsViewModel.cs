/*
 * Exposes any ILicenseDetails, set through SetDetails, as a bindable object by forwarding each
 * property to it. Without details, strings are null rather than empty, counts are 0 and dates are
 * MinValue. IsSingleKeyLicense and IsUnlimited default to true, matching LicenseDetails before its
 * info is set.
 */
namespace VALVINEX.Common.Utils.LicenseChecking
{
    using System;

    using Tordadex.VALVINEX.LicenseChecking;
    using Tordadex.VALVINEX.LicenseChecking.ValvinexSuite;

    using VALVINEX.Common.Utils.LicenseChecking.RestoredDetails;


    public class LicenseDetailsViewModel : System.ComponentModel.INotifyPropertyChanged, ILicenseDetails
    {
        /// <summary>
        /// Null until SetDetails; every property reads through it with a fallback.
        /// </summary>
        private ILicenseDetails _details;

        public LicenseDetailsViewModel()
        {
        }


        /// <summary>
        /// Replaces the wrapped details and announces the listed properties. A property bound in a
        /// view must be listed here to refresh on a swap; LicenseType, IsSubscription, EndDate and
        /// the renewal dates are not among them.
        /// </summary>
        public void SetDetails(ILicenseDetails details)
        {
            _details = details;

            RaisePropertyChanged(nameof(IsSingleKeyLicense));
            RaisePropertyChanged(nameof(OrderId));
            RaisePropertyChanged(nameof(LicenseStartDateString));
            RaisePropertyChanged(nameof(DaysLeft));
            RaisePropertyChanged(nameof(LicenseEndDateString));
            RaisePropertyChanged(nameof(HolderName));
            RaisePropertyChanged(nameof(MaintenanceEndDateString));
            RaisePropertyChanged(nameof(IsUnlimited));
            RaisePropertyChanged(nameof(EvaluationDaysLeft));
            RaisePropertyChanged(nameof(LicenseSummary));
            RaisePropertyChanged(nameof(ActivationEndDate));
            RaisePropertyChanged(nameof(MaintenanceLeft));
        }

        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        private void RaisePropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// The default of true matches LicenseDetails, whose value is always true.
        /// </summary>
        public bool IsSingleKeyLicense => _details?.IsSingleKeyLicense ?? true;

        /// <summary>
        /// String properties pass null through when no details are set, unlike LicenseDetails,
        /// which returns empty strings.
        /// </summary>
        public string OrderId => _details?.OrderId;

        public string LicenseSummary => _details?.LicenseSummary;

        public int EvaluationDaysLeft => _details?.EvaluationDaysLeft ?? 0;

        public bool IsSubscription => _details?.IsSubscription ?? false;

        public int DaysLeft => _details?.DaysLeft ?? 0;

        public string LicenseEndDateString => _details?.LicenseEndDateString;

        public string LicenseStartDateString => _details?.LicenseStartDateString;

        public string LicenseType => _details?.LicenseType;

        public string MaintenanceEndDateString => _details?.MaintenanceEndDateString;

        public string MaintenanceLeft => _details?.MaintenanceLeft;

        /// <summary>
        /// The default of true sends a view with no details down the unlimited path, as
        /// LicenseDetails does when it has no info.
        /// </summary>
        public bool IsUnlimited => _details?.IsUnlimited ?? true;

        public string EndDate => _details?.EndDate;

        public string HolderName => _details?.HolderName;

        public DateTime RenewActivationLimit => _details?.RenewActivationLimit ?? DateTime.MinValue;

        public string ActivationEndDate => _details?.ActivationEndDate;

        public DateTime RenewActivationManualStart => _details?.RenewActivationManualStart ?? DateTime.MinValue;
    }
}
