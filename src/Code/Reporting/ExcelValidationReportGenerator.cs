/*
 * Writes validation results to an Excel workbook at a path chosen in a save dialog. Generate shows
 * the dialog and, only when the user confirms, hands the path to Create, which fills one worksheet
 * with a header row and one row per result and then saves it. The Print helpers turn a null entity
 * or user into an empty cell.
 */
using System.Collections.Generic;
using ExcelLibrary.SpreadSheet;
using HappyBa.Code.Data;
using HappyBa.Code.Interfaces;
using HappyBa.Localization;
using Microsoft.Win32;
using Workbook = ExcelLibrary.SpreadSheet.Workbook;
using Worksheet = ExcelLibrary.SpreadSheet.Worksheet;

namespace HappyBa.Code.Reporting
{
    internal class ExcelValidationReportGenerator : IValidationReportGenerator
    {
        public void Generate(IList<ValidationResult> results)
        {
            var dialog = CreateDialog();

            // ShowDialog returns a nullable bool, so both a cancelled dialog (false) and a closed
            // one (null) end here without writing a file.
            if (dialog.ShowDialog() != true)
            {
                return;
            }

            Create(dialog.FileName, results);
        }

        private static SaveFileDialog CreateDialog()
        {
            return new SaveFileDialog
                       {
                           FileName = HappyBaLang.ExcelReportFileName,
                           CheckFileExists = false,
                           DefaultExt = "xls",
                           Title = HappyBaLang.PleaseChooseFileToSaveReport
                       };
        }

        private static void Create(string fileName, IEnumerable<ValidationResult> results)
        {
            var workbook = new Workbook();

            var worksheet = new Worksheet(HappyBaLang.ExcelReport);

            // The header takes row 0, so result rows start at row 1.
            worksheet.Cells[0, 0] = new Cell(HappyBaLang.Type);
            worksheet.Cells[0, 1] = new Cell(HappyBaLang.Validator);
            worksheet.Cells[0, 2] = new Cell(HappyBaLang.Task);
            worksheet.Cells[0, 3] = new Cell(HappyBaLang.User);
            worksheet.Cells[0, 4] = new Cell(HappyBaLang.Message);

            int row = 1;
            foreach (var result in results)
            {
                // Any result type other than Error, including Warning, is marked W.
                worksheet.Cells[row, 0] = new Cell(result.Type == ValidationResultType.Error ? "E" : "W");
                worksheet.Cells[row, 1] = new Cell(result.ValidatorName);
                worksheet.Cells[row, 2] = new Cell(Print(result.Entity));
                worksheet.Cells[row, 3] = new Cell(Print(result.User));
                worksheet.Cells[row, 4] = new Cell(result.Message);

                row++;
            }

            // Fills column 1 with empty cells up to row 99, so the sheet spans at least 100 rows;
            // with 99 or more results this loop does not run.
            while (row < 100)
            {
                worksheet.Cells[row, 1] = new Cell(string.Empty);
                row++;
            }

            worksheet.Cells.ColumnWidth[0, 0] = 2000;
            worksheet.Cells.ColumnWidth[1, 1] = 5000;
            worksheet.Cells.ColumnWidth[2, 2] = 5000;
            worksheet.Cells.ColumnWidth[3, 3] = 5000;
            worksheet.Cells.ColumnWidth[4, 4] = 30000;

            workbook.Worksheets.Add(worksheet);

            workbook.Save(fileName);
        }

        private static string Print(User u)
        {
            return u == null ? string.Empty : u.ToString();
        }

        private static string Print(UIEntityBase e)
        {
            // Joins the entity type name and id, so a bug with id 17 becomes "Bug:17".
            return e == null ? string.Empty : string.Format("{0}:{1}", e.EntityType.Name, e.Id);
        }
    }
}
