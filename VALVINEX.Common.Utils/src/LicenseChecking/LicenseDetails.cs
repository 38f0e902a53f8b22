/*
 * Turns a RestoredLicenseInfo, supplied through SetRestoredLicenseInfo, into the dates, day counts
 * and display strings of a license view. Until info is set, or after it is set to null, properties
 * fall back to empty strings, DateTime.MinValue, 0, IsSubscription false and IsUnlimited true.
 * Most values are recomputed on each read against the local date. Only EvaluationDaysLeft is fixed
 * at construction. Replacing the info raises PropertyChanged for the dependent properties so bound
 * views refresh.
 */
namespace VALVINEX.Common.Utils.LicenseChecking
{
    using System;
    using System.ComponentModel;
    using System.Globalization;
    using System.IO;
    using System.Linq;
    using System.Reflection;

    using Tordadex.VALVINEX.LicenseChecking;
    using Tordadex.VALVINEX.LicenseChecking.ValvinexSuite;

    public class LicenseDetails : INotifyPropertyChanged, ILicenseDetails
    {
        /// <summary>
        /// Also the divisor for subscription months, so changing it alters both the evaluation
        /// period and the month counts.
        /// </summary>
        private const int EvaluationPeriodDays = 30;

        /// <summary>
        /// A newly constructed DateTimeFormatInfo is culture-independent, so formatted dates do not
        /// follow the user's regional settings.
        /// </summary>
        private static readonly DateTimeFormatInfo DateTimeFormatInfo = new DateTimeFormatInfo
                                                                            {
                                                                                DateSeparator = "."
                                                                            };

        /// <summary>
        /// Gives a two-digit day, a two-digit month and a four-digit year, separated by dots.
        /// </summary>
        private static string formatString = "dd.MM.yyyy";

        private bool isShowingOnStart;

        /// <summary>
        /// A summary longer than this keeps 40 characters and gains "...", so the result can reach
        /// 43.
        /// </summary>
        private const int MaxSummaryLength = 40;

        /// <summary>
        /// Null until SetRestoredLicenseInfo supplies a value; each property checks it and falls
        /// back when it is null.
        /// </summary>
        private RestoredLicenseInfo restoredLicenseInfo;
        /// <summary>
        /// A holder name over 50 characters is cut to 50 and gains "...", giving at most 53
        /// characters.
        /// </summary>
        private const int MaxNameLength = 50;

        /// <summary>
        /// Always true, whatever info is set.
        /// </summary>
        public bool IsSingleKeyLicense => true;

        /// <summary>
        /// Evaluation days count from the creation time, in UTC, of the entry assembly file. A file
        /// created 12 days 5 hours ago gives 30 - 12 = 18. The result is not clamped, so 45 days
        /// gives -15, and with no entry assembly it stays 0.
        /// </summary>
        public LicenseDetails()
        {
            var entryAssembly = Assembly.GetEntryAssembly();
            if( entryAssembly != null )
            {
                FileInfo fileInfo = new FileInfo(entryAssembly.Location );
                TimeSpan ts = DateTime.UtcNow - fileInfo.CreationTimeUtc;

                EvaluationDaysLeft = EvaluationPeriodDays - ts.Days;
            }
        }

        /// <summary>
        /// Accepts null, which returns every property to its fallback. Each property derived from
        /// the info needs its name raised here, or a bound view keeps the old value until it
        /// rereads it.
        /// </summary>
        public void SetRestoredLicenseInfo(RestoredLicenseInfo licenseInfoToSet)
        {
            restoredLicenseInfo = licenseInfoToSet;

            RaisePropertyChanged( nameof(IsSingleKeyLicense) );
            RaisePropertyChanged( nameof(OrderId) );
            RaisePropertyChanged( nameof(LicenseStartDate) );
            RaisePropertyChanged( nameof(LicenseStartDateString) );
            RaisePropertyChanged( nameof(DaysLeft) );
            RaisePropertyChanged( nameof(SubscriptionDays) );
            RaisePropertyChanged( nameof(LicenseEndDate) );
            RaisePropertyChanged( nameof(LicenseEndDateString) );
            RaisePropertyChanged( nameof(HolderName) );
            RaisePropertyChanged( nameof(MaintenanceEndDate) );
            RaisePropertyChanged( nameof(MaintenanceEndDateString) );
            RaisePropertyChanged( nameof(IsUnlimited) );
            RaisePropertyChanged( nameof(EvaluationDaysLeft) );
            RaisePropertyChanged( nameof(LicenseSummary) );
        }

        /// <summary>
        /// Get the full license summary
        /// </summary>
        public string LicenseSummary => $"Licensed for {HolderName ?? string.Empty}";

        /// <summary>
        /// Alternative, shortened summary that is fixed to 40 characters
        /// </summary>
        public string LicenseSummaryFixLength
        {
            // Unlike LicenseSummary, this ends with a period. "Licensed for " is 13 characters, so
            // truncation starts once HolderName exceeds 26 characters: a 30-character name gives
            // 44 characters, cut to 40 plus "...".
            get
            {
                string licenseSummary = $"Licensed for {HolderName ?? string.Empty}.";

                if( licenseSummary.Length > MaxSummaryLength )
                {
                    return new string(licenseSummary.Take(MaxSummaryLength).ToArray()) + "...";
                }

                return licenseSummary;
            }
        }

        /// <summary>
        /// Get the evaluation days left if in evaluation period
        /// </summary>
        public int EvaluationDaysLeft { get; }

        /// <summary>
        /// Get the license duration if in a valid license period
        /// </summary>
        public string LicenseType
        {
            // Years are the whole days between start and maintenance end divided by 350, with 0
            // shown as 1: 349 days gives 1 Year(s), 730 gives 2 and 1050 gives 3. Codes are
            // compared as strings, so only "1" to "10" are recognised. "1" reads Trial only when
            // an end date exists.
            get
            {
                if( restoredLicenseInfo == null )
                {
                    return string.Empty;
                }

                int yearCount = ( MaintenanceEndDate - LicenseStartDate ).Days / 350;
                string yearCountRepresentation = $"{( yearCount == 0 ? 1 : yearCount )} Year(s)";
                switch( restoredLicenseInfo.LicenseType )
                {
                    case "1":  //trial
                        return restoredLicenseInfo.LicenseEndDate.HasValue
                                   ? "Trial"
                                   : "Unknown license type";
                    case "2": //perpetual license, freelancer
                        return $"Perpetual / Freelancer / {yearCountRepresentation}";
                    case "3": //perpetual license, enterprise
                        return $"Perpetual / Enterprise / {yearCountRepresentation}";
                    case "4": //perpetual license, service provider
                        return $"Perpetual / Service Provider / {yearCountRepresentation}";
                    case "5": //subscription, freelancer, Months
                        return $"Subscription / Freelancer / {GetSubscriptionMonthsCount()} Month(s)";
                    case "6": //subscription, freelancer, Days
                        return $"Subscription / Freelancer / {GetSubscriptionDaysCount()} Day(s)";
                    case "7": //subscription, enterprise, Months
                        return $"Subscription / Enterprise / {GetSubscriptionMonthsCount()} Month(s)";
                    case "8": //subscription, enterprise, Days
                        return $"Subscription / Enterprise / {GetSubscriptionDaysCount()} Day(s)";
                    case "9": //subscription, service provider, Months
                        return $"Subscription / Service Provider / {GetSubscriptionMonthsCount()} Month(s)";
                    case "10": //subscription, service provider, Days
                        return $"Subscription / Service Provider / {GetSubscriptionDaysCount()} Day(s)";
                    default:
                        return "Unknown license type";
                }
            }
        }

        /// <summary>
        /// Whole days divided by 30, rounded down: 365 days gives 12 months and 89 gives 2.
        /// </summary>
        private int GetSubscriptionMonthsCount()
        {
            return (MaintenanceEndDate - LicenseStartDate).Days / EvaluationPeriodDays;
        }

        /// <summary>
        /// A 31-day span reports 30 days.
        /// </summary>
        private int GetSubscriptionDaysCount()
        {
            return (MaintenanceEndDate - LicenseStartDate).Days - 1; // 'yellow zone' correction
        }

        /// <summary>
        /// Get the status of the license subscription if has one
        /// </summary>
        public bool IsSubscription
        {
            get
            {
                // With null info, each comparison is null against a string and fails, so the
                // result is false.
                if( restoredLicenseInfo?.LicenseType == "5"                           //subscription, freelancer, Months
                 || restoredLicenseInfo?.LicenseType == "6"                           //subscription, freelancer, Days
                 || restoredLicenseInfo?.LicenseType == "7"                           //subscription, enterprise, Months
                 || restoredLicenseInfo?.LicenseType == "8"                           //subscription, enterprise, Days
                 || restoredLicenseInfo?.LicenseType == "9"                           //subscription, service provider, Months
                 || restoredLicenseInfo?.LicenseType == "10"                          //subscription, service provider, Days
                 )
                {
                    return true;
                }

                return false;
            }
        }

        /// <summary>
        /// Get the remaining subscriotion period; during this period an update will be delivered
        /// </summary>
        public string MaintenanceLeft
        {
            get
            {
                // IsUnlimited is also true when there is no info. MaintenanceEndDate is then
                // MinValue, the difference is negative, and the clamp yields "0 days". A count of
                // exactly 1 gives the singular "1 day".
                if( IsUnlimited ) //for subscription and perpetual licenses (not for trials)
                {
                    int daysLeft = Math.Max( 0, ( MaintenanceEndDate - DateTime.Now.Date ).Days );
                    return $"{daysLeft} {( daysLeft == 1 ? "day" : "days" )}";
                }

                return string.Empty;
            }
        }

        public string EndDate
        {
            get
            {
                // Reached only when info exists and has an end date, because IsUnlimited is false
                // only then, so reading LicenseEndDate.Value cannot fail here. The output is the
                // formatted end date followed by the clamped count, such as "(1 day left)".
                if( !IsUnlimited )
                {
                    int daysLeft = Math.Max( 0, ( LicenseEndDate.Value - DateTime.Now.Date ).Days );
                    return $"{LicenseEndDateString} ({daysLeft} {( daysLeft == 1 ? "day" : "days" )} left)";
                }

                return string.Empty;
            }
        }

        public string OrderId => restoredLicenseInfo?.OrderId ?? string.Empty;

        /// <summary>
        /// The MinValue fallback makes date differences meaningless when there is no info, which is
        /// why SubscriptionDays and DaysLeft check the info first.
        /// </summary>
        public DateTime LicenseStartDate => restoredLicenseInfo?.LicenseStartDate ?? DateTime.MinValue;

        ///<inheritdoc />
        public string LicenseStartDateString => restoredLicenseInfo?.LicenseStartDate.ToString(formatString, DateTimeFormatInfo) ?? string.Empty;

        /// <summary>
        /// Null both when there is no info and for a license with no end date; IsUnlimited depends
        /// on this.
        /// </summary>
        public DateTime? LicenseEndDate => restoredLicenseInfo?.LicenseEndDate;

        ///<inheritdoc />
        public string LicenseEndDateString => restoredLicenseInfo?.LicenseEndDate?.ToString( formatString, DateTimeFormatInfo ) ?? string.Empty;

        public string HolderName
        {
            get
            {
                // Built as the organisation, then first and last name in parentheses. Missing
                // parts become empty, so no info yields " ( )".
                var holderName = $"{restoredLicenseInfo?.HolderOrganizationName ?? string.Empty} ({restoredLicenseInfo?.HolderFirstName ?? string.Empty} {restoredLicenseInfo?.HolderLastName ?? string.Empty})";
                return holderName.Length <= MaxNameLength
                           ? holderName
                           : $"{holderName.Substring(0, MaxNameLength)}...";
            }
        }

        public DateTime MaintenanceEndDate => restoredLicenseInfo?.MaintenanceEndDate ?? DateTime.MinValue;

        ///<inheritdoc />
        public string MaintenanceEndDateString => $"{restoredLicenseInfo?.MaintenanceEndDate.ToString(formatString, DateTimeFormatInfo) ?? string.Empty}"
                                                  + $" ({MaintenanceLeft})";

        /// <summary>
        /// Chooses between the two display paths: EndDate shows text only when this is false, and
        /// MaintenanceLeft only when it is true.
        /// </summary>
        public bool IsUnlimited => ( restoredLicenseInfo == null ) || !restoredLicenseInfo.LicenseEndDate.HasValue;

        /// <summary>
        /// Total whole days from license start to maintenance end, or 0 when there is no info.
        /// </summary>
        public int SubscriptionDays => ( restoredLicenseInfo != null ) ? ( MaintenanceEndDate - LicenseStartDate ).Days : 0;

        public int DaysLeft
        {
            get
            {
                // Unlike MaintenanceLeft, this is not clamped, so it turns negative once the
                // maintenance end date has passed.
                return restoredLicenseInfo != null ? (MaintenanceEndDate - DateTime.Now.Date).Days : 0;
            }
        }

        /// <summary>
        /// Get or set a flag that indicates that this window is displayed on application startup
        /// </summary>
        public bool IsShowingOnStart
        {
            get
            {
                return isShowingOnStart;
            }

            set
            {
                // The notification is raised even when the value is unchanged.
                isShowingOnStart = value;

                RaisePropertyChanged( nameof(IsShowingOnStart) );
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        private void RaisePropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke( this, new PropertyChangedEventArgs( propertyName ) );
        }

        #region RenewActivation params

        public string ActivationEndDate
        {
            get
            {
                // Applies the same clamp and singular rule as MaintenanceLeft to
                // RenewActivationLimit. With no info it shows the formatted MinValue date and 0
                // days.
                int daysLeft = Math.Max(0, (RenewActivationLimit - DateTime.Now.Date).Days);
                return $"{RenewActivationLimit.ToString(formatString, DateTimeFormatInfo)} ({daysLeft} {( daysLeft == 1 ? "day" : "days" )} left)";
            }
        }

        /// <summary>
        /// Both renewal values are MaintenanceEndDate, so they move with maintenance and fall back
        /// to MinValue when there is no info.
        /// </summary>
        public DateTime RenewActivationLimit => MaintenanceEndDate;

        public DateTime RenewActivationManualStart => MaintenanceEndDate;

        #endregion
    }
}
