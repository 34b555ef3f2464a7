namespace XML_Converter
{
    /// <summary>
    /// The input file in work and whether it is read as a later file of a batch.
    /// </summary>
    static class AppSetting
    {
        public static bool boolBatchRunning = false;
        public static string strInputFilePath = "";
    }
}
