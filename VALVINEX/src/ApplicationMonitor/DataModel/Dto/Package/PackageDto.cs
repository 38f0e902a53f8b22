/*
 * Package shapes. PackageData is the core: id, number, the general fields, and the attribute
 * values keyed by attribute name. PackageDto adds project and company names, audit data, removal
 * state, folders and deliveries. PackageShortData is a flat list row that copies the general
 * fields beside project and company.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using Tordadex.VALVINEX.ApplicationMonitor.DataModel.Entities.Order;

namespace Tordadex.VALVINEX.ApplicationMonitor.DataModel.Dto.Package
{
    public class PackageDto : PackageData
    {
        public string ProjectName { get; set; }
        public string CompanyName { get; set; }
        public DateTime Created { get; set; }
        public string CreatedBy { get; set; }
        public DateTime? Modified { get; set; }
        /// <summary>
        /// Nullable, so a package may have no removal state at all.
        /// </summary>
        public RemovingStatus? RemovingStatus { get; set; }
        public List<PackageFolderAttributeDto> Folders { get; set; }
        /// <summary>
        /// Deliveries use the short form, with no file lists.
        /// </summary>
        public List<PackageDeliveryShortDto> Deliveries { get; set; }
    }

    /// <summary>
    /// The general fields and the attribute values (by attribute name) of a package.
    /// </summary>
    public class PackageData
    {
        public int Id { get; set; }
        public int Number { get; set; }
        public PackageGeneralData General { get; set; }
        /// <summary>
        /// Has no initializer, so it is null until it is filled.
        /// </summary>
        public Dictionary<string, JToken> Package { get; set; }
    }

    /// <summary>
    /// Flat copy of the general fields, so list rows need no nested object.
    /// </summary>
    public class PackageShortData
    {
        public int Id { get; set; }
        public int Number { get; set; }
        public string Name { get; set; }
        public int ProjectId { get; set; }
        public string ProjectName { get; set; }
        public int CompanyId { get; set; }
        public string CompanyName { get; set; }
        public string PackagingTechnology { get; set; }
        public string SupportedOs { get; set; }
        public string Architecture { get; set; }
        public string Reboot { get; set; }
        public DateTime Created { get; set; }
        public DateTime? Modified { get; set; }
    }
}
