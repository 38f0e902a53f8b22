/*
 * Package list rows together with an optional total count.
 */
using System.Collections.Generic;

namespace Tordadex.VALVINEX.ApplicationMonitor.DataModel.Dto.Package
{
    public class PackageListResult
    {
        public IEnumerable<PackageShortData> Packages { get; set; }
        public long? TotalCount { get; set; }
    }
}
