/*
 * Tests CExport.ExportToExcel by writing a one-row table in both formats, reading it back with
 * NPOI's WorkbookFactory, and checking the header text, bold font and fill colour, and the cell
 * values. A second test checks that a format other than xls or xlsx writes no file.
 */
using System;
using System.Data;
using System.IO;
using NPOI.SS.UserModel;
using Xunit;

namespace XML_Converter.Tests
{
    public class CExportTests
    {
        [Theory]
        [InlineData("xls")]
        [InlineData("xlsx")]
        public void ExportToExcel_WritesATealBoldHeaderAndTextRows(string strExcelVersion)
        {
            DataTable dt = new DataTable();
            dt.Columns.Add("Name");
            dt.Columns.Add("Amount", typeof(int));
            dt.Rows.Add("Müller", 42);
            // A GUID file name in the temp folder keeps runs and theory cases from overwriting
            // each other.
            string strFilePath = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + "." + strExcelVersion);

            CExport.ExportToExcel(strFilePath, dt, "Kunden", strExcelVersion);

            IWorkbook w;
            using (FileStream fs = File.OpenRead(strFilePath)) { w = WorkbookFactory.Create(fs); }
            ISheet sheet = w.GetSheet("Kunden");
            // Row 0 holds the header; cell 1 is the int column, so both header and value check a
            // non-string column.
            ICell headerCell = sheet.GetRow(0).GetCell(1);
            Assert.Equal("Amount", headerCell.StringCellValue);
            Assert.True(w.GetFontAt(headerCell.CellStyle.FontIndex).IsBold);
            Assert.Equal(new byte[] { 38, 177, 154 }, headerCell.CellStyle.FillForegroundColorColor.RGB);
            Assert.Equal("Müller", sheet.GetRow(1).GetCell(0).StringCellValue);
            // The value was added as an int, yet it is expected back as the text cell "42".
            Assert.Equal(CellType.String, sheet.GetRow(1).GetCell(1).CellType);
            Assert.Equal("42", sheet.GetRow(1).GetCell(1).StringCellValue);
        }

        [Fact]
        public void ExportToExcel_WithAnotherVersionWritesNoFile()
        {
            string strFilePath = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".csv");

            CExport.ExportToExcel(strFilePath, new DataTable(), "Kunden", "csv");

            // The test also requires that no exception is thrown for the unknown format.
            Assert.False(File.Exists(strFilePath));
        }
    }
}
