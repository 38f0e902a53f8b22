/*
 * Declares order export over one filter set: user id, optional company, project, engineer and QA
 * engineer, a finished-status flag and a date range. GetExportTypes returns ExportTypeDef values,
 * the same type ExportOrders accepts as exportOptions. ExportOrders writes its result into a
 * stream the caller supplies.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using Tordadex.VALVINEX.ApplicationMonitor.DataModel.Dto.Export;

namespace Tordadex.VALVINEX.ApplicationMonitor.DataModel.Interfaces
{
    public interface IExportService
    {
        Task ExportOrders(string userId, int? companyId, int? projectId, int? engineerId, int? qaEngineerId, bool orderStatusIsFinished, DateTime fromDate, DateTime toDate, ExportTypeDef[] exportOptions, Stream output, CancellationToken cancellationToken);
        Task<IEnumerable<ExportTypeDef>> GetExportTypes(string userId, int? companyId, int? projectId, int? engineerId, int? qaEngineerId, bool orderStatusIsFinished, DateTime fromDate, DateTime toDate, string[] types, CancellationToken cancellationToken);
    }
}
