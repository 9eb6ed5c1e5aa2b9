/*
 * Keeps the list of Broker and FMNode servers in the static XmlData.AsfServers, read from and
 * written to AsfServers.xml in the conf folder beside the executable's folder. The static
 * constructor creates empty lists, so AsfServers is never null before the first ReadXml. ReadXml
 * empties the lists and then replaces the whole ServerData with the file's contents. WriteXml
 * saves it back only when both lists exist.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.IO;
using System.Reflection;
using System.Xml.Serialization;

namespace WellaNor
{
    /// <summary>
    /// Broker定義クラス
    /// </summary>
    public class Broker
    {
        /// <summary>
        /// Broker ID
        /// </summary>
        public string BrokerID { get; set; }

        /// <summary>
        /// IPアドレス
        /// </summary>
        public string IPAddr { get; set; }

        /// <summary>
        /// IPポート
        /// </summary>
        public string IPPort { get; set; }

        /// <summary>
        /// 装置名
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// DATA ID
        /// </summary>
        public string DataID { get; set; }
    }

    /// <summary>
    /// Broker and FMNode have only public get/set properties and no explicit constructors, which is
    /// the shape XmlSerializer needs to read them back.
    /// </summary>
    public class FMNode
    {
        /// <summary>
        /// FM NODE ID
        /// </summary>
        public string FMNodeID { get; set; }

        /// <summary>
        /// 紐づくBROKER ID
        /// </summary>
        public string BrokerID { get; set; }

        /// <summary>
        /// IPアドレス
        /// </summary>
        public string IPAddr { get; set; }

        /// <summary>
        /// IPポート
        /// </summary>
        public string IPPort { get; set; }

        /// <summary>
        /// 装置名
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// DATA ID
        /// </summary>
        public string DataID { get; set; }
    }


    /// <summary>
    /// SerwerのXMLファイルクラス
    /// </summary>
    public static class XmlData
    {
        /// <summary>
        /// Relative to the executable's folder, not the working directory; GetDataFolderPath
        /// resolves it.
        /// </summary>
        public const string SERVER_DATA_PATH = @"..\conf"; //2020/07/24 xmlファイルを「conf」フォルダに格納するように変更
        public const string SERVER_DATA_FILENAME = "AsfServers.xml";

        /// <summary>
        /// サーバー情報XMLオブジェクト
        /// </summary>
        public static ServerData AsfServers { get; set; }

        /// <summary>
        ///静的クラス初期化子
        /// </summary>
        static XmlData()
        {
            // The object is created before InitData, because InitData reads its list properties.
            AsfServers = new ServerData();
            InitData();
        }


        /// <summary>
        /// サーバー一覧を初期化する
        /// </summary>
        public static void InitData()
        {
            // Clear also empties the old lists for any other code still holding them; fresh lists
            // are then assigned.
            if (AsfServers.BrokerList != null)
            {
                AsfServers.BrokerList.Clear();
            }
            if (AsfServers.FMNodeList != null)
            {
                AsfServers.FMNodeList.Clear();
            }
            AsfServers.BrokerList = new List<Broker>();
            AsfServers.FMNodeList = new List<FMNode>();
        }


        /// <summary>
        /// 設定ファイルを読み込む
        /// </summary>
        public static bool ReadXml()
        {
            // On a missing or unreadable file the result is false and AsfServers keeps the empty
            // lists set by InitData, so earlier data is gone either way.
            bool result = false;
            CheckMakeDataFolder();

            //初期化
            InitData();

            string dataFullPath = Path.Combine(GetDataFolderPath(), SERVER_DATA_FILENAME);
            if (File.Exists(dataFullPath))
            {
                XmlSerializer serializer = new XmlSerializer(typeof(ServerData));
                StreamReader streamReader = null;
                try
                {
                    streamReader = new StreamReader(dataFullPath, new System.Text.UTF8Encoding(false));
                    // This replaces the whole object. A file without a list element leaves that
                    // list null, and WriteXml then returns false.
                    AsfServers = (ServerData)serializer.Deserialize(streamReader);
                    result = true;
                }
                catch
                {
                }
                finally
                {
                    // The reader is closed in finally, and errors from Close are ignored.
                    try { if (streamReader != null) streamReader.Close(); } catch { }
                }
            }
            return result;
        }


        /// <summary>
        /// 設定ファイルを書き込む
        /// </summary>
        public static bool WriteXml()
        {
            bool result = false;
            CheckMakeDataFolder();

            // Both lists must be non-null; otherwise nothing is written and the method returns
            // false.
            if ((AsfServers.BrokerList != null) && (AsfServers.FMNodeList != null))
            {
                string dataFullPath = Path.Combine(GetDataFolderPath(), SERVER_DATA_FILENAME);
                XmlSerializer serializer = new XmlSerializer(typeof(ServerData));
                StreamWriter streamWriter = null;
                try
                {
                    // The append flag is false, so the file is overwritten, in UTF-8 without a
                    // byte-order mark as ReadXml expects.
                    streamWriter = new StreamWriter(dataFullPath, false, new System.Text.UTF8Encoding(false));
                    serializer.Serialize(streamWriter, AsfServers);
                    result = true;
                }
                catch
                {
                }
                finally
                {
                    try { if (streamWriter != null) streamWriter.Close(); } catch { }

                }
            }
            return result;
        }

        /// <summary>
        /// データフォルダがない場合はファルダを作成する
        /// </summary>
        private static void CheckMakeDataFolder()
        {
            try
            {
                // Errors here are swallowed; a missing folder then makes the following open fail,
                // and the read or write returns false.
                string dataFolderPath = GetDataFolderPath();
                if (!Directory.Exists(dataFolderPath))
                {
                    Directory.CreateDirectory(dataFolderPath);
                }
            }
            catch (Exception )
            {}
        }

        /// <summary>
        /// データファルダパスを取得
        /// </summary>
        /// <returns></returns>
        private static string GetDataFolderPath()
        {
            // For example, C:\App\bin\tool.exe gives C:\App\conf once GetFullPath resolves "..".
            return Path.GetFullPath(Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), SERVER_DATA_PATH));
        }
    }


    /// <summary>
    /// ServerのXMLの管理クラス
    /// </summary>
    public class ServerData
    {
        /// <summary>
        /// The XML element names follow the property names BrokerList and FMNodeList; renaming them
        /// breaks existing files.
        /// </summary>
        public List<Broker> BrokerList { get; set; }

        public List<FMNode> FMNodeList { get; set; }
    }
}
