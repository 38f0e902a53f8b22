/*
 * Package deliveries in several shapes: a full record with its file list, a folder tree, a short
 * form, an update payload, and a folder flag telling whether a folder is delivered.
 */
using System;
using System.Collections.Generic;

namespace Tordadex.VALVINEX.ApplicationMonitor.DataModel.Dto.Package
{
    public class PackageDeliveryDto
    {
        public int Id { get; set; }
        public int PackageId { get; set; }
        public int Number { get; set; }
        public string Comment { get; set; }
        public DateTime Created { get; set; }
        public DateTime? Modified { get; set; }
        /// <summary>
        /// Files has no initializer, unlike the folder tree lists, so it can be null.
        /// </summary>
        public List<string> Files { get; set; }
    }

    /// <summary>
    /// A folder of a delivery with its subfolders and file names; the root is the delivery's folder.
    /// </summary>
    public class PackageDeliveryFoldersStructureDto
    {
        /// <summary>
        /// Nullable, so folders in the tree may carry no delivery id.
        /// </summary>
        public int? DeliveryId { get; set; }
        public string Name { get; set; }
        /// <summary>
        /// Both lists start empty, so a leaf folder serializes with empty arrays rather than nulls.
        /// Code walking the tree recursively can also loop without null checks.
        /// </summary>
        public List<PackageDeliveryFoldersStructureDto> Folders { get; set; } = new List<PackageDeliveryFoldersStructureDto>();
        public List<string> Files { get; set; } = new List<string>();
    }

    public class PackageDeliveryShortDto
    {
        public int Id { get; set; }
        public int Number { get; set; }
        public string Comment { get; set; }
        public DateTime Created { get; set; }
    }

    /// <summary>
    /// Carries only the id, comment and modified time, so an update through it can change nothing
    /// else.
    /// </summary>
    public class PackageDeliveryUpdateDto
    {
        public int Id { get; set; }
        public string Comment { get; set; }
        public DateTime? Modified { get; set; }
    }

    /// <summary>
    /// Says, by folder name, whether a package folder is part of a delivery.
    /// </summary>
    public class PackageFolderAttributeDto
    {
        public string Name { get; set; }
        public bool IsDelivered { get; set; }
    }
}
