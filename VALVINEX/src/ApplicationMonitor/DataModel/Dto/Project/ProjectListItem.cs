/*
 * Project shapes for different views, plus a list row for a project automation.
 */
using System;
using Tordadex.VALVINEX.ApplicationMonitor.DataModel.Entities;

namespace Tordadex.VALVINEX.ApplicationMonitor.DataModel.Dto.Project
{
    public class ProjectShortData
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public string ShortName { get; set; }
        public string PackagePrefix { get; set; }
        /// <summary>
        /// Nullable here, while ProjectListItem and ProjectListItemShort use a plain int, so a
        /// short record may have no company.
        /// </summary>
        public int? CompanyId { get; set; }
        public string CompanyName { get; set; }
    }

    /// <summary>
    /// List row with the blocked flag and creator data; the full record's template id is left out.
    /// </summary>
    public class ProjectListItem
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public string ShortName { get; set; }
        public string PackagePrefix { get; set; }
        public int CompanyId { get; set; }
        public string CompanyName { get; set; }
        public bool IsBlocked { get; set; }
        public string CreatorName { get; set; }
        public DateTime CreateDate { get; set; }
    }

    /// <summary>
    /// The smallest project row: names and company only.
    /// </summary>
    public class ProjectListItemShort
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public string ShortName { get; set; }
        public int CompanyId { get; set; }
        public string CompanyName { get; set; }
    }

    /// <summary>
    /// An automation of a given AutomationType with an enabled flag, a file name and the command
    /// line it runs with.
    /// </summary>
    public class AutomationListItem
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public AutomationType Type { get; set; }
        public bool IsEnabled { get; set; }
        public string FileName { get; set; }
        public string CommandLine { get; set; }
    }
}
