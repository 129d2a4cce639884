// Stand-in for Microsoft.Office.Interop.Excel: Excel itself can't be had here, so these classes
// hold only the members ExcelUtil calls and hand the work on to NPOI.
using System;
using System.IO;
using System.Linq;
using System.Text;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;

namespace Microsoft.Office.Interop.Excel
{
    public enum XlFileFormat
    {
        xlCSV = 6
    }

    public enum XlSaveAsAccessMode
    {
        xlNoChange = 1
    }

    public class Application
    {
        public Application()
        {
            this.Workbooks = new Workbooks();
        }

        public bool DisplayAlerts { get; set; }

        public Workbooks Workbooks { get; }

        /// <summary>
        /// Does nothing here, whereas Excel's Quit shuts down the Excel application.
        /// </summary>
        public void Quit()
        {
        }
    }

    public class Workbooks
    {
        /// <summary>
        /// Only fileName is used; the other arguments, such as readOnly and password, are ignored,
        /// unlike in Excel.
        /// </summary>
        public Workbook Open(string fileName, object updateLinks, object readOnly, object format, object password,
            object writeResPassword, object ignoreReadOnlyRecommended, object origin, object delimiter, object editable,
            object notify, object converter, object addToMru, object local, object corruptLoad)
        {
            using (var file = new FileStream(fileName, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            {
                return new Workbook(WorkbookFactory.Create(file));
            }
        }

        /// <summary>
        /// A new workbook with one empty sheet.
        /// </summary>
        public Workbook Add(object template)
        {
            var book = new HSSFWorkbook();
            book.CreateSheet("Sheet1");
            return new Workbook(book);
        }
    }

    public class Workbook
    {
        internal readonly IWorkbook Book;

        internal Workbook(IWorkbook book)
        {
            this.Book = book;
            this.Sheets = new Sheets(this);
        }

        public Sheets Sheets { get; }

        public Sheets Worksheets => this.Sheets;

        /// <summary>
        /// Only xlCSV is served: the first sheet's cells as the sheet shows them.
        /// </summary>
        public void SaveAs(object fileName, object fileFormat, object password, object writeResPassword,
            object readOnlyRecommended, object createBackup, XlSaveAsAccessMode accessMode, object conflictResolution,
            object addToMru, object textCodepage, object textVisualLayout, object local)
        {
            // Any format but xlCSV throws here, while Excel saves in many formats.
            if (!(fileFormat is XlFileFormat.xlCSV))
            {
                throw new NotSupportedException(fileFormat.ToString());
            }
            var formatter = new DataFormatter();
            var evaluator = this.Book.GetCreationHelper().CreateFormulaEvaluator();
            var csv = new StringBuilder();
            ISheet sheet = this.Book.GetSheetAt(0);
            for (int r = 0; r <= sheet.LastRowNum; r++)
            {
                IRow row = sheet.GetRow(r);
                int count = row == null ? 0 : Math.Max((int)row.LastCellNum, 0);
                var fields = Enumerable.Range(0, count).Select(c => formatter.FormatCellValue(row.GetCell(c), evaluator));
                csv.AppendLine(string.Join(",", fields.Select(Quote)));
            }
            File.WriteAllText((string)fileName, csv.ToString(), Encoding.Default);
        }

        /// <summary>
        /// An empty body: saveChanges and fileName are ignored, whereas Excel closes the workbook
        /// and can save it.
        /// </summary>
        public void Close(object saveChanges, object fileName, object routeWorkbook)
        {
        }

        private static string Quote(string field)
        {
            return field.IndexOfAny(new[] { ',', '"', '\r', '\n' }) < 0 ? field : "\"" + field.Replace("\"", "\"\"") + "\"";
        }
    }

    /// <summary>
    /// The sheets of a workbook, 1-based as in Excel.
    /// </summary>
    public class Sheets
    {
        private readonly Workbook workbook;

        internal Sheets(Workbook workbook)
        {
            this.workbook = workbook;
        }

        public int Count => this.workbook.Book.NumberOfSheets;

        /// <summary>
        /// The index must be an int here; Excel also accepts a sheet name.
        /// </summary>
        public Worksheet this[object index] => new Worksheet(this.workbook, this.workbook.Book.GetSheetAt((int)index - 1));
    }

    public class Worksheet
    {
        private readonly Workbook workbook;
        private readonly ISheet sheet;

        internal Worksheet(Workbook workbook, ISheet sheet)
        {
            this.workbook = workbook;
            this.sheet = sheet;
        }

        public Range UsedRange
        {
            get
            {
                var rows = Enumerable.Range(0, this.sheet.LastRowNum + 1).Select(this.sheet.GetRow)
                    .Where(r => r != null && r.LastCellNum > 0).ToList();
                if (rows.Count == 0)
                {
                    return new Range(1, 1);
                }
                return new Range(rows.Last().RowNum - rows.First().RowNum + 1,
                    rows.Max(r => r.LastCellNum) - rows.Min(r => r.FirstCellNum));
            }
        }

        /// <summary>
        /// Copies the sheet's cells, as the sheet shows them, into a new sheet placed before the given one.
        /// </summary>
        public void Copy(object before)
        {
            var target = (Worksheet)before;
            IWorkbook book = target.workbook.Book;
            var formatter = new DataFormatter();
            var evaluator = this.workbook.Book.GetCreationHelper().CreateFormulaEvaluator();
            // As Excel does, a name already in the target workbook gets " (2)".
            string name = book.GetSheetIndex(this.sheet.SheetName) < 0 ? this.sheet.SheetName : this.sheet.SheetName + " (2)";
            ISheet copy = book.CreateSheet(name);
            foreach (IRow row in Enumerable.Range(0, this.sheet.LastRowNum + 1).Select(this.sheet.GetRow).Where(r => r != null))
            {
                IRow newRow = copy.CreateRow(row.RowNum);
                foreach (ICell cell in row.Cells)
                {
                    // Cells are copied as formatted text, so formulas and styles are lost, unlike
                    // Excel's Worksheet.Copy.
                    newRow.CreateCell(cell.ColumnIndex).SetCellValue(formatter.FormatCellValue(cell, evaluator));
                }
            }
            book.SetSheetOrder(name, book.GetSheetIndex(target.sheet));
        }

        public void Delete()
        {
            IWorkbook book = this.workbook.Book;
            book.RemoveSheetAt(book.GetSheetIndex(this.sheet));
        }
    }

    public class Range
    {
        internal Range(int rowCount, int columnCount)
        {
            this.Rows = new RangeItems(rowCount);
            this.Columns = new RangeItems(columnCount);
        }

        public RangeItems Rows { get; }

        public RangeItems Columns { get; }
    }

    public class RangeItems
    {
        internal RangeItems(int count)
        {
            this.Count = count;
        }

        public int Count { get; }
    }
}
