/*
 * Reads the XML file at AppSetting.strInputFilePath and works out its encoding from the
 * declaration in the first 5000 characters. It stores that encoding in row 0 of the shared
 * DataTableSetting table in ConversionSetting.dsC. TestXMLFile then reads the whole file with that
 * encoding, or in batch runs with the encoding already stored in that row. It removes DOCTYPE
 * declarations and checks the XML declaration. A missing declaration or encoding attribute is
 * added with Settings.Default.StandardEncoding and flagged in ConversionSetting.
 */
using System;
using System.Text;
using System.Text.RegularExpressions;
using XML_Converter.Properties;
using XML_Converter;
using System.IO;
using System.Windows.Forms;

namespace XML_Converter.Functions
{
    public class TestXMLFileAndCorrect
    {

        /// <summary>
        /// Fills the Encoding of the datatable
        /// </summary>
        public bool XMLFileContainEncoding()
        {
            // Stays false in batch runs, where the row is left untouched, and after any exception,
            // which is shown in a message box instead of being thrown.
            bool boolEncodingFound = false;
            try
            {
                if (!AppSetting.boolBatchRunning)
                {
                    string strEncoding = "";

                    using (BinaryReader reader = new BinaryReader(File.OpenRead(AppSetting.strInputFilePath)))
                    {
                        // BinaryReader decodes these characters as UTF-8 by default, which is
                        // enough to read the ASCII declaration; a shorter file simply yields fewer
                        // characters.
                        char[] firstCharactersToRead = reader.ReadChars(5000);
                        string input = new string(firstCharactersToRead);
                        // '.' does not match a newline, so the declaration must sit on one line.
                        // The lazy '.*?' in the group ends at the closing quote of the encoding.
                        strEncoding = FindString(input, @"[<][?].* encoding=""(?<encoding>.*?)"".*[?][>]");

                        if (strEncoding != "")
                        {
                            // Row 0 of DataTableSetting must already exist, or the indexer throws
                            // and the message box path is taken.
                            ConversionSetting.dsC.Tables["DataTableSetting"].Rows[0]["Encoding"] = strEncoding;
                            boolEncodingFound = true;
                        }
                        else
                        {
                            ConversionSetting.dsC.Tables["DataTableSetting"].Rows[0]["Encoding"] = Settings.Default.StandardEncoding;
                            boolEncodingFound = false;
                        }
                        reader.Close();
                    }
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
            return boolEncodingFound;
        }



        /// <summary>
        /// Returns the file text, prepared so that it always starts with, or contains, a
        /// declaration that carries an encoding attribute; the two ConversionSetting flags record
        /// which repair was made.
        /// </summary>
        public string TestXMLFile()
        {
            string strVersion = "";
            string strEncoding = "";
            string strStandalone = "";
            StreamReader sr;
            string strNewFileContents = "";

            try
            {
                if (!AppSetting.boolBatchRunning)
                {
                    string strEncoding2 = "";

                    using (BinaryReader reader = new BinaryReader(File.OpenRead(AppSetting.strInputFilePath)))
                    {
                        char[] firstCharactersToRead = reader.ReadChars(5000);
                        string input = new string(firstCharactersToRead);
                        strEncoding2 = FindString(input, @"[<][?].* encoding=""(?<encoding>.*?)"".*[?][>]");

                        if (strEncoding2 != "")
                        {
                            // GetEncoding throws for an unknown name; the catch below then leaves
                            // strNewFileContents empty, so the result becomes just the inserted
                            // declaration.
                            System.Text.Encoding encoding = System.Text.Encoding.GetEncoding(strEncoding2);
                            sr = new StreamReader(AppSetting.strInputFilePath, encoding);
                            ConversionSetting.dsC.Tables["DataTableSetting"].Rows[0]["Encoding"] = strEncoding2;
                        }
                        else
                        {
                            System.Text.Encoding encoding = System.Text.Encoding.GetEncoding(Settings.Default.StandardEncoding);
                            sr = new StreamReader(AppSetting.strInputFilePath, encoding);
                            ConversionSetting.dsC.Tables["DataTableSetting"].Rows[0]["Encoding"] = Settings.Default.StandardEncoding;
                        }
                        reader.Close();
                        using (sr)
                        {
                            strNewFileContents = sr.ReadToEnd();
                            sr.Close();
                        }
                    }
                }
                else
                {
                    // Batch mode depends on Encoding having been filled in by an earlier
                    // interactive call or by the settings themselves.
                    System.Text.Encoding encoding = System.Text.Encoding.GetEncoding(ConversionSetting.dsC.Tables["DataTableSetting"].Rows[0]["Encoding"].ToString());
                    using (sr = new StreamReader(AppSetting.strInputFilePath, encoding))
                    {
                        strNewFileContents = sr.ReadToEnd();
                        sr.Close();
                    }
                }

            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "Error open XML File");
            }

            // DOCTYPE is removed before the declaration is examined, so it never appears in the
            // returned text.
            strNewFileContents = stripDocumentType(strNewFileContents);
            CheckXMLEncoding(strNewFileContents, out strVersion, out strEncoding, out strStandalone);

            // For example, "<root/>" has no declaration, so it becomes "<?xml version=\"1.0\"
            // encoding=\"...\"?><root/>".
            if (strVersion == "")
            {
                strNewFileContents = InsertEncodingInXMLFile(strNewFileContents, Settings.Default.StandardEncoding, true);
                ConversionSetting.boolXMLDeclarationMissing = true;
            }
            // For example, "<?xml version=\"1.0\"?>" yields version "1.0" and no encoding, so only
            // the encoding attribute is inserted.
            if (strVersion != "" && strEncoding == "")
            {
                strNewFileContents = InsertEncodingInXMLFile(strNewFileContents, Settings.Default.StandardEncoding, false);
                ConversionSetting.boolXMLEncodingMissing = true;
            }
            return strNewFileContents;
        }

        /// <summary>
        /// Returns the first capture group, which is the named group when the pattern has only that
        /// one, or "" when nothing matches.
        /// </summary>
        public static string FindString(string input, string strRegex)
        {
            Match match = Regex.Match(input, strRegex);

            if (match.Success)
            {
                return match.Groups[1].Value;
            }
            else
            { return ""; }
        }

        /// <summary>
        /// Searches for the Version and Encoding Number in the head of the xml file
        /// </summary>
        public void CheckXMLEncoding(string strFile, out string strVersion, out string strEncoding, out string strStandalone)
        {
            bool boolFound = false;
            // Patterns go from most to least specific; the first one only matches a standalone
            // value in single quotes, so a double-quoted standalone falls through to the second.
            string strPattern = @"[<][?].*xml version=""(?<version>.*)"" encoding=""(?<encoding>.*)"".{0,3} standalone='(?<standalone>.{2,3})'.*[?][>]";
            string strPattern1 = @"[<][?].*xml version=""(?<version>.*)"" encoding=""(?<encoding>.*?)"".*[?][>]";
            string strPattern2 = @"[<][?].*xml version=""(?<version>.*)"".*[?][>]";

            strVersion = "";
            strEncoding = "";
            strStandalone = "";

            if (!boolFound)
            {
                MatchCollection Matches;
                Matches = Regex.Matches(strFile, strPattern);
                // When several declaration lines match, the values of the last match remain,
                // because each iteration overwrites them.
                foreach (Match Match in Matches)
                {
                    GroupCollection groups = Match.Groups;
                    strVersion = groups["version"].Value;
                    strEncoding = groups["encoding"].Value;
                    strStandalone = groups["standalone"].Value;
                    boolFound = true;
                }
            }
            if (!boolFound)
            {
                MatchCollection Matches;
                Matches = Regex.Matches(strFile, strPattern1);
                foreach (Match Match in Matches)
                {
                    GroupCollection groups = Match.Groups;
                    strVersion = groups["version"].Value;
                    strEncoding = groups["encoding"].Value;
                    boolFound = true;
                }
            }
            if (!boolFound)
            {
                MatchCollection Matches;
                Matches = Regex.Matches(strFile, strPattern2);
                foreach (Match Match in Matches)
                {
                    GroupCollection groups = Match.Groups;
                    strVersion = groups["version"].Value;
                    boolFound = true;
                }
            }
        }


        /// <summary>
        /// Inserts the Encoding Number
        /// </summary>
        public string InsertEncodingInXMLFile(string strFile, string strEncoding, bool boolVersionMissing)
        {

            // The whole declaration is prepended with version 1.0, before any leading whitespace
            // or content.
            if (boolVersionMissing)
            {
                string matchString = "<?xml version=\"1.0\" encoding=\"" + strEncoding + "\"?>";
                strFile = matchString + strFile;
            }
            if (!boolVersionMissing)
            {
                // The encoding goes after the version, before a double-quoted standalone if there
                // is one. Other text is returned unchanged.
                string strPattern = @"([<][?]xml version=[""].+?[""] ?)((?:standalone=[""].+?[""])?[?][>])";
                // Group 1 keeps the trailing space, so "<?xml version=\"1.0\"
                // standalone=\"yes\"?>" becomes "<?xml version=\"1.0\"  encoding=\"X\"
                // standalone=\"yes\"?>", and "<?xml version=\"1.0\"?>" becomes "<?xml
                // version=\"1.0\" encoding=\"X\" ?>".
                strFile = Regex.Replace(strFile, strPattern,
                    m => string.Format(@"{0} encoding=""{1}"" {2}", m.Groups[1], strEncoding, m.Groups[2]));
            }

            return strFile;
        }

        public string stripDocumentType(string strFile)
        {
            // Matches "<!DOCTYPE" in any letter case, then lazily runs to the first whitespace and
            // from there to the first '>', removing that span.
            strFile = Regex.Replace(strFile, @"([<][!]DOCTYPE.*?\s.*?[>])", "", RegexOptions.Multiline | RegexOptions.IgnoreCase);
            return strFile;
        }
    }
}
