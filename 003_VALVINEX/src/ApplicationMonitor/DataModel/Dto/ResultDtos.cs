namespace Tordadex.VALVINEX.ApplicationMonitor.DataModel.Dto
{
    public class OrderJobStatus
    {
    }

    public class HistoryResult
    {
    }

    public class DictionaryDto
    {
        public int Id { get; set; }
        public string Value { get; set; }
    }
}
