/*
 * Loads face-detection settings from a text file into fields and camera-page controls, and
 * converts combo-box indexes to and from the stored setting strings. It also fills the client
 * terminal panel from terminalTable by IP or MAC, and handles the add, delete and broker buttons
 * of the server configuration page. faceParmGet calls faceParmSaveAreaSet first, so the face
 * values it shows are the ones just read from the file. The index-to-string helpers are the
 * reverse of the switches in faceParmGet. Terminal lookups compare a nine-digit type code against
 * each row's Type with its middle three characters replaced by zeros. The button handlers open
 * modal dialogs over the shared DataTables, then call nodeDataLoadCommon and nodeTreeView;
 * camFaceEnableState, set by the face enable and disable helpers, is passed into CameraAdd.
 */
using CydeRio.SubWindows;
using CydeRio.Utilities;
using CydeRio.Utilities.DataTableUnit;
using CydeRio.Utilities.KMSUnit;
using CydeRio.Utilities.SystemUnit;
using Microsoft.Win32;
using Npgsql;
using System;
using System.Data;
using System.Data.SqlTypes;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Runtime.Serialization.Json;
using System.Text;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Threading;
using System.Net.Http;
using Microsoft.CSharp.RuntimeBinder;
using System.Net.NetworkInformation;
using System.ServiceProcess;

namespace CydeRio.PageView
{
    /// <summary> 
    /// ServerConfigPageView.xaml の相互作用ロジック
    /// </summary>
    public partial class ServerConfigPageView : UserControl
    {
        #region

        /// <summary>
        /// Reads the face parameter file line by line into the str*Sv fields and iMaskDetect after
        /// faceParmSaveAreaInit runs, so a key absent from the file keeps whatever value that call
        /// left. Any exception, such as a missing file or a non-numeric mask level, is only written
        /// to the console. Fields assigned before the failing line keep their new values, and the
        /// mask switch below is skipped.
        /// </summary>
        private void faceParmSaveAreaSet()
        {
            faceParmSaveAreaInit();

            StreamReader sr = null;

            try
            {
                // tmpMaskKind stays -1 when no mask-detect line is found, becomes 0 when one is
                // found, and becomes 1 only when its value is exactly "1"; tmpMaskLevel stays 0
                // unless a level line is parsed.
                int     tmpMaskKind  = -1;
                int     tmpMaskLevel = 0;

                sr = new StreamReader("C:/ASF900/tool/facedata.txt", System.Text.Encoding.UTF8);
                // Peek returns -1 at end of stream, so the loop stops after the last line; lines
                // that match no prefix are ignored, and a repeated prefix overwrites the earlier
                // value.
                while(sr.Peek() >= 0)
                {
                    string  sLine = null;
                    sLine = sr.ReadLine();
                    if(sLine != null)
                    {
                        // Prefixes are tried in this order and only the first match takes the
                        // line, so if one prefix is the start of another, the one tested earlier
                        // wins; the text after the prefix is passed through quoteDelBuf and
                        // stored.
                        if(sLine.StartsWith(FACEPARAM_FACEDETECT))
                        {
                            strFaceBaseDetSv = quoteDelBuf(sLine.Substring(FACEPARAM_FACEDETECT.Length));
                        }
                        else if(sLine.StartsWith(FACEPARAM_FACEDETECTSENSE))
                        {
                            strFaceSenseSv = quoteDelBuf(sLine.Substring(FACEPARAM_FACEDETECTSENSE.Length));
                        }
                        else if(sLine.StartsWith(FACEPARAM_THUMB))
                        {
                            strFaceDetectionSv = quoteDelBuf(sLine.Substring(FACEPARAM_THUMB.Length));
                        }
                        else if(sLine.StartsWith(FACEPARAM_THUMB_ADDR))
                        {
                            strFaceServIPSv = quoteDelBuf(sLine.Substring(FACEPARAM_THUMB_ADDR.Length));
                        }
                        else if(sLine.StartsWith(FACEPARAM_THUMB_PORT))
                        {
                            strFaceServPortSv = quoteDelBuf(sLine.Substring(FACEPARAM_THUMB_PORT.Length));
                        }
                        else if (sLine.StartsWith(FACEPARAM_THUMB_SERVICE))
                        {
                            strFaceThumbServiceSv = quoteDelBuf(sLine.Substring(FACEPARAM_THUMB_SERVICE.Length));
                        }
                        else if (sLine.StartsWith(FACEPARAM_THUMB_ADDR2))
                        {
                            strFaceServ2IPSv = quoteDelBuf(sLine.Substring(FACEPARAM_THUMB_ADDR2.Length));
                        }
                        else if (sLine.StartsWith(FACEPARAM_THUMB_PORT2))
                        {
                            strFaceServ2PortSv = quoteDelBuf(sLine.Substring(FACEPARAM_THUMB_PORT2.Length));
                        }
                        else if (sLine.StartsWith(FACEPARAM_THUMB_SERVICE2))
                        {
                            strFaceThumbService2Sv = quoteDelBuf(sLine.Substring(FACEPARAM_THUMB_SERVICE2.Length));
                        }
                        else if (sLine.StartsWith(FACEPARAM_THUMB_ALGO))
                        {
                            strFaceAlgoIdSv = quoteDelBuf(sLine.Substring(FACEPARAM_THUMB_ALGO.Length));
                        }
                        else if (sLine.StartsWith(FACEPARAM_THUMB_CYCLE))
                        {
                            strFaceTransCycle = quoteDelBuf(sLine.Substring(FACEPARAM_THUMB_CYCLE.Length));
                        }
                        else if (sLine.StartsWith(FACEPARAM_MASK_DETECT))
                        {
                            tmpMaskKind = 0;
                            string tmpKind = quoteDelBuf(sLine.Substring(FACEPARAM_MASK_DETECT.Length));
                            if (tmpKind == "1")
                            {
                                tmpMaskKind = 1;
                            }
                        }
                        else if (sLine.StartsWith(FACEPARAM_MASK_DETLVL))
                        {
                            string tmpLevel = quoteDelBuf(sLine.Substring(FACEPARAM_MASK_DETLVL.Length));
                            // int.Parse throws on text that is not an integer, which jumps to the
                            // catch, so iMaskDetect is not updated on this call.
                            tmpMaskLevel = int.Parse(tmpLevel);
                        }
                    }
                }
                // Combines kind and level into one value: no mask line gives -1, which later hides
                // the mask combo box; kind 0 gives 0; kind 1 gives level plus one, e.g. level 2
                // yields 3 and level 0 yields 1.
                switch(tmpMaskKind)
                {
                    case 1:
                        iMaskDetect = tmpMaskLevel + 1;
                        break;
                    case 0:
                        iMaskDetect = 0;
                        break;
                    default:
                        iMaskDetect = -1;
                        break;
                }
                Console.WriteLine("FaceDet[" + strFaceBaseDetSv + "]FaceSense[" + strFaceSenseSv + "]Thumb[" + strFaceDetectionSv + "]ThumbIP[" + strFaceServIPSv + "]ThumbPort[" + strFaceServPortSv + "]ThumbService[" + strFaceThumbServiceSv + "]ThumbAlgo[" + strFaceAlgoIdSv + "]");
            }
            catch (Exception ex)
            {
                Console.WriteLine("faceParmGet:" + ex.Message);
            }
            finally
            {
                // Closing in finally releases the file handle whether parsing succeeded or threw.
                if (sr != null)
                {
                    sr.Close();
                }
            }
        }

        /// <summary>
        /// Marks face parameters unavailable: the camera page's face border turns dark red and
        /// camFaceEnableState, which ucBtnAdd_Click passes into CameraAdd, becomes false.
        /// </summary>
        private void faceParmDisable()
        {
            ucCameraPage.brdFaceParm.Background     = new SolidColorBrush(Color.FromArgb(255, 85, 0, 0));
            camFaceEnableState                      = false;
        }

        /// <summary>
        /// Opposite of faceParmDisable: a dark grey background and camFaceEnableState set to true.
        /// </summary>
        private void faceParmEnable()
        {
            ucCameraPage.brdFaceParm.Background     = new SolidColorBrush(Color.FromArgb(255, 56, 55, 55));
            camFaceEnableState                      = true;
        }

        /// <summary>
        /// Resets the face controls to a blank state and then marks the area disabled. Neither
        /// radio is checked, sensitivity is set to index 2 (the entry faceSenseValueGet maps to
        /// "1"), the server address is cleared, PORT_SSL_DEFAULT goes in the port box, and neither
        /// transfer-cycle list has a selection.
        /// </summary>
        private void faceParmDisableDisp()
        {
            ucCameraPage.RadioEnable.IsChecked      = false;
            ucCameraPage.RadioDisable.IsChecked     = false;
            ucCameraPage.CbxSense.SelectedIndex     = 2;
            ucCameraPage.txtServerIPA.Text          = string.Empty;
            ucCameraPage.txtServerPort.Text         = PORT_SSL_DEFAULT;
            ucCameraPage.CbxTransCycle.SelectedIndex = -1;
            ucCameraPage.CbxTransCycleXarina.SelectedIndex = -1;

            faceParmDisable();
        }

        /// <summary>
        /// Fills the camera page's face controls from the values just read from the file.
        /// faceParmEnable runs first, and faceParmDisableDisp turns the area back off when the
        /// thumbnail value is empty. Each switch that meets an unknown value writes the default it
        /// chose back into the field, so later reads see the normalized value.
        /// </summary>
        private void faceParmGet(string resData)
        {
            faceParmEnable();
            faceParmSaveAreaSet();

            // X265種判定
            switch (strFaceSuperDynamic)
            {
                case "0" :
                    ucCameraPage.CbxSuperDynamic.SelectedIndex = 0;
                    break;
                case "1" :
                    ucCameraPage.CbxSuperDynamic.SelectedIndex = 1;
                    break;
                // Any value other than "0" or "1", including an empty one, is replaced by "1" on
                // an X265 camera and "0" otherwise, and the combo box index follows that value.
                default :
                    if (bX265Camera)
                    {
                        strFaceSuperDynamic = "1";
                        ucCameraPage.CbxSuperDynamic.SelectedIndex = 1;
                    }
                    else
                    {
                        strFaceSuperDynamic = "0";
                        ucCameraPage.CbxSuperDynamic.SelectedIndex = 0;
                    }
                    break;
            }

            // An empty thumbnail value leaves the whole face area blank and disabled through
            // faceParmDisableDisp; any other value keeps it enabled.
            if (strFaceDetectionSv == string.Empty)
            {
                faceParmDisableDisp();
            }
            else
            {
                if (bX265Camera)
                {
                    ucCameraPage.CbxTransCycle.Visibility           = Visibility.Hidden;
                    ucCameraPage.CbxTransCycleXarina.Visibility     = Visibility.Hidden;
                }
                else
                {
                    ucCameraPage.CbxTransCycle.Visibility           = Visibility.Hidden;
                    ucCameraPage.CbxTransCycleXarina.Visibility     = Visibility.Hidden;
                }

                // Disable is forced unless the camera can do face detection: base detection "1" or
                // "2", an S2 camera, or an X265 camera, which skips the base check entirely. For
                // example, base "0" on a camera that is neither S2 nor X265 gives Disable, while
                // the same base on an X265 camera goes on to the thumbnail check.
                if (!(strFaceBaseDetSv == "1" 
                        || strFaceBaseDetSv == "2"
                        || bS2Camera)
                        && (bX265Camera == false))
                {
                    ucCameraPage.RadioDisable.IsChecked = true;
                }
                else
                {
                    // Only a thumbnail value of exactly "1" checks Enable and loads sensitivity,
                    // server address, port, transfer cycle and mask settings; any other non-empty
                    // value checks Disable and leaves those controls as they were.
                    if (strFaceDetectionSv == "1")
                    {
                        ucCameraPage.RadioEnable.IsChecked = true;
                        // Sensitivity strings map to combo entries as "15" to 0, "8" to 1 and "1"
                        // to 2; anything else is stored back as "1" and shown as index 2.
                        // faceSenseValueGet is the reverse mapping.
                        switch(strFaceSenseSv)
                        {
                            case "15" :
                                ucCameraPage.CbxSense.SelectedIndex = 0;
                                break;
                            case "8" :
                                ucCameraPage.CbxSense.SelectedIndex = 1;
                                break;
                            case "1" :
                                ucCameraPage.CbxSense.SelectedIndex = 2;
                                break;
                            default :
                                strFaceSenseSv = "1";
                                ucCameraPage.CbxSense.SelectedIndex = 2;
                                break;
                        }
                        ucCameraPage.txtServerIPA.Text = strFaceServIPSv;
                        ucCameraPage.txtServerPort.Text = strFaceServPortSv;

                        // X265 cameras use the two-entry CbxTransCycleXarina list ("2" at index 0,
                        // "4" at index 1); other cameras use CbxTransCycle with "1", "2" and "3"
                        // at indexes 0 to 2. In both branches an unknown value is stored back as
                        // "2".
                        if (bX265Camera)
                        {
                            switch(strFaceTransCycle)
                            {
                                case "2":
                                    ucCameraPage.CbxTransCycleXarina.SelectedIndex = 0;
                                    break;
                                case "4":
                                    ucCameraPage.CbxTransCycleXarina.SelectedIndex = 1;
                                    break;
                                default :
                                    strFaceTransCycle = "2";
                                    ucCameraPage.CbxTransCycleXarina.SelectedIndex = 1;
                                    break;
                            }
                        }
                        else
                        {
                            switch(strFaceTransCycle)
                            {
                                case "1":
                                    ucCameraPage.CbxTransCycle.SelectedIndex = 0;
                                    break;
                                case "2":
                                    ucCameraPage.CbxTransCycle.SelectedIndex = 1;
                                    break;
                                case "3":
                                    ucCameraPage.CbxTransCycle.SelectedIndex = 2;
                                    break;
                                default :
                                    strFaceTransCycle = "2";
                                    ucCameraPage.CbxTransCycle.SelectedIndex = 1;
                                    break;
                            }
                        }

                        // iMaskDetect of -1 (no mask line in the file) hides the mask combo box
                        // and its label; 0 or more shows them, with the index taken from
                        // CbxMaskDetectIndexConvert.
                        if (iMaskDetect >= 0)
                        {
                            ucCameraPage.CbxMaskDetect.Visibility   = Visibility.Visible;
                            ucCameraPage.CbxMaskDetect.SelectedIndex = CbxMaskDetectIndexConvert(iMaskDetect);
                            ucCameraPage.lblMaskDetect.Visibility   = Visibility.Visible;
                        }
                        else
                        {
                            ucCameraPage.CbxMaskDetect.Visibility   = Visibility.Hidden;
                            ucCameraPage.lblMaskDetect.Visibility   = Visibility.Hidden;
                        }
                    }
                    else
                    {
                        ucCameraPage.RadioDisable.IsChecked = true;
                    }
                }
            }
        }

        // マスク検出内用コンボボックスインデックス値を表示用コンボボックスインデックス値へ変換
        // 　引数　用途　　マスク検出内用コンボボックスインデックス値
        // 戻り値　用途　　表示用コンボボックスインデックス値
        private int CbxMaskDetectIndexConvert(int value)
        {
            // Looks up value in MASK_INDEX_INFO; any exception from the lookup, such as an index
            // outside the table, is swallowed and -1 is returned, which leaves a WPF combo box
            // with no selection.
            int iRet = -1;

            try
            {
                iRet = MASK_INDEX_INFO[value];
            }
            catch (Exception)
            {
                // nop
            }

            return iRet;
        }

        /// <summary>
        /// Turns a sensitivity combo index into the stored string: 0 gives "15", 1 gives "8", and 2
        /// or any other index gives "1". Index 0 also sets CbxSense.SelectedIndex to 0 as a side
        /// effect.
        /// </summary>
        private string faceSenseValueGet(int idx)
        {
            string  strRet          = "1";

            switch(idx)
            {
                case 0 :
                    ucCameraPage.CbxSense.SelectedIndex = 0;
                    strRet  = "15";
                    break;
                case 1 :
                    strRet  = "8";
                    break;
                case 2 :
                default :
                    strRet  = "1";
                    break;
            }

            return strRet;
        }

        /// <summary>
        /// Maps the super-dynamic index to "Off" for 0 and "On" for 1; any other index, including
        /// -1 for no selection, gives an empty string. faceParmGet, by contrast, picks the index
        /// from "0" or "1" in strFaceSuperDynamic.
        /// </summary>
        private string superDynamicValueGet(int idx)
        {
            string  strRet          = "1";

            switch(idx)
            {
                case 0:
                    strRet  = "Off";
                    break;
                case 1:
                    strRet  = "On";
                    break;
                default:
                    strRet  = "";
                    break;
            }

            return strRet;
        }

        /// <summary>
        /// Reverse of the transfer-cycle switches in faceParmGet. On an X265 camera index 0 gives
        /// "2" and index 1 gives "4"; otherwise indexes 0, 1 and 2 give "1", "2" and "3". Any other
        /// index, such as -1 after faceParmDisableDisp clears the selection, yields an empty
        /// string.
        /// </summary>
        private string transCycleValueGet(int idx)
        {
            string  strRet  = "1";

            if (bX265Camera)
            {
                switch(idx)
                {
                    case 1 :
                        strRet  = "4";
                        break;
                    case 0:
                        strRet  = "2";
                        break;
                    default :
                        strRet  = "";
                        break;
                }
            }
            else
            {
                switch(idx)
                {
                    case 0 :
                        strRet  = "1";
                        break;
                    case 2 :
                        strRet  = "3";
                        break;
                    case 1:
                        strRet  = "2";
                        break;
                    default :
                        strRet  = "";
                        break;
                }
            }

            return strRet;
        }

        #endregion

        #region

        private void terminalDataLoad()
        {

        }

        /// <summary>
        /// Formats type as a nine-digit zero-padded code (e.g. 5 becomes "000000005") and fills the
        /// client terminal panel from the first matching terminalTable row. The stored IP address
        /// is tried before the MAC; with neither, only the type text is shown and strClientType
        /// falls back to TERM_DEFAULT_TYPE_MELBETEC. If a lookup finds no row, the panel fields and
        /// strClientType stay unchanged.
        /// </summary>
        private void terminalInfoSet(int type)
        {
            string  clientIpa   = strClientIpAddress;
            string  clientMac   = strClientMacAddress;

            if (clientIpa != string.Empty)
            {
                terminalInfoSetByIp(type.ToString("D9"), clientIpa);
            }
            else if (clientMac != string.Empty)
            {
                terminalInfoSetByMac(type.ToString("D9"), clientMac);
            }
            else
            {
                ucClientPage.ucTerminalInfo.txtTerminalType.Text = terminalTypeConvert(type.ToString("D9"));
                strClientType   = TERM_DEFAULT_TYPE_MELBETEC;
            }
        }

        private void terminalConnectSet(int iType, string clientIpa)
        {
        }

        /// <summary>
        /// Runs the ping on a worker thread and shows the wait display meanwhile. The args array is
        /// shared with terminalPingExecute: slot 0 carries the address in and slot 1 carries the
        /// result back. Slot 1 is read only after waitDispOn returns; it starts as false, so false
        /// comes back if no result was written.
        /// </summary>
        private bool terminalPingCheck(string ipa)
        {
            bool  bRet          = false;
            object[] args       = new object[2];
            args[0]             = ipa;
            args[1]             = bRet;
            thread              = new Thread(new ParameterizedThreadStart(terminalPingExecute));
            thread.Start(args);

            string msg        = LangManager.Instance.GetMessage(WTIP10020010);
            waitDispOn(msg, true );

            bRet                = (bool )args[1];
            thread              = null;

            return              bRet;
        }

        /// <summary>
        /// Thread body for terminalPingCheck. threadStatus is false while the ping runs and then
        /// holds its result, which is also written to arg[1] before waitDispOffByThread closes the
        /// wait display.
        /// </summary>
        private void terminalPingExecute(Object args)
        {
            object[] arg        = (object[] )args;
            string ipa          = (string )arg[0];
            threadStatus        = false;

            bool ret            = PingSend.Instance.pingCheck(ipa);

            threadStatus        = ret;
            arg[1]              = ret;
            waitDispOffByThread();
        }

        #endregion

        #region

        /// <summary>
        /// Finds the first terminalTable row whose Host is the same IPv4 address as clientIpa and
        /// whose masked Type equals chkKind. It copies that row's address, port, MAC, remarks and
        /// type text into the panel and sets strClientType to the full Type. The columns are cast
        /// directly to string, so they must not hold DBNull.
        /// </summary>
        private void terminalInfoSetByIp(string chkKind, string clientIpa)
        {
            foreach (DataRow  rowData   in terminalTable.Rows)
            {
                string host             = (string )rowData ["Host"];
                string type             = (string )rowData ["Type"];
                // Masks the middle of the nine-character Type so terminals of one family compare
                // equal regardless of those digits: "123456789" becomes "123000789". A Type
                // shorter than nine characters makes Substring throw.
                string assess           = type.Substring(0, 3) + "000" + type.Substring(6, 3);

                if (Utility.Instance.ipV4AddressSameCheck(host, clientIpa) && chkKind == assess)
                {
                    ucClientPage.ucTerminalInfo.txtIpAddress.Text = clientIpa;
                    ucClientPage.ucTerminalInfo.txtPortNo.Text = (string )rowData["Port"];

                    string  mac     = (string )rowData["Mac"];
                    // A MAC that passes macAddressCheck is split into characters 0 to 11 in pairs
                    // joined by colons, so it needs twelve characters without separators, e.g.
                    // "001122AABBCC" becomes "00:11:22:AA:BB:CC"; otherwise the MAC box is
                    // cleared.
                    if(Utility.Instance.macAddressCheck(mac, string.Empty, false))
                    {
                        ucClientPage.ucTerminalInfo.txtMac.Text = mac.Substring(0, 2) + ":";
                        ucClientPage.ucTerminalInfo.txtMac.Text += mac.Substring(2, 2) + ":";
                        ucClientPage.ucTerminalInfo.txtMac.Text += mac.Substring(4, 2) + ":";
                        ucClientPage.ucTerminalInfo.txtMac.Text += mac.Substring(6, 2) + ":";
                        ucClientPage.ucTerminalInfo.txtMac.Text += mac.Substring(8, 2) + ":";
                        ucClientPage.ucTerminalInfo.txtMac.Text += mac.Substring(10, 2);
                    }
                    else
                    {
                        ucClientPage.ucTerminalInfo.txtMac.Text = string.Empty;
                    }
                    ucClientPage.ucTerminalInfo.txtRemarks.Text = (string )rowData["Remarks"];

                    string  div     = (string )rowData["Division"];
                    strClientType   = type;
                    ucClientPage.ucTerminalInfo.txtTerminalType.Text = terminalTypeConvert(type);
                    break;
                }
            }

            return;
        }

        /// <summary>
        /// Counterpart of terminalInfoSetByIp that matches Mac to clientMac by exact,
        /// case-sensitive string comparison. Host and Port are read with Field&lt;string&gt; and
        /// ??, so a null or DBNull shows as empty. The matched Mac is split into pairs without a
        /// macAddressCheck, so it must have at least twelve characters.
        /// </summary>
        private void terminalInfoSetByMac(string chkKind, string clientMac)
        {
            foreach (DataRow  rowData   in terminalTable.Rows)
            {
                string mac  = (string )rowData["Mac"];
                string type             = (string )rowData ["Type"];
                string assess           = type.Substring(0, 3) + "000" + type.Substring(6, 3);

                if (mac == clientMac && chkKind == assess)
                {
                    ucClientPage.ucTerminalInfo.txtIpAddress.Text   = rowData.Field<string>("Host")    ?? string.Empty;
                    ucClientPage.ucTerminalInfo.txtPortNo.Text      = rowData.Field<string>("Port")     ?? string.Empty;
                    ucClientPage.ucTerminalInfo.txtMac.Text = mac.Substring(0, 2) + ":";
                    ucClientPage.ucTerminalInfo.txtMac.Text += mac.Substring(2, 2) + ":";
                    ucClientPage.ucTerminalInfo.txtMac.Text += mac.Substring(4, 2) + ":";
                    ucClientPage.ucTerminalInfo.txtMac.Text += mac.Substring(6, 2) + ":";
                    ucClientPage.ucTerminalInfo.txtMac.Text += mac.Substring(8, 2) + ":";
                    ucClientPage.ucTerminalInfo.txtMac.Text += mac.Substring(10, 2);
                    ucClientPage.ucTerminalInfo.txtRemarks.Text     = (string )rowData["Remarks"];

                    string      div                                 = (string )rowData["Division"];
                    strClientType                                   = type;
                    ucClientPage.ucTerminalInfo.txtTerminalType.Text = terminalTypeConvert(type);
                    break;
                }
            }
        }

        /// <summary>
        /// Returns the display text that DtTerminalInfo.terminalTypeToItem gives for a nine-digit
        /// type code.
        /// </summary>
        private string terminalTypeConvert(string type)
        {
            return DtTerminalInfo.Instance.terminalTypeToItem(type);
        }

        /// <summary>
        /// Pads itype to nine digits. Only for TERM_ASM970, TERM_ASM200 and TERM_GSCDESK does it
        /// look up the full Type of the terminal with that MAC; every other code comes back as the
        /// padded number itself.
        /// </summary>
        private string terminalTypeSearch(int itype, string mac)
        {
            string  type        = itype.ToString("D9");
            string  chkKind     = type;

            switch(chkKind)
            {
                case TERM_ASM970 :
                    type        = terminalTypeSearchMacSub(chkKind, mac);
                    break;
                case TERM_ASM200 :
                    type        = terminalTypeSearchMacSub(chkKind, mac);
                    break;
                case TERM_GSCDESK :
                    type        = terminalTypeSearchMacSub(chkKind, mac);
                    break;
            }

            return type;
        }

        /// <summary>
        /// Returns the Type of the first row whose Mac equals mac exactly and whose masked Type
        /// equals chkKind, e.g. chkKind "123000789" matches a row of Type "123456789" and returns
        /// "123456789". With no match, chkKind comes back unchanged.
        /// </summary>
        private string terminalTypeSearchMacSub(string chkKind, string mac)
        {
            string  type            = chkKind;

            foreach (DataRow rowData in terminalTable.Rows)
            {
                string      mac2    = (string )rowData ["Mac"];
                if (mac2 == mac)
                {
                    string  type2   = (string )rowData ["Type"];
                    string assess   = type2.Substring(0, 3) + "000" + type2.Substring(6, 3);
                    if (assess == chkKind)
                    {
                        type        = type2;
                        break;
                    }
                }
            }

            return type;
        }

        /// <summary>
        /// IP-based counterpart of terminalTypeSearch: for the listed kinds, the first row with the
        /// same IPv4 host and a matching masked Type supplies the full Type, and any unlisted code
        /// is returned as the padded number.
        /// </summary>
        private string terminalTypeSearchByIp(int itype, string ip)
        {
            string  type        = itype.ToString("D9");
            string  chkKind     = type;

            switch(chkKind)
            {
                case TERM_ASC970 :
                    type        = terminalTypeSearchIpSub(chkKind, ip);
                    break;
                case TERM_ASM200 :
                case TERM_ASM300 :
                case TERM_VICLIENT :
                case TERM_FACEALERT :
                case TERM_OTHERS :
                    type        = terminalTypeSearchIpSub(chkKind, ip);
                    break;
                case TERM_GSCCENTER :           // GSC_Center
                    type        = terminalTypeSearchIpSub(chkKind, ip);
                    break;
                case TERM_VISERVER :             // ViServer
                    type        = terminalTypeSearchIpSub(chkKind, ip);
                    break;
                case TERM_MISTONES :
                    type        = terminalTypeSearchIpSub(chkKind, ip);
                    break;
                case TERM_MISTONEC :
                    type        = terminalTypeSearchIpSub(chkKind, ip);
                    break;
            }

            return type;
        }

        /// <summary>
        /// Every row's Type is masked before its Host is compared, so each row needs a Type of at
        /// least nine characters even when its address differs.
        /// </summary>
        private string terminalTypeSearchIpSub(string chkKind, string ip)
        {
            string  type        = chkKind;

            foreach (DataRow  rowData   in terminalTable.Rows)
            {
                string      type2   = (string )rowData ["Type"];
                string assess       = type2.Substring(0, 3) + "000" + type2.Substring(6, 3);
                string      ip2     = (string )rowData ["Host"];
                if(Utility.Instance.ipV4AddressSameCheck(ip, ip2))
                {
                    if(assess == chkKind)
                    {
                        type        = type2;
                        break;
                    }
                }
            }

            return type;
        }

        #endregion

        #region Botton

        /// <summary>
        /// Only calls TreeLoad; no other state changes here.
        /// </summary>
        private void ucBtnUpdate_Click(object sender, RoutedEventArgs e)
        {
            TreeLoad();
        }

        /// <summary>
        /// Opens the add dialog for the current tab given by ServerConfigView. Each dialog is shown
        /// with ShowDialog, so the nodeDataLoadCommon and nodeTreeView calls after it run only once
        /// it has closed.
        /// </summary>
        private void ucBtnAdd_Click(object sender, RoutedEventArgs e)
        {
            string                  msg     = string.Empty;
            switch(ServerConfigView)
            {
                case (short)(ServerConfigViewStatus.TabTypeBroker) :
                    msg = string.Empty;

                    // ブローカ情報に対し、ノード登録用のサーバを3件登録できるか（空きがあるか）検査する。
                    if (!ServerCheck.Instance.faceMatchServerNumberCheck(nodeTable, ref msg))
                    {
                        // When the capacity check fails, msg holds the text set by the check and
                        // is shown as a warning; no dialog opens, but ServerPageReDraw still runs
                        // after the if.
                        string caption = LangManager.Instance.GetMessage(WTIP10011003);
                        MessageBox.Show(msg, caption, MessageBoxButton.OK, MessageBoxImage.Warning);
                    }
                    else
                    {
                        FaceMatchAdd wndProc = new FaceMatchAdd(nodeTable, cameraInfoTable, nodeErrorTable, strBrIpAddress, strBrkMacAddress, string.Empty, string.Empty, DatabaseUI.Add);
                        wndProc.ShowDialog();
                        nodeDataLoadCommon();
                        nodeTreeView();
                    }
                    ServerPageReDraw();
                    break;
                case (short)(ServerConfigViewStatus.TabTypeCamera) :
                    msg = string.Empty;

                    // カメラ情報登録に対し、ブローカ情報を登録できるか検査する。
                    if (!ServerCheck.Instance.RegistCameraNumberCheck(nodeTable, cameraInfoTable, serverLinkTable, strFmIpAddress, ref msg))
                    {
                        string caption = LangManager.Instance.GetMessage(WTIP10011003);
                        MessageBox.Show(msg, caption, MessageBoxButton.OK, MessageBoxImage.Warning);
                    }
                    else
                    {
                        DataTable                   tempTable   = new DataTable();
                        // Clone copies only the column layout of cameraInfoTable, giving CameraAdd
                        // an empty table with the same schema.
                        tempTable                               = cameraInfoTable.Clone();

                        bool dispTerm       = Properties.Settings.Default.CAMERA_TYPE_ASM;
                        bool termType       = Properties.Settings.Default.CAMERA_TYPE_GENETEC;
                        bool termCtrlType   = false;

                        // termCtrlType is true only when the GENETEC camera setting is on and the
                        // ASM setting is off.
                        if (termType && !dispTerm)
                        {
                            termCtrlType = true;
                        }

                        // STREAM_DATA_RCV selects CameraSetWindow; otherwise CameraAdd gets the
                        // tables plus the alarm-mail flag, camFaceEnableState from the face
                        // helpers and iounitMgrTermSeq.
                        if (Properties.Settings.Default.STREAM_DATA_RCV == true)
                        {
                            CameraSetWindow wndProc = new CameraSetWindow(DatabaseUI.Add, nodeTable, cameraInfoTable, -1L, strBrkIpAddress, strFmIpAddress, termCtrlType);
                            wndProc.ShowDialog();
                        }
                        else
                        {
                            CameraAdd wndProc = new CameraAdd(nodeTable, tempTable, cameraInfoTable, terminalTable, strBrkIpAddress, strFmIpAddress, string.Empty, string.Empty, -1L, false, string.Empty, false, termCtrlType, DatabaseUI.Add, _alarmMailEnable, camFaceEnableState, iounitMgrTermSeq);
                            wndProc.ShowDialog();
                        }

                        nodeDataLoadCommon();
                        nodeTreeView();
                    }
                    ServerPageReDraw();
                    break;
                case (short)(ServerConfigViewStatus.TabTypeCameraInfo) :
                    MessageBox.Show("Don't care!");
                    nodeDataLoadCommon();
                    nodeTreeView();
                    ServerPageReDraw();
                    break;
                case (short)(ServerConfigViewStatus.TabTypeClient) :
                    // The client type defaults to TERM_DEFAULT_TYPE_MELBETEC and becomes
                    // TERM_DEFAULT_TYPE_GSC only when the ASM terminal setting is off and the
                    // GENETEC one is on, the same rule as termCtrlType above.
                    string          clientTermType  = TERM_DEFAULT_TYPE_MELBETEC;
                    bool            disp            = Properties.Settings.Default.TERM_TYPE_ASM;
                    bool            ctrl            = Properties.Settings.Default.TERM_TYPE_GENETEC;
                    if (!disp && ctrl)
                    {
                        clientTermType              = TERM_DEFAULT_TYPE_GSC;
                    }
                    TerminalAdd termWndProc = new TerminalAdd(terminalTable, strBrkIpAddress, clientTermType, string.Empty, string.Empty, DatabaseUI.Add);
                    termWndProc.ShowDialog();

                    nodeDataLoadCommon();
                    nodeTreeView();
                    ServerPageReDraw();
                    break;
                case (short)(ServerConfigViewStatus.TabTypeClientInfo) :
                    MessageBox.Show("Don't care!");
                    nodeDataLoadCommon();
                    nodeTreeView();
                    ServerPageReDraw();
                    break;
                case (short)(ServerConfigViewStatus.TabTypeIoUnit) :
                    if (string.IsNullOrEmpty(iounitMgrIpa) || string.IsNullOrEmpty(iounitMgrPort))
                    {
                        IOManagerAdd ioMgrWndProc = new IOManagerAdd(terminalTable, "127.0.0.1", TERM_IOMANAGER, string.Empty, string.Empty, -1, DatabaseUI.Add);
                        ioMgrWndProc.ShowDialog();

                        // A _status of -1 after that dialog makes break leave the whole switch, so
                        // IOUnitAdd is not shown and the page is not redrawn.
                        if (IOManagerAdd._status == -1)
                        {
                            break;
                        }

                        nodeDataLoadCommon();
                        nodeTreeView();
                        // After a manager is added, the node data and tree are reloaded and
                        // iounitMgrUpdateAlarmNotification runs before the unit dialog opens.
                        iounitMgrUpdateAlarmNotification();
                    }
                    IOUnitAdd wndProc2 = new IOUnitAdd(ioUnitTable, ioActionTable, cameraInfoTable, nodeTable, strBrkIpAddress, -1L, DatabaseUI.Add);
                    wndProc2.ShowDialog();

                    nodeDataLoadCommon();
                    nodeTreeView();
                    ServerPageReDraw();
                    break;
            }

        }

        private bool cameraInfoAdd()
        {
            bool        ret     = false;

            return      ret;
        }

        //カメラ削除ボタン押下時の処理
        private void ucBtnDelete_Click(object sender, RoutedEventArgs e)
        {
            // Apart from the camera-tab refusal below, each tab asks for OK/Cancel confirmation
            // first, and any answer other than OK leaves the switch without deleting. The tree is
            // reloaded only on the path that performs the deletion.
            string                  msg         = string.Empty;
            string                  caption     = string.Empty;
            MessageBoxResult        res;

            switch (ServerConfigView)
            {
                case (short)(ServerConfigViewStatus.TabTypeCamera):
                    // When strFmIpAddress is the same IPv4 address as strBrIpAddress and
                    // strBrkMacAddress equals strFmMacAddress, a warning is shown and nothing is
                    // deleted.
                    if (Utility.Instance.ipV4AddressSameCheck(strFmIpAddress, strBrIpAddress) && strBrkMacAddress == strFmMacAddress)
                    {
                        msg = LangManager.Instance.GetMessage(WTIP20021007) + Environment.NewLine + LangManager.Instance.GetMessage(WTIP20011014);
                        caption = LangManager.Instance.GetMessage(WTIP10011003);
                        MessageBox.Show(msg, caption, MessageBoxButton.OK, MessageBoxImage.Warning);
                        break;
                    }

                    msg = string.Empty;
                    // With UNASSIGNCAM set, the confirmation shows only the WTIP20020003 text;
                    // otherwise the WTIP20021001 text is placed above it.
                    if (Properties.Settings.Default.UNASSIGNCAM)
                    {
                        msg = LangManager.Instance.GetMessage(WTIP20020003);
                    }
                    else
                    {
                        msg = LangManager.Instance.GetMessage(WTIP20021001) + Environment.NewLine + LangManager.Instance.GetMessage(WTIP20020003);
                    }

                    caption = LangManager.Instance.GetMessage(WTIP10011002);

                    res = MessageBox.Show(msg, caption, MessageBoxButton.OKCancel, MessageBoxImage.Information, MessageBoxResult.OK);
                    if (res != MessageBoxResult.OK)
                    {
                        break;
                    }

                    long        aliveId     = -1L;
                    // aliveIdGet with type 1 finds the first node of NodeType 1 whose address
                    // matches strFmIpAddress; without one nothing is deleted. Linked cameras are
                    // deleted before the node itself, both keyed by the same AliveID.
                    if (aliveIdGet(1, strFmIpAddress, ref aliveId))
                    {
                        fmLinkedCameraDelete(aliveId);
                        fmNodeDelete(aliveId);

                        nodeDataLoadCommon();
                        nodeTreeView();
                    }
                    break;
                case (short)(ServerConfigViewStatus.TabTypeCameraInfo):
                    caption = LangManager.Instance.GetMessage(WTIP10011002);
                    msg = LangManager.Instance.GetMessage(WTIP20020002);
                    res = MessageBox.Show(msg, caption, MessageBoxButton.OKCancel, MessageBoxImage.Information, MessageBoxResult.OK);
                    if (res != MessageBoxResult.OK)
                    {
                        break;
                    }

                    long        camId       = -1L;
                    long        slId        = -1L;
                    long        camInfoId   = -1L;
                    // cameraIdGet takes three ids from the first cameraInfoTable row with a
                    // matching camera IP. They drive three deletes: the camera record, its server
                    // link, and the I/O actions tied to that camera info id. With no matching row,
                    // nothing is deleted.
                    if(cameraIdGet(strCameraIpAddress, ref camId, ref slId, ref camInfoId))
                    {
                        cameraInfoDeleteFromDBsub (camId);
                        serverLinkedInfoDeleteFromDbByLinkIdSub(slId);
                        ioactionDeleteByCamFromDBsub(camInfoId);
                        nodeDataLoadCommon();
                        nodeTreeView();
                    }
                    break;
                case (short)(ServerConfigViewStatus.TabTypeClientInfo) :
                    caption = LangManager.Instance.GetMessage(WTIP10011002);
                    msg = LangManager.Instance.GetMessage(WTIP20024002);
                    res = MessageBox.Show(msg, caption, MessageBoxButton.OKCancel, MessageBoxImage.Information, MessageBoxResult.OK);
                    if (res != MessageBoxResult.OK)
                    {
                        break;
                    }
                    string      cTermIpAddress = strClientIpAddress;
                    string      cTermMacAddress = strClientMacAddress;
                    string      errmsg  = string.Empty;

                    // A valid MAC takes priority and deletion is by MAC; only when the MAC fails
                    // its check is the IPv4 address used. If neither passes, the handler ends with
                    // no deletion and no message. On failure, errmsg filled by the delete helper
                    // is shown and the tree is not reloaded.
                    if (Utility.Instance.macAddressCheck(cTermMacAddress, string.Empty, false))
                    {
                        if (!terminalInfoDeleteFromDBsub(cTermMacAddress, ref errmsg))
                        {
                            caption = LangManager.Instance.GetMessage(WTIP10011003);
                            MessageBox.Show(errmsg, caption, MessageBoxButton.OK, MessageBoxImage.Warning);
                            break;
                        }
                        else
                        {
                            nodeDataLoadCommon();
                            nodeTreeView();
                        }
                    }
                    else if (Utility.Instance.ipV4AddressCheck(cTermIpAddress, false))
                    {
                        if (!terminalInfoDeleteFromDbByIPsub(cTermIpAddress, ref errmsg))
                        {
                                caption = LangManager.Instance.GetMessage(WTIP10011003);
                                MessageBox.Show(errmsg, caption, MessageBoxButton.OK, MessageBoxImage.Warning);
                                break;
                        }
                        else
                        {
                            nodeDataLoadCommon();
                            nodeTreeView();
                        }
                    }
                    break;
                case (short)(ServerConfigViewStatus.TabTypeIoUnitInfo) :
                    caption = LangManager.Instance.GetMessage(WTIP10011002);
                    msg = LangManager.Instance.GetMessage(WTIP20017021);
                    res = MessageBox.Show(msg, caption, MessageBoxButton.OKCancel, MessageBoxImage.Information, MessageBoxResult.OK);
                    if (res != MessageBoxResult.OK)
                    {
                        break;
                    }

                    string      sAddress    = strIoUnitIpAddress;
                    string      sPort       = strIoUnitPort;
                    string      errmsg2     = string.Empty;
                    
                    // The I/O unit delete helper takes only the error text by reference; on
                    // failure that text is shown as a warning, and on success the node data and
                    // tree are reloaded.
                    if(!iounitInfoDeleteFromDbsub(ref errmsg2))
                    {
                        caption = LangManager.Instance.GetMessage(WTIP10011003);
                        MessageBox.Show(errmsg2, caption, MessageBoxButton.OK, MessageBoxImage.Warning);
                    }
                    else
                    {
                        nodeDataLoadCommon();
                        nodeTreeView();
                    }
                    break;
                // Any other tab value, including TabTypeBroker, TabTypeClient and TabTypeIoUnit,
                // only shows a fixed message.
                default:
                    MessageBox.Show("Don't care!");
                    break;
            }
        }

        /// <summary>
        /// Filters nodeTable with the DataTable expression NodeType=&lt;type&gt;. It returns true
        /// with aid set from the first row whose IPA is the same IPv4 address as ipa. When none
        /// matches, aid keeps the value passed in and false is returned. IPA and AliveID are cast
        /// directly, so they must hold a string and a long.
        /// </summary>
        private bool aliveIdGet(short type, string ipa, ref long aid)
        {
            bool        ret     = false;

            DataRow[]   rows    = nodeTable.Select("NodeType=" + type.ToString());
            foreach (DataRow        rowData in rows)
            {
                string  ipa2    = (string )rowData ["IPA"];
                if (Utility.Instance.ipV4AddressSameCheck(ipa2, ipa))
                {
                    aid = (long)rowData["AliveID"];
                    ret = true;
                    break;
                }
            }

            return ret;
        }

        /// <summary>
        /// Scans cameraInfoTable in row order for the first CamIpa matching ipa and copies CamId,
        /// ServerLinkId and CamInfoId from it; when no row matches, the ref values are untouched
        /// and false is returned.
        /// </summary>
        private bool cameraIdGet(string ipa, ref long cid, ref long lid, ref long camInfoId)
        {
            bool        ret     = false;

            foreach (DataRow        rowData in cameraInfoTable.Rows)
            {
                string  ipa2    = (string )rowData ["CamIpa"];
                if (Utility.Instance.ipV4AddressSameCheck(ipa2, ipa))
                {
                    cid = (long)rowData["CamId"];
                    lid = (long)rowData["ServerLinkId"];
                    camInfoId = (long)rowData["CamInfoId"];
                    ret = true;
                    break;
                }
            }

            return ret;
        }

        /// <summary>
        /// Opens BrokerUpdate modally, then replaces nodeErrorTable with a copy of the dialog's
        /// errtbl, so later dialogs such as FaceMatchAdd receive the errors collected during the
        /// edit. Copy takes both schema and rows, so the page keeps its own table apart from the
        /// dialog's.
        /// </summary>
        private void ucBtnBrokerEdit_Click(object sender, RoutedEventArgs e)
        {
            BrokerUpdate wndProc    = new BrokerUpdate(nodeTable, cameraInfoTable, nodeErrorTable, strBrIpAddress, strBrkMacAddress);
            wndProc.ShowDialog();

            nodeErrorTableInit();
            nodeErrorTable          = wndProc.errtbl.Copy();

            nodeDataLoadCommon();
            nodeTreeView();
            ServerPageReDraw();
        }

        /// <summary>
        /// Both list buttons write to the same lblCameraEntryNo label: this one shows nodeCount,
        /// and the camera list button below shows cameraCount.
        /// </summary>
        private void ucBtnBrokerNodeList_Click(object sender, RoutedEventArgs e)
        {
            ucBrokerPage.lblCameraEntryNo.Content = nodeCount.ToString();
        }

        private void ucBtnBrokerCameraList_Click(object sender, RoutedEventArgs e)
        {
            ucBrokerPage.lblCameraEntryNo.Content = cameraCount.ToString();
        }

        #endregion
    }
}
