/*
 * A plain data record for one license key, with who created it and when, plus optional
 * last-modified details that stay null until the record is changed.
 */
using System;

namespace Tordadex.VALVINEX.ApplicationMonitor.Svc.Model
{
    public class License
    {
        public int Id { get; set; }
        public string LicenseKey { get; set; }
        public DateTime Created { get; set; }
        public int CreatedById { get; set; }
        public DateTime? Modified { get; set; }
        public int? ModifiedById { get; set; }
    }
}
