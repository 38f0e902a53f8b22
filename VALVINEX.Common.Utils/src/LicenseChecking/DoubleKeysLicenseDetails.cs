/*
 * Presents a license restored from a license code, together with its activation response, as
 * display-ready properties. Dates are formatted as dd.MM.yyyy, remaining-day counts are taken
 * against today's local date, and the holder name is truncated. An evaluation countdown is also
 * computed from the creation time of the entry assembly's file. Every value is read on demand from
 * the two restored objects, which the constructor requires to be non-null.
 */
using Tordadex.VALVINEX.LicenseChecking.LicenseServer;
using VALVINEX.Common.Utils.LicenseChecking.Helper;
using System;
using System.Globalization;
using System.IO;
using System.Reflection;

namespace VALVINEX.Common.Utils.LicenseChecking
{
    public class DoubleKeysLicenseDetails : ILicenseDetails
    {
        private readonly RestoredLicenseData restoredLicenseData;

        private readonly RestoredResponseCodeData restoredResponseCodeData;

        private static readonly DateTimeFormatInfo DateTimeFormatInfo;

        private static string formatString;

        private const int EvaluationPeriodDays = 30;

        private const int MaxNameLength = 50;

        static DoubleKeysLicenseDetails()
        {
            formatString = "dd.MM.yyyy";

            // Custom date format info. Date separator string must be "."
            DateTimeFormatInfo = new DateTimeFormatInfo { DateSeparator = "." };
        }

        public DoubleKeysLicenseDetails(RestoredLicenseData restoredLicenseData, RestoredResponseCodeData restoredResponseCodeData)
        {
            this.restoredLicenseData = restoredLicenseData ?? throw new ArgumentNullException(nameof(restoredLicenseData));
            this.restoredResponseCodeData = restoredResponseCodeData ?? throw new ArgumentNullException(nameof(restoredResponseCodeData));

            // Evaluation days count down from 30 from the time the entry assembly's file was
            // created. A file created 12 days ago gives 18, and past 30 days the value turns
            // negative. Without an entry assembly the property stays 0.
            var assembly = Assembly.GetEntryAssembly();
            if (assembly != null)
            {
                var fileInfo = new FileInfo(assembly.Location);
                var date = DateTime.UtcNow - fileInfo.CreationTimeUtc;
                EvaluationDaysLeft = EvaluationPeriodDays - date.Days;
            }
        }

        public bool IsSingleKeyLicense => false;

        public string OrderId => restoredLicenseData.LicenseId.ToString();

        public string LicenseSummary => "Licensed for "+ (HolderName ?? string.Empty);

        public int EvaluationDaysLeft { get; }

        public bool IsSubscription => restoredLicenseData.Type == (int)RestoredDetails.LicenseTypeCode.Subscription;

        /// <summary>
        /// Counts whole days from today's local date to the maintenance end date; an end date in
        /// the past gives a negative number.
        /// </summary>
        public int DaysLeft => restoredLicenseData != null ? (MaintenanceEndDate - DateTime.Now.Date).Days : 0;

        public DateTime LicenseStartDate => restoredLicenseData?.LicenseStartDate ?? DateTime.MinValue;

        public string LicenseStartDateString => restoredLicenseData?.LicenseStartDate.ToString(formatString, DateTimeFormatInfo) ?? string.Empty;

        public DateTime? LicenseEndDate => restoredLicenseData?.LicenseEndDate;

        public string LicenseEndDateString => restoredLicenseData?.LicenseEndDate?.ToString(formatString, DateTimeFormatInfo) ?? string.Empty;

        public string LicenseType => $"{EnumHelper.GetEnumDescription((RestoredDetails.LicenseTypeCode)restoredLicenseData.Type)} / {EnumHelper.GetEnumDescription((RestoredDetails.LicenseAudienceCode)restoredLicenseData.Audience)} / {restoredLicenseData.PeriodQuantity} {EnumHelper.GetEnumDescription((RestoredDetails.LicensePeriodMultiplier)restoredLicenseData.Period)}";

        public DateTime MaintenanceEndDate => restoredLicenseData?.MaintenanceEndDate ?? DateTime.MinValue;

        public string MaintenanceEndDateString => (restoredLicenseData?.MaintenanceEndDate.ToString(formatString, DateTimeFormatInfo) ?? string.Empty)
            + $" ({MaintenanceLeft})";

        /// <summary>
        /// Filled only when the license has no end date. The count is clamped at 0, but the
        /// singular check uses the raw difference: 1 gives "1 day left" and -3 gives "0 days left".
        /// </summary>
        public string MaintenanceLeft =>
            IsUnlimited ?
            $"{Math.Max(0, (MaintenanceEndDate - DateTime.Now.Date).Days)} {((MaintenanceEndDate - DateTime.Now.Date).Days == 1 ? "day" : "days")} left" :
            string.Empty;

        /// <summary>
        /// A license with no end date counts as unlimited. A null data object would count too,
        /// though the constructor rejects null.
        /// </summary>
        public bool IsUnlimited => !(restoredLicenseData?.LicenseEndDate.HasValue ?? true);

        /// <summary>
        /// Evaluated only for limited licenses, where LicenseEndDate has a value, so reading .Value
        /// does not throw.
        /// </summary>
        public string EndDate => !IsUnlimited ?
            $"{LicenseEndDateString} ({Math.Max(0, (LicenseEndDate.Value - DateTime.Now.Date).Days)} {((LicenseEndDate.Value - DateTime.Now.Date).Days == 1 ? "day" : "days")} left)" :
            string.Empty;

        public string HolderName
        {
            get
            {
                var result = (restoredLicenseData.HolderOrganization ?? string.Empty) + " (" + (restoredLicenseData.HolderPerson ?? string.Empty) + ")";

                // Example: a 60-character "Organization (Person)" string becomes its first 50
                // characters plus "...", 53 characters in total. Strings of 50 characters or fewer
                // are returned unchanged.
                return result.Length <= MaxNameLength
                    ? result
                    : result.Substring(0, MaxNameLength) + "...";
            }
        }

        /// <summary>
        /// Counts down to RenewActivationManualStart, using the same clamping and singular rule as
        /// MaintenanceLeft.
        /// </summary>
        public string ActivationEndDate =>
            $"{RenewActivationManualStart.ToString(formatString, DateTimeFormatInfo)} ({Math.Max(0, (RenewActivationManualStart - DateTime.Now.Date).Days)} {((RenewActivationManualStart - DateTime.Now.Date).Days == 1 ? "day" : "days")} left)";

        public DateTime RenewActivationLimit => restoredResponseCodeData.RenewActivationLimit;

        public DateTime RenewActivationManualStart => restoredResponseCodeData.RenewActivationManualStart;
    }
}
