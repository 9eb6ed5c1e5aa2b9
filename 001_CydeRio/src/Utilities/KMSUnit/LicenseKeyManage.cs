using System;
using System.Collections.Generic;
using System.IO;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Xml.Serialization;

namespace CydeRio.Utilities.KMSUnit
{
    /// <summary>
    /// ライセンスキー管理（このPCのネットワーク情報、ライセンス一覧ファイル）
    /// 登録キーの解読とMPRIDの作成はライセンスのアルゴリズムを持つため、このプロジェクトにはありません。
    /// それらのメンバ（GetCheckRegistKeyInfo, CheckRegistKeyIntegrity, GetLicenseNameFromRegsirationKey,
    /// GetProductNoFromModelCode, CreateMPRIDInfo）はすべてのキーを拒否し、常に false を返します。
    /// </summary>
    class LicenseKeyManage
    {
        //Private変数
        private static LicenseKeyManage instance;

        // ライセンス一覧ファイル名（saveSetting が指定フォルダに作成）
        private const string LICENSE_LIST_FILE = "LicenseList.xml";

        // 型式コード（getModelCodeCopy で設定）
        private List<string> modelCodes = new List<string>();

        //インスタンス取得
        public static LicenseKeyManage Instance
        {
            get
            {
                if (instance == null)
                {
                    // The instance is created lazily on first access and then shared.
                    instance = new LicenseKeyManage();
                }
                return instance;
            }
        }

        /// <summary>このPCのIPアドレス</summary>
        public string IPaddressInfo { get; private set; } = string.Empty;

        /// <summary>このPCのMACアドレス（区切りなしの大文字16進数）</summary>
        public string MACaddressInfo { get; private set; } = string.Empty;

        /// <summary>MPRID（作成できないため常に空）</summary>
        public string MPRIDInfo { get; private set; } = string.Empty;

        /// <summary>
        /// 稼働中のネットワークアダプタ（ループバック以外）から、IPv4アドレスとMACアドレスを取得します。
        /// </summary>
        public bool getNetworkInfoByPc()
        {
            bool ret = false;
            try
            {
                // Interfaces are checked in the order the OS reports them. The first interface
                // that is up, not loopback, and has an IPv4 address wins, so on a PC with several
                // adapters the result depends on that order.
                foreach (NetworkInterface nic in NetworkInterface.GetAllNetworkInterfaces())
                {
                    if (nic.OperationalStatus != OperationalStatus.Up || nic.NetworkInterfaceType == NetworkInterfaceType.Loopback)
                    {
                        continue;
                    }
                    foreach (UnicastIPAddressInformation ua in nic.GetIPProperties().UnicastAddresses)
                    {
                        if (ua.Address.AddressFamily == AddressFamily.InterNetwork)
                        {
                            IPaddressInfo = ua.Address.ToString();
                            // PhysicalAddress.ToString gives uppercase hex with no separators,
                            // e.g. 001122AABBCC. It is empty for an adapter with no hardware
                            // address.
                            MACaddressInfo = nic.GetPhysicalAddress().ToString();
                            return true;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }
            // If no adapter matches, both properties keep their previous values and the method
            // returns false.
            return ret;
        }

        /// <summary>
        /// このPCのMACアドレスを取得します。
        /// </summary>
        public bool getMACaddressByPc()
        {
            // An empty MAC address counts as failure even when an IPv4 address was found.
            return getNetworkInfoByPc() && MACaddressInfo != string.Empty;
        }

        /// <summary>
        /// 型式コードを保持します。
        /// </summary>
        public void getModelCodeCopy(string dstCode, params string[] codes)
        {
            // The list is replaced, not appended to. dstCode is always first, followed by codes in
            // the given order. Passing an explicit null for codes makes AddRange throw.
            modelCodes.Clear();
            modelCodes.Add(dstCode);
            modelCodes.AddRange(codes);
        }

        /// <summary>
        /// MPRIDの作成（ライセンスのアルゴリズムがないため常に失敗）
        /// </summary>
        public bool CreateMPRIDInfo(string macAddress, string destinationCode)
        {
            MPRIDInfo = string.Empty;
            return false;
        }

        /// <summary>
        /// 登録キーの解読（ライセンスのアルゴリズムがないため、すべてのキーを拒否）
        /// </summary>
        public bool GetCheckRegistKeyInfo(string registKey, ref string registrationNo, ref string productNo, ref string modelCode, ref string originNo)
        {
            return false;
        }

        /// <summary>
        /// 登録キーの整合性チェック（ライセンスのアルゴリズムがないため、すべてのキーを拒否）
        /// </summary>
        public bool CheckRegistKeyIntegrity(string productNo, string originNo, ref bool editionFlag, ref int cameraNum, ref string modelName)
        {
            return false;
        }

        /// <summary>
        /// 登録キーからライセンス名とチャンネル数の取得（ライセンスのアルゴリズムがないため、すべてのキーを拒否）
        /// </summary>
        public bool GetLicenseNameFromRegsirationKey(string registKey, ref string licenseName, ref short chNumber)
        {
            return false;
        }

        /// <summary>
        /// 製品番号から型式名の取得（製品番号は解読したキーからのみ得られるため、常に失敗）
        /// </summary>
        public bool GetProductNoFromModelCode(string productNo, ref string modelName)
        {
            return false;
        }

        /// <summary>
        /// ライセンス一覧（先頭はMPRID、以降は登録キー）を指定フォルダのXMLファイルに保存します。
        /// </summary>
        public bool saveSetting(List<string> licenseList, string folderName)
        {
            bool ret = false;
            try
            {
                XmlSerializer serializer = new XmlSerializer(typeof(List<string>));
                // An existing list file is overwritten, and the text is written as UTF-8 without a
                // byte order mark. A folder that does not exist makes this throw, and the method
                // returns false.
                using (StreamWriter sw = new StreamWriter(Path.Combine(folderName, LICENSE_LIST_FILE)))
                {
                    serializer.Serialize(sw, licenseList);
                }
                ret = true;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }
            return ret;
        }

        /// <summary>
        /// saveSetting で保存したライセンス一覧を読み込みます。読めない場合は空の一覧を返します。
        /// </summary>
        public List<string> readSetting(string fileName)
        {
            List<string> licenseList = new List<string>();
            try
            {
                XmlSerializer serializer = new XmlSerializer(typeof(List<string>));
                using (StreamReader sr = new StreamReader(fileName))
                {
                    // Any failure, including a missing file or malformed XML, yields an empty
                    // list. The caller cannot tell this apart from an empty saved list.
                    licenseList = (List<string>)serializer.Deserialize(sr);
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }
            return licenseList;
        }
    }
}
