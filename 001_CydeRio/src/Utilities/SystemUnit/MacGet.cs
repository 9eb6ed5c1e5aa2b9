/*
 * Looks up the hardware address for an IPv4 address through the Windows SendARP call. Callers get
 * the raw six bytes, which ParseAddress.macAddressSet can turn into hex text.
 */
using System;
using System.Net;
using System.Net.NetworkInformation;
using System.Runtime.InteropServices;

namespace CydeRio.Utilities.SystemUnit
{
    class MacGet
    {
        //Private変数
        private static MacGet instance;

        //インスタンス取得
        public static MacGet Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new MacGet();
                }
                return instance;
            }
        }
        #region MAC_Addressの取得

        //API関連の定義
        [DllImport("iphlpapi.dll", ExactSpelling = true)]
        private static extern int SendARP(int DestIP, int SrcIP, byte[] pMacAddr, ref int PhyAddrLen);

        //<summary>
        //MAC_Addressの取得
        //</summary>
        public byte[] getMacAddress(string val)
        {
            // IPAddress.Parse throws on a null or malformed string, and nothing here catches it.
            return getMacAddress(IPAddress.Parse(val));
        }
        //<summary>
        //MACアドレスの取得
        //</summary>
        //<param name="addr">Addressクラス</param>
        //<returns>MACアドレス</returns>
        private byte[] getMacAddress(IPAddress addr)
        {
            byte[] macAddr = new byte[6];   //0埋め
            int macAddrLen = macAddr.Length;

            // ARP テーブルを検索
            int ret = SendARP(BitConverter.ToInt32(addr.GetAddressBytes(), 0), 0, macAddr, ref macAddrLen);

            // The buffer is returned as SendARP left it; it starts as six zero bytes.
            return macAddr;
        }
        #endregion
    }
}
