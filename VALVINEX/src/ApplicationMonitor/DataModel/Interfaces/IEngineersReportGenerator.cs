/*
 * Turns an engineer report DTO into a finished report, returned synchronously as a byte array.
 */
using Tordadex.VALVINEX.ApplicationMonitor.DataModel.Dto.Reporting.Export;

namespace Tordadex.VALVINEX.ApplicationMonitor.DataModel.Interfaces
{
    public interface IEngineersReportGenerator
    {
        byte[] Generate(EngineerReportDto dto);
    }
}
