namespace Tordadex.VALVINEX.ApplicationMonitor.DataModel.Dto.Export
{
    /// <summary>
    /// A column of the orders export: an order field or, with IsAttribute, an order attribute (by name).
    /// </summary>
    public class ExportTypeDef
    {
        public string Name { get; set; }
        public string DisplayName { get; set; }
        public bool IsAttribute { get; set; }
    }
}
