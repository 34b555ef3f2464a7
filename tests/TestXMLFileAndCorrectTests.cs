/*
 * Tests TestXMLFileAndCorrect, which works through the static AppSetting and ConversionSetting
 * state, so each test sets the path, the batch flag and any flag or stored encoding it asserts on.
 * WriteInput writes each input in a chosen encoding, so a non-ASCII name like "Müller" only
 * survives if the file is read with the right one. The cases cover reading a declared encoding,
 * adding a missing declaration, batch reading with a stored encoding, recording the encoding,
 * parsing the declaration and inserting an encoding attribute.
 */
using System;
using System.IO;
using System.Text;
using Xunit;
using XML_Converter.Functions;

// AppSetting and ConversionSetting are static state shared by all tests.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace XML_Converter.Tests
{
    public class TestXMLFileAndCorrectTests
    {
        /// <summary>
        /// Writes the text in the given encoding to a new temporary .xml file and returns its path.
        /// </summary>
        internal static string WriteInput(string strText, string strEncoding)
        {
            string strFilePath = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".xml");
            File.WriteAllBytes(strFilePath, Encoding.GetEncoding(strEncoding).GetBytes(strText));
            return strFilePath;
        }

        /// <summary>
        /// Reads and writes the Encoding cell of the shared settings row; it is typed object
        /// because a DataRow cell holds object values.
        /// </summary>
        private static object RowEncoding
        {
            get { return ConversionSetting.dsC.Tables["DataTableSetting"].Rows[0]["Encoding"]; }
            set { ConversionSetting.dsC.Tables["DataTableSetting"].Rows[0]["Encoding"] = value; }
        }

        [Theory]
        [InlineData("ISO-8859-1", "")]
        [InlineData("UTF-8", " standalone=\"yes\"")]
        public void TestXMLFile_ReadsTheDeclaredEncoding(string strEncoding, string strStandalone)
        {
            // Outside batch mode the encoding has to come from the file's own declaration.
            AppSetting.boolBatchRunning = false;
            AppSetting.strInputFilePath = WriteInput("<?xml version=\"1.0\" encoding=\"" + strEncoding + "\"" + strStandalone + "?><a>Müller</a>", strEncoding);

            // Only the end is compared, but "Müller" appears intact only if the bytes were decoded
            // with the declared encoding.
            Assert.EndsWith("?><a>Müller</a>", new TestXMLFileAndCorrect().TestXMLFile());
            Assert.Equal(strEncoding, RowEncoding);
        }

        [Fact]
        public void TestXMLFile_AddsAMissingDeclarationAndRemovesTheDoctype()
        {
            AppSetting.boolBatchRunning = false;
            ConversionSetting.boolXMLDeclarationMissing = false;
            AppSetting.strInputFilePath = WriteInput("<!DOCTYPE a>\n<a>x</a>", "UTF-8");

            // The DOCTYPE line is expected to be replaced by a declaration naming UTF-8, while the
            // newline after it stays.
            Assert.Equal("<?xml version=\"1.0\" encoding=\"UTF-8\"?>\n<a>x</a>", new TestXMLFileAndCorrect().TestXMLFile());
            Assert.True(ConversionSetting.boolXMLDeclarationMissing);
        }

        [Fact]
        public void TestXMLFile_InBatchReadsWithTheStoredEncoding()
        {
            AppSetting.boolBatchRunning = true;
            ConversionSetting.boolXMLEncodingMissing = false;
            // The stored encoding matches the bytes written below, and the file itself declares no
            // encoding.
            RowEncoding = "ISO-8859-1";
            AppSetting.strInputFilePath = WriteInput("<?xml version=\"1.0\"?><a>Müller</a>", "ISO-8859-1");

            // The expected text keeps "Müller" intact and gains an encoding attribute naming UTF-8
            // followed by a space before "?>".
            Assert.Equal("<?xml version=\"1.0\" encoding=\"UTF-8\" ?><a>Müller</a>", new TestXMLFileAndCorrect().TestXMLFile());
            Assert.True(ConversionSetting.boolXMLEncodingMissing);
        }

        [Theory]
        [InlineData("<?xml version=\"1.0\" encoding=\"ISO-8859-1\"?>", true, "ISO-8859-1")]
        [InlineData("<?xml version=\"1.0\" encoding=\"UTF-8\" standalone=\"yes\"?>", true, "UTF-8")]
        [InlineData("<?xml version=\"1.0\"?>", false, "UTF-8")]
        public void XMLFileContainEncoding_RecordsTheEncoding(string strDeclaration, bool boolExpected, string strExpectedEncoding)
        {
            AppSetting.boolBatchRunning = false;
            // Cleared first so that a value left by an earlier test cannot satisfy the assert.
            RowEncoding = "";
            AppSetting.strInputFilePath = WriteInput(strDeclaration + "<a/>", "UTF-8");

            // In the third case no encoding is declared; the method is expected to return false
            // but still store "UTF-8".
            Assert.Equal(boolExpected, new TestXMLFileAndCorrect().XMLFileContainEncoding());
            Assert.Equal(strExpectedEncoding, RowEncoding);
        }

        [Theory]
        [InlineData("<?xml version=\"1.0\" encoding=\"UTF-8\" standalone='yes'?>", "1.0", "UTF-8", "yes")]
        [InlineData("<?xml version=\"1.0\" encoding=\"UTF-8\"?>", "1.0", "UTF-8", "")]
        [InlineData("<?xml version=\"1.0\" encoding=\"UTF-8\" standalone=\"yes\"?>", "1.0", "UTF-8", "")]
        [InlineData("<?xml version=\"1.1\"?>", "1.1", "", "")]
        public void CheckXMLEncoding_ReadsTheDeclaration(string strFile, string strExpectedVersion, string strExpectedEncoding, string strExpectedStandalone)
        {
            string strVersion, strEncoding, strStandalone;
            new TestXMLFileAndCorrect().CheckXMLEncoding(strFile, out strVersion, out strEncoding, out strStandalone);

            Assert.Equal(new[] { strExpectedVersion, strExpectedEncoding, strExpectedStandalone }, new[] { strVersion, strEncoding, strStandalone });
        }

        [Fact]
        public void InsertEncodingInXMLFile_AddsTheEncodingBeforeStandalone()
        {
            // The expected attribute goes between version and standalone, with two spaces before
            // it.
            Assert.Equal("<?xml version=\"1.0\"  encoding=\"UTF-8\" standalone=\"yes\"?><a/>",
                new TestXMLFileAndCorrect().InsertEncodingInXMLFile("<?xml version=\"1.0\" standalone=\"yes\"?><a/>", "UTF-8", false));
        }
    }
}
