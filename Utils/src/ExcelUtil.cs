/*
 * Converts spreadsheet data to and from DataTables. Import runs ImportByNPOI: Open picks the
 * workbook format from the extension, retrying with the other format on failure. Each cell is then
 * read as displayed text, with GetValue as a fallback, and trailing empty rows are trimmed.
 * ImportByOffice instead runs Read. GetCSVFile drives an Excel instance from GetApplication to
 * save one sheet as a temporary CSV, and GetDataTableFromCSVFile parses it. Both routes name
 * columns by letter from A, cap rows and columns by the max arguments and report the uncapped size
 * through the out parameters. Export writes a table to the binary .xls format.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;
using NPOI.XSSF.UserModel;
using NPOI.XSSF.Util;
using System.Threading.Tasks;
using System.Drawing.Imaging;
using System.Reflection;

namespace Utils
{
    /// <summary>
    /// Excel操作工具
    /// </summary>
    public class ExcelUtil
    {
        /// <summary>
        /// 获取数据
        /// </summary>
        /// <param name="dt"></param>
        /// <param name="colName"></param>
        /// <param name="row"></param>
        /// <returns></returns>
        public static string GetData(DataTable dt, string colName, int row)
        {
            // Rows are looked up one position below the given index, so callers pass a 1-based row
            // number.
            if (dt == null || row < 1 || dt.Rows.Count < row || string.IsNullOrEmpty(colName))
            {
                return string.Empty;
            }

            // Stays empty and is returned when no column name matches.
            string value = string.Empty;
            // Example: row 3 reads dt.Rows[2]; the guard above has already rejected values above
            // Rows.Count.
            row--;
            for (int i = 0; i < dt.Columns.Count; i++)
            {
                // Equals here is ordinal and case-sensitive, so "a" does not match a column named
                // "A"; the first matching column wins.
                if (dt.Columns[i].ColumnName.Equals(colName))
                {
                    // A DBNull cell gives an empty string through ToString.
                    return dt.Rows[row][i].ToString();
                }
            }

            return value;
        }

        /// <summary>
        /// 取出列
        /// </summary>
        /// <param name="dt"></param>
        /// <returns></returns>
        public static List<string> GetColumns(DataTable dt)
        {
            // A null table yields null, not an empty list.
            if (dt == null)
            {
                return null;
            }

            List<string> cs = new List<string>(dt.Columns.Count);
            foreach (DataColumn dc in dt.Columns)
            {
                cs.Add(dc.ColumnName);
            }

            return cs;
        }

        /// <summary>
        /// With no column name this counts all rows; otherwise it counts rows up to the last one
        /// whose value in that column is non-empty.
        /// </summary>
        public static int GetRowCount(DataTable dt, string columnName = "")
        {
            if (dt == null)
            {
                return 0;
            }
            if (string.IsNullOrEmpty(columnName))
            {
                return dt.Rows.Count;
            }
            var count = dt.Rows.Count;
            // Field<string> casts each value, so the column must hold strings or nulls; DBNull
            // comes back as null.
            var list = dt.AsEnumerable().Select(d => d.Field<string>(columnName)).ToList();

            // Only trailing empties are dropped. Example: "x", "", "y", "" gives 4 - 1 = 3,
            // because the loop stops at "y" and the interior empty row still counts.
            for (var i = list.Count - 1; i >= 0; i--)
            {

                if (!string.IsNullOrEmpty(list[i]))
                {
                    break;
                }
                count--;
            }
            return count;
        }

        /// <summary>
        /// 输出Excel
        /// </summary>
        /// <param name="dt"></param>
        /// <param name="fullFileName">全路径（文件名）</param>
        /// <param name="sheetName">Excel 工作表名称</param>
        /// <returns></returns>
        public static bool Export(DataTable dt, string fullFileName, string sheetName = "Sheet1")
        {
            // Rows are written from sheet row 0 with no header row, so column names are not
            // exported; every value is written as its ToString text.
            if (string.IsNullOrEmpty(fullFileName))
            {
                return false;
            }
            HSSFWorkbook wb = null;
            FileStream fileStream = null;
            try
            {
                // FileMode.Create overwrites an existing file; HSSFWorkbook writes the binary .xls
                // format whatever extension the path has.
                fileStream = new FileStream(fullFileName, FileMode.Create);

                wb = new HSSFWorkbook();
                var sheet = wb.CreateSheet(sheetName);
                IRow row;
                for (var r = 0; r < dt.Rows.Count; r++)
                {
                    row = sheet.CreateRow(r);
                    for (var c = 0; c < dt.Columns.Count; c++)
                    {
                        // DBNull values become empty cells through ToString.
                        row.CreateCell(c).SetCellValue((dt.Rows[r].ItemArray[c].ToString()));
                    }
                }
                wb.Write(fileStream);

                return true;
            }
            catch (Exception ex)
            {
                // The rethrown exception carries only the original message, not its type or stack
                // trace.
                throw new Exception(ex.Message);
            }
            finally
            {
                // The stream is released whether writing succeeded or threw.
                if (fileStream != null)
                {
                    fileStream.Dispose();
                    fileStream.Close();
                }
            }
        }

        /// <summary>
        /// 取得Excel 文件中工作表
        /// </summary>
        /// <param name="filePath"></param>
        /// <returns></returns>
        public static List<string> GetSheets(string filePath)
        {
            // Any failure is logged and yields null, including an unsupported extension: Open then
            // returns null and NumberOfSheets throws.
            try
            {
                List<string> rtn = new List<string>();
                var wb = Open(filePath);
                //取得 excel 中工作簿数量
                var icount = wb.NumberOfSheets;
                // Names come in sheet index order, the same order ImportByNPOI's sheetsIndex uses.
                for (var i = 0; i < icount; i++)
                {
                    rtn.Add(wb.GetSheetName(i));
                }
                return rtn;
            }
            catch (System.Exception ex)
            {
                LogUtil.Log(ex, "");
            }
            return null;
        }

        private static IWorkbook OpenAsXSSF(string filePath)
        {
            // FileShare.ReadWrite allows opening a file that another process still holds open for
            // writing; the stream is disposed as soon as the constructor returns.
            using (var file = new FileStream(filePath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            {
                XSSFWorkbook wb = new XSSFWorkbook(file);
                return wb;
            }
        }

        private static IWorkbook OpenAsHSSF(string filePath)
        {
            using (var file = new FileStream(filePath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            {
                HSSFWorkbook wb = new HSSFWorkbook(file);
                return wb;
            }
        }

        /// <summary>
        /// The extension is lower-cased, so ".XLSX" matches; any extension other than .xlsx or .xls
        /// returns null.
        /// </summary>
        private static IWorkbook Open(string filePath)
        {
            var file = new FileInfo(filePath);
            var ext = file.Extension.ToLower();

            IWorkbook wb = null;

            // A file whose content does not match its extension is retried with the other format;
            // if that also throws, its exception propagates to the caller.
            if (ext == ".xlsx")
            {
                try
                {
                    wb = OpenAsXSSF(filePath);
                }
                catch (System.Exception)
                {
                    wb = OpenAsHSSF(filePath);
                }
            }
            else if (ext == ".xls")
            {
                try
                {
                    wb = OpenAsHSSF(filePath);
                }
                catch (System.Exception)
                {
                    wb = OpenAsXSSF(filePath);
                }
            }
            return wb;
        }

        /// <summary>
        /// 取得单元格类型
        /// </summary>
        /// <param name="cell"></param>
        /// <returns></returns>
        private static string GetValue(ICell cell)
        {
            // Fallback reader used when DataFormatter fails. Every value that cannot be read comes
            // back as an empty string after logging, never as an exception.
            try
            {
                if (cell == null)
                {
                    return string.Empty;
                }
                switch (cell.CellType)
                {
                    case CellType.Unknown:
                        try
                        {
                            return cell.StringCellValue;
                        }
                        catch (System.Exception ex)
                        {
                            LogUtil.Log(ex, "");
                        }
                        break;
                    case CellType.Numeric:
                        // Uses the current culture's number format; date-formatted cells are
                        // numeric, so they come out as serial numbers here.
                        return cell.NumericCellValue.ToString();
                    case CellType.String:
                        return cell.StringCellValue;
                    case CellType.Formula:
                        try
                        {
                            // A cached numeric result is read as a number, any other cached type
                            // as text; if reading it throws, control falls to the empty-string
                            // return below.
                            return cell.CachedFormulaResultType == CellType.Numeric ? cell.NumericCellValue.ToString() : cell.StringCellValue;
                        }
                        catch (System.Exception ex)
                        {
                            LogUtil.Log(ex, "");
                        }
                        break;
                    case CellType.Blank:
                        return string.Empty;
                    case CellType.Boolean:
                        return cell.BooleanCellValue.ToString();
                    case CellType.Error:
                        // ErrorCellValue is a numeric error code, so the result is that code's
                        // digits, not the error text shown in the sheet.
                        return cell.ErrorCellValue.ToString();
                    default:
                        break;
                }
            }
            catch (System.Exception ex)
            {
                LogUtil.Log(ex, "");
            }
            return string.Empty;
        }


        /// <summary>
        /// 导入Excel 数据
        /// </summary>
        /// <param name="filePath"></param>
        /// <param name="maxColumnCount"></param>
        /// <param name="maxRowCount"></param>
        /// <param name="actualColumnCount"></param>
        /// <returns></returns>
        public static DataTable Import(string filePath, int sheetsIndex,
            int maxColumnCount, int maxRowCount,
            out int actualColumnCount, out int actualRowCount)
        {
            // Wraps ImportByNPOI so that failures are logged instead of thrown: the caller gets
            // null and both counts as 0.
            DataTable dt = null;
            LogUtil.Debug("开始导入");

            try
            {
                dt = ImportByNPOI(filePath, sheetsIndex, maxColumnCount, maxRowCount,
                     out actualColumnCount, out actualRowCount);
                LogUtil.Debug("成功导入");
            }
            catch (Exception ex)
            {
                LogUtil.Debug(ex.ToString());
                LogUtil.Debug("导入失败");
                // Out parameters must be assigned on this path too before the method can return.
                actualColumnCount = 0;
                actualRowCount = 0;
            }

            return dt;
        }


        /// <summary>
        /// 导入Excel 数据
        /// </summary>
        /// <param name="filePath"></param>
        /// <param name="sheetsIndex">表序号</param>
        /// <param name="maxColumnCount"></param>
        /// <param name="maxRowCount"></param>
        /// <param name="actualColumnCount"></param>
        /// <returns></returns>
        public static DataTable ImportByNPOI(string filePath, int sheetsIndex,
            int maxColumnCount, int maxRowCount,
            out int actualColumnCount, out int actualRowCount)
        {
            DataTable dt = null;
            DataRow dr = null;
            ISheet sheet = null;
            IRow row = null;
            ICell cell = null;
            // Starting at 0 imports the header row itself as the first data row; the header only
            // decides how many columns exist.
            int rowBeginIndex = 0;
            actualColumnCount = 0;
            actualRowCount = 0;

            // A null workbook (unsupported extension) skips all the work below, returning null
            // with both counts 0.
            var wb = Open(filePath);

            if (wb != null)
            {
                // GetSheetAt throws for an index outside the sheet range; Import turns that into a
                // null result.
                sheet = wb.GetSheetAt(sheetsIndex);
                // The evaluator lets FormatCellValue show computed formula results instead of
                // formula text.
                var fe = wb.GetCreationHelper().CreateFormulaEvaluator();
                // Formats values as the sheet displays them under the current UI culture.
                var df = new NPOI.SS.UserModel.DataFormatter(System.Globalization.CultureInfo.CurrentUICulture,true);
                dt = new DataTable(sheet.SheetName);

                if (sheet != null)
                {
                    // LastRowNum is a 0-based index, so adding 1 gives the row count.
                    int rowCount = sheet.LastRowNum + 1;

                    if (rowCount > 0)
                    {
                        // Reports the full sheet size before capping. Example: 500 rows with
                        // maxRowCount 100 reports 500 but reads only rows 0 to 99.
                        actualRowCount = rowCount;
                        rowCount = Math.Min(rowCount, maxRowCount);
                        IRow headerRow = sheet.GetRow(0);

                        // A missing first row returns null even though actualRowCount is already
                        // set.
                        if (headerRow == null)
                        {
                            return null;
                        }
                        // LastCellNum is one past the last cell index. Example: header cells in A
                        // to E give 5, then capped by maxColumnCount.
                        int cellCount = headerRow.LastCellNum;
                        actualColumnCount = cellCount;
                        cellCount = Math.Min(cellCount, maxColumnCount);
                        // Names follow the character codes after 'A', so a 27th column is named
                        // '['.
                        var columnLetter = 'A';
                        // One column per sheet column from A, because rows place cells by sheet index.
                        for (short j = 0; j < cellCount; j++)
                        {
                            dt.Columns.Add(new DataColumn((columnLetter).ToString()));
                            columnLetter = (char)(columnLetter + 1);
                        }

                        // Cells to the right of the header's width are dropped, because the inner
                        // loop stops at dt.Columns.Count.
                        for (int i = (rowBeginIndex); i < rowCount; ++i)
                        {
                            row = sheet.GetRow(i);
                            if (row != null)
                            {
                                // Rows without cells are skipped, so table row positions can fall
                                // behind sheet row numbers.
                                if (row.Cells == null || row.Cells.Count == 0)
                                {
                                    continue;
                                }
                                dr = dt.NewRow();

                                // Columns before FirstCellNum stay DBNull; the j >= 0 check skips
                                // the negative FirstCellNum reported by a row with no cells.
                                for (short j = row.FirstCellNum; j < dt.Columns.Count; j++)
                                {
                                    if (j >= 0)
                                    {
                                        cell = row.GetCell(j);
                                        if (cell == null)
                                        {
                                            dr[j] = string.Empty;
                                        }
                                        else
                                        {
                                            // Gives the displayed text. Example: a numeric 0.5
                                            // with a percent format becomes "50%" rather than
                                            // "0.5".
                                            try { dr[j] = df.FormatCellValue(cell, fe); }
                                            catch (System.Exception ex){
                                                LogUtil.Log(ex, "");
                                                // Falls back to the raw value, so this cell loses
                                                // its display formatting.
                                                dr[j] = GetValue(cell);

                                            }
                                        }
                                    }
                                }

                                dt.Rows.Add(dr);
                            }
                        }
                    }
                }
            }
            // Removes trailing rows in which every column is empty, stopping at the last row that
            // holds any value. With no workbook (another extension) dt stays null.
            for (var i = (dt?.Rows.Count ?? 0) - 1; i >= 0; i--)
            {
                // A value counts as empty when its text is empty; DBNull and "" both qualify.
                var emptyColumnCount = 0;
                var resRow = dt.Rows[i];
                for (var j = 0; j < dt.Columns.Count; j++)
                {
                    if (string.IsNullOrEmpty(resRow[j].ToString()))
                    {
                        emptyColumnCount++;
                    }
                }
                // Any non-empty column ends the trim, so empty rows between data rows are kept.
                if (emptyColumnCount < dt.Columns.Count)
                {
                    break;
                }
                // Removing from the end keeps index i - 1 valid for the next pass.
                dt.Rows.Remove(resRow);
            }

            return dt;
        }

        /// <summary>
        /// 导入Excel 数据(微软Office组件)
        /// </summary>
        /// <param name="filePath"></param>
        /// <param name="maxColumnCount"></param>
        /// <param name="maxRowCount"></param>
        /// <param name="actualColumnCount"></param>
        /// <returns></returns>
        public static DataTable ImportByOffice(string filePath, int sheetsIndex,
            int maxColumnCount, int maxRowCount,
            out int actualColumnCount, out int actualRowCount)
        {
            // Same contract as ImportByNPOI, but it needs Excel installed and runs it through
            // automation.
            DataTable dt = Read(filePath, sheetsIndex, maxColumnCount, maxRowCount,
                out actualColumnCount, out actualRowCount);

            return dt;
        }
        /// <summary>
        /// Excel文件转DataTable
        /// </summary>
        /// <param name="filePath">文件路径</param>
        /// <param name="sheetIndex">工作表索引（0为第一个页即Sheet1）</param>
        /// <param name="maxColumnCount"></param>
        /// <param name="maxRowCount"></param>
        /// <param name="actualColumnCount"></param>
        /// <returns>DataTable</returns>
        public static DataTable Read(string filePath, int sheetIndex,
            int maxColumnCount, int maxRowCount, out int actualColumnCount, out int actualRowCount)
        {
            // The temporary CSV is deleted also when parsing it throws.
            string csvfilePath = GetCSVFile(filePath, sheetIndex,
                out actualColumnCount, out actualRowCount);
            try
            {
                DataTable dt = GetDataTableFromCSVFile(csvfilePath,
                    maxColumnCount, maxRowCount);
                return dt;
            }
            finally
            {
                // If GetCSVFile itself throws, this block is never reached, because that call sits
                // before the try; on that path the method writes no file.
                File.Delete(csvfilePath);
            }
        }

        /// <summary>
        /// 获取csv文件
        /// </summary>
        /// <param name="excelFilePath">Excel文件路径</param>
        /// <param name="sheetIndex">工作表索引</param>
        /// <returns>csv文件所在的路径</returns>
        private static string GetCSVFile(string excelFilePath, int sheetIndex,
            out int actualColumnCount, out int actualRowCount)
        {
            // Throws if Excel does not start within 3000 ms.
            Microsoft.Office.Interop.Excel.Application app = GetApplication(3000);

            try
            {
                // excel 应用程序
                // not displaying any warning dialogs.
                app.DisplayAlerts = false;

                // Excel's Worksheets collection is 1-based, so index 0 from callers becomes 1.
                sheetIndex = sheetIndex + 1;

                // Every open option is left at Excel's default.
                Microsoft.Office.Interop.Excel.Workbook innerWorkBook = app.Workbooks.Open(
                    excelFilePath,
                    Type.Missing, // UpdateLinks
                    Type.Missing, // ReadOnly
                    Type.Missing, // Format
                    Type.Missing, // Password
                    Type.Missing, // WritResPassword
                    Type.Missing, // IgnoreReadOnlyRecommended
                    Type.Missing, // Origin
                    Type.Missing, // Delimiter
                    Type.Missing, // Editable
                    Type.Missing, // Notify
                    Type.Missing, // Converter
                    Type.Missing, // AddToMru
                    Type.Missing, // Local
                    Type.Missing); // CorruptLoad


                // 创建新的工作簿
                Microsoft.Office.Interop.Excel.Workbook csvWorkBook = app.Workbooks.Add(1);

                Microsoft.Office.Interop.Excel.Worksheet innerSheet = innerWorkBook.Worksheets[sheetIndex];

                // UsedRange starts at the first used cell, not at A1. Example: data in C3:E10
                // gives 3 columns and 8 rows.
                actualColumnCount = innerSheet.UsedRange.Columns.Count;
                actualRowCount = innerSheet.UsedRange.Rows.Count;

                // Copying before the new workbook's first sheet makes the copy Sheets[1] and
                // shifts the blank sheets to index 2 and above, which the loop then deletes.
                innerSheet.Copy(csvWorkBook.Sheets[1]);
                // Remove all extra tables.
                while (csvWorkBook.Sheets.Count > 1)
                {
                    csvWorkBook.Sheets[2].Delete();
                }

                // A GUID name keeps concurrent conversions from writing the same temporary file.
                string csvPath = Path.Combine(Path.GetTempPath(),
                    Guid.NewGuid().ToString() + ".csv");

                object misValue = System.Reflection.Missing.Value;
                // CSV saving writes a single sheet, which is why the workbook was reduced to the
                // copied sheet.
                csvWorkBook.SaveAs(csvPath,
               Microsoft.Office.Interop.Excel.XlFileFormat.xlCSV, misValue, misValue,
               false, false, Microsoft.Office.Interop.Excel.XlSaveAsAccessMode.xlNoChange, misValue, false, misValue, misValue, true);
                csvWorkBook.Close(Type.Missing, Type.Missing, Type.Missing);
                innerWorkBook.Close(Type.Missing, Type.Missing, Type.Missing);
                // Excel is quit on success before the path is returned; Read deletes the file
                // after parsing.
                app.Quit();

                return csvPath;
            }
            catch (Exception ex)
            {
                // Excel is asked to quit before the exception propagates.
                app.Quit();
                throw ex;
            }
        }

        /// <summary>
        /// 启动excel程序（优化响应速度）
        /// </summary>
        /// <param name="timeOut"></param>
        /// <returns></returns>
        private static Microsoft.Office.Interop.Excel.Application GetApplication(int timeOut = 3000)
        {
            // Starts Excel on a worker task and polls every 10 ms until the task flags completion
            // or timeOut ms pass. With 3000 ms that is roughly 300 polls at most.
            DateTime dtBegin = DateTime.Now;
            Microsoft.Office.Interop.Excel.Application excelApp = null;
            bool isInitialize = false;
            var task = Task.Factory.StartNew(() =>
            {
                try {
                    excelApp = new Microsoft.Office.Interop.Excel.Application();
                } catch (System.Exception ex) {
                    LogUtil.Log(ex, "");
                }

                // Set even when creation threw, so a failed start ends the wait early instead of
                // running out the timeout.
                isInitialize = true;
                return;
            });
            while (!isInitialize)
            {
                var elapsedTime = (DateTime.Now - dtBegin).TotalMilliseconds;
                if (elapsedTime >= timeOut)
                {
                    break;
                }
                Thread.Sleep(10);
            }
            if (excelApp == null)
            {
                // Reached both when creation failed and when it had not finished in time; an
                // instance created later is not returned but quit once the task ends.
                task.ContinueWith(t => excelApp?.Quit());
                throw new Exception("未能启动excel程序");
            }
            // Only a fully created instance reaches here; the caller owns it and must quit it.
            return excelApp;
        }

        /// <summary>
        /// CSV文件转换成 DataTable
        /// </summary>
        /// <param name="csvFilePath">CSV文件路径</param>
        /// <returns>返回DataTable</returns>
        /// <remarks>注:csv文件中第一行为表头列</remarks>
        private static System.Data.DataTable GetDataTableFromCSVFile(string csvFilePath,
            int maxColumnCount, int maxRowCount)
        {
            // The first CSV line is a data row as well; it only fixes the column count.
            DataTable dt = new DataTable();
            using (Microsoft.VisualBasic.FileIO.TextFieldParser parser =
                new Microsoft.VisualBasic.FileIO.TextFieldParser(csvFilePath,
                        System.Text.Encoding.Default))
            {
                // Defining delimiters
                parser.SetDelimiters(",");

                // Setting HasFieldsEnclosedInQuotes to true
                // Tells the parser to read the all fields which are enclosed in the delimeters
                parser.HasFieldsEnclosedInQuotes = true;

                // Parsing - Splitting up each line using the delimeters and reading the fields
                string[] fields = parser.ReadFields();
                // An empty file gives a table with no columns and no rows.
                if (fields == null)
                {
                    return dt;
                }
                // Columns are named A, B, C and so on, one per first-line field, capped at
                // maxColumnCount. Example: 8 fields with a cap of 5 give A to E; a cap of 0 or
                // less still yields one column, since the check runs after the first add.
                char tableColStartFrom = 'A';
                int colCount = 0;
                foreach (string field in fields)
                {
                    DataColumn dc = new DataColumn((char)(tableColStartFrom + colCount) + "");
                    dc.AllowDBNull = true;
                    dt.Columns.Add(dc);
                    colCount++;
                    if (colCount >= maxColumnCount)
                    {
                        break;
                    }
                }

                DataRow dr = dt.NewRow();
                int realColCount = colCount;
                // With maxRowCount 0 or less, the table has columns but no rows.
                if (maxRowCount > 0)
                {
                    AddRow(dt, realColCount, dr, fields);
                }

                // rowCount already includes the first line, so at most maxRowCount rows are
                // added.
                int rowCount = 1;
                while (rowCount < maxRowCount && !parser.EndOfData)
                {
                    dr = dt.NewRow();
                    // Lines with more fields than columns lose the extras; shorter lines leave
                    // their trailing columns DBNull.
                    fields = parser.ReadFields();
                    AddRow(dt, realColCount, dr, fields);
                    rowCount++;
                }
            }
            return dt;
        }

        /// <summary>
        /// 增加到数据列中
        /// </summary>
        /// <param name="dataTable">数据表</param>
        /// <param name="columnCount">列数量</param>
        /// <param name="dataRow">行数据</param>
        /// <param name="fieldData">field数据</param>
        private static void AddRow(System.Data.DataTable dataTable, int columnCount,
            System.Data.DataRow dataRow, string[] fieldData)
        {
            // Copies up to the shorter of the field count and the column count, so neither array
            // bound is exceeded.
            for (int j = 0; j < fieldData.Length && j < columnCount; j++)//将数据值，存储到相应列中
            {
                dataRow[j] = (fieldData[j]);
            }
            dataTable.Rows.Add(dataRow);
        }
    }
}
