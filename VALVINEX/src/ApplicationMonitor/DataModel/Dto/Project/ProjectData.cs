/*
 * Full project record: the short project fields plus package template, blocked flag, creator and
 * creation date.
 */
using System;

namespace Tordadex.VALVINEX.ApplicationMonitor.DataModel.Dto.Project
{
    public class ProjectData : ProjectShortData
    {
        public int? PackageTemplateId { get; set; }
        public bool IsBlocked { get; set; }
        public int? CreatorId { get; set; }
        public string CreatorName { get; set; }
        public DateTime CreateDate { get; set; }
    }
}
