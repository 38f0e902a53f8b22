/*
 * Licence state: whether it is active, its id, dates and type, the enabled order and package
 * features, days left, module flags and holder.
 */
using System;

namespace Tordadex.VALVINEX.ApplicationMonitor.DataModel.Dto
{
    public class LicenseDto
    {
        public bool IsActive { get; set; }
        public string LicenseId { get; set; }
        /// <summary>
        /// Dates and DaysLeft are nullable, so a licence may have none of them.
        /// </summary>
        public DateTime? ExpirationDate { get; set; }
        public DateTime? StartDate { get; set; }
        public string LicenseType { get; set; }
        public bool IsOrderEnabled { get; set; }
        public bool IsPackageEnabled { get; set; }
        public int? DaysLeft { get; set; }
        public int ModuleFlags { get; set; }
        public string HolderName { get; set; }
    }
}
