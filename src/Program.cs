/*
 * Converts each XML file named on the command line into spreadsheets, one per table that
 * DataSet.ReadXml infers from the file. For each input it sets the shared AppSetting path and
 * batch flag and clears the ConversionSetting flags, in that order, because TestXMLFile reads them
 * and reports through them. It then prints the encoding held in row 0 of the settings table
 * together with the flags. Finally it parses the corrected text and hands each table to CExport.
 */
using System;
using System.Data;
using System.IO;
using System.Windows.Forms;
using XML_Converter.Functions;

namespace XML_Converter
{
    /// <summary>
    /// Converts XML files to Excel: XML_Converter.exe &lt;xls|xlsx&gt; &lt;output folder&gt; &lt;input.xml&gt; [&lt;input.xml&gt; ...]
    /// The files after the first are read in batch mode, with the encoding found in the first.
    /// </summary>
    static class Program
    {
        [STAThread]
        public static void Main(string[] args)
        {
            // Without at least a format, a folder and one input file there is nothing to convert,
            // so it prints the usage and returns.
            if (args.Length < 3)
            {
                Console.WriteLine("Usage: XML_Converter.exe <xls|xlsx> <output folder> <input.xml> [<input.xml> ...]");
                return;
            }
            string strExcelVersion = args[0];
            string strOutputFolder = args[1];

            for (int int_FileIndex = 2; int_FileIndex < args.Length; int_FileIndex++)
            {
                AppSetting.strInputFilePath = args[int_FileIndex];
                // Only the first file, at index 2, runs outside batch mode; every later file is
                // read with the encoding stored while reading the first.
                AppSetting.boolBatchRunning = int_FileIndex > 2;
                // The flags are static and are cleared per file, or a missing declaration in one
                // file would be reported for the next.
                ConversionSetting.boolXMLDeclarationMissing = false;
                ConversionSetting.boolXMLEncodingMissing = false;
                string strFileContents = new TestXMLFileAndCorrect().TestXMLFile();

                Console.WriteLine(AppSetting.strInputFilePath + ": " + ConversionSetting.dsC.Tables["DataTableSetting"].Rows[0]["Encoding"]
                    + (ConversionSetting.boolXMLDeclarationMissing ? ", XML declaration missing" : "")
                    + (ConversionSetting.boolXMLEncodingMissing ? ", encoding missing" : ""));
                try
                {
                    DataSet ds = new DataSet();
                    ds.ReadXml(new StringReader(strFileContents));
                    foreach (DataTable dt in ds.Tables)
                    {
                        // The format argument becomes the extension unchanged; for example,
                        // "a.xml" with table "Kunde" and "xlsx" gives "a_Kunde.xlsx" in the output
                        // folder.
                        string strFilePath = Path.Combine(strOutputFolder, Path.GetFileNameWithoutExtension(AppSetting.strInputFilePath) + "_" + dt.TableName + "." + strExcelVersion);
                        CExport.ExportToExcel(strFilePath, dt, dt.TableName, strExcelVersion);
                    }
                }
                catch (Exception ex)
                {
                    // A failing file is reported in a message box and the loop goes on with the
                    // next file.
                    MessageBox.Show(ex.Message);
                }
            }
        }
    }
}
