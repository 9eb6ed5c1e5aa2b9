/*
 * Defines a queued control message: a control code plus up to three integer parameters, three
 * string parameters and a byte array. The parameterised constructors set every field and fill
 * unused integers with 0, unused strings with "" and the array with null. Equality and hash codes
 * depend only on the control code, so two items with the same code count as equal whatever their
 * parameters are.
 */
using System;

namespace WellaNor
{
    /// <summary>
    /// コントロールキューのアイテムクラス
    /// </summary>
    public class CtrlQueItem
    {
        // コントロールコード
        public enum CONT_CODE
        {
            /// <summary>
            /// UNKNOWN is pinned to 0 so it matches default(CONT_CODE). The remaining members count
            /// up from 1 in declaration order, so EXEC_STATUSCHECK is 1 and ALARM_CHECK_CHANGED is
            /// 14. Inserting a member shifts the numeric value of every member after it.
            /// </summary>
            UNKNOWN = 0,
            EXEC_STATUSCHECK,               // MDDB/DBのステータスチェック実行合図
            EXEC_MDDBCHECK,                 // MDDB整合性チェック実行合図
            EXEC_DBCHECK,                   // DB整合性チェック実行合図
            EXEC_MDDB_REPAIR_CHECK,         // MDDB復旧要否判定処理実行合図
            EXEC_DB_REPAIR_CHECK,           // DB復旧要否判定処理実行合図
            EXEC_SERVICE_RESTART_CHECK,     // サービス再起動要求有無問合せ実行合図
            EXEC_SERVICE_START_CHECK,       // サービス起動要求有無問合せ実行合図
            RESULT_STATUSCHECK,             // サーバーのステータス情報通知
            EXEC_MDDB_REPAIR_START_CHECK,   // MDDB復旧ツール較正要求有無問合せ実行合図
            EXEC_DB_REPAIR_START_CHECK,     // DB復旧ツール較正要求有無問合せ実行合図
            EXEC_PAGEFILE_CHECK,            // ページセーブ領域確保不足チェック実行合図
            DB_UPDATE,                      // DBのステータス情報更新
            TIMER_RESTART,                  // タイマー再起動合図
            ALARM_CHECK_CHANGED,            // アラーム有無フラグ通知
        }

        // コントロールコード
        public CONT_CODE ContCode { get; set; }

        // パラメータ1 int
        public int IntParam1 { get; set; }

        // パラメータ2 int
        public int IntParam2 { get; set; }

        // パラメータ3 int
        public int IntParam3 { get; set; }

        // パラメータ1 string
        public String StrParam1 { get; set; }

        // パラメータ2 string
        public String StrParam2 { get; set; }

        // パラメータ3 string
        public String StrParam3 { get; set; }

        // byte[] 配列データ
        public byte[] BArrParam { get; set; }

        /// <summary>
        /// Sets only the code to UNKNOWN. The int parameters keep their default 0, but the string
        /// parameters and BArrParam stay null here, not "".
        /// </summary>
        public CtrlQueItem()
        {
            ContCode = CONT_CODE.UNKNOWN;
        }

        /// <summary>
        /// Code-only form: every parameter gets its neutral value, 0 for ints, "" for strings and
        /// null for the array.
        /// </summary>
        public CtrlQueItem(CONT_CODE contCode)
        {
            ContCode = contCode;
            IntParam1 = 0;
            IntParam2 = 0;
            IntParam3 = 0;
            StrParam1 = "";
            StrParam2 = "";
            StrParam3 = "";
            BArrParam = null;
        }

        /// <summary>
        /// Each overload below fills its parameters from the left in the order int1..int3 and then
        /// str1..str3. Any slot it does not take is reset to 0 or "".
        /// </summary>
        public CtrlQueItem(CONT_CODE contCode, Int32 intParam1)
        {
            ContCode = contCode;
            IntParam1 = intParam1;
            IntParam2 = 0;
            IntParam3 = 0;
            StrParam1 = "";
            StrParam2 = "";
            StrParam3 = "";
            BArrParam = null;
        }

        public CtrlQueItem(CONT_CODE contCode, Int32 intParam1, Int32 intParam2)
        {
            ContCode = contCode;
            IntParam1 = intParam1;
            IntParam2 = intParam2;
            IntParam3 = 0;
            StrParam1 = "";
            StrParam2 = "";
            StrParam3 = "";
            BArrParam = null;
        }

        /// <summary>
        /// All three int slots are filled; every string stays "".
        /// </summary>
        public CtrlQueItem(CONT_CODE contCode, Int32 intParam1, Int32 intParam2, Int32 intParam3)
        {
            ContCode = contCode;
            IntParam1 = intParam1;
            IntParam2 = intParam2;
            IntParam3 = intParam3;
            StrParam1 = "";
            StrParam2 = "";
            StrParam3 = "";
            BArrParam = null;
        }

        /// <summary>
        /// String-only overloads leave all three ints at 0.
        /// </summary>
        public CtrlQueItem(CONT_CODE contCode, String strParam1)
        {
            ContCode = contCode;
            IntParam1 = 0;
            IntParam2 = 0;
            IntParam3 = 0;
            StrParam1 = strParam1;
            StrParam2 = "";
            StrParam3 = "";
            BArrParam = null;
        }

        public CtrlQueItem(CONT_CODE contCode, String strParam1, String strParam2)
        {
            ContCode = contCode;
            IntParam1 = 0;
            IntParam2 = 0;
            IntParam3 = 0;
            StrParam1 = strParam1;
            StrParam2 = strParam2;
            StrParam3 = "";
            BArrParam = null;
        }

        public CtrlQueItem(CONT_CODE contCode, String strParam1, String strParam2, String strParam3)
        {
            ContCode = contCode;
            IntParam1 = 0;
            IntParam2 = 0;
            IntParam3 = 0;
            StrParam1 = strParam1;
            StrParam2 = strParam2;
            StrParam3 = strParam3;
            BArrParam = null;
        }

        /// <summary>
        /// Mixed form: one int and one string. IntParam2, IntParam3, StrParam2 and StrParam3 get
        /// their neutral values.
        /// </summary>
        public CtrlQueItem(CONT_CODE contCode, Int32 intParam1, String strParam1)
        {
            ContCode = contCode;
            IntParam1 = intParam1;
            IntParam2 = 0;
            IntParam3 = 0;
            StrParam1 = strParam1;
            StrParam2 = "";
            StrParam3 = "";
            BArrParam = null;
        }

        public CtrlQueItem(CONT_CODE contCode, Int32 intParam1, String strParam1, String strParam2)
        {
            ContCode = contCode;
            IntParam1 = intParam1;
            IntParam2 = 0;
            IntParam3 = 0;
            StrParam1 = strParam1;
            StrParam2 = strParam2;
            StrParam3 = "";
            BArrParam = null;
        }

        /// <summary>
        /// Only IntParam1 is taken here even though all three strings are, so IntParam2 and
        /// IntParam3 are 0.
        /// </summary>
        public CtrlQueItem(CONT_CODE contCode, Int32 intParam1, String strParam1, String strParam2, String strParam3)
        {
            ContCode = contCode;
            IntParam1 = intParam1;
            IntParam2 = 0;
            IntParam3 = 0;
            StrParam1 = strParam1;
            StrParam2 = strParam2;
            StrParam3 = strParam3;
            BArrParam = null;
        }

        /// <summary>
        /// Two ints and one string; IntParam3 is 0.
        /// </summary>
        public CtrlQueItem(CONT_CODE contCode, Int32 intParam1, Int32 intParam2, String strParam1)
        {
            ContCode = contCode;
            IntParam1 = intParam1;
            IntParam2 = intParam2;
            IntParam3 = 0;
            StrParam1 = strParam1;
            StrParam2 = "";
            StrParam3 = "";
            BArrParam = null;
        }

        public CtrlQueItem(CONT_CODE contCode, Int32 intParam1, Int32 intParam2, String strParam1, String strParam2)
        {
            ContCode = contCode;
            IntParam1 = intParam1;
            IntParam2 = intParam2;
            IntParam3 = 0;
            StrParam1 = strParam1;
            StrParam2 = strParam2;
            StrParam3 = "";
            BArrParam = null;
        }

        /// <summary>
        /// Two ints and three strings; IntParam3 stays 0.
        /// </summary>
        public CtrlQueItem(CONT_CODE contCode, Int32 intParam1, Int32 intParam2, String strParam1, String strParam2, String strParam3)
        {
            ContCode = contCode;
            IntParam1 = intParam1;
            IntParam2 = intParam2;
            IntParam3 = 0;
            StrParam1 = strParam1;
            StrParam2 = strParam2;
            StrParam3 = strParam3;
            BArrParam = null;
        }

        public CtrlQueItem(CONT_CODE contCode, Int32 intParam1, Int32 intParam2, Int32 intParam3, String strParam1)
        {
            ContCode = contCode;
            IntParam1 = intParam1;
            IntParam2 = intParam2;
            IntParam3 = intParam3;
            StrParam1 = strParam1;
            StrParam2 = "";
            StrParam3 = "";
            BArrParam = null;
        }

        public CtrlQueItem(CONT_CODE contCode, Int32 intParam1, Int32 intParam2, Int32 intParam3, String strParam1, String strParam2)
        {
            ContCode = contCode;
            IntParam1 = intParam1;
            IntParam2 = intParam2;
            IntParam3 = intParam3;
            StrParam1 = strParam1;
            StrParam2 = strParam2;
            StrParam3 = "";
            BArrParam = null;
        }

        /// <summary>
        /// Fullest form: every int and string slot is set from the arguments. BArrParam is still
        /// null in every constructor, so it has to be assigned through the property afterwards.
        /// </summary>
        public CtrlQueItem(CONT_CODE contCode, Int32 intParam1, Int32 intParam2, Int32 intParam3, String strParam1, String strParam2, String strParam3)
        {
            ContCode = contCode;
            IntParam1 = intParam1;
            IntParam2 = intParam2;
            IntParam3 = intParam3;
            StrParam1 = strParam1;
            StrParam2 = strParam2;
            StrParam3 = strParam3;
            BArrParam = null;
        }

        #region Operator
        /// <summary>
        /// 有無判定オペレータ
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public override bool Equals(object obj)
        {
            // nullか、オブジェクトの型が異なる場合はfalseを返す。
            if ((obj == null) || (this.GetType() != obj.GetType()))
            {
                // Comparing GetType() means an instance of a derived type never equals a plain
                // CtrlQueItem, even when the codes match.
                return false;
            }

            CtrlQueItem other = (CtrlQueItem)obj;
            // Only the code is compared. For example, new CtrlQueItem(TIMER_RESTART, 1) equals new
            // CtrlQueItem(TIMER_RESTART, 2), so Contains or Remove on a collection matches any
            // item carrying that code.
            return ContCode == other.ContCode;
        }


        /// <summary>
        /// ハッシュ値
        /// </summary>
        /// <returns></returns>
        public override int GetHashCode()
        {
            // The hash comes from the code alone, which keeps it consistent with Equals. As
            // HashSet or Dictionary keys, items with the same code land on one entry.
            return ContCode.GetHashCode();
        }
        #endregion OPERATOR

    }
}
