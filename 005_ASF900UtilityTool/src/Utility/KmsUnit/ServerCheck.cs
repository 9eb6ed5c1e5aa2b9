/*
 * Validates server and camera settings by comparing node table rows, parameter_info values passed
 * in by the caller, and fixed limits. faceMatchServerErrorCheck returns a bit mask in which each
 * mismatch adds its own SVCHK_ bit. The camera and count checks return a single status or a bool
 * instead. Error text goes back through a ref string that is written only when a check fails. IP
 * comparison in the node table is done by Utility.Instance.ipV4AddressSameCheck.
 */
using System;
using System.Data;
using System.Text.RegularExpressions;

namespace ASF900UtilityTool.Utility.KmsUnit
{
    /// <summary>
    /// サーバチェッククラス
    /// </summary>
    class ServerCheck
    {
        /// <summary>
        /// SVCHK_UNCHECK, SVCHK_OK and SVCHK_ERR are single results, while the values from
        /// SVCHK_BRKIPERR on are distinct bits that can be summed into one mask. SVCHK_BRKIPERR has
        /// the same value, 1, as SVCHK_ERR.
        /// </summary>
        public const int SVCHK_UNCHECK = -1;
        public const int SVCHK_OK = 0;
        public const int SVCHK_ERR = 1;
        public const int SVCHK_BRKIPERR = (1);
        public const int SVCHK_BRKMACERR = (1 << 1);
        public const int SVCHK_FMIDERR = (1 << 2);
        public const int SVCHK_NODENOERR = (1 << 3);
        public const int SVCHK_FMIPERR = (1 << 4);
        public const int SVCHK_FMMACERR = (1 << 5);
        /// <summary>
        /// Limits used below: the server count check passes while fewer than 10 NodeType 1 rows
        /// exist. Camera registration passes with up to 199 cameras in total and up to 19 for the
        /// target server.
        /// </summary>
        public const int MAX_FMSERVER_NUM = 10;     /* 各サーバ   */
        public const int MAX_ALLCAMERA_NUM = 200;	/*  全カメラ  */
        public const int MAX_FMCAMERA_NUM = 20;	    /*  サーバ毎カメラ  */
        #region Singleton
        private static ServerCheck instance;
        public static ServerCheck Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new ServerCheck();
                }
                return instance;
            }
        }
        #endregion

        public int faceMatchServerErrorCheck(DataTable nodeTbl,
                                                        string setFaceIp, string setBrokerIp, string setBrokerMac,
                                                        string brkIp, string brkMac, string faceId, string nodeNo, string fmIp, string fmMac,
                                                        ref string emsg)
        {
            // fchk records whether a node row was found with an IPA matching setFaceIp and a
            // nonzero NodeType.
            bool fchk = false;
            int ret = 0;
            foreach (DataRow dr in nodeTbl.Rows)
            {
                string ipaddr = (string)dr["IPA"];
                if (Utility.Instance.ipV4AddressSameCheck(setFaceIp, ipaddr) == true)
                {
                    long aliveID = (long)dr["AliveID"];

                    short node_type = (short)dr["NodeType"];
                    // A row whose IP matches but whose NodeType is 0 is passed over, and the
                    // search goes on.
                    if (node_type != (short)(0))
                    {
                        fchk = true;
                        // Each failing comparison below adds its bit to ret and overwrites emsg,
                        // so the mask names every mismatch but emsg describes only the last. For
                        // example, a wrong broker IP plus a wrong node number give 1 + 8 = 9 with
                        // the node number message. The MAC uses exact string equality. faceId and
                        // nodeNo must be numeric text, because their conversions are not guarded.
                        short node_type_no = (short)dr["NodeTypeNo"];

                        //ALIVE MSG [FMのIP]
                        if (!Utility.Instance.ipV4AddressSameCheck(setFaceIp, fmIp))
                        { ret += (int)SVCHK_FMIPERR; emsg = "Face Match IP Address Illeagal." + Environment.NewLine + " alive_monitoring_info[" + setFaceIp + "]" + Environment.NewLine + " parameter_info[" + fmIp + "]" + Environment.NewLine; }

                        //ALIVE MSG [BrokerのIP]
                        if (!Utility.Instance.ipV4AddressSameCheck(setBrokerIp, brkIp))
                        { ret += (int)SVCHK_BRKIPERR; emsg = "Broker IP Address Illeagal." + Environment.NewLine + " alive_monitoring_info[" + setBrokerIp + "]" + Environment.NewLine + " parameter_info[" + brkIp + "]" + Environment.NewLine; }

                        //ALIVE MSG [BrokerのMAC]
                        if (setBrokerMac != brkMac) { ret += (int)SVCHK_BRKMACERR; emsg = "Broker MAC Address Illeagal." + Environment.NewLine + " parameter_info[" + setBrokerMac + "]" + Environment.NewLine + " parameter_info[" + brkMac + "]" + Environment.NewLine; }

                        //ALIVE MSG [FMのID]
                        if (aliveID != Convert.ToInt64(faceId)) { ret += (int)SVCHK_FMIDERR; emsg = "Server ID Illeagal." + Environment.NewLine + " alive_monitoring_info[" + aliveID.ToString() + "]" + Environment.NewLine + " parameter_info[" + faceId + "]" + Environment.NewLine; }

                        //ALIVE MSG [NodeNO]
                        if (node_type_no != Convert.ToInt16(nodeNo)) { ret += (int)SVCHK_NODENOERR; emsg = "Node no Illeagal." + Environment.NewLine + " alive_monitoring_info[" + node_type_no.ToString() + "]" + Environment.NewLine + " parameter_info[" + nodeNo + "]" + Environment.NewLine; }

                        // Only the first qualifying node row is checked. If none qualifies, the
                        // test after the loop compares setFaceIp and fmIp as plain strings and,
                        // when they differ, replaces ret with SVCHK_FMIPERR alone.
                        break;
                    }
                }
            }

            //サーバ未検出時、IPと設定値（FMのIP）の比較
            if (!fchk && setFaceIp != fmIp)
            { ret = (int)SVCHK_FMIPERR; emsg = "Not find Server." + Environment.NewLine; }
            return ret;
        }

        /***
        * カメラ情報のErrorチェック
        * FMのIPがサーバIPのいずれかと一致するか否か
        * FMのIPが未記入の場合、正常
        ***/
        public int cameraFaceServerErrorCheck(string fmIp, string serverIp, string serverIp2)
        {
            int checkRet = SVCHK_UNCHECK;

            if (fmIp == serverIp || fmIp == serverIp2 || fmIp == string.Empty)
            { checkRet = SVCHK_OK; }
            else
            { checkRet = SVCHK_ERR; }

            return checkRet;
        }

        public bool faceMatchServerNumberCheck(DataTable nodeTbl, ref string emsg)
        {
            bool bret = false;
            // Counts only rows with NodeType 1 and passes while that count is below
            // MAX_FMSERVER_NUM; for example, 9 rows pass and 10 fail with dmsg6103.
            if (nodeTbl.Select("NodeType=1").Length < MAX_FMSERVER_NUM)
            {
                bret = true;
            }
            else
            {
                emsg = ASF900UtilityTool.Properties.Resources.dmsg6103;
            }
            return bret;
        }

        public bool faceMatchCameraNumberCHeck(DataTable cameraInfoTable, ref string emsg)
        {
            return false;
        }

        public bool BrokerCameraNumberCHeck(DataTable cameraInfoTable, ref string emsg)
        {
            return false;
        }
        public bool RegistCameraNumberCheck(DataTable nodeTable, DataTable camTable, DataTable camLinkTable, string ipa, ref string emsg)
        {
            // Three gates run in order: the total camera rows, then a NodeType 1 node at ipa, then
            // that node's camera rows. The first failure sets emsg and returns false.
            bool resultNumber = false;
            int count = 0;
            #region 全カメラ登録数in全カウント
            // The loop counts every row, including rows marked Deleted, which is the same number
            // as camTable.Rows.Count.
            foreach (DataRow row in camTable.Rows)
            {
                count += 1;
            }

            if (count >= MAX_ALLCAMERA_NUM)
            {
                emsg = ASF900UtilityTool.Properties.Resources.dmsg4228;
                return resultNumber;
            }
            #endregion
            #region サーバ毎カメラ登録数カウント
            // -1 means no node has been matched yet. A matched node's AliveID is the key used to
            // find its rows in camTable.
            long aliveID = -1;
            foreach (DataRow row in nodeTable.Rows)
            {

                short nodeType = (short)row["NodeType"];
                if (nodeType == (short)1)
                {
                    string ipaddr = (string)row["IPA"];
                    if (Utility.Instance.ipV4AddressSameCheck(ipaddr, ipa) == true)
                    {
                        aliveID = (long)row["AliveID"];
                        break;
                    }
                }
            }
            // Having no NodeType 1 node at ipa also fails, with dmsg6021 added after the usual
            // limit message.
            if (aliveID == -1)
            {
                emsg = ASF900UtilityTool.Properties.Resources.dmsg4228 + Environment.NewLine + ASF900UtilityTool.Properties.Resources.dmsg6021;
                return resultNumber;
            }

            // For example, 20 camera rows with this AliveID reach MAX_FMCAMERA_NUM and fail, while
            // 19 pass.
            DataRow[] camlist = camTable.Select("AliveID=" + aliveID.ToString());
            if (camlist.Length >= MAX_FMCAMERA_NUM)
            {
                emsg = ASF900UtilityTool.Properties.Resources.dmsg4228;
                return resultNumber;
            }
            #endregion
            resultNumber = true;

            return resultNumber;
        }
    }
}
