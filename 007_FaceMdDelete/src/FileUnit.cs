using log4net;
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace FaceMdDelete
{
    /// <summary>
    /// テキストファイル操作
    /// </summary>
    class FileUnit
    {
        private string _fname = FaceMdDelete.Properties.Settings.Default.FACE_DELETE_FILE;

        /// <summary>
        /// テキストファイルを取得
        /// </summary>
        /// <returns>テキストファイル</returns>
        public List<string> sqlDataGet(ILog logger)
        {
            StreamReader sr = null;
            List<string> retList = new List<string>();

            try
            {
                // The path is built from the process's current directory, so the file must sit in
                // whatever directory the tool is started from.
                sr = new StreamReader(Directory.GetCurrentDirectory() + @"\" + _fname, System.Text.Encoding.UTF8);

                string line;
                // Each line is kept as it is, blank ones included. getDropTable later skips lines
                // without the table prefix.
                while ((line = sr.ReadLine()) != null)
                {
                    retList.Add(line);
                    logger.Debug(line);
                }
            }
            catch (Exception ex)
            {
                // Any read error, such as a missing file or no access, is only logged. Lines read
                // before the error are still returned.
                logger.Error(ex.Message);
            }
            finally
            {
                if (sr != null) sr.Close();
            }

            return retList;
        }

        /// <summary>
        /// 指定ファイル削除
        /// </summary>
        public void delete(ILog logger)
        {
            try
            {
                File.Delete(Directory.GetCurrentDirectory() + @"\" + _fname);
            }
            catch (FileNotFoundException)
            {
                // ファイルが存在しないので無視
            }
            catch (Exception ex)
            {
                logger.Error(ex.Message);
            }
        }
    }
}
