using System;
using System.Globalization;
using Npgsql;
using NpgsqlTypes;

namespace ASF900UtilityTool.Utility
{
    /// <summary>
    /// 日時範囲の検索条件を組み立てる
    /// </summary>
    class npgsqlcmd
    {
        private static npgsqlcmd instance;

        // パラメータ名
        private const string PRM_FROM = "dtFrom";
        private const string PRM_TO = "dtTo";
        // 画面から入力できる書式（ローカル時刻）
        private static readonly string[] INPUT_FORMATS = { "yyyy/MM/dd HH:mm", "yyyy/MM/dd HH:mm:ss", "yyyy/MM/dd" };
        // 変換済みUTC文字列の書式
        private const string UTC_FORMAT = "yyyy-MM-dd HH:mm:ss.fff";

        public static npgsqlcmd Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new npgsqlcmd();
                }
                return instance;
            }
        }

        /// <summary>
        /// 入力日時（ローカル）をチェックし、範囲条件をパラメータ付きで付加したSQLを返す
        /// </summary>
        /// <returns>SQL（入力不正時 null）</returns>
        public string CheckInputData(string sql, string column, string from, string to)
        {
            DateTime dtFrom = DateTime.MinValue;
            DateTime dtTo = DateTime.MaxValue;
            if (!inputDateGet(from, ref dtFrom) || !inputDateGet(to, ref dtTo) || dtFrom > dtTo)
            {
                LogWrite.Instance.LogWriteData(" -Date range illegal: [" + from + "]-[" + to + "]");
                return null;
            }
            return sql + whereGet(column, from != string.Empty, to != string.Empty, ":" + PRM_FROM, ":" + PRM_TO);
        }

        /// <summary>
        /// CheckInputDataのSQLに、入力日時（ローカル）をUTCにしてパラメータとして設定する
        /// </summary>
        public NpgsqlCommand SetParameter(NpgsqlConnection conn, string sql, string from, string to)
        {
            NpgsqlCommand cmd = new NpgsqlCommand(sql, conn);
            DateTime dt = DateTime.MinValue;
            if (from != string.Empty && inputDateGet(from, ref dt))
            {
                cmd.Parameters.Add(new NpgsqlParameter(PRM_FROM, NpgsqlDbType.Timestamp));
                cmd.Parameters[PRM_FROM].Value = DateTimeUtil.ConvLocalToUTCDateTime(dt.ToString("yyyy/MM/dd HH:mm:ss", CultureInfo.InvariantCulture));
            }
            if (to != string.Empty && inputDateGet(to, ref dt))
            {
                cmd.Parameters.Add(new NpgsqlParameter(PRM_TO, NpgsqlDbType.Timestamp));
                cmd.Parameters[PRM_TO].Value = DateTimeUtil.ConvLocalToUTCDateTime(dt.ToString("yyyy/MM/dd HH:mm:ss", CultureInfo.InvariantCulture));
            }
            return cmd;
        }

        /// <summary>
        /// 変換済みUTC文字列（yyyy-MM-dd HH:mm:ss.fff、空は制限なし）で範囲条件を付加したSQLを返す
        /// 値は書式どおりに解釈できたものだけを、解釈した日時から書き直して埋め込む
        /// </summary>
        /// <returns>SQL（書式不正時 null）</returns>
        public string CheckInputDataDirect(string sql, string column, string from, string to)
        {
            DateTime dtFrom = DateTime.MinValue;
            DateTime dtTo = DateTime.MaxValue;
            if (from != string.Empty && !DateTime.TryParseExact(from, UTC_FORMAT, CultureInfo.InvariantCulture, DateTimeStyles.None, out dtFrom))
            {
                return null;
            }
            if (to != string.Empty && !DateTime.TryParseExact(to, UTC_FORMAT, CultureInfo.InvariantCulture, DateTimeStyles.None, out dtTo))
            {
                return null;
            }
            return sql + whereGet(column, from != string.Empty, to != string.Empty,
                "'" + dtFrom.ToString(UTC_FORMAT, CultureInfo.InvariantCulture) + "'",
                "'" + dtTo.ToString(UTC_FORMAT, CultureInfo.InvariantCulture) + "'");
        }

        // 範囲条件（両端含む）
        private string whereGet(string column, bool bFrom, bool bTo, string valFrom, string valTo)
        {
            if (bFrom && bTo)
            {
                return " WHERE " + column + " BETWEEN " + valFrom + " AND " + valTo;
            }
            if (bFrom)
            {
                return " WHERE " + column + " >= " + valFrom;
            }
            if (bTo)
            {
                return " WHERE " + column + " <= " + valTo;
            }
            return string.Empty;
        }

        // 入力日時の解釈（空は制限なしで正常）
        private bool inputDateGet(string input, ref DateTime dt)
        {
            if (input == string.Empty)
            {
                return true;
            }
            return DateTime.TryParseExact(input, INPUT_FORMATS, CultureInfo.InvariantCulture, DateTimeStyles.None, out dt);
        }
    }
}
