/*
 * Maps each engineers-report data part to a spreadsheet column letter and turns a part plus a
 * zero-based row index into an A1-style cell address, with data rows starting at StartIndex. It
 * also holds the fixed addresses of single cells outside the data rows. The column map leaves some
 * letters unassigned, such as C, H, I, P and Q, between its groups.
 */
using System.Collections.Generic;

namespace VALVINEX.ExportToExcel
{
    public static class EngineersReportExcelStructure
    {
        /// <summary>
        /// Row number of the first data row; GetExcelAddress adds the caller's index to it, so
        /// index 0 writes to row 9.
        /// </summary>
        public static int StartIndex = 9;
        public static int CellEndIndex = 32;
        public static string ProjectsAddress = "B3";
        public static string PeriodsAddress = "B4";
        public static string FooterTemplateAddress = "J1";

        /// <summary>
        /// Every part passed to GetExcelAddress must have an entry here, or the lookup throws
        /// KeyNotFoundException.
        /// </summary>
        public static Dictionary<EngineersReportDataParts, string> EngineersReportDictionary
            = new Dictionary<EngineersReportDataParts, string>
            {
                { EngineersReportDataParts.EngineerNumber, "A" },
                { EngineersReportDataParts.EngineerName, "B" },

                { EngineersReportDataParts.WorkloadPackagingEngineerActiveOrders, "D" },
                { EngineersReportDataParts.WorkloadPackagingEngineerCompletedOrders, "E" },
                { EngineersReportDataParts.WorkloadQaEngineerActiveOrders, "F" },
                { EngineersReportDataParts.WorkloadQaEngineerCompletedOrders, "G" },

                { EngineersReportDataParts.SlaCompliancePackagingEngineerIndex, "J" },
                { EngineersReportDataParts.SlaCompliancePackagingEngineerSuccessful, "K" },
                { EngineersReportDataParts.SlaCompliancePackagingEngineerFailed, "L" },
                { EngineersReportDataParts.SlaComplianceQaEngineerIndex, "M" },
                { EngineersReportDataParts.SlaComplianceQaEngineerSuccessful, "N" },
                { EngineersReportDataParts.SlaComplianceQaEngineerFailed, "O" },

                { EngineersReportDataParts.InternalQualityIndex, "R" },
                { EngineersReportDataParts.InternalQualitySuccessful, "S" },
                { EngineersReportDataParts.InternalQualityFailed, "T" },

                { EngineersReportDataParts.ExternalPackagingEngineerQualityIndex, "W" },
                { EngineersReportDataParts.ExternalPackagingEngineerSuccessful, "X" },
                { EngineersReportDataParts.ExternalPackagingEngineerFailed, "Y" },
                { EngineersReportDataParts.ExternalQaEngineerQualityIndex, "Z" },
                { EngineersReportDataParts.ExternalQaEngineerSuccessful, "AA" },
                { EngineersReportDataParts.ExternalQaEngineerFailed, "AB" },

                { EngineersReportDataParts.KpiIndex, "AE" },
                { EngineersReportDataParts.KpiSuccessful, "AF" },
                { EngineersReportDataParts.KpiFailed, "AG" },
            };

        public static string GetExcelAddress(EngineersReportDataParts part, int index)
        {
            // Joins the column letter and the row number, for example KpiFailed with index 3 gives
            // "AG" and 9 + 3, so "AG12"; a negative index gives a row above StartIndex.
            return $"{EngineersReportDictionary[part]}{StartIndex + index}";
        }
    }
}
