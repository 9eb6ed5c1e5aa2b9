using System;
using System.Reflection;
using System.Collections.Generic;
using System.Diagnostics;
using log4net;

namespace FaceMdDelete
{
    class Program
    {
        private static readonly ILog logger = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        static void Main(string[] args)
        {
            // 自分の実行ファイル名で他のプロセス数を数える
            if (Process.GetProcessesByName(Process.GetCurrentProcess().ProcessName).Length > 1)
            {
                // 自分以外の同名のプロセスがあったら終了する
                Environment.Exit(0);
            }

            // ファイル取得
            FileUnit fu = new FileUnit();
            // An empty list comes back both when the file has no lines and when it cannot be read,
            // so either case skips the database work below.
            List<string> data = fu.sqlDataGet(logger);

            // 処理
            if ((data.Count > 0))
            {
                string msg = "";
                // DB処理
                DataBaseUnit dbu = new DataBaseUnit();

                string eCode = "";

                dbu.init(logger);
                // Drops run only when the connection opened. If it failed, eCode holds the reason,
                // and the list file is still deleted below.
                if (dbu.connect(out eCode, logger))
                {
                    dbu.dropExecute(data, out msg, logger);
                    dbu.disConnect();
                }
                dbu = null;
            }
            // Runs on every path that gets past the instance check, whether or not any table was
            // dropped.
            fu.delete(logger);

            //終了
            Environment.Exit(0);
        }
    }
}
