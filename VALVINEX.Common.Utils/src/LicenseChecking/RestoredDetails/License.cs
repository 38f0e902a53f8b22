namespace VALVINEX.Common.Utils.LicenseChecking.RestoredDetails
{
    using System.ComponentModel;

    /// <summary>
    /// Represents license type
    /// </summary>
    public enum LicenseTypeCode
    {
        /// <summary>
        /// Trial license
        /// </summary>
        [Description( "Trial" )]
        Trial = 1,
        /// <summary>
        /// Subscription license
        /// </summary>
        [Description( "Subscription" )]
        Subscription = 2,
        /// <summary>
        /// Perpetual license
        /// </summary>
        [Description( "Perpetual" )]
        Perpetual = 3,
        /// <summary>
        /// Maintenance license
        /// </summary>
        [Description( "Maintenance" )]
        Maintenance = 4
    }

    /// <summary>
    /// license audience.
    /// </summary>
    public enum LicenseAudienceCode
    {
        /// <summary>
        /// Numbering starts at 1. Enterprise and ServiceProvider follow implicitly as 2 and 3, so
        /// inserting a member shifts them.
        /// </summary>
        [ Description("Freelancer") ]
        Freelancer = 1,
        [Description("Enterprise")]
        Enterprise,
        /// <summary>
        /// EnumHelper.GetValueFromDescription matches this text exactly, so "Service Provider" with
        /// a space would not find this member.
        /// </summary>
        [Description("ServiceProvider")]
        ServiceProvider
    }

    /// <summary>
    /// Represents VALVINEX tool that license is issued for
    /// </summary>
    public enum LicenseToolCode
    {
        /// <summary>
        /// VALVINEX Suite tool
        /// </summary>
        [Description( "VALVINEX Suite" )]
        ValvinexSuite = 1,
        /// <summary>
        /// VALVINEX Packager Hub tool
        /// </summary>
        [Description( "VALVINEX Packager Hub" )]
        ValvinexPackagerHub = 2,
        /// <summary>
        /// VALVINEX Packager Hub tool - Repository Manager only
        /// </summary>
        [Description( "VALVINEX Packager Hub (Repository Manager only)" )]
        RepositoryManager = 3,
        /// <summary>
        /// VALVINEX Packager Hub tool - Task Manager only
        /// </summary>
        [Description( "VALVINEX Packager Hub (Task Manager only)" )]
        TaskManager = 4,
    }

    /// <summary>
    /// Represents license billing subscription period multiplier
    /// </summary>
    public enum LicensePeriodMultiplier
    {
        /// <summary>
        /// Day
        /// </summary>
        [Description( "Day(s)" )]
        Days = 0,
        /// <summary>
        /// Month
        /// </summary>
        [Description( "Month(s)" )]
        Months = 1,
        /// <summary>
        /// Year
        /// </summary>
        [Description("Year(s)")]
        Years = 2
    }
}
