using System;
using System.Collections.Generic;
using Tordadex.VALVINEX.ApplicationMonitor.DataModel.Entities.Order;
using Tordadex.VALVINEX.ApplicationMonitor.DataModel.Entities.Storage;

namespace Tordadex.VALVINEX.ApplicationMonitor.DataModel.Entities
{
    /// <summary>
    /// A package of a project, numbered within the project. Its files lie under Path in the project's operational
    /// repository RepositoryId; its attributes follow the object template TemplateId.
    /// </summary>
    public class Package
    {
        public int Id { get; set; }
        public int Number { get; set; }
        public string Name { get; set; }
        public int ProjectId { get; set; }
        public Project Project { get; set; }
        public int? TemplateId { get; set; }
        public string PackagingTechnology { get; set; }
        public string SupportedOs { get; set; }
        public string Architecture { get; set; }
        public string Reboot { get; set; }
        public int? RepositoryId { get; set; }
        public string Path { get; set; }
        public DateTime Created { get; set; }
        public int CreatedById { get; set; }
        public Person CreatedBy { get; set; }
        public DateTime? Modified { get; set; }
        public int? ModifiedById { get; set; }
        public bool IsRemoved { get; set; }
        public RemovingStatus? RemovingStatus { get; set; }
        public string RemovingError { get; set; }
        public ICollection<PackageAttributeValue> Values { get; set; } = new List<PackageAttributeValue>();
        public ICollection<PackageOrderLink> Orders { get; set; } = new List<PackageOrderLink>();
        public ICollection<PackageDelivery> Deliveries { get; set; } = new List<PackageDelivery>();
        public ICollection<PackageFolderAttribute> Folders { get; set; } = new List<PackageFolderAttribute>();
    }

    /// <summary>
    /// A folder of the package (a path relative to the package's folder, from the project's folder template) and
    /// whether its files go into the package's deliveries.
    /// </summary>
    public class PackageFolderAttribute
    {
        public int Id { get; set; }
        public int PackageId { get; set; }
        public string Name { get; set; }
        public bool IsDelivered { get; set; } = true;
    }

    /// <summary>
    /// The value of one attribute of the package's template, as JSON.
    /// </summary>
    public class PackageAttributeValue
    {
        public int Id { get; set; }
        public int PackageId { get; set; }
        public int AttributeId { get; set; }
        public AttTemplate Attribute { get; set; }
        public string Value { get; set; }
    }

    public class PackageOrderLink
    {
        public int Id { get; set; }
        public int PackageId { get; set; }
        public Package Package { get; set; }
        public int OrderId { get; set; }
        public TabOrder Order { get; set; }
    }

    /// <summary>
    /// A delivery of a package: its files lie under Path in the project's delivery repository RepositoryId.
    /// </summary>
    public class PackageDelivery
    {
        public int Id { get; set; }
        public int PackageId { get; set; }
        public Package Package { get; set; }
        public int Number { get; set; }
        public string Comment { get; set; }
        public int RepositoryId { get; set; }
        public string Path { get; set; }
        public DateTime Created { get; set; }
        public DateTime? Modified { get; set; }
    }
}
