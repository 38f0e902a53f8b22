/*
 * A saved, named table setup of a given PersonTableConfigType, with its settings kept as one
 * string.
 */
using Tordadex.VALVINEX.ApplicationMonitor.DataModel.Entities;

namespace Tordadex.VALVINEX.ApplicationMonitor.DataModel.Dto.Common
{
    public class TableConfigDto
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public PersonTableConfigType Type { get; set; }
        public string Config { get; set; }
    }
}
