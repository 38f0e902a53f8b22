namespace Tordadex.VALVINEX.ApplicationMonitor.DataModel.Dto.Search
{
    public class SearchResult
    {
    }
}
