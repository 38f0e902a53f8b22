using System.Collections.Generic;

namespace Tordadex.VALVINEX.ApplicationMonitor.DataModel.Dto.Search
{
    public class SearchResult
    {
        public List<SearchResultItem> Items { get; set; } = new List<SearchResultItem>();
        public int TotalCount { get; set; }
    }

    /// <summary>
    /// A found order, package or project (Type "order", "package" or "project").
    /// </summary>
    public class SearchResultItem
    {
        public string Type { get; set; }
        public int Id { get; set; }
        public int? Number { get; set; }
        public string Name { get; set; }
        public int ProjectId { get; set; }
        public string Project { get; set; }
    }
}
