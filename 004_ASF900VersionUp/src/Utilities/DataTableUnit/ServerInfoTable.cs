/*
 * Manages two kinds of in-memory DataTable. One is a single-row server-settings table with string
 * columns named by the first group of constants, held in MainWindow as a broker table and a
 * face-match table. The other is a node table (AliveId, Node, NodeNo, IpAddress, PortNo,
 * MacAddress) filled from the BRK database. A server table is prepared in order:
 * serverInfoTableRegist adds the columns, serverInfoTableInit clears the rows, serverInfoTableAdd
 * adds one default row, an update method fills it, and serverInfoUpdateToDB passes the first row's
 * values to DbServerInfo. The node methods read alive-monitoring rows through DbConnect and
 * DbServerInfo, can query each node's own database for its MAC, and choose a free face-match node
 * number. Node type 0 is treated as broker (BRK database) and any other type as OMM, while
 * face-match lookups filter on type 1.
 */
using System;
using System.Data;
using System.Diagnostics;
using Npgsql;
using CydeRio.Utilities;


namespace ASF900VersionUp.Utilities.DataTableUnit
{
    class ServerInfoTable
    {
        #region 定義セクション

        /// <summary>クラス自体のインスタンス  </summary>
        private static ServerInfoTable instance = null;

        /// <summary>IpAddress定義  </summary>
        public const string SV_BASICMSG_IP = "basicMessageIp";
        /// <summary>
        /// Column names of the server-settings table. serverInfoTableRegist creates all of them as
        /// string columns, so values read back are cast to string.
        /// </summary>
        public const string SV_BRK1MNG_IP = "brk1ManageIp";
        public const string SV_BRK1MNG_PORT = "brk1ManagePort";
        public const string SV_BRK1IMG_URI = "brk1ImageUri";
        public const string SV_BRK1_IP = "brk1IpAddress";
        public const string SV_BRK1_MAC = "brk1MacAddress";
        public const string SV_BRK1_PORT = "brk1Port";
        public const string SV_BRK2MNG_IP = "brk2ManageIp";
        public const string SV_BRK2MNG_PORT = "brk2ManagePort";
        public const string SV_BRK2IMG_URI = "brk2ImageUri";
        public const string SV_BRK2_IP = "brk2IpAddress";
        public const string SV_BRK2_MAC = "brk2MacAddress";
        public const string SV_BRK2_PORT = "brk2Port";
        public const string SV_IMG_URI = "imgUri";
        public const string SV_RTALM_IP = "rtAlarmIp";
        public const string SV_NODENO = "nodeNo";
        public const string SV_PAIRFM_IP = "pairFmIp";
        public const string SV_SERVER_IP = "serverIp";

        public const string SV_SERVER_MAC = "serverMac";
        public const string SV_SERVER_ID = "serverId";

        /// <summary>
        /// Column names of the node table. nodeTableRegist gives them these types: AliveId long,
        /// Node and NodeNo short, the rest string. The direct casts in the node methods depend on
        /// these types, and Node is also the name used in filter strings such as "Node = 1".
        /// </summary>
        public const string SV_ALIVE_ID = "AliveId";
        public const string SV_NODE_TYPE = "Node";
        public const string SV_NODE_NO = "NodeNo";
        public const string SV_IP_ADDRESS = "IpAddress";
        public const string SV_PORT_NO = "PortNo";
        public const string SV_MAC_ADDRESS = "MacAddress";

        #endregion


        #region クラス外部インターフェース

        /// <summary>
        /// インスタンスチェック
        /// </summary>
        public static ServerInfoTable Instance
        {
            get
            {
                // The instance is created on first access and reused afterwards; it holds no other
                // fields, so every caller gets the same behaviour.
                if (instance == null)
                {
                    instance = new ServerInfoTable();
                }

                return instance;
            }
        }

        #endregion


        #region serverInfoTable Method
        /// <summary>
        /// serverInfoTable-定義設定
        /// </summary>
        /// <param name="dt">server情報DataTable</param>
        /// <returns>無し</returns>
        public void serverInfoTableRegist(DataTable dt)
        {
            //Columns Add
            dt.Columns.Add(SV_BASICMSG_IP, typeof(string));
            // Adding a column name that already exists throws DuplicateNameException, so this runs
            // once per table, before any row is added.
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

        /// <summary>
        /// serverInfoTable-初期化
        /// </summary>
        /// <param name="node">node情報</param>
        /// <returns>無し</returns>
        public void serverInfoTableInit(short node)
        {
            // Node 0 clears the broker table held in MainWindow; any other value clears the
            // face-match table.
            if (node == 0)
            {
                serverInfoTableInitsub(MainWindow.brkServerInfoTable);
            }
            else
            {
                serverInfoTableInitsub(MainWindow.fmServerInfoTable);
            }
        }


        /// <summary>
        /// serverInfoTable-初期化sub定義設定
        /// </summary>
        /// <param name="dTable">server情報DataTable</param>
        /// <returns>無し</returns>
        private void serverInfoTableInitsub(DataTable dTable)
        {
            // Guard
            if (dTable != null)
            {
                DataRow[] dr;

                try
                {

                    // Select() with no filter returns a snapshot array, so rows can be removed one
                    // at a time without changing the collection being walked. The columns remain,
                    // so serverInfoTableRegist does not need to run again. A null table is
                    // skipped, and errors only go to debug output.
                    dr = dTable.Select();
                    Array.ForEach(dr, row => dTable.Rows.Remove(row));

                }
                catch (Exception ex)
                {
                    Debug.WriteLine("DataTable Remove Error.. " + ex.Message);
                }

                dr = null;
            }
        }

        /// <summary>
        /// serverInfoTable-データ初期化
        /// </summary>
        /// <param name="dr">server情報DataRow</param>
        /// <returns>無し</returns>
        public void serverInfoTableDataInit(DataRow dr)
        {
            // Every column from serverInfoTableRegist must exist on the row, or the indexer throws
            // ArgumentException. Both brokers start with management port 20001 and HTTP port 80,
            // the pair address starts at loopback, and every other column starts empty.
            dr[SV_BASICMSG_IP] = String.Empty;
            dr[SV_BRK1MNG_IP] = String.Empty;
            dr[SV_BRK1MNG_PORT] = "20001";
            dr[SV_BRK1IMG_URI] = String.Empty;
            dr[SV_BRK1_IP] = String.Empty;
            dr[SV_BRK1_MAC] = String.Empty;
            dr[SV_BRK1_PORT] = "80";
            dr[SV_BRK2MNG_IP] = String.Empty;
            dr[SV_BRK2MNG_PORT] = "20001";
            dr[SV_BRK2IMG_URI] = String.Empty;
            dr[SV_BRK2_IP] = String.Empty;
            dr[SV_BRK2_MAC] = String.Empty;
            dr[SV_BRK2_PORT] = "80";
            dr[SV_IMG_URI] = String.Empty;
            dr[SV_RTALM_IP] = String.Empty;
            dr[SV_NODENO] = String.Empty;
            dr[SV_PAIRFM_IP] = "127.0.0.1";
            dr[SV_SERVER_IP] = String.Empty;
            dr[SV_SERVER_MAC] = String.Empty;
            dr[SV_SERVER_ID] = String.Empty;
        }


        /// <summary>
        /// serverInfoTable-Add
        /// </summary>
        /// <param name="dt">server情報DataTable</param>
        /// <returns>無し</returns>
        public void serverInfoTableAdd(DataTable dt)
        {
            // 新規データ(DataRow)
            DataRow tmpDr = dt.NewRow();

            // 固定値を登録
            serverInfoTableDataInit(tmpDr);
            // The update methods only change rows that already exist, so without this row they
            // find nothing and return false.
            dt.Rows.Add(tmpDr);
        }

        /// <summary>
        /// serverInfoTable-set
        /// </summary>
        /// <param name="dt">server情報DataTable</param>
        /// <returns>処理結果</returns>
        private bool serverInfoTableSet(string brokerIp, string brokerMac, string faceIp, string faceMac, long iServerId, short iNodeNo, DataTable dt)
        {
            bool serverInfoTableSetFlag = false;

            try
            {

                // Only the first row is written, because of the break after one pass. An empty
                // table leaves the result false, and an exception from a missing column is
                // swallowed with the same false result.
                foreach (DataRow TmpRow in dt.Rows)
                {
                    TmpRow[SV_BASICMSG_IP] = faceIp;
                    TmpRow[SV_BRK1MNG_IP] = brokerIp;
                    TmpRow[SV_BRK1MNG_PORT] = "20001";
                    TmpRow[SV_BRK1IMG_URI] = "http://" + brokerIp + ":80";
                    TmpRow[SV_BRK1_IP] = brokerIp;
                    TmpRow[SV_BRK1_MAC] = brokerMac;
                    TmpRow[SV_BRK1_PORT] = "80";
                    TmpRow[SV_BRK2MNG_IP] = brokerIp;
                    TmpRow[SV_BRK2MNG_PORT] = "20001";
                    TmpRow[SV_BRK2IMG_URI] = "http://" + brokerIp + ":80";
                    TmpRow[SV_BRK2_IP] = brokerIp;
                    TmpRow[SV_BRK2_MAC] = brokerMac;
                    TmpRow[SV_BRK2_PORT] = "80";
                    TmpRow[SV_IMG_URI] = "http://" + faceIp + ":80";
                    TmpRow[SV_RTALM_IP] = faceIp;
                    TmpRow[SV_NODENO] = iNodeNo.ToString();
                    TmpRow[SV_PAIRFM_IP] = "127.0.0.1";
                    TmpRow[SV_SERVER_IP] = faceIp;
                    TmpRow[SV_SERVER_MAC] = faceMac;
                    TmpRow[SV_SERVER_ID] = iServerId;
                    serverInfoTableSetFlag = true;
                    break;
                }
                
            }
            catch (Exception)
            {
                
            }

            return serverInfoTableSetFlag;
        }


        /// <summary>
        /// brokerServerInfoTable-update
        /// </summary>
        /// <returns>処理結果</returns>
        public bool brokerServerInfoTableUpdate(string brokerIp, string brokerMac, string faceIp, string faceMac, long iServerId, short iNodeNo)
        {
            bool serverInfoTableSetFlag = false;

            try
            {

                // Works on MainWindow's broker table directly and fills only its first row. faceIp
                // and faceMac are not read, and every address column, including the server and
                // image ones, gets the broker address.
                foreach (DataRow TmpRow in MainWindow.brkServerInfoTable.Rows)
                {
                    TmpRow[SV_BASICMSG_IP] = brokerIp;
                    TmpRow[SV_BRK1MNG_IP] = brokerIp;
                    TmpRow[SV_BRK1MNG_PORT] = "20001";
                    TmpRow[SV_BRK1IMG_URI] = "http://" + brokerIp + ":80";
                    TmpRow[SV_BRK1_IP] = brokerIp;
                    TmpRow[SV_BRK1_MAC] = brokerMac;
                    TmpRow[SV_BRK1_PORT] = "80";
                    TmpRow[SV_BRK2MNG_IP] = brokerIp;
                    TmpRow[SV_BRK2MNG_PORT] = "20001";
                    TmpRow[SV_BRK2IMG_URI] = "http://" + brokerIp + ":80";
                    TmpRow[SV_BRK2_IP] = brokerIp;
                    TmpRow[SV_BRK2_MAC] = brokerMac;
                    TmpRow[SV_BRK2_PORT] = "80";
                    TmpRow[SV_IMG_URI] = "http://" + brokerIp + ":80";
                    // The real-time alarm address stays empty for a broker.
                    TmpRow[SV_RTALM_IP] = string.Empty;
                    TmpRow[SV_NODENO] = iNodeNo.ToString();
                    TmpRow[SV_PAIRFM_IP] = "127.0.0.1";
                    TmpRow[SV_SERVER_IP] = brokerIp;
                    TmpRow[SV_SERVER_MAC] = brokerMac;
                    // The id and node number are stored as text to match the string column type.
                    TmpRow[SV_SERVER_ID] = iServerId.ToString();
                    serverInfoTableSetFlag = true;
                    break;
                }

            }
            catch (Exception)
            {

            }

            return serverInfoTableSetFlag;
        }


        /// <summary>
        /// faceServerInfoTable-update
        /// </summary>
        /// <returns>処理結果</returns>
        public bool faceServerInfoTableUpdate(string brokerIp, string brokerMac, string faceIp, string faceMac, long iServerId, short iNodeNo)
        {
            bool serverInfoTableSetFlag = false;

            try
            {

                // Broker slot 1 gets the given broker values, slot 2 gets fixed loopback values
                // and a fixed MAC text, and the server, image and alarm entries use the face-match
                // address. Only the first row changes.
                foreach (DataRow TmpRow in MainWindow.fmServerInfoTable.Rows)
                {
                    TmpRow[SV_BASICMSG_IP] = faceIp;
                    TmpRow[SV_BRK1MNG_IP] = brokerIp;
                    TmpRow[SV_BRK1MNG_PORT] = "20001";
                    TmpRow[SV_BRK1IMG_URI] = "http://" + brokerIp + ":80";
                    TmpRow[SV_BRK1_IP] = brokerIp;
                    TmpRow[SV_BRK1_MAC] = brokerMac;
                    TmpRow[SV_BRK1_PORT] = "80";
                    TmpRow[SV_BRK2MNG_IP] = "127.0.0.1";
                    TmpRow[SV_BRK2MNG_PORT] = "20001";
                    TmpRow[SV_BRK2IMG_URI] = "http://127.0.0.1:80";
                    TmpRow[SV_BRK2_IP] = "127.0.0.1";
                    TmpRow[SV_BRK2_MAC] = "112233445566";
                    TmpRow[SV_BRK2_PORT] = "80";
                    TmpRow[SV_IMG_URI] = "http://" + faceIp + ":80";
                    TmpRow[SV_RTALM_IP] = faceIp;
                    TmpRow[SV_NODENO] = iNodeNo.ToString();
                    TmpRow[SV_PAIRFM_IP] = "127.0.0.1";
                    TmpRow[SV_SERVER_IP] = faceIp;
                    TmpRow[SV_SERVER_MAC] = faceMac;
                    TmpRow[SV_SERVER_ID] = iServerId.ToString();
                    serverInfoTableSetFlag = true;
                    break;
                }

            }
            catch (Exception)
            {

            }

            return serverInfoTableSetFlag;
        }


        /// <summary>
        /// serverInfoTable-DBへ登録
        /// </summary>
        /// <returns></returns>
        public bool serverInfoUpdateToDB(string connIp, short node)
        {
            bool serverInfoUpdateToDBFlag = false;

            // Node 0 sends the broker table's first row to the database; any other value sends the
            // face-match table's first row.
            if (node == 0)
            {
                serverInfoUpdateToDBFlag = brokerServerInfoUpdateToDB(connIp, MainWindow.brkServerInfoTable);
            }
            else
            {
                serverInfoUpdateToDBFlag = faceServerInfoUpdateToDB(connIp, MainWindow.fmServerInfoTable);
            }

            return serverInfoUpdateToDBFlag;
        }

        /// <summary>
        /// serverInfoTable-BrokerのserverInfoInfoをDBへ登録
        /// </summary>
        /// <returns></returns>
        public bool brokerServerInfoUpdateToDB(string connIp, DataTable serverTable)
        {
            bool brokerServerInfoUpdateToDBFlag = false;

            string brkIp = string.Empty;
            string brkMac = string.Empty;
            string faceIp = string.Empty; ;
            string faceMac = string.Empty;
            string aliveId = string.Empty;
            string nodeNo = string.Empty;
            string lmanagePort = string.Empty;
            string lhttpPort = string.Empty;

            try
            {
                foreach (DataRow row in serverTable.Rows)
                {
                    // Values come from the first row only, and each is cast directly to string. A
                    // column missing from the table or a DBNull value throws, the catch leaves the
                    // flag false, and the database call below is skipped.
                    brkIp = (string)row[SV_SERVER_IP];
                    brkMac = (string)row[SV_SERVER_MAC];
                    // For a broker the face-match address and MAC are the broker's own, so the
                    // same pair is passed twice.
                    faceIp = brkIp;
                    faceMac = brkMac;
                    aliveId = (string)row[SV_SERVER_ID];
                    nodeNo = (string)row[SV_NODE_NO];
                    lmanagePort = (string)row[SV_BRK1MNG_PORT];
                    lhttpPort = (string)row[SV_BRK1_PORT];

                    brokerServerInfoUpdateToDBFlag = true;
                    break;
                }
                
            }
            catch (Exception)
            {
                
            }

            // Returns false without touching the database when the table had no rows or reading
            // failed; otherwise the result is whatever DbServerInfo reports.
            if (brokerServerInfoUpdateToDBFlag)
            {
                brokerServerInfoUpdateToDBFlag = DataBaseUnit.DbServerInfo.Instance.parameterInfoUpdateForBroker(connIp, brkIp, brkMac, faceIp, faceMac, aliveId, nodeNo, lmanagePort, lhttpPort);
            }

            return brokerServerInfoUpdateToDBFlag;
        }

        /// <summary>
        /// serverInfoTable-FaceMatchのserverInfoInfoをDBへ登録
        /// </summary>
        /// <returns></returns>
        public bool faceServerInfoUpdateToDB(string connIp, DataTable serverTable)
        {
            bool faceServerInfoUpdateToDBFlag = false;

            string brkIp = string.Empty;
            string brkMac = string.Empty;
            string faceIp = string.Empty; ;
            string faceMac = string.Empty;
            string aliveId = string.Empty;
            string nodeNo = string.Empty;
            string lmanagePort = string.Empty;
            string lhttpPort = string.Empty;

            try
            {
                foreach (DataRow row in serverTable.Rows)
                {
                    // Unlike the broker path, broker values and face-match values come from
                    // separate columns: broker 1's address and MAC, and the server's own address
                    // and MAC.
                    brkIp = (string)row[SV_BRK1_IP];
                    brkMac = (string)row[SV_BRK1_MAC];
                    faceIp = (string)row[SV_SERVER_IP];
                    faceMac = (string)row[SV_SERVER_MAC];
                    aliveId = (string)row[SV_SERVER_ID];
                    nodeNo = (string)row[SV_NODE_NO];
                    lmanagePort = (string)row[SV_BRK1MNG_PORT];
                    lhttpPort = (string)row[SV_BRK1_PORT];

                    faceServerInfoUpdateToDBFlag = true;
                    break;
                }

            }
            catch (Exception)
            {
                
            }

            // As in the broker path, only a first row that was read successfully reaches
            // DbServerInfo.
            if (faceServerInfoUpdateToDBFlag)
            {
                faceServerInfoUpdateToDBFlag = DataBaseUnit.DbServerInfo.Instance.parameterInfoUpdateForFaceMatch(connIp, brkIp, brkMac, faceIp, faceMac, aliveId, nodeNo, lmanagePort, lhttpPort);
            }

            return faceServerInfoUpdateToDBFlag;
        }

        #endregion


        #region NodeTable Method
        /// <summary>
        /// nodeTable-Regist
        /// </summary>
        /// <param name="dt">node情報DataTable</param>
        /// <returns>無し</returns>
        public void nodeTableRegist(DataTable dt)
        {
            //Columns Add
            dt.Columns.Add(SV_ALIVE_ID, typeof(long));
            // These types are fixed because later code unboxes the values with (long) and (short)
            // casts; reading them as any other type would throw InvalidCastException.
            dt.Columns.Add(SV_NODE_TYPE, typeof(short));
            dt.Columns.Add(SV_NODE_NO, typeof(short));
            dt.Columns.Add(SV_IP_ADDRESS, typeof(string));
            dt.Columns.Add(SV_PORT_NO, typeof(string));
            dt.Columns.Add(SV_MAC_ADDRESS, typeof(string));

            // テーブル初期化
            nodeTableInit(dt);
        }


        /// <summary>
        /// nodeTable-Init
        /// </summary>
        /// <param name="dt">node情報DataTable</param>
        /// <returns>無し</returns>
        public void nodeTableInit(DataTable dt)
        {
            // init
            if (dt != null)
            {
                DataRow[] dr;

                try
                {

                    // Clears the table the same way as serverInfoTableInitsub: rows are removed
                    // from a snapshot, columns remain, and a null table is skipped.
                    dr = dt.Select();
                    Array.ForEach(dr, row => dt.Rows.Remove(row));

                }
                catch (Exception ex)
                {
                    Debug.WriteLine("DataTable Remove Error.. " + ex.Message);
                }

                dr = null;
            }
        }


        /// <summary>
        /// nodeTable-Data Init
        /// </summary>
        /// <param name="dr">Data Row</param>
        /// <returns>なし</returns>
        public void nodeTableDataInit(DataRow dr)
        {
            
        }


        /// <summary>
        /// nodeTable-nodeInfo set by mac
        /// </summary>
        /// <param name="dtTemp">処理を行うDataTable</param>
        /// <param name="dt">返却DataTable</param>
        /// <returns></returns>
        bool nodeTableSetByMac(string mac, DataTable dtTemp, ref DataTable dt)
        {
            // Each node in dtTemp is checked in its own database (BRK for type 0, OMM otherwise).
            // A row is copied to dt only when the MAC read there equals mac exactly as a string,
            // with no case or format changes. Nodes that fail to connect or return no MAC are
            // skipped, and the flag is never set to false.
            bool nodeTableSetByMacFlag = true;

            foreach (DataRow row in dtTemp.Rows)
            {
                string ipaddress = (string)row[SV_IP_ADDRESS];
                string node = "BRK";

                if ((short)row[SV_NODE_TYPE] != 0)
                {
                    node = "OMM";
                }
                

                NpgsqlConnection conn = null;
                string macBrkIpa = string.Empty;

                // One connection is opened and closed per node, so the run time grows with the
                // number of nodes and with the connect timeout of each unreachable host.
                if (DataBaseUnit.DbConnect.Instance.ConnectPostgre(ipaddress, node, ref conn))
                {
                    if (DataBaseUnit.DbServerInfo.Instance.macAddressGetFromDb(conn, ref macBrkIpa))
                    {
                        if (mac == macBrkIpa)
                        {
                            string ip = (string)row[SV_IP_ADDRESS];
                            string port = (string)row[SV_PORT_NO];
                            short type = (short)row[SV_NODE_TYPE];
                            short no = (short)row[SV_NODE_NO];

                            DataRow newrow = dt.NewRow();
                            newrow[SV_IP_ADDRESS] = ip;
                            newrow[SV_PORT_NO] = port;
                            newrow[SV_NODE_TYPE] = type;
                            newrow[SV_NODE_NO] = no;
                            newrow[SV_MAC_ADDRESS] = mac;
                            dt.Rows.Add(newrow);
                        }
                    }

                    // Closing happens only in the success branch, because a failed ConnectPostgre
                    // leaves no opened connection.
                    DataBaseUnit.DbConnect.Instance.ClosePostgre(conn);
                }
            }
            

            return nodeTableSetByMacFlag;
        }


        /// <summary>
        /// nodeTable-nodeInfo set by ipa
        /// </summary>
        /// <param name="dtTemp">処理を行うDataTable</param>
        /// <param name="dt">返却DataTable</param>
        /// <returns></returns>
        bool nodeTableSetByIp(string checkIp, DataTable dtTemp, ref DataTable dt)
        {
            // Only rows whose address ipV4AddressSameCheck reports as matching checkIp are
            // checked. For each one whose database returns a MAC, the row is copied to dt with
            // that MAC and its AliveId. The flag is never set to false.
            bool nodeTableSetByIpFlag = true;

            foreach (DataRow row in dtTemp.Rows)
            {
                string ipaddress = (string)row[SV_IP_ADDRESS];

                if (Utility.Instance.ipV4AddressSameCheck(checkIp, ipaddress))
                {
                    string node = "BRK";

                    if ((short)row[SV_NODE_TYPE] != 0)
                    {
                        node = "OMM";
                    }


                    NpgsqlConnection conn = null;
                    string macBrkIpa = string.Empty;

                    // One connection is opened per matching node and closed once the MAC has been
                    // read.
                    if (DataBaseUnit.DbConnect.Instance.ConnectPostgre(ipaddress, node, ref conn))
                    {
                        if (DataBaseUnit.DbServerInfo.Instance.macAddressGetFromDb(conn, ref macBrkIpa))
                        {
                            long alive = (long)row[SV_ALIVE_ID];
                            string port = (string)row[SV_PORT_NO];
                            short type = (short)row[SV_NODE_TYPE];
                            short no = (short)row[SV_NODE_NO];

                            DataRow newrow = dt.NewRow();
                            newrow[SV_ALIVE_ID] = alive;
                            newrow[SV_IP_ADDRESS] = ipaddress;
                            newrow[SV_PORT_NO] = port;
                            newrow[SV_NODE_TYPE] = type;
                            newrow[SV_NODE_NO] = no;
                            newrow[SV_MAC_ADDRESS] = macBrkIpa;
                            dt.Rows.Add(newrow);
                        }

                        DataBaseUnit.DbConnect.Instance.ClosePostgre(conn);
                    }
                }
            }
            

            return nodeTableSetByIpFlag;
        }


        /// <summary>
        /// nodeTable-nodeInfo set from DB
        /// </summary>
        /// <returns></returns>
        public bool nodeTableSetFromDb(string dbIpa, ref DataTable dt)
        {
            // Reads the alive-monitoring rows from the BRK database at dbIpa and appends them to
            // dt, keeping any rows already there. MacAddress is left empty here; only the by-mac
            // and by-ip passes fill it, in their own result table.
            bool nodeTableSetFromDbFlag = false;
            string db = "BRK";  // BRKはMasteri/slaveのDB。MasteriがSlaveの情報も取得できるため、Masteriから情報取得

            NpgsqlConnection conn = null;
            NpgsqlDataReader dr = null;

            if (DataBaseUnit.DbConnect.Instance.ConnectPostgre(dbIpa, db, ref conn))
            {
                if (DataBaseUnit.DbServerInfo.Instance.aliveMonitoringInfoGet(conn, ref dr))
                {
                    while (dr.Read())
                    {
                        // Reader columns are taken by position: 0 alive id (long), 1 address and 2
                        // port (strings), 3 node type and 4 node number (short). If the query
                        // returns columns in another order or type, these casts throw.
                        long alive = (long)dr[0];
                        string ip = (string)dr[1];
                        string port = (string)dr[2];
                        short type = (short)dr[3];
                        short no = (short)dr[4];

                        DataRow newrow = dt.NewRow();
                        newrow[SV_ALIVE_ID] = alive;
                        newrow[SV_IP_ADDRESS] = ip;
                        newrow[SV_PORT_NO] = port;
                        newrow[SV_NODE_TYPE] = type;
                        newrow[SV_NODE_NO] = no;
                        newrow[SV_MAC_ADDRESS] = string.Empty;
                        dt.Rows.Add(newrow);
                    }

                    // True when both the connection and the query succeed, even if no rows were
                    // read.
                    nodeTableSetFromDbFlag = true;
                }

                DataBaseUnit.DbConnect.Instance.ClosePostgre(conn);
            }
            else
            {
                // CRITICAL: DB接続失敗
                // 情報取得不可、エラー終了
            }

            return nodeTableSetFromDbFlag;
        }

        /// <summary>
        /// nodeTable-nodeInfo set from DB by mac
        /// </summary>
        /// <returns></returns>
        public bool nodeTableSetFromDbByMac(bool masterFlag, string dbIpa, string mac, ref DataTable dt)
        {
            // Returns true whenever the node list could be read, whether or not any node matched
            // the MAC. Matching rows are appended to dt, which keeps its earlier rows.
            bool nodeTableSetFromDbByMacFlag = false;
            DataTable dtNode = new DataTable();

            // Clone copies the column schema but no rows, giving an empty scratch table with the
            // same typed columns as dt. The DataTable created on the line above is discarded.
            dtNode = dt.Clone();

            if (nodeTableSetFromDb(dbIpa, ref dtNode))
            {
                nodeTableSetByMac(mac, dtNode, ref dt);
                nodeTableSetFromDbByMacFlag = true;
            }
            else
            {
                // CRITICAL: DB情報取得失敗
                // 情報取得不可、エラー終了
            }

            return nodeTableSetFromDbByMacFlag;
        }

        /// <summary>
        /// nodeTable-nodeInfo set from DB by ip
        /// </summary>
        /// <returns></returns>
        public bool nodeTableSetFromDbByIp(bool masterFlag, string dbIpa, string ipa, ref DataTable dt)
        {
            // Follows the same steps as nodeTableSetFromDbByMac, but filters on the node address
            // and writes the MAC read from each node's database into the added row.
            bool nodeTableSetFromDbByIpFlag = false;
            DataTable dtNode = new DataTable();

            dtNode = dt.Clone();

            if (nodeTableSetFromDb(dbIpa, ref dtNode))
            {
                nodeTableSetByIp(ipa, dtNode, ref dt);
                nodeTableSetFromDbByIpFlag = true;
            }
            else
            {
                // CRITICAL: DB情報取得失敗
                // 情報取得不可、エラー終了
            }

            return nodeTableSetFromDbByIpFlag;
        }


        /// <summary>
        /// nodeTable-broker node exist check
        /// </summary>
        /// <returns>処理結果</returns>
        public bool brokerNodeExistCheck(DataTable dt, ref long aid)
        {
            // Returns the alive id of the first broker row (Node 0) in table order; aid stays
            // unchanged when there is none.
            bool brokerNodeExistCheckFlag = false;

            foreach (DataRow row in dt.Rows)
            {
                if ((short)row[SV_NODE_TYPE] == 0)
                {
                    aid = (long)row[SV_ALIVE_ID];
                    brokerNodeExistCheckFlag = true;
                    break;
                }
            }

            return brokerNodeExistCheckFlag;
        }


        /// <summary>
        /// Picks a face-match node number not used by any type-1 row and returns it through nodeNo.
        /// The order of choice is: 1 if there are no face-match rows, else one below the lowest
        /// number in use, else the first gap between the lowest and the highest, else one above the
        /// highest.
        /// </summary>
        public bool fmNodeNoReserve(DataTable nodeTable, ref short nodeNo)
        {
            bool fmNodeNoReserveFlag = false;
            short iNodeNo = -1;
            short preNo = -1;
            short nxtNo = -1;
            DataRow[] dr = null;
            string str = string.Empty;
            DataTable dTable = new DataTable();

            // Only face-match rows are copied into dTable, so the MIN, MAX and equality filters
            // below never see broker rows.
            dTable = nodeTable.Clone();

            #region FM Node Loop

            // "Node" here is the node-type column, so this selects type-1 rows.
            str = "Node = 1";
            dr = nodeTable.Select(str);
            foreach (DataRow row in dr)
            {
                DataRow TmpRow1 = dTable.NewRow();

                long iAliveId = (long)row[SV_ALIVE_ID];
                short iNodeType = (short)row[SV_NODE_TYPE];
                short iNodeNumber = (short)row[SV_NODE_NO];
                string strIp = (string)row[SV_IP_ADDRESS];

                TmpRow1[SV_ALIVE_ID] = iAliveId;
                TmpRow1[SV_NODE_TYPE] = iNodeType;
                TmpRow1[SV_NODE_NO] = iNodeNumber;
                TmpRow1[SV_IP_ADDRESS] = strIp;

                dTable.Rows.Add(TmpRow1);
            }

            // With no face-match rows the method returns 1 at once, and the MIN and MAX lookups
            // never run.
            if (dr.Length == 0)
            {
                // Node テーブルに何もない場合はここで値を設定し終了
                nodeNo = 1;       // かならずノード№1は空いてるため。
                fmNodeNoReserveFlag = true;
                return fmNodeNoReserveFlag;
            }

            // The filter uses an aggregate: MAX(NodeNo) and MIN(NodeNo) are computed over all of
            // dTable, so these selects return the rows holding the highest and lowest numbers. If
            // several rows share that value, the loop keeps the last one, which has the same
            // number anyway.
            str = "NodeNo = MAX(NodeNo)";
            dr = dTable.Select(str);
            foreach (DataRow row in dr)
            {
                nxtNo = (short)row[SV_NODE_NO];
            }

            str = "NodeNo = MIN(NodeNo)";
            dr = dTable.Select(str);
            foreach (DataRow row in dr)
            {
                preNo = (short)row[SV_NODE_NO];
            }

            // For example, numbers {3, 5} give a lowest of 3, so 2 is returned, not 1; no lower
            // number is checked.
            if (preNo > 1)
            {
                iNodeNo = (short)(preNo - 1);
                nodeNo = (short)iNodeNo;
                fmNodeNoReserveFlag = true;
                return fmNodeNoReserveFlag;
            }

            // For example, {1, 2, 4} checks 2 (taken), then 3 (free), and returns 3; {1, 2, 3}
            // finds no gap below 3 and reaches the step below, which returns 4.
            iNodeNo = (short)(preNo + 1);
            while (iNodeNo < nxtNo)
            {
                str = "NodeNo = " + iNodeNo.ToString();
                dr = dTable.Select(str);

                if (dr.Length == 0)
                {
                    nodeNo = (short)iNodeNo;
                    fmNodeNoReserveFlag = true;
                    return fmNodeNoReserveFlag;
                }

                iNodeNo++;
            }

            // If the highest number is 32767, adding one wraps to -32768 in the short cast, the
            // test fails, and the method returns false with nodeNo unchanged.
            iNodeNo = (short)(nxtNo + 1);
            if (iNodeNo > 0)
            {
                nodeNo = (short)iNodeNo;
                fmNodeNoReserveFlag = true;
                return fmNodeNoReserveFlag;
            }

            #endregion

            return fmNodeNoReserveFlag;
        }


        /// <summary>
        /// nodeTable-FaceMatch IpAddress Check
        /// </summary>
        /// <param name="nodeTable">nodeTable</param>
        /// <returns></returns>
        public bool fmNodeIpCheck(DataTable nodeTable, string faceIp)
        {
            // Returns false at the first type-1 row whose address ipV4AddressSameCheck judges
            // equal to faceIp; otherwise it returns true, including when there are no face-match
            // rows.
            bool fmNodeIpCheckFlag = true;
            DataRow[] dr = null;
            string str = string.Empty;

            str = "Node = 1";
            dr = nodeTable.Select(str);
            foreach (DataRow row in dr)
            {
                long iAliveId = (long)row[SV_ALIVE_ID];
                short iNodeType = (short)row[SV_NODE_TYPE];
                short iNodeNumber = (short)row[SV_NODE_NO];
                string strIp = (string)row[SV_IP_ADDRESS];

                if (Utility.Instance.ipV4AddressSameCheck(strIp, faceIp))
                {
                    fmNodeIpCheckFlag = false;
                    break;
                }
            }

            return fmNodeIpCheckFlag;
        }


        /// <summary>
        /// nodeTable-FaceMatch NodeNo Get
        /// </summary>
        /// <param name="dtable">処理を行うdataTable</param>
        /// <param name="faceIp">Ipアドレス</param>
        /// <param name="iNodeNo">Node番号</param>
        /// <returns>処理結果</returns>
        public bool fmNodeNoGet(DataTable dtable, string faceIp, ref short iNodeNo)
        {
            bool fmNodeNoGetFlag = false;

            return fmNodeNoGetFlag;
        }

        #endregion
    }
}
