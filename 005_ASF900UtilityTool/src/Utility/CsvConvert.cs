/*
 * Writes a DataTable to a CSV file in UTF-8 without a byte order mark, one CRLF-terminated line
 * per row, optionally preceded by a line of column captions. Each field goes through
 * EncloseDoubleQuotesIfNeed. That method asks NeedEncloseDoubleQuotes whether quoting is required
 * and then lets EncloseDoubleQuotes wrap the value and double its inner quotes. Errors are only
 * printed to the console, so the caller receives no sign of failure.
 */
using System;
using System.Data;
using System.IO;
using System.Text;

namespace ASF900UtilityTool.Utility
{
    class CsvConvert
    {
        private static CsvConvert instance;
        public static CsvConvert Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new CsvConvert();
                }
                return instance;
            }
        }

        public void ConvertDataTableToCsv(DataTable dt, string csvPath, bool writeHeader)
        {
            StreamWriter writer = null;

            try
            {
                // false overwrites an existing file instead of appending. UTF8Encoding(false)
                // leaves out the byte order mark.
                writer = new StreamWriter(csvPath, false, new UTF8Encoding(false));

                // Header and data rows share the column count, so every line has the same number
                // of fields.
                int columCount = dt.Columns.Count;
                int lastColumIndex = columCount - 1;

                //写表头
                if (writeHeader)
                {
                    for (int i = 0; i < columCount; i++)
                    {
                        string columCaption = dt.Columns[i].Caption;
                        columCaption = EncloseDoubleQuotesIfNeed(columCaption);
                        writer.Write(columCaption);

                        // A comma follows every column except the last, so three columns give
                        // "a,b,c" with no trailing separator.
                        if (lastColumIndex > i)
                        {
                            writer.Write(',');
                        }
                    }
                    writer.Write("\r\n");
                }


                //写内容
                foreach (DataRow row in dt.Rows)
                {
                    for (int i = 0; i < columCount; i++)
                    {
                        // A DBNull cell turns into an empty string here, so null values are
                        // written as empty fields.
                        string field = row[i].ToString();
                        field = EncloseDoubleQuotesIfNeed(field);
                        writer.Write(field);

                        if (lastColumIndex > i)
                        {
                            writer.Write(',');
                        }
                    }
                    writer.Write("\r\n");
                }
                writer.Close();
            }
            catch (Exception e)
            {
                Console.WriteLine("ConvertDataTableToCsv: " + e.Message);
            }
        }
        public void ConvertListViewToCsv(DataTable dt, string csvPath, bool writeHeader)
        {

        }

        /// <summary>
        /// Leaves ordinary values untouched and quotes only those that NeedEncloseDoubleQuotes
        /// flags.
        /// </summary>
        private string EncloseDoubleQuotesIfNeed(string field)
        {
            if (NeedEncloseDoubleQuotes(field))
            {
                return EncloseDoubleQuotes(field);
            }
            return field;
        }

        /// <summary>
        /// For example, He said "hi" becomes "He said ""hi""": each inner quote is doubled and the
        /// whole value is wrapped in one pair.
        /// </summary>
        private string EncloseDoubleQuotes(string field)
        {
            if (field.IndexOf('"') > -1)
            {
                //将字段值"改为""
                field = field.Replace("\"", "\"\"");
            }
            return "\"" + field + "\"";
        }
        /// <summary>
        /// A quote, comma, CR or LF inside the value would otherwise split or end the field early.
        /// Leading or trailing spaces and tabs are quoted so the reader keeps them as part of the
        /// value. For example, " x" is written as " x" inside quotes.
        /// </summary>
        private bool NeedEncloseDoubleQuotes(string field)
        {

            return field.IndexOf('"') > -1 ||           //值中包含"
                   field.IndexOf(',') > -1 ||       //值中包含逗号
                   field.IndexOf('\r') > -1 ||      //值中包含\r
                   field.IndexOf('\n') > -1 ||      //值中包含\n      
                   field.StartsWith(" ") ||         //前导空格
                   field.StartsWith("\t") ||        //前导tab
                   field.EndsWith(" ") ||           //后导空格
                   field.EndsWith("\t");            //后导tab                    

        }
    }
}
