/*
 * A Company owns projects. A project has a short name, a package prefix, an optional creator and
 * package template, block and removal flags, and members through ProjectMember join rows.
 * ProjectDocument holds a link together with file fields (name, content type and bytes), an
 * internal flag and its creator.
 */
using System;
using System.Collections.Generic;
using Tordadex.VALVINEX.ApplicationMonitor.DataModel.Entities.Storage;

namespace Tordadex.VALVINEX.ApplicationMonitor.DataModel.Entities
{
    public class Company
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public ICollection<Project> Projects { get; set; } = new List<Project>();
    }

    public class Project
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public string ShortName { get; set; }
        public string PackagePrefix { get; set; }
        public int CompanyId { get; set; }
        public Company Company { get; set; }
        public bool IsBlocked { get; set; }
        public bool IsRemoved { get; set; }
        /// <summary>
        /// CreatorId is nullable here but not on ProjectDocument, so a project can exist without a
        /// creator.
        /// </summary>
        public int? CreatorId { get; set; }
        public Person Creator { get; set; }
        public DateTime CreateDate { get; set; }
        public int? PackageTemplateId { get; set; }
        public ObjTemplate PackageTemplate { get; set; }
        public ICollection<ProjectMember> Members { get; set; } = new List<ProjectMember>();
    }

    /// <summary>
    /// ProjectMember has no Id property, only the project and person ids and their navigations.
    /// </summary>
    public class ProjectMember
    {
        public int ProjectId { get; set; }
        public Project Project { get; set; }
        public int PersonId { get; set; }
        public Person Person { get; set; }
    }

    public class ProjectDocument
    {
        public int Id { get; set; }
        public int ProjectId { get; set; }
        public Project Project { get; set; }
        public string Name { get; set; }
        public string Link { get; set; }
        public bool IsInternal { get; set; }
        public string FileName { get; set; }
        public string ContentType { get; set; }
        public byte[] Content { get; set; }
        public int CreatorId { get; set; }
        public Person Creator { get; set; }
        public DateTime CreateDate { get; set; }
    }
}
