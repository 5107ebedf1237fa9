/*
 * The constructor chosen sets the mode. The writer constructor builds a workbook in memory and
 * puts the header at row 0. Later DataWrite calls append rows at the running rowIndex, and
 * Write2File saves them to the path it is given. The path-only constructor leaves workbook and
 * sheet unset and serves only ExcelToDataTable, which opens its own workbook from filePath.
 */
using System.Collections.Generic;
using System.Data;
using System.IO;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;

namespace MyLib2018
{
    /// <summary>
    /// .xls files through NPOI: a header row and data rows written to "Sheet1", and a sheet read
    /// back into a DataTable.
    /// </summary>
    public class CExcelControl
    {
        private IWorkbook workbook;
        private ISheet sheet;
        /// <summary>
        /// This is the next row to create. It starts at 0 and rises by one on each DataWrite.
        /// </summary>
        private int rowIndex;
        private string filePath;

        /// <summary>
        /// Does nothing when the directory already exists.
        /// </summary>
        public static void CreateDir(string dir)
        {
            if (!Directory.Exists(dir))
                Directory.CreateDirectory(dir);
        }

        public CExcelControl(string dir, List<string> header, string fileName)
        {
            filePath = Path.Combine(dir, fileName);
            workbook = new HSSFWorkbook();
            sheet = workbook.CreateSheet("Sheet1");
            DataWrite(header);
        }

        public CExcelControl(string filePath)
        {
            this.filePath = filePath;
        }

        /// <summary>
        /// Copies the row into the sheet, so the caller may clear and reuse its list.
        /// </summary>
        public void DataWrite(List<string> row)
        {
            // Every cell is written as a string, so numbers appear as text in the sheet.
            IRow r = sheet.CreateRow(rowIndex++);
            for (int i = 0; i < row.Count; i++)
                r.CreateCell(i).SetCellValue(row[i]);
        }

        public void Write2File(string path)
        {
            // FileMode.Create replaces any existing file at that path.
            using (FileStream fs = new FileStream(path, FileMode.Create, FileAccess.Write))
                workbook.Write(fs);
        }

        /// <summary>
        /// Returns null when the file cannot be opened or read, or has no such sheet.
        /// </summary>
        public DataTable ExcelToDataTable(string sheetName, bool firstRowIsHeader)
        {
            try
            {
                IWorkbook wb;
                using (FileStream fs = new FileStream(filePath, FileMode.Open, FileAccess.Read))
                    wb = WorkbookFactory.Create(fs);
                // A null sheetName selects the first sheet.
                ISheet s = sheetName != null ? wb.GetSheet(sheetName) : wb.GetSheetAt(0);
                if (s == null)
                    return null;
                DataTable dt = new DataTable();
                IRow first = s.GetRow(s.FirstRowNum);
                if (first == null)
                    return dt;
                // The width comes from the first row only. LastCellNum is one past the last cell
                // index, so cells A to C give 3. Later cells beyond that width are dropped.
                int cellCount = first.LastCellNum;
                for (int i = 0; i < cellCount; i++)
                {
                    string name = firstRowIsHeader ? first.GetCell(i)?.ToString() : null;
                    // Blank or repeated header names become ColumnN, with N counted from 1; for
                    // example, a second "Name" in the third column becomes Column3.
                    dt.Columns.Add(string.IsNullOrEmpty(name) || dt.Columns.Contains(name) ? "Column" + (i + 1) : name);
                }
                int start = firstRowIsHeader ? s.FirstRowNum + 1 : s.FirstRowNum;
                for (int i = start; i <= s.LastRowNum; i++)
                {
                    IRow row = s.GetRow(i);
                    // This skips rows that were never created, not rows whose cells are blank.
                    if (row == null)
                        continue;
                    DataRow dr = dt.NewRow();
                    for (int j = 0; j < cellCount; j++)
                    {
                        ICell c = row.GetCell(j);
                        // Missing cells become empty strings, so every value in the table is text.
                        dr[j] = c == null ? "" : c.ToString();
                    }
                    dt.Rows.Add(dr);
                }
                return dt;
            }
            catch
            {
                // Any exception while opening or reading gives null, the same result as a missing
                // sheet.
                return null;
            }
        }
    }
}
