// Stand-in for ExcelLibrary (ExcelLibrary.SpreadSheet), which is not available: only the members
// that HappyBa's ExcelValidationReportGenerator calls. It hands the cells on to NPOI's HSSF and
// writes a real .xls file.
using System;
using System.Collections.Generic;
using System.IO;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;

namespace ExcelLibrary.SpreadSheet
{
    public class Workbook
    {
        public List<Worksheet> Worksheets { get; } = new List<Worksheet>();

        public void Save(string path)
        {
            var workbook = new HSSFWorkbook();
            foreach (var worksheet in Worksheets)
            {
                worksheet.Cells.WriteTo(workbook.CreateSheet(worksheet.Name));
            }

            using (var file = File.Create(path))
            {
                workbook.Write(file);
            }
        }
    }

    public class Worksheet
    {
        public Worksheet(string name)
        {
            Name = name;
        }

        public string Name { get; }

        public CellCollection Cells { get; } = new CellCollection();
    }

    public class Cell
    {
        public Cell(object value)
        {
            Value = value;
        }

        public object Value { get; }
    }

    public class CellCollection
    {
        private readonly SortedDictionary<int, SortedDictionary<int, Cell>> rows = new SortedDictionary<int, SortedDictionary<int, Cell>>();

        public ColumnWidth ColumnWidth { get; } = new ColumnWidth();

        /// <summary>
        /// Only a setter here; in ExcelLibrary the indexer can also be read.
        /// </summary>
        public Cell this[int row, int col]
        {
            set
            {
                if (!rows.TryGetValue(row, out var cells))
                {
                    rows[row] = cells = new SortedDictionary<int, Cell>();
                }
                cells[col] = value;
            }
        }

        internal void WriteTo(ISheet sheet)
        {
            foreach (var row in rows)
            {
                var sheetRow = sheet.CreateRow(row.Key);
                // Numeric values end up as text cells too, unlike ExcelLibrary, which writes them
                // as numbers.
                foreach (var cell in row.Value)
                {
                    // The report writes text only.
                    sheetRow.CreateCell(cell.Key).SetCellValue(Convert.ToString(cell.Value?.Value));
                }
            }

            foreach (var width in ColumnWidth.Widths)
            {
                sheet.SetColumnWidth(width.Key, width.Value);
            }
        }
    }

    public class ColumnWidth
    {
        internal SortedDictionary<int, int> Widths { get; } = new SortedDictionary<int, int>();

        // Width in 1/256 of a character for the columns first to last.
        public ushort this[ushort first, ushort last]
        {
            set
            {
                for (var col = first; col <= last; col++)
                {
                    Widths[col] = value;
                }
            }
        }
    }
}
