using System.Data;

namespace XML_Converter
{
    /// <summary>
    /// Settings of the conversion: row 0 of "DataTableSetting" holds the encoding the input is read
    /// with; the flags tell what TestXMLFile had to add.
    /// </summary>
    static class ConversionSetting
    {
        public static DataSet dsC = CreateDataSetSetting();
        public static bool boolXMLDeclarationMissing = false;
        public static bool boolXMLEncodingMissing = false;

        private static DataSet CreateDataSetSetting()
        {
            DataSet ds = new DataSet();
            DataTable dt = ds.Tables.Add("DataTableSetting");
            dt.Columns.Add("Encoding", typeof(string));
            dt.Rows.Add(dt.NewRow());
            return ds;
        }
    }
}
