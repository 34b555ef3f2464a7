/*
 * Runs Main end to end on two files: the first declares ISO-8859-1, the second has no declaration
 * and is written as UTF-8. The test captures the console to check the status lines, then opens
 * each xlsx output to check the "Kunde" sheet.
 */
using System;
using System.IO;
using NPOI.XSSF.UserModel;
using Xunit;

namespace XML_Converter.Tests
{
    public class ProgramTests
    {
        [Fact]
        public void Main_WritesOneSpreadsheetPerTableForEachFile()
        {
            string strFirst = TestXMLFileAndCorrectTests.WriteInput("<?xml version=\"1.0\" encoding=\"ISO-8859-1\"?><Kunden><Kunde><Name>Müller</Name></Kunde></Kunden>", "ISO-8859-1");
            string strSecond = TestXMLFileAndCorrectTests.WriteInput("<Kunden><Kunde><Name>Meier</Name></Kunde></Kunden>", "UTF-8");
            string strOutputFolder = Path.GetTempPath();
            // The console writer is kept so it can be restored after Main has written its status
            // lines into the StringWriter.
            TextWriter consoleOut = Console.Out;
            StringWriter output = new StringWriter();
            Console.SetOut(output);

            Program.Main(new[] { "xlsx", strOutputFolder, strFirst, strSecond });

            Console.SetOut(consoleOut);
            // The second file reports ISO-8859-1 although it was written in UTF-8, because batch
            // mode keeps the first file's encoding; "Meier" is plain ASCII and reads the same
            // either way.
            Assert.Equal(strFirst + ": ISO-8859-1" + Environment.NewLine + strSecond + ": ISO-8859-1, XML declaration missing" + Environment.NewLine, output.ToString());
            Assert.Equal("Müller", ReadName(Path.Combine(strOutputFolder, Path.GetFileNameWithoutExtension(strFirst) + "_Kunde.xlsx")));
            Assert.Equal("Meier", ReadName(Path.Combine(strOutputFolder, Path.GetFileNameWithoutExtension(strSecond) + "_Kunde.xlsx")));
        }

        /// <summary>
        /// Checks that the header cell of sheet "Kunde" is "Name" and returns the first data cell
        /// below it.
        /// </summary>
        private static string ReadName(string strFilePath)
        {
            using (FileStream fs = File.OpenRead(strFilePath))
            {
                XSSFWorkbook w = new XSSFWorkbook(fs);
                Assert.Equal("Name", w.GetSheet("Kunde").GetRow(0).GetCell(0).StringCellValue);
                return w.GetSheet("Kunde").GetRow(1).GetCell(0).StringCellValue;
            }
        }
    }
}
