/*
 * Writes a DataTable to a new Excel workbook file with NPOI, using the binary format when the
 * version string is "xls" and the OpenXML format when it is "xlsx". Both branches follow the same
 * steps: give every column a fixed width, write a styled header row of column names at row 0,
 * write each data row below it as text cells, then create the file and write the workbook into it.
 * Any other version string writes no file and returns without error.
 */
using System;
using System.IO;
using NPOI.SS.UserModel;
using NPOI.HSSF.UserModel;
using NPOI.XSSF.UserModel;
using System.Data;
using System.Drawing;
using System.Windows.Forms;

namespace XML_Converter
{
    class CExport
    {
        /// <summary>
        /// The version comparison is exact and case-sensitive, so "XLS" or ".xlsx" match neither
        /// branch. An existing file at strFilePath is replaced.
        /// </summary>
        public static void ExportToExcel(string strFilePath, DataTable dt, string strSheetName, string strExcelVersion) 
        {
            if (strExcelVersion == "xls")
            {
                HSSFWorkbook w = new HSSFWorkbook();
                HSSFSheet sheet1 = (HSSFSheet)w.CreateSheet(strSheetName);
                int int_ColumnIndex = 0;
                foreach (DataColumn DC in dt.Columns)
                {
                    // Column width is given in 1/256ths of a character, so 17 * 256 = 4352 makes
                    // each column about 17 characters wide.
                    sheet1.SetColumnWidth(int_ColumnIndex, 17 * 256);
                    int_ColumnIndex = int_ColumnIndex + 1;
                }
                HSSFRow headerRow = (HSSFRow)sheet1.CreateRow(0);
                HSSFCellStyle headerStyle = (HSSFCellStyle)w.CreateCellStyle();
                HSSFPalette palette = w.GetCustomPalette();
                // The binary format refers to colours by palette index, so slot 10 is overwritten
                // with RGB (38, 177, 154) and the header fill then refers to index 10.
                palette.SetColorAtIndex(10, 38, 177, 154);
                headerStyle.FillForegroundColor = 10;
                headerStyle.FillPattern = NPOI.SS.UserModel.FillPattern.SolidForeground;
                HSSFFont headerFont = (HSSFFont)w.CreateFont();
                headerFont.Color = 1;
                headerFont.Boldweight = (short)FontBoldWeight.Bold;
                headerStyle.SetFont(headerFont);

                int_ColumnIndex = 0;
                foreach (DataColumn DC in dt.Columns) 
                {
                    String strColumnName = DC.ColumnName;
                    //Create Headers 
                    HSSFCell cell = (HSSFCell)headerRow.CreateCell(int_ColumnIndex);
                    cell.CellStyle = headerStyle;
                    cell.SetCellValue(strColumnName);
                    int_ColumnIndex = int_ColumnIndex + 1;
                }

                int x;
                // One font and one style are created and shared by every data cell, so the
                // workbook does not gain a new style per cell.
                HSSFFont rowFont = (HSSFFont)w.CreateFont();
                HSSFCellStyle rowStyle = (HSSFCellStyle)w.CreateCellStyle();
                rowStyle.SetFont(rowFont);

                // Sheet rows are offset by one because row 0 holds the headers; for example,
                // DataTable row 0 lands on sheet row 1.
                for (x = 0; x < dt.Rows.Count; x++)
                {
                    // Table Rows
                    HSSFRow entireRow = (HSSFRow)sheet1.CreateRow(x + 1);
                    for (int y = 0; y < dt.Columns.Count; y++)
                    {
                        HSSFCell entireCell = (HSSFCell)entireRow.CreateCell(y);
                        entireCell.CellStyle = rowStyle;
                        // Every value is stored as text via ToString, so numbers and dates lose
                        // their cell type, and a DBNull becomes an empty cell.
                        entireCell.SetCellValue(dt.Rows[x][y].ToString());
                    }
                    // Letting the Windows Forms message loop run once per row keeps the UI
                    // responsive during long exports, but it also lets other UI events run before
                    // the file is written.
                    Application.DoEvents();
                }
                // File.Create overwrites an existing file; the using block closes the stream also
                // when Write throws.
                using (FileStream xls = File.Create(strFilePath))
                {
                    w.Write(xls);
                    xls.Close();
                }
            }
            else if (strExcelVersion == "xlsx")
            {
                // This is the same header colour as the xls branch, but the OpenXML format accepts
                // the RGB value directly, so no palette slot is needed.
                Color ctrlColor = Color.FromArgb(38, 177, 154);

                XSSFWorkbook w = new XSSFWorkbook();
                XSSFSheet sheet1 = (XSSFSheet)w.CreateSheet(strSheetName);
                int int_ColumnIndex = 0;
                foreach (DataColumn DC in dt.Columns)
                {
                    sheet1.SetColumnWidth(int_ColumnIndex, 17 * 256);
                    int_ColumnIndex = int_ColumnIndex + 1;
                }
                XSSFRow headerRow = (XSSFRow)sheet1.CreateRow(0);
                XSSFCellStyle headerStyle = (XSSFCellStyle)w.CreateCellStyle();
                headerStyle.SetFillForegroundColor(new XSSFColor(ctrlColor));
                headerStyle.FillPattern = NPOI.SS.UserModel.FillPattern.SolidForeground;
                XSSFFont headerFont = (XSSFFont)w.CreateFont();
                headerFont.SetColor(new XSSFColor(Color.White));
                headerFont.IsBold = true;
                headerStyle.SetFont(headerFont);

                int_ColumnIndex = 0;
                foreach (DataColumn DC in dt.Columns)
                {
                    String strColumnName = DC.ColumnName;
                    //Create Headers 
                    XSSFCell cell = (XSSFCell)headerRow.CreateCell(int_ColumnIndex);
                    cell.CellStyle = headerStyle;
                    cell.SetCellValue(strColumnName);
                    int_ColumnIndex = int_ColumnIndex + 1;
                }

                int x;
                XSSFFont rowFont = (XSSFFont)w.CreateFont();
                // The data font is explicitly set to black and not bold, so data cells do not take
                // on the header's white bold font.
                rowFont.SetColor(new XSSFColor(Color.Black));
                rowFont.IsBold = false;
                XSSFCellStyle rowStyle = (XSSFCellStyle)w.CreateCellStyle();
                rowStyle.SetFont(rowFont);

                // This loop follows the same row offset and text conversion as the xls branch
                // above.
                for (x = 0; x < dt.Rows.Count; x++)
                {
                    //Table Rows
                    XSSFRow entireRow = (XSSFRow)sheet1.CreateRow(x + 1);
                    for (int y = 0; y < dt.Columns.Count; y++)
                    {
                        XSSFCell entireCell = (XSSFCell)entireRow.CreateCell(y);
                        entireCell.CellStyle = rowStyle;
                        entireCell.SetCellValue(dt.Rows[x][y].ToString());
                    }
                    Application.DoEvents();
                }
                using (FileStream xlsx = File.Create(strFilePath))
                {
                    w.Write(xlsx);
                    xlsx.Close();
                }
            }
        }
    }
}
