/*
 * Builds and fills two kinds of DataTable used to configure servers. The first is a server-info
 * table whose single row of string settings describes either a broker or a face-matching server;
 * the second is a node table listing monitored nodes. For the server-info table,
 * serverInfoTableRegist adds the columns and serverInfoTableAdd appends a row with defaults. One
 * of the broker/face update methods then overwrites the first row, and the matching *UpdateToDB
 * method reads that row back and hands its fields to DbServerInfo. For the node table,
 * nodeTableRegist adds typed columns and nodeTableSetFromDb loads every node from a "BRK"
 * database; the ByMac/ByIp variants load into an empty clone first and copy only matching rows,
 * after asking each node's own database for its MAC. fmNodeNoReserve picks a free node number
 * among rows of node type 1.
 */
#region Using Directives

using System;
using System.Data;
using Npgsql;

#endregion

namespace ASF900UtilityTool.Utility
{
    /************************************************************************************/
    /* Class Descript  :   サーバ情報テーブルクラス                                    */
    /* 　                  サーバ情報テーブルの操作を行う                              */
    /************************************************************************************/
    class DtServerInfoTable
    {
        /* 本クラスのオブジェクト */
        private static DtServerInfoTable instance;
        /* サーバー情報テーブルの属性定数 */
        public const string SV_BASICMSG_IP = "basicMessageIp";      // 基本情報表示用IP
        /// <summary>
        /// Together with SV_BASICMSG_IP above, the constants through SV_SERVER_ID name the twenty
        /// columns that serverInfoTableRegist adds, all typed string, and every server-info method
        /// indexes rows by them.
        /// </summary>
        public const string SV_BRK1MNG_IP = "brk1ManageIp";         // ブローカー１.管理データ送信用IP
        public const string SV_BRK1MNG_PORT = "brk1ManagePort";     // ブローカー１.管理データ送信用ポート
        public const string SV_BRK1IMG_URI = "brk1ImageUri";        // ブローカー１.顔画像送信用URI
        public const string SV_BRK1_IP = "brk1IpAddress";           // ブローカー１.IPアドレス
        public const string SV_BRK1_MAC = "brk1MacAddress";         // ブローカー１.MACアドレス
        public const string SV_BRK1_PORT = "brk1Port";              // ブローカー１.ポート
        public const string SV_BRK2MNG_IP = "brk2ManageIp";         // ブローカー２.管理データ送信用IP
        public const string SV_BRK2MNG_PORT = "brk2ManagePort";     // ブローカー２.管理データ送信用ポート
        public const string SV_BRK2IMG_URI = "brk2ImageUri";        // ブローカー２.顔画像送信用URI
        public const string SV_BRK2_IP = "brk2IpAddress";           // ブローカー２.IPアドレス
        public const string SV_BRK2_MAC = "brk2MacAddress";         // ブローカー２.MACアドレス
        public const string SV_BRK2_PORT = "brk2Port";              // ブローカー２.ポート
        public const string SV_IMG_URI = "imgUri";                  // 顔画像送信URI
        public const string SV_RTALM_IP = "rtAlarmIp";              // リアルタイムアラーム送信用IP
        public const string SV_NODENO = "nodeNo";                   // ノード番号
        public const string SV_PAIRFM_IP = "pairFmIp";              // ペア顔照合サーバー
        public const string SV_SERVER_IP = "serverIp";              // サーバーIP
        public const string SV_SERVER_MAC = "serverMac";            // サーバーMAC
        public const string SV_SERVER_ID = "serverId";              // サーバーID
        /// <summary>
        /// From here the constants name the node table's columns, typed in nodeTableRegist;
        /// SV_NODE_NO ("NodeNo") differs from SV_NODENO ("nodeNo") only in case, and
        /// nodeTableRegist registers the former while serverInfoTableRegist registers the latter.
        /// </summary>
        public const string SV_ALIVE_ID = "AliveId";                // ノード情報管理用ID
        public const string SV_NODE_TYPE = "Node";                  // ノード種別
        public const string SV_NODE_NO = "NodeNo";                  // ノード番号
        public const string SV_IP_ADDRESS = "IpAddress";            // IPアドレス
        public const string SV_PORT_NO = "PortNo";                  // ポート番号
        public const string SV_MAC_ADDRESS = "MacAddress";          // MACアドレス

        /// <summary>
        /// インスタンス
        /// </summary>
        public static DtServerInfoTable Instance
        {
            get
            {
                // The object is created on first access and then reused; the class holds no
                // instance fields, so every caller gets the same behaviour from it.
                if (instance == null)
                {
                    instance = new DtServerInfoTable();
                }
                return instance;
            }
        }

        #region DataTable構成チェック、作成
        /************************************************************************************/
        /* 処理概要　　: [サーバー情報テーブル登録]                                         */
        /* 引数　　　　: DataTable    dt          サーバー情報テーブル                      */
        /* 戻り値　　　: なし                                                               */
        /* Class Method: public void serverInfoTableRegist()
        /************************************************************************************/
        public void serverInfoTableRegist(DataTable dt)
        {
            // Each name may be added only once per table, because DataColumnCollection.Add throws
            // DuplicateNameException on a repeat, so call this once on a table without these
            // columns and before any method that reads or writes them.
            dt.Columns.Add(SV_BASICMSG_IP, typeof(string));
            dt.Columns.Add(SV_BRK1MNG_IP, typeof(string));
            dt.Columns.Add(SV_BRK1MNG_PORT, typeof(string));
            dt.Columns.Add(SV_BRK1IMG_URI, typeof(string));
            dt.Columns.Add(SV_BRK1_IP, typeof(string));
            dt.Columns.Add(SV_BRK1_MAC, typeof(string));
            dt.Columns.Add(SV_BRK1_PORT, typeof(string));
            dt.Columns.Add(SV_BRK2MNG_IP, typeof(string));
            dt.Columns.Add(SV_BRK2MNG_PORT, typeof(string));
            dt.Columns.Add(SV_BRK2IMG_URI, typeof(string));
            dt.Columns.Add(SV_BRK2_IP, typeof(string));
            dt.Columns.Add(SV_BRK2_MAC, typeof(string));
            dt.Columns.Add(SV_BRK2_PORT, typeof(string));
            dt.Columns.Add(SV_IMG_URI, typeof(string));
            dt.Columns.Add(SV_RTALM_IP, typeof(string));
            dt.Columns.Add(SV_NODENO, typeof(string));
            dt.Columns.Add(SV_PAIRFM_IP, typeof(string));
            dt.Columns.Add(SV_SERVER_IP, typeof(string));
            dt.Columns.Add(SV_SERVER_MAC, typeof(string));
            dt.Columns.Add(SV_SERVER_ID, typeof(string));
        }

        /************************************************************************************/
        /* 処理概要　　: [サーバー情報テーブル初期化]                                           */
        /* 引数　　　　: DataTable   dTable     初期化するテーブル                          */
        /* 戻り値　　　: なし                                                               */
        /* Class Method: private void serverInfoTableInit()
        /************************************************************************************/
        private void serverInfoTableInit(DataTable dTable)
        {
            // A null table is ignored. Select() with no filter returns a separate array of all
            // rows, so removing each one from Rows does not change the collection being walked.
            // Any exception is swallowed, which can leave the table partly cleared.
            if (dTable != null)
            {
                try
                {
                    Array.ForEach(dTable.Select(), row => dTable.Rows.Remove(row));
                }
                catch(Exception)
                {
                    // 検索での例外発生はうるさいので何もしない
                }
            }
        }

        /************************************************************************************/
        /* 処理概要　　: [サーバー情報テーブル行データ初期化]                                   */
        /* 引数　　　　: DataRow     dr         初期化する行                                */
        /* 戻り値　　　: なし                                                               */
        /* Class Method: public void serverInfoTableDataInit()
        /************************************************************************************/
        public void serverInfoTableDataInit(DataRow dr)
        {
            // Defaults are empty strings, except the fixed manage port "20001" and port "80" for
            // both brokers and the loopback address for the pair server, which are the same fixed
            // values the update methods write later.
            dr[SV_BASICMSG_IP] = string.Empty;
            dr[SV_BRK1MNG_IP] = string.Empty;
            dr[SV_BRK1MNG_PORT] = "20001";
            dr[SV_BRK1IMG_URI] = string.Empty;
            dr[SV_BRK1_IP] = string.Empty;
            dr[SV_BRK1_MAC] = string.Empty;
            dr[SV_BRK1_PORT] = "80";
            dr[SV_BRK2MNG_IP] = string.Empty;
            dr[SV_BRK2MNG_PORT] = "20001";
            dr[SV_BRK2IMG_URI] = string.Empty;
            dr[SV_BRK2_IP] = string.Empty;
            dr[SV_BRK2_MAC] = string.Empty;
            dr[SV_BRK2_PORT] = "80";
            dr[SV_IMG_URI] = string.Empty;
            dr[SV_RTALM_IP] = string.Empty;
            dr[SV_NODENO] = string.Empty;
            dr[SV_PAIRFM_IP] = "127.0.0.1";
            dr[SV_SERVER_IP] = string.Empty;
            dr[SV_SERVER_MAC] = string.Empty;
            dr[SV_SERVER_ID] = string.Empty;
        }

        /************************************************************************************/
        /* 処理概要　　: [サーバー情報テーブル追加]                                         */
        /* 引数　　　　: DataTable   dt         追加先サーバー情報テーブル                  */
        /* 戻り値　　　: なし                                                               */
        /* Class Method: public void serverInfoTableAdd()
        /************************************************************************************/
        public void serverInfoTableAdd(DataTable dt)
        {
            // 行デーブルへ追加
            DataRow row = dt.NewRow();
            // NewRow gives a detached row with the table's schema, so the defaults are filled in
            // before Rows.Add makes the row part of the table. Calling this twice yields two rows,
            // but the update and UpdateToDB methods only ever use the first.
            serverInfoTableDataInit(row);
            dt.Rows.Add(row);
        }

        /************************************************************************************/
        /* 処理概要　　: [サーバー情報テーブルセット]                                       */
        /* 引数　　　　: DataTable   dt         更新先サーバー情報テーブル                  */
        /* 戻り値　　　: True=正常終了 False=異常終了                                       */
        /* Class Method: private bool serverInfoTableSet()
        /************************************************************************************/
        private bool serverInfoTableSet(string brokerIp, string brokerMac, 
                                        string faceIp, string faceMac,
                                        long iServerId, short iNodeNo, DataTable dt)
        {
            // Uses the same layout as faceServerInfoTableUpdate, except that broker 2 also points
            // at brokerIp and the server id is written as the long itself instead of its string
            // form.
            bool ret = false;
            try
            {
                // The loop breaks after the first row, so only row 0 is written. An empty table
                // never enters the loop, and the method returns false.
                foreach (DataRow row in dt.Rows)
                {
                    row[SV_BASICMSG_IP] = faceIp;
                    row[SV_BRK1MNG_IP] = brokerIp;
                    row[SV_BRK1MNG_PORT] = "20001";
                    row[SV_BRK1IMG_URI] = "http://" + brokerIp + ":80";
                    row[SV_BRK1_IP] = brokerIp;
                    row[SV_BRK1_MAC] = brokerMac;
                    row[SV_BRK1_PORT] = "80";
                    row[SV_BRK2MNG_IP] = brokerIp;
                    row[SV_BRK2MNG_PORT] = "20001";
                    row[SV_BRK2IMG_URI] = "http://" + brokerIp + ":80";
                    row[SV_BRK2_IP] = brokerIp;
                    row[SV_BRK2_MAC] = brokerMac;
                    row[SV_BRK2_PORT] = "80";
                    row[SV_IMG_URI] = "http://" + faceIp + ":80";
                    row[SV_RTALM_IP] = faceIp;
                    row[SV_NODENO] = iNodeNo.ToString();
                    row[SV_PAIRFM_IP] = "127.0.0.1";
                    row[SV_SERVER_IP] = faceIp;
                    row[SV_SERVER_MAC] = faceMac;
                    row[SV_SERVER_ID] = iServerId;
                    ret = true;
                    break;
                }
            }
            catch (Exception e)
            {
                // A missing column or a failed assignment ends here. The message is written to the
                // console, nothing is rethrown, and false is returned with the row possibly half
                // written.
                Console.WriteLine("serverInfoTableSet: " + e.Message);
            }
            return ret;
        }

        /// <summary>
        /// サーバー情報テーブルをブローカー用に登録
        /// </summary>
        /// <param name="brokerIp">ブローカーIPアドレス</param>
        /// <param name="brokerMac">ブローカーMACアドレス</param>
        /// <param name="faceIp">状態確認サーバーIPアドレス</param>
        /// <param name="faceMac">状態確認サーバーMACアドレス</param>
        /// <param name="iServerId">接続後はブローカー：ノード。状態確認：サーバーID</param>
        /// <param name="iNodeNo">接続後ブローカー：ノード番号</param>
        /// <param name="dt">データテーブル</param>
        /// <returns></returns>
        public bool brokerServerInfoTableUpdate(string brokerIp, string brokerMac,
                                                string faceIp, string faceMac,
                                                long iServerId, short iNodeNo, DataTable dt)
        {
            // Writes the first row so that the broker is both the server itself and each of the
            // two brokers: basic message, both broker slots, image URI and server IP/MAC all take
            // brokerIp and brokerMac. Returns false on an empty table or on an exception.
            bool ret = false;
            try
            {
                foreach (DataRow row in dt.Rows)
                {
                    row[SV_BASICMSG_IP] = brokerIp;
                    row[SV_BRK1MNG_IP] = brokerIp;
                    row[SV_BRK1MNG_PORT] = "20001";
                    row[SV_BRK1IMG_URI] = "http://" + brokerIp + ":80";
                    row[SV_BRK1_IP] = brokerIp;
                    row[SV_BRK1_MAC] = brokerMac;
                    row[SV_BRK1_PORT] = "80";
                    row[SV_BRK2MNG_IP] = brokerIp;
                    row[SV_BRK2MNG_PORT] = "20001";
                    row[SV_BRK2IMG_URI] = "http://" + brokerIp + ":80";
                    row[SV_BRK2_IP] = brokerIp;
                    row[SV_BRK2_MAC] = brokerMac;
                    row[SV_BRK2_PORT] = "80";
                    row[SV_IMG_URI] = "http://" + brokerIp + ":80";
                    // 設定が間違えているため、ブローカーからはリアルタイムアラーム送信しないので空欄で登録
                    row[SV_RTALM_IP] = string.Empty;
                    // A short node number becomes its decimal text, so 3 becomes "3" and -1
                    // becomes "-1".
                    row[SV_NODENO] = iNodeNo.ToString();
                    row[SV_PAIRFM_IP] = "127.0.0.1";
                    row[SV_SERVER_IP] = brokerIp;
                    row[SV_SERVER_MAC] = brokerMac;
                    // The id is stored as text, so 12 becomes "12"; brokerServerInfoUpdateToDB
                    // later reads this cell back with a string cast.
                    row[SV_SERVER_ID] = iServerId.ToString();
                    ret = true;
                    break;
                }
            }
            catch (Exception e)
            {
                Console.WriteLine("brokerServerInfoTableUpdate: " + e.Message);
            }
            return ret;
        }

        /// <summary>
        /// サーバー情報テーブルを状態確認用に登録
        /// </summary>
        /// <param name="brokerIp">ブローカーIPアドレス</param>
        /// <param name="brokerMac">ブローカーMACアドレス</param>
        /// <param name="faceIp">状態確認サーバーIPアドレス</param>
        /// <param name="faceMac">状態確認サーバーMACアドレス</param>
        /// <param name="iServerId">接続後はブローカー：ノード。状態確認：サーバーID</param>
        /// <param name="iNodeNo">接続後ブローカー：ノード番号</param>
        /// <param name="dt">データテーブル</param>
        /// <returns></returns>
        public bool faceServerInfoTableUpdate(string brokerIp, string brokerMac,
                                                string faceIp, string faceMac,
                                                long iServerId, short iNodeNo, DataTable dt)
        {
            // Writes the first row for a face-matching server: its own address goes to basic
            // message, image URI, real-time alarm and server IP/MAC, while broker 1 carries the
            // real broker address. Returns false on an empty table or on an exception.
            bool ret = false;
            try
            {
                foreach (DataRow row in dt.Rows)
                {
                    row[SV_BASICMSG_IP] = faceIp;
                    row[SV_BRK1MNG_IP] = brokerIp;
                    row[SV_BRK1MNG_PORT] = "20001";
                    row[SV_BRK1IMG_URI] = "http://" + brokerIp + ":80";
                    row[SV_BRK1_IP] = brokerIp;
                    row[SV_BRK1_MAC] = brokerMac;
                    row[SV_BRK1_PORT] = "80";
                    // 設定が間違えているのでここだけローカルで登録
                    row[SV_BRK2MNG_IP] = "127.0.0.1";
                    row[SV_BRK2MNG_PORT] = "20001";
                    // The URI is fixed to the loopback address and does not depend on any
                    // argument, matching the broker 2 IP set just above.
                    row[SV_BRK2IMG_URI] = "http://127.0.0.1:80";
                    row[SV_BRK2_IP] = "127.0.0.1";
                    // The broker 2 MAC is a fixed literal, not taken from any parameter.
                    row[SV_BRK2_MAC] = "112233445566";
                    row[SV_BRK2_PORT] = "80";
                    row[SV_IMG_URI] = "http://" + faceIp + ":80";
                    row[SV_RTALM_IP] = faceIp;
                    row[SV_NODENO] = iNodeNo.ToString();
                    row[SV_PAIRFM_IP] = "127.0.0.1";
                    row[SV_SERVER_IP] = faceIp;
                    row[SV_SERVER_MAC] = faceMac;
                    row[SV_SERVER_ID] = iServerId.ToString();
                    ret = true;
                    break;
                }
            }
            catch (Exception e)
            {
                // Same failure handling as the broker variant: the message is written to the
                // console and false is returned.
                Console.WriteLine("faceServerInfoTableUpdate: " + e.Message);
            }
            return ret;
        }
        #endregion

        #region 接続先DBへ登録
        /// <summary>
        /// サーバー情報テーブルからサーバー情報へ登録
        /// </summary>
        /// <param name="connIp">接続先ＤＢ</param>
        /// <param name="dt">結果</param>
        /// <returns></returns>
        public bool serverInfoUpdateToDB(string connIp, DataTable dt)
        {
            // とりまブローカー用データ更新関数
            return brokerServerInfoUpdateToDB(connIp, dt);
        }

        /// <summary>
        /// サーバー情報テーブルからブローカー用のパラメーター情報へ登録
        /// </summary>
        /// <param name="connIp"></param>
        /// <param name="serverTable"></param>
        /// <returns></returns>
        public bool brokerServerInfoUpdateToDB(string connIp, DataTable serverTable)
        {
            // Reads the first row of a table filled by brokerServerInfoTableUpdate. The broker and
            // server address pairs both come from the server IP/MAC columns, which that method set
            // to the broker's own values.
            bool ret = false;
            string b1Ip = string.Empty;
            string b1Mac = string.Empty;
            string s1Ip = string.Empty;
            string s1Mac = string.Empty;
            string sId = string.Empty;
            string nodeNo = string.Empty;
            string mnPort = string.Empty;
            string b1Port = string.Empty;

            try
            {
                // Each read uses a string cast, so a DBNull or non-string cell, or a missing
                // column, throws and is caught below. In that case ret stays false and the
                // database is not touched; an empty table gives the same result.
                foreach (DataRow row in serverTable.Rows)
                {
                    b1Ip = (string)row[SV_SERVER_IP];
                    b1Mac = (string)row[SV_SERVER_MAC];
                    s1Ip = b1Ip;
                    s1Mac = b1Mac;
                    sId = (string)row[SV_SERVER_ID];
                    nodeNo = (string)row[SV_NODE_NO];
                    mnPort = (string)row[SV_BRK1MNG_PORT];
                    b1Port = (string)row[SV_BRK1_PORT];
                    ret = true;
                    break;
                }
            }
            catch (Exception e)
            {
                Console.WriteLine("brokerServerInfoUpdateToDB: " + e.Message);
            }
            // The database is written only when the row was read completely, and DbServerInfo's
            // own result becomes the return value.
            if (ret)
            {
                // The argument order is target address, broker IP/MAC, server IP/MAC, server id,
                // node number, manage port and broker port; the face variant passes the same
                // order.
                ret = DbServerInfo.Instance.parameterInfoUpdateForBroker(connIp,
                            b1Ip, b1Mac, s1Ip, s1Mac, 
                            sId, nodeNo, mnPort, b1Port);
            }
            return ret;
        }

        /// <summary>
        /// サーバー情報テーブルから状態確認用のパラメーター情報へ登録
        /// </summary>
        /// <param name="connIp"></param>
        /// <param name="serverTable"></param>
        /// <returns></returns>
        public bool faceServerInfoUpdateToDB(string connIp, DataTable serverTable)
        {
            // Same read-then-write pattern as brokerServerInfoUpdateToDB, but here the broker pair
            // comes from the broker 1 columns and the server pair from the server columns, so the
            // two addresses differ. The values go to parameterInfoUpdateForFaceMatch.
            bool ret = false;
            string b1Ip = string.Empty;
            string b1Mac = string.Empty;
            string s1Ip = string.Empty;
            string s1Mac = string.Empty;
            string sId = string.Empty;
            string nodeNo = string.Empty;
            string mnPort = string.Empty;
            string b1Port = string.Empty;

            try
            {
                // Only the first row is read. An empty table or any failed cast leaves ret false,
                // so no database call is made.
                foreach (DataRow row in serverTable.Rows)
                {
                    b1Ip = (string)row[SV_BRK1_IP];
                    b1Mac = (string)row[SV_BRK1_MAC];
                    s1Ip = (string)row[SV_SERVER_IP];
                    s1Mac = (string)row[SV_SERVER_MAC];
                    sId = (string)row[SV_SERVER_ID];
                    nodeNo = (string)row[SV_NODE_NO];
                    mnPort = (string)row[SV_BRK1MNG_PORT];
                    b1Port = (string)row[SV_BRK1_PORT];
                    ret = true;
                    break;
                }
            }
            catch (Exception e)
            {
                Console.WriteLine("faceServerInfoUpdateToDB: " + e.Message);
            }
            if (ret)
            {
                ret = DbServerInfo.Instance.parameterInfoUpdateForFaceMatch(connIp,
                            b1Ip, b1Mac, s1Ip, s1Mac,
                            sId, nodeNo, mnPort, b1Port);
            }
            return ret;
        }
        #endregion

        #region ノード情報テーブル作成、セット関連
        /************************************************************************************/
        /* 処理概要　　: [ノード情報テーブル登録]                                           */
        /* 引数　　　　: DataTable    dt          ノード情報テーブル                        */
        /* 戻り値　　　: なし                                                               */
        /************************************************************************************/
        public void nodeTableRegist(DataTable dt)
        {
            // 要素を作成する
            dt.Columns.Add(SV_ALIVE_ID, typeof(long));      // ノード情報管理用ID
            // The column types here are relied on elsewhere by unboxing casts such as
            // (Int16)row[SV_NODE_TYPE] and (long)row[SV_ALIVE_ID], which fail unless the stored
            // type matches exactly. Changing a type here therefore breaks those reads.
            dt.Columns.Add(SV_NODE_TYPE, typeof(short));    // ノード種別
            dt.Columns.Add(SV_NODE_NO, typeof(short));      // ノード番号
            dt.Columns.Add(SV_IP_ADDRESS, typeof(string));  // IPアドレス
            dt.Columns.Add(SV_PORT_NO, typeof(string));     // ポート番号
            dt.Columns.Add(SV_MAC_ADDRESS, typeof(string)); // MACアドレス
            
            // テーブル初期化
            nodeTableInit(dt);
        }

        /************************************************************************************/
        /* 処理概要　　: [ノード情報テーブル初期化]                                           */
        /* 引数　　　　: DataTable   dt        更新先テーブル                        */
        /* 戻り値　　　: なし                                                               */
        /************************************************************************************/
        public void nodeTableInit(DataTable dt)
        {
            // Clears every row with the same snapshot-then-remove pattern as serverInfoTableInit;
            // a null table is ignored and exceptions are swallowed.
            if (dt != null)
            {
                try
                {
                    Array.ForEach(dt.Select(), row => dt.Rows.Remove(row));
                }
                catch (Exception)
                {
                    // 検索での例外発生はうるさいので何もしない
                }
            }
        }

        public void nodeTableDataInit(DataRow dr)
        {

        }

        /// <summary>
        /// ノード情報テーブルにセット　MacAddressで自動振り分け
        /// </summary>
        /// <param name="mac">設定先のMacAddress</param>
        /// <param name="dtTemp">検索するテーブル
        /// dtTemp内のIpAddressによりDBへ接続、情報取得
        /// </param>
        /// <param name="dt">セットするテーブル</param>
        /// <returns></returns>
        private bool nodeTableSetByMac(string mac, DataTable dtTemp, ref DataTable dt)
        {
            // For each candidate row, opens that node's own database and reads its MAC. When the
            // MAC equals mac exactly (an ordinal string compare, so case and separators must
            // match), the row is copied into dt. Several matching rows add several rows. AliveId
            // is not copied, so it stays DBNull in the new row, and the method returns true
            // whatever happens.
            bool ret = true; 
            foreach (DataRow row in dtTemp.Rows)
            {
                string ipa = (string)row[SV_IP_ADDRESS];
                string dbn = "BRK";
                // Node type 0 selects the "BRK" database name and any other value selects "OMM";
                // for example, a row with Node = 1 connects to "OMM" at its IpAddress.
                if ((short)row[SV_NODE_TYPE] != 0)
                {
                    dbn = "OMM";
                }
                NpgsqlConnection conn = null;
                string macAdr = string.Empty;
                if (DbConnect.Instance.ConnectPostgre(ipa, dbn, ref conn))
                {
                    if (DbServerInfo.Instance.macAddressGetFromDb(conn, ref macAdr))
                    {
                        // The stored MAC is the caller's mac, which equals the value read from the
                        // database at this point.
                        if (mac == macAdr)
                        {
                            string inIpAdr = (string)row[SV_IP_ADDRESS];
                            string inPortNo = (string)row[SV_PORT_NO];
                            Int16 inNodeType = (Int16)row[SV_NODE_TYPE];
                            Int16 inNodeNo = (Int16)row[SV_NODE_NO];

                            DataRow newdr = dt.NewRow();
                            newdr[SV_IP_ADDRESS] = inIpAdr;
                            newdr[SV_PORT_NO] = inPortNo;
                            newdr[SV_NODE_TYPE] = inNodeType;
                            newdr[SV_NODE_NO] = inNodeNo;
                            newdr[SV_MAC_ADDRESS] = mac;
                            dt.Rows.Add(newdr);
                        }
                    }
                    // The connection is closed whenever it was opened, even if reading the MAC
                    // failed. A node whose connection fails is skipped without a close.
                    DbConnect.Instance.ClosePostgre(conn);
                }
            }
            return ret;
        }

        /// <summary>
        /// ノード情報テーブルにセット　IPアドレスで自動振り分け
        /// </summary>
        /// <param name="checkIp">設定先のIPアドレス</param>
        /// <param name="dtTemp">検索するテーブル
        /// dtTemp内のIpAddressによりDBへ接続、情報取得
        /// </param>
        /// <param name="dt">セットするテーブル</param>
        /// <returns></returns>
        private bool nodeTableSetByIp(string checkIp, DataTable dtTemp, ref DataTable dt)
        {
            // Only rows for which Utility.Instance.ipV4AddressSameCheck(checkIp, ipa) returns true
            // cause a database connection. Each such row is copied into dt together with its
            // AliveId and the MAC read from that node's database, and the method always returns
            // true.
            bool ret = true;
            foreach (DataRow row in dtTemp.Rows)
            {
                string ipa = (string)row[SV_IP_ADDRESS];
                if (Utility.Instance.ipV4AddressSameCheck(checkIp, ipa))
                {
                    string dbn = "BRK";
                    if ((short)row[SV_NODE_TYPE] != 0)
                    {
                        dbn = "OMM";
                    }
                    NpgsqlConnection conn = null;
                    string macAdr = string.Empty;
                    if (DbConnect.Instance.ConnectPostgre(ipa, dbn, ref conn))
                    {
                        if (DbServerInfo.Instance.macAddressGetFromDb(conn, ref macAdr))
                        {
                            // The AliveId cast needs the long column type from nodeTableRegist;
                            // dtTemp is a clone of dt, so it has the same schema.
                            long inAliveId = (Int64)row[SV_ALIVE_ID];
                            string inPortNo = (string)row[SV_PORT_NO];
                            Int16 inNodeType = (Int16)row[SV_NODE_TYPE];
                            Int16 inNodeNo = (Int16)row[SV_NODE_NO];

                            DataRow newdr = dt.NewRow();
                            newdr[SV_ALIVE_ID] = inAliveId;
                            newdr[SV_IP_ADDRESS] = ipa;
                            newdr[SV_PORT_NO] = inPortNo;
                            newdr[SV_NODE_TYPE] = inNodeType;
                            newdr[SV_NODE_NO] = inNodeNo;
                            newdr[SV_MAC_ADDRESS] = macAdr;
                            // A row is added only when the MAC query succeeded, so a reachable
                            // node whose MAC cannot be read is dropped from the result.
                            dt.Rows.Add(newdr);
                        }
                        DbConnect.Instance.ClosePostgre(conn);
                    }
                }
            }
            return ret;
        }

        /// <summary>
        /// DB内のノード情報を取得しデータテーブル登録
        /// </summary>
        /// <param name="dbIpa">接続先IP</param>
        /// <param name="dt">結果</param>
        /// <returns></returns>
        public bool nodeTableSetFromDb(string dbIpa, ref DataTable dt)
        {
            // Always opens the "BRK" database at dbIpa and appends one row per record from
            // aliveMonitoringInfoGet to dt. dt is not cleared first, so calling this twice
            // duplicates the rows.
            bool ret = false;
            string dbn = "BRK";
            NpgsqlConnection conn = null;

            if (DbConnect.Instance.ConnectPostgre(dbIpa, dbn, ref conn))
            {
                NpgsqlDataReader reader = null;
                if (DbServerInfo.Instance.aliveMonitoringInfoGet(conn, ref reader))
                {
                    // とりあえず全部
                    while (reader.Read())
                    {
                        // Reader columns are read by position (id, IP, port, node type, node
                        // number), and each cast needs exactly long, string, string, short, short.
                        // A DBNull or other type throws here, and that exception is not caught
                        // inside this method.
                        long inAliveId = (long)reader[0];
                        string inIpAdr = (string)reader[1];
                        string inPortNo = (string)reader[2];
                        Int16 inNodeType = (Int16)reader[3];
                        Int16 inNodeNo= (Int16)reader[4];

                        DataRow row = dt.NewRow();
                        row[SV_ALIVE_ID] = inAliveId;
                        row[SV_IP_ADDRESS] = inIpAdr;
                        row[SV_PORT_NO] = inPortNo;
                        row[SV_NODE_TYPE] = inNodeType;
                        row[SV_NODE_NO] = inNodeNo;
                        // The MAC is left empty because the node list query does not supply it;
                        // the ByMac/ByIp methods fill it from each node's own database.
                        row[SV_MAC_ADDRESS] = string.Empty;
                        dt.Rows.Add(row);
                    }
                    // Returns true once the query succeeded, even if it returned no rows; it
                    // returns false when the connection or the query failed.
                    ret = true;
                }
                DbConnect.Instance.ClosePostgre(conn);
            }
            return ret;
        }

        /// <summary>
        /// Mac識別でDbから情報を取得及びネットワーク情報の更新を行う
        /// </summary>
        /// <param name="masterFlag">対象のマスターサーバーフラグ</param>
        /// <param name="dbIpa">対象のDBが存在するサーバーのIPアドレス</param>
        /// <param name="mac">対象のMACアドレス</param>
        /// <param name="dt">ポート番号等のノード管理用情報（AddressとMacAddressは無視される）</param>
        /// <returns></returns>
        public bool nodeTableSetFromDbByMac(bool masterFlag, string dbIpa, string mac, ref DataTable dt)
        {
            // Clone copies dt's columns but no rows, so temp starts empty and receives the full
            // node list from dbIpa. Only rows whose database reports the given MAC are then
            // appended to dt, and the return value reflects only whether the list could be loaded.
            bool ret = false;
            DataTable temp = new DataTable();
            temp = dt.Clone();

            if (nodeTableSetFromDb(dbIpa, ref temp))
            {
                nodeTableSetByMac(mac, temp, ref dt);
                ret = true;
            }
            return ret;
        }

        /// <summary>
        /// Ip識別でDbから情報を取得及びネットワーク情報の更新を行う
        /// </summary>
        /// <param name="dbIpa">対象のDBが存在するサーバーのIPアドレス</param>
        /// <param name="ipa">対象のIPアドレス</param>
        /// <param name="dt">ポート番号等のノード管理用情報（AddressとMacAddressは無視される）</param>
        /// <returns></returns>
        public bool nodeTableSetFromDbByIp(string dbIpa, string ipa, ref DataTable dt)
        {
            // Same pattern as the MAC variant, except that rows are chosen by comparing addresses
            // before any node database is opened. True means the node list loaded, not that any
            // row matched.
            bool ret = false;
            DataTable temp = new DataTable();
            temp = dt.Clone();

            if (nodeTableSetFromDb(dbIpa, ref temp))
            {
                nodeTableSetByIp(ipa, temp, ref dt);
                ret = true;
            }
            return ret;
        }
        #endregion

        #region データ演算系
        /// <summary>
        /// 接続先ノード情報内にブローカーノードが存在するかチェック
        /// </summary>
        /// <param name="dt"></param>
        /// <param name="aid"></param>
        /// <returns></returns>
        public bool brokerNodeExistCheck(DataTable dt, ref long aid)
        {
            // Looks for the first row of node type 0, the same value that selects the "BRK"
            // database elsewhere, and returns its AliveId through aid. When no such row exists,
            // aid is left unchanged and false is returned.
            bool ret = false;

            foreach (DataRow row in dt.Rows)
            {
                if ((Int16)row[SV_NODE_TYPE] == 0)
                {
                    //見つけた
                    aid = (long)row[SV_ALIVE_ID];
                    ret = true;
                    break;
                }
            }
            return ret;
        }

        /// <summary>
        /// 対象照合サーバーのノードナンバーを予約する
        /// 総当りで未接続の番号が存在するか
        /// 無ければ既存の[Max+1]で設定する
        /// </summary>
        /// <param name="nodeTable">ノード情報テーブル</param>
        /// <param name="nodeNo">ノードナンバー初期値=-1</param>
        /// <returns></returns>
        public bool fmNodeNoReserve(DataTable nodeTable, ref short nodeNo)
        {
            bool dupFlag = false;
            short ans = -1;
            short min = -1;
            short max = -1;
            DataRow[] rows = null;
            string condition = string.Empty;

            // 照合サーバーのデータを抽出
            DataTable temp = new DataTable();
            temp = nodeTable.Clone();

            // 照合サーバーのデータを抽出
            condition = "Node = 1";
            // The filter uses the literal column name "Node", which is SV_NODE_TYPE. Only
            // node-type-1 rows are copied into temp, and only their NodeNo is set.
            rows = nodeTable.Select(condition);
            foreach (DataRow srcRow in rows)
            {
                DataRow destRow = temp.NewRow();
                destRow[SV_NODE_NO] = srcRow[SV_NODE_NO];
                temp.Rows.Add(destRow);
            }

            // 対象内（顔照合のみ）のデータが無ければ１を付与
            if (rows.Length == 0)
            {
                // With no type-1 rows the answer is 1, even when nodes of other types exist.
                nodeNo = 1;
                return true;
            }

            // 最大値を取得
            condition = "NodeNo = MAX(NodeNo)";
            // The expression "NodeNo = MAX(NodeNo)" returns every row holding the largest number,
            // and the loop takes the first; MIN below works the same way.
            rows = temp.Select(condition);
            foreach (DataRow row in rows)
            {
                max = (Int16)row[SV_NODE_NO];
                break;
            }

            // 最小値を取得
            condition = "NodeNo = MIN(NodeNo)";
            rows = temp.Select(condition);
            foreach (DataRow row in rows)
            {
                min = (Int16)row[SV_NODE_NO];
                break;
            }

            // 最開始が1で無い場合は「最小値-1」を使用
            if (min > 1)
            {
                // Numbers below the smallest used one are taken before any gap, so {3,5} gives 2
                // rather than 4, and {2,2} gives 1.
                ans = (short)(min - 1);
                nodeNo = ans;
                return true;
            }

            // 連番の最小値以上、最大値以下の値で飛んでいる値が無いか
            for (ans = min; ans < max; ans++)
            {
                condition = "NodeNo = " + ans.ToString();
                rows = temp.Select(condition);
                if (rows.Length == 0)
                {
                    // ここに入ったら未使用の番号が見つかった
                    nodeNo = ans;
                    ans = max;
                    dupFlag = true;
                    break;
                }
            }

            // 対象が見つかったら後の処理を行わない
            if (dupFlag)
            {
                return true;
            }

            // その他は[Max + 1]を使用
            ans = (short)(max + 1);
            // The max+1 result is accepted only when positive, so {-2,-1} gives 0 and fails. With
            // max 32767 the short cast wraps to -32768 and also fails; in both cases nodeNo keeps
            // its incoming value and false is returned.
            if (ans > 0)
            {
                nodeNo = ans;
                dupFlag = true;
                return true;
            }
            // どっちもマイナスならだめ
            return dupFlag;
        }

        /// <summary>
        /// 対象照合サーバーのノードナンバーを予約する
        /// ノード情報内のナンバーレンジは制限しない
        /// 対象内（顔照合のみ）の総当りで未接続の番号が存在するか
        /// 対象内（顔照合のみ）で未接続の番号が無ければ[Min - 1]で設定する
        /// 上記情報を保持したDataTableを作成
        /// </summary>
        /// <param name="dtable">ノード情報テーブル</param>
        /// <param name="faceIp">接続希望IP</param>
        /// <param name="iNodeNo">ノードナンバー初期値=-1</param>
        /// <returns></returns>
        public bool fmNodeNoGet(DataTable dtable, string faceIp, ref short iNodeNo)
        {
            return false;
        }
        #endregion
    }
}
