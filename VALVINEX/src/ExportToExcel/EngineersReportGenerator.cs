/*
 * Fills an .xlsx report about engineers from a template. Generate copies the template from the
 * content root into memory and opens it for editing. It writes the project and period header text,
 * extends the data table to one row per engineer and adds a footer row below it. It then writes
 * each engineer's number, name and each selected metric group into that engineer's row. Rows must
 * be created first because the cell writers only find existing cells by address and never create
 * them; the edited package is saved into the same memory stream on disposal, and those bytes are
 * returned.
 */
using System;
using System.IO;
using System.Linq;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Spreadsheet;
using Tordadex.VALVINEX.ApplicationMonitor.DataModel.Dto.Reporting.Export;
using Tordadex.VALVINEX.ApplicationMonitor.DataModel.Interfaces;
using Microsoft.AspNetCore.Hosting;

namespace VALVINEX.ExportToExcel
{
    /// <summary>
    /// Builds the engineers report workbook. The only instance state is the hosting environment,
    /// which is read-only after construction, and each Generate call works on its own in-memory
    /// copy of the template.
    /// </summary>
    public class EngineersReportGenerator : IEngineersReportGenerator
    {
        /// <summary>
        /// Folder under the content root that holds the template; Generate combines it with the
        /// file name below.
        /// </summary>
        private static readonly string ExcelTemplatesFolderName = "ExportToExcel";
        private static readonly string EngineersReportTemplateFileName = "EngineersReportTemplate.xlsx";
        /// <summary>
        /// Supplies ContentRootPath, the base of the template path.
        /// </summary>
        private readonly IWebHostEnvironment _hostingEnvironment;

        public EngineersReportGenerator(IWebHostEnvironment hostingEnvironment)
        {
            _hostingEnvironment = hostingEnvironment;
        }

        public byte[] Generate(EngineerReportDto dto)
        {
            // Resolves to <ContentRootPath>/ExportToExcel/EngineersReportTemplate.xlsx, and
            // File.OpenRead throws if that file is missing.
            var filePath = Path.Combine(_hostingEnvironment.ContentRootPath, ExcelTemplatesFolderName,
                EngineersReportTemplateFileName);

            // The template is copied into a writable stream so edits never touch the file on disk.
            // This stream outlives the document below and is read after the document closes.
            using var memoryStream = new MemoryStream();
            using (var fileStream = File.OpenRead(filePath))
            {
                fileStream.CopyTo(memoryStream);
            }

            // AutoSave means that disposing the document at the end of this block writes every
            // change back into memoryStream. Reading the bytes before then would give the unedited
            // template.
            using (var document = SpreadsheetDocument.Open(memoryStream, true, new OpenSettings { AutoSave = true }))
            {
                // Only the first sheet in the workbook is filled. A workbook with no sheets would
                // leave sheet null and make the next line throw.
                var sheet = document.WorkbookPart.Workbook.Descendants<Sheet>().FirstOrDefault();
                var worksheetPart = (WorksheetPart)document.WorkbookPart.GetPartById(sheet.Id);

                // Zero-based position of the current engineer. Every cell write in the loop uses
                // it to choose the row, and it advances once per engineer at the end of the loop
                // body.
                var currentCellIndex = 0;

                // Projects are joined with "; ", so ["A", "B"] gives "Projects: A; B" and an empty
                // list gives "Projects: ".
                SetCellValue(worksheetPart, EngineersReportExcelStructure.ProjectsAddress, $"Projects: {string.Join("; ", dto.Projects)}");

                // Used when neither bound is set. With one bound, the missing side prints as
                // "any", so a request with only ToDate gives "Period: any - <to>". Each bound is
                // cut to its date part and formatted with dto.DateFormat.
                var periodText = "Period: All";
                if (dto.FromDate != null || dto.ToDate != null)
                {
                    periodText = $"Period: {dto.FromDate?.Date.ToString(dto.DateFormat) ?? "any"} - {dto.ToDate?.Date.ToString(dto.DateFormat) ?? "any"}";
                }

                SetCellValue(worksheetPart, EngineersReportExcelStructure.PeriodsAddress, periodText);

                // Must run before any engineer cell is written. The template holds a single data
                // row, and the cells for engineers after the first only exist once these rows are
                // inserted.
                CreateNewRows(worksheetPart, dto.Engineers.Count());

                // Runs after CreateNewRows because the footer position counts the rows that call
                // inserted.
                CreateFooter(worksheetPart, dto.Engineers.Count());

                foreach (var engineer in dto.Engineers)
                {
                    // Writes the 1-based running number as a numeric cell, so the third engineer
                    // shows 3.
                    SetCellIntValueByIndex(worksheetPart, $"{currentCellIndex + 1}", EngineersReportDataParts.EngineerNumber, currentCellIndex);

                    SetCellValueByIndex(worksheetPart, engineer.Engineer, EngineersReportDataParts.EngineerName, currentCellIndex);

                    // Each metric group below is written only when its flag is set, and unselected
                    // groups leave those cells as the template or CreateNewRows made them. Within
                    // a group, the matching item is the first one with the same EngineerId, and a
                    // missing item yields zeros.
                    if (dto.WorkloadAsPackagingEngineer)
                    {
                        var workload =
                            dto.WorkloadAsPackagingEngineerItems.FirstOrDefault(w => w.EngineerId == engineer.EngineerId);

                        var activeOrders = workload?.ActiveOrdersCount ?? default;
                        var completedOrders = workload?.CompletedOrdersCount ?? default;

                        SetWorkload(worksheetPart, activeOrders, EngineersReportDataParts.WorkloadPackagingEngineerActiveOrders,
                            completedOrders, EngineersReportDataParts.WorkloadPackagingEngineerCompletedOrders, currentCellIndex);
                    }

                    if (dto.WorkloadAsQaEngineer)
                    {
                        var workload =
                            dto.WorkloadAsQaEngineerItems.FirstOrDefault(w => w.EngineerId == engineer.EngineerId);

                        var activeOrders = workload?.ActiveOrdersCount ?? default;
                        var completedOrders = workload?.CompletedOrdersCount ?? default;

                        SetWorkload(worksheetPart, activeOrders, EngineersReportDataParts.WorkloadQaEngineerActiveOrders,
                            completedOrders, EngineersReportDataParts.WorkloadQaEngineerCompletedOrders, currentCellIndex);
                    }

                    if (dto.SlaComplianceAsPackagingEngineer)
                    {
                        var slaCompliance =
                            dto.SlaComplianceAsPackagingEngineerItems.FirstOrDefault(w => w.EngineerId == engineer.EngineerId);

                        // A missing item or a null Index prints "-"; otherwise the index gets a
                        // percent sign, so 95 becomes "95%". The failed and successful counts fall
                        // back to 0.
                        var qualityIndex = slaCompliance?.Index == null ? "-" : $"{slaCompliance.Index}%";
                        var failed = slaCompliance?.FailedCount ?? default;
                        var successfully = slaCompliance?.SuccessCount ?? default;

                        SetQualityIndex(
                            worksheetPart,
                            qualityIndex, EngineersReportDataParts.SlaCompliancePackagingEngineerIndex,
                            failed, EngineersReportDataParts.SlaCompliancePackagingEngineerFailed,
                            successfully, EngineersReportDataParts.SlaCompliancePackagingEngineerSuccessful,
                            currentCellIndex);
                    }

                    if (dto.SlaComplianceAsQaEngineer)
                    {
                        var slaCompliance =
                            dto.SlaComplianceAsQaEngineerItems.FirstOrDefault(w => w.EngineerId == engineer.EngineerId);

                        var qualityIndex = slaCompliance?.Index == null ? "-" : $"{slaCompliance.Index}%";
                        var failed = slaCompliance?.FailedCount ?? default;
                        var successfully = slaCompliance?.SuccessCount ?? default;

                        SetQualityIndex(
                            worksheetPart,
                            qualityIndex, EngineersReportDataParts.SlaComplianceQaEngineerIndex,
                            failed, EngineersReportDataParts.SlaComplianceQaEngineerFailed,
                            successfully, EngineersReportDataParts.SlaComplianceQaEngineerSuccessful,
                            currentCellIndex);
                    }

                    // Same lookup and formatting as the SLA groups, drawing on
                    // InternalQualityItems.
                    if (dto.InternalQuality)
                    {
                        var internalQuality =
                            dto.InternalQualityItems.FirstOrDefault(w => w.EngineerId == engineer.EngineerId);

                        var qualityIndex = internalQuality?.Index == null ? "-" : $"{internalQuality.Index}%";
                        var failed = internalQuality?.FailedCount ?? default;
                        var successfully = internalQuality?.SuccessCount ?? default;

                        SetQualityIndex(worksheetPart, qualityIndex, EngineersReportDataParts.InternalQualityIndex,
                            failed, EngineersReportDataParts.InternalQualityFailed, successfully,
                            EngineersReportDataParts.InternalQualitySuccessful, currentCellIndex);
                    }

                    if (dto.ExternalQualityAsPackagingEngineer)
                    {
                        var externalQuality =
                            dto.ExternalQualityAsPackagingEngineerItems.FirstOrDefault(w => w.EngineerId == engineer.EngineerId);

                        var qualityIndex = externalQuality?.Index == null ? "-" : $"{externalQuality.Index}%";
                        var failed = externalQuality?.FailedCount ?? default;
                        var successfully = externalQuality?.SuccessCount ?? default;

                        SetQualityIndex(
                            worksheetPart,
                            qualityIndex, EngineersReportDataParts.ExternalPackagingEngineerQualityIndex,
                            failed, EngineersReportDataParts.ExternalPackagingEngineerFailed,
                            successfully, EngineersReportDataParts.ExternalPackagingEngineerSuccessful,
                            currentCellIndex);
                    }

                    if (dto.ExternalQualityAsQaEngineer)
                    {
                        var externalQuality =
                            dto.ExternalQualityAsQaEngineerItems.FirstOrDefault(w => w.EngineerId == engineer.EngineerId);

                        var qualityIndex = externalQuality?.Index == null ? "-" : $"{externalQuality.Index}%";
                        var failed = externalQuality?.FailedCount ?? default;
                        var successfully = externalQuality?.SuccessCount ?? default;

                        SetQualityIndex(worksheetPart, qualityIndex, EngineersReportDataParts.ExternalQaEngineerQualityIndex,
                            failed, EngineersReportDataParts.ExternalQaEngineerFailed, successfully,
                            EngineersReportDataParts.ExternalQaEngineerSuccessful, currentCellIndex);
                    }

                    // Same pattern for KPI. If KpiItems has no entry for this engineer, the row
                    // gets "-", 0 and 0.
                    if (dto.Kpi)
                    {
                        var kpi =
                            dto.KpiItems.FirstOrDefault(w => w.EngineerId == engineer.EngineerId);

                        var qualityIndex = kpi?.Index == null ? "-" : $"{kpi.Index}%";
                        var failed = kpi?.FailedCount ?? default;
                        var successfully = kpi?.SuccessCount ?? default;

                        SetQualityIndex(worksheetPart, qualityIndex, EngineersReportDataParts.KpiIndex,
                            failed, EngineersReportDataParts.KpiFailed, successfully,
                            EngineersReportDataParts.KpiSuccessful, currentCellIndex);
                    }

                    // Moves the writes to the next engineer; GetExcelAddress turns this position
                    // into the row of each address.
                    currentCellIndex++;
                }
            }

            // Read after the using block has closed the document, so the saved edits are included.
            return memoryStream.ToArray();
        }

        /// <summary>
        /// Adds count - 1 rows after the template's data row so that there is one row per engineer.
        /// For count 0 or 1 the loop body never runs; with StartIndex 5 and count 3 it creates rows
        /// 6 and 7.
        /// </summary>
        private void CreateNewRows(WorksheetPart worksheetPart, int count)
        {
            Worksheet worksheet = worksheetPart.Worksheet;

            var sheetViews = worksheet.GetFirstChild<SheetViews>();
            var sheetData = worksheet.GetFirstChild<SheetData>();

            var sheetView = sheetViews.GetFirstChild<SheetView>();
            // The row at zero-based position StartIndex among the sheet's rows. All new rows go in
            // front of this same element, so they end up in ascending order before it.
            var lastExtendedRow = sheetData.Elements<Row>().ElementAt(EngineersReportExcelStructure.StartIndex);

            // i runs from StartIndex + 1 up to StartIndex + count - 1 and supplies both the
            // RowIndex and the number in every cell reference of the new row.
            for (var i = EngineersReportExcelStructure.StartIndex + 1; i < EngineersReportExcelStructure.StartIndex + count; i++)
            {
                // Spans "1:33" covers columns A through AG, the same range as the cells built
                // below.
                var row = new Row
                {
                    RowIndex = (uint) i,
                    Spans = new ListValue<StringValue> { InnerText = "1:33" },
                    DyDescent = 0.25
                };

                // Each new cell copies the style of the same column in row StartIndex of the
                // template, so its formatting matches the first data row. No value is set here,
                // only a reference that the writers can find later.
                var cellA = new Cell { CellReference = $"A{i}", StyleIndex = GetStyle(worksheetPart, "A") };
                var cellB = new Cell { CellReference = $"B{i}", StyleIndex = GetStyle(worksheetPart, "B") };
                var cellD = new Cell { CellReference = $"D{i}", StyleIndex = GetStyle(worksheetPart, "D") };
                var cellE = new Cell { CellReference = $"E{i}", StyleIndex = GetStyle(worksheetPart, "E") };
                var cellF = new Cell { CellReference = $"F{i}", StyleIndex = GetStyle(worksheetPart, "F") };
                var cellG = new Cell { CellReference = $"G{i}", StyleIndex = GetStyle(worksheetPart, "G") };
                var cellH = new Cell { CellReference = $"H{i}", StyleIndex = GetStyle(worksheetPart, "H") };
                var cellI = new Cell { CellReference = $"I{i}", StyleIndex = GetStyle(worksheetPart, "I") };
                var cellJ = new Cell { CellReference = $"J{i}", StyleIndex = GetStyle(worksheetPart, "J") };
                var cellK = new Cell { CellReference = $"K{i}", StyleIndex = GetStyle(worksheetPart, "K") };
                var cellL = new Cell { CellReference = $"L{i}", StyleIndex = GetStyle(worksheetPart, "L") };
                var cellM = new Cell { CellReference = $"M{i}", StyleIndex = GetStyle(worksheetPart, "M") };
                var cellN = new Cell { CellReference = $"N{i}", StyleIndex = GetStyle(worksheetPart, "N") };
                var cellO = new Cell { CellReference = $"O{i}", StyleIndex = GetStyle(worksheetPart, "O") };
                var cellP = new Cell { CellReference = $"P{i}", StyleIndex = GetStyle(worksheetPart, "P") };
                var cellQ = new Cell { CellReference = $"Q{i}", StyleIndex = GetStyle(worksheetPart, "Q") };
                var cellR = new Cell { CellReference = $"R{i}", StyleIndex = GetStyle(worksheetPart, "R") };
                var cellS = new Cell { CellReference = $"S{i}", StyleIndex = GetStyle(worksheetPart, "S") };
                var cellT = new Cell { CellReference = $"T{i}", StyleIndex = GetStyle(worksheetPart, "T") };
                var cellU = new Cell { CellReference = $"U{i}", StyleIndex = GetStyle(worksheetPart, "U") };
                var cellV = new Cell { CellReference = $"V{i}", StyleIndex = GetStyle(worksheetPart, "V") };
                var cellW = new Cell { CellReference = $"W{i}", StyleIndex = GetStyle(worksheetPart, "W") };
                var cellX = new Cell { CellReference = $"X{i}", StyleIndex = GetStyle(worksheetPart, "X") };
                var cellY = new Cell { CellReference = $"Y{i}", StyleIndex = GetStyle(worksheetPart, "Y") };
                var cellZ = new Cell { CellReference = $"Z{i}", StyleIndex = GetStyle(worksheetPart, "Z") };
                var cellAA = new Cell { CellReference = $"AA{i}", StyleIndex = GetStyle(worksheetPart, "AA") };
                var cellAB = new Cell { CellReference = $"AB{i}", StyleIndex = GetStyle(worksheetPart, "AB") };
                var cellAC = new Cell { CellReference = $"AC{i}", StyleIndex = GetStyle(worksheetPart, "AC") };
                var cellAD = new Cell { CellReference = $"AD{i}", StyleIndex = GetStyle(worksheetPart, "AD") };
                var cellAE = new Cell { CellReference = $"AE{i}", StyleIndex = GetStyle(worksheetPart, "AE") };
                var cellAF = new Cell { CellReference = $"AF{i}", StyleIndex = GetStyle(worksheetPart, "AF") };
                var cellAG = new Cell { CellReference = $"AG{i}", StyleIndex = GetStyle(worksheetPart, "AG") };

                // Cells are appended in column order, which the spreadsheet format expects within
                // a row; column C is not among them.
                row.Append(cellA);
                row.Append(cellB);
                row.Append(cellD);
                row.Append(cellE);
                row.Append(cellF);
                row.Append(cellG);
                row.Append(cellH);
                row.Append(cellI);
                row.Append(cellJ);
                row.Append(cellK);
                row.Append(cellL);
                row.Append(cellM);
                row.Append(cellN);
                row.Append(cellO);
                row.Append(cellP);
                row.Append(cellQ);
                row.Append(cellR);
                row.Append(cellS);
                row.Append(cellT);
                row.Append(cellU);
                row.Append(cellV);
                row.Append(cellW);
                row.Append(cellX);
                row.Append(cellY);
                row.Append(cellZ);
                row.Append(cellAA);
                row.Append(cellAB);
                row.Append(cellAC);
                row.Append(cellAD);
                row.Append(cellAE);
                row.Append(cellAF);
                row.Append(cellAG);

                sheetData.InsertBefore(row, lastExtendedRow);
            }
        }

        /// <summary>
        /// Returns the style index of the template cell in the given column at row StartIndex; for
        /// example, "D" with StartIndex 5 looks for "D5". The result is null when that cell is
        /// absent, which leaves the new cell unstyled. Each call scans every cell of the sheet.
        /// </summary>
        private uint? GetStyle(WorksheetPart worksheetPart, string columnName)
        {
            return worksheetPart.Worksheet.Descendants<Cell>()
                .FirstOrDefault(c => (string) c.CellReference == columnName + EngineersReportExcelStructure.StartIndex.ToString())
                ?.StyleIndex;
        }

        
        /// <summary>
        /// Adds one row after the engineer rows, with every cell styled like the template's footer
        /// cell.
        /// </summary>
        private void CreateFooter(WorksheetPart worksheetPart, int count)
        {
            Worksheet worksheet = worksheetPart.Worksheet;

            var sheetViews = worksheet.GetFirstChild<SheetViews>();
            var sheetData = worksheet.GetFirstChild<SheetData>();

            var sheetView = sheetViews.GetFirstChild<SheetView>();

            // The template must contain a cell at FooterTemplateAddress; otherwise footerCell is
            // null and the next line throws.
            var footerCell = worksheetPart.Worksheet.Descendants<Cell>().FirstOrDefault(c => (string) c.CellReference == EngineersReportExcelStructure.FooterTemplateAddress);
            var footerTemplateStyle = footerCell.StyleIndex;
            // Once its style has been read, the template cell is reset to style 0, the default
            // format, so the footer look appears only on the new row.
            footerCell.StyleIndex = 0;

            // With StartIndex 5 and 3 engineers, the footer lands on row 8. Rows 5 to 7 hold the
            // data. With zero engineers the empty data row stays and the footer goes below it.
            var currentRowIndex = EngineersReportExcelStructure.StartIndex + Math.Max(count, 1);

            // This position counts the count - 1 rows inserted by CreateNewRows.
            var lastExtendedRow = sheetData.Elements<Row>().ElementAt(currentRowIndex - 1);

            // The spans and DyDescent settings mirror the data rows built in CreateNewRows.
            var footerRow = new Row
            {
                RowIndex = (uint)currentRowIndex,
                Spans = new ListValue<StringValue> { InnerText = "1:33" },
                DyDescent = 0.25
            };

            // Every footer cell gets the single style taken from the template cell, whatever its
            // column.
            var cellA = new Cell { CellReference = $"A{currentRowIndex}", StyleIndex = footerTemplateStyle };
            var cellB = new Cell { CellReference = $"B{currentRowIndex}", StyleIndex = footerTemplateStyle };
            var cellD = new Cell { CellReference = $"D{currentRowIndex}", StyleIndex = footerTemplateStyle };
            var cellE = new Cell { CellReference = $"E{currentRowIndex}", StyleIndex = footerTemplateStyle };
            var cellF = new Cell { CellReference = $"F{currentRowIndex}", StyleIndex = footerTemplateStyle };
            var cellG = new Cell { CellReference = $"G{currentRowIndex}", StyleIndex = footerTemplateStyle };
            var cellH = new Cell { CellReference = $"H{currentRowIndex}", StyleIndex = footerTemplateStyle };
            var cellI = new Cell { CellReference = $"I{currentRowIndex}", StyleIndex = footerTemplateStyle };
            var cellJ = new Cell { CellReference = $"J{currentRowIndex}", StyleIndex = footerTemplateStyle };
            var cellK = new Cell { CellReference = $"K{currentRowIndex}", StyleIndex = footerTemplateStyle };
            var cellL = new Cell { CellReference = $"L{currentRowIndex}", StyleIndex = footerTemplateStyle };
            var cellM = new Cell { CellReference = $"M{currentRowIndex}", StyleIndex = footerTemplateStyle };
            var cellN = new Cell { CellReference = $"N{currentRowIndex}", StyleIndex = footerTemplateStyle };
            var cellO = new Cell { CellReference = $"O{currentRowIndex}", StyleIndex = footerTemplateStyle };
            var cellP = new Cell { CellReference = $"P{currentRowIndex}", StyleIndex = footerTemplateStyle };
            var cellQ = new Cell { CellReference = $"Q{currentRowIndex}", StyleIndex = footerTemplateStyle };
            var cellR = new Cell { CellReference = $"R{currentRowIndex}", StyleIndex = footerTemplateStyle };
            var cellS = new Cell { CellReference = $"S{currentRowIndex}", StyleIndex = footerTemplateStyle };
            var cellT = new Cell { CellReference = $"T{currentRowIndex}", StyleIndex = footerTemplateStyle };
            var cellU = new Cell { CellReference = $"U{currentRowIndex}", StyleIndex = footerTemplateStyle };
            var cellV = new Cell { CellReference = $"V{currentRowIndex}", StyleIndex = footerTemplateStyle };
            var cellW = new Cell { CellReference = $"W{currentRowIndex}", StyleIndex = footerTemplateStyle };
            var cellX = new Cell { CellReference = $"X{currentRowIndex}", StyleIndex = footerTemplateStyle };
            var cellY = new Cell { CellReference = $"Y{currentRowIndex}", StyleIndex = footerTemplateStyle };
            var cellZ = new Cell { CellReference = $"Z{currentRowIndex}", StyleIndex = footerTemplateStyle };
            var cellAA = new Cell { CellReference = $"AA{currentRowIndex}", StyleIndex = footerTemplateStyle };
            var cellAB = new Cell { CellReference = $"AB{currentRowIndex}", StyleIndex = footerTemplateStyle };
            var cellAC = new Cell { CellReference = $"AC{currentRowIndex}", StyleIndex = footerTemplateStyle };
            var cellAD = new Cell { CellReference = $"AD{currentRowIndex}", StyleIndex = footerTemplateStyle };
            var cellAE = new Cell { CellReference = $"AE{currentRowIndex}", StyleIndex = footerTemplateStyle };
            var cellAF = new Cell { CellReference = $"AF{currentRowIndex}", StyleIndex = footerTemplateStyle };
            var cellAG = new Cell { CellReference = $"AG{currentRowIndex}", StyleIndex = footerTemplateStyle };

            footerRow.Append(cellA);
            footerRow.Append(cellB);
            footerRow.Append(cellD);
            footerRow.Append(cellE);
            footerRow.Append(cellF);
            footerRow.Append(cellG);
            footerRow.Append(cellH);
            footerRow.Append(cellI);
            footerRow.Append(cellJ);
            footerRow.Append(cellK);
            footerRow.Append(cellL);
            footerRow.Append(cellM);
            footerRow.Append(cellN);
            footerRow.Append(cellO);
            footerRow.Append(cellP);
            footerRow.Append(cellQ);
            footerRow.Append(cellR);
            footerRow.Append(cellS);
            footerRow.Append(cellT);
            footerRow.Append(cellU);
            footerRow.Append(cellV);
            footerRow.Append(cellW);
            footerRow.Append(cellX);
            footerRow.Append(cellY);
            footerRow.Append(cellZ);
            footerRow.Append(cellAA);
            footerRow.Append(cellAB);
            footerRow.Append(cellAC);
            footerRow.Append(cellAD);
            footerRow.Append(cellAE);
            footerRow.Append(cellAF);
            footerRow.Append(cellAG);

            // Placed in front of the row element found above, which puts it after the engineer
            // rows.
            sheetData.InsertBefore(footerRow, lastExtendedRow);
        }

        /// <summary>
        /// Writes one quality group for the engineer at position index. The preformatted index text
        /// goes in as an inline string, then the failed and successful counts as numbers, each into
        /// the column named by its part.
        /// </summary>
        private static void SetQualityIndex(
            WorksheetPart worksheetPart,
            string qualityIndex, EngineersReportDataParts qualityIndexPart,
            int failed, EngineersReportDataParts failedPart,
            int successfully, EngineersReportDataParts successfullyPart,
            int index)
        {
            SetCellValueByIndex(worksheetPart, qualityIndex, qualityIndexPart, index);
            SetCellIntValueByIndex(worksheetPart, failed.ToString(), failedPart, index);
            SetCellIntValueByIndex(worksheetPart, successfully.ToString(), successfullyPart, index);
        }

        /// <summary>
        /// Writes the active and completed order counts as numeric cells in the two given columns
        /// of the engineer's row.
        /// </summary>
        private static void SetWorkload(
            WorksheetPart worksheetPart,
            int activeOrders, EngineersReportDataParts activeOrdersPart,
            int completedOrders, EngineersReportDataParts completedOrdersPart,
            int index)
        {
            SetCellIntValueByIndex(worksheetPart, activeOrders.ToString(), activeOrdersPart, index);
            SetCellIntValueByIndex(worksheetPart, completedOrders.ToString(), completedOrdersPart, index);
        }

        /// <summary>
        /// Writes text as an inline string, which leaves the workbook's shared string table
        /// unchanged. The cell must already exist, from the template or from CreateNewRows; a
        /// missing address leaves cell null and the write throws.
        /// </summary>
        private static void SetCellValueByIndex(WorksheetPart worksheetPart, string value, EngineersReportDataParts part, int index)
        {
            var address = EngineersReportExcelStructure.GetExcelAddress(part, index);

            var cell = worksheetPart.Worksheet.Descendants<Cell>().FirstOrDefault(c => (string)c.CellReference == address);
            cell.DataType = CellValues.InlineString;
            cell.InlineString = new InlineString() { Text = new Text(value)};
        }

        /// <summary>
        /// Sets only the value and leaves the data type unset, which spreadsheets read as a number,
        /// so value should be numeric text such as "12". Like the text writer, it needs an existing
        /// cell.
        /// </summary>
        private static void SetCellIntValueByIndex(WorksheetPart worksheetPart, string value, EngineersReportDataParts part, int index)
        {
            var address = EngineersReportExcelStructure.GetExcelAddress(part, index);
                
            var cell = worksheetPart.Worksheet.Descendants<Cell>().FirstOrDefault(c => (string)c.CellReference == address);
            cell.CellValue = new CellValue(value);
        }

        /// <summary>
        /// Works like SetCellValueByIndex but takes a fixed address; Generate uses it for the two
        /// header cells.
        /// </summary>
        private static void SetCellValue(WorksheetPart worksheetPart, string address, string value)
        {
            var cell = worksheetPart.Worksheet.Descendants<Cell>().FirstOrDefault(c => (string)c.CellReference == address);
            cell.DataType = CellValues.InlineString;
            cell.InlineString = new InlineString() { Text = new Text(value) };
        }


        private static string GetExcelColumnName(int index)
        {
            string name = String.Empty;

            if (index < 0)
            {
                return name;
            }

            int letterLength = 26;
            int rank = (int)Math.Floor(Math.Log(index * (letterLength - 1) / letterLength + 1, letterLength));

            index -= (int)((Math.Pow(letterLength, rank) - 1) * letterLength / (letterLength - 1));
            for (int i = rank + 1; index + i > 0; i--)
            {
                name = ((char)('A' + index % letterLength)).ToString() + name;
                index /= letterLength;
            }
            
            return name;
        }
    }
}
