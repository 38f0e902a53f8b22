using System.Collections.Generic;
using Newtonsoft.Json;

namespace Tordadex.VALVINEX.ApplicationMonitor.DataModel.Entities
{
    /// <summary>
    /// A folder of a project's package folder template; Folders holds its subfolders.
    /// </summary>
    public class PackageFolder
    {
        public int Id { get; set; }
        [JsonIgnore]
        public int ProjectId { get; set; }
        public int? ParentId { get; set; }
        public string Name { get; set; }
        public List<PackageFolder> Folders { get; set; } = new List<PackageFolder>();
    }
}
