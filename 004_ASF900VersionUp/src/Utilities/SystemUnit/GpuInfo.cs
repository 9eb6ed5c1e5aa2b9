/*
 * Finds graphics devices among the machine's signed PnP drivers and rates each one against lists
 * read from gpuInfo.xml. SetGpuInfo first calls init, which fills three string arrays (device
 * kinds, recommended products, minimal products) and may overwrite the static MUST_VERSION. It
 * then queries WMI, keeps each device whose name contains a kind, and records a GpuInfoData with
 * its product status and its driver version split into numbers. Errors in either step are only
 * written to the console, so a caller reads whatever GpuDevice holds afterwards, which may be an
 * empty list.
 */
using ASF900VersionUp.Utilities;
using ASF900VersionUp.Utilities.SystemUnit;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Management;
using System.Resources;
using System.Windows;

namespace ASF900VersionUp.Utilities.SystemUnit
{
    /// <summary>
    /// 描画デバイスドライバの格納構造クラス
    /// </summary>
    class GpuInfoData
    {
        /// <summary>
        /// Number of dot-separated parts kept from a driver version string. SetGpuInfo fills at
        /// most this many, and the rest stay 0.
        /// </summary>
        public const int vPartsNum = 4;
        /// <summary>
        /// Default required driver version, copied into GpuInfo.MUST_VERSION until a driverVersion
        /// element in the XML replaces it.
        /// </summary>
        public const int mustVersion = 41181;

        private string deviceName;
        private string driverVersion;
        /// <summary>
        /// Allocated with vPartsNum entries, so a new instance starts with {0, 0, 0, 0}.
        /// </summary>
        private int[] version = new int[vPartsNum];
        private int productStatus;

        /// <summary>
        /// グラフィックボード情報格納クラスのコンストラクタです
        /// </summary>
        public GpuInfoData()
        {
 
        }

        /// <summary>
        /// デバイス名を取得/設定します
        /// </summary>
        public string DeviceName
        {
            get { return deviceName; }
            set { deviceName = value; }
        }

        /// <summary>
        /// ドライババージョンを取得/設定します
        /// </summary>
        public string DriverVersion
        {
            get { return driverVersion; }
            set { driverVersion = value; }
        }

        /// <summary>
        /// ドライババージョンをint配列で取得/設定します
        /// </summary>
        public int[] Version
        {
            get { return version; }
            // The setter accepts an array of any length, and SetGpuInfo loops over Version.Length,
            // so a shorter array keeps fewer parts.
            set { version = value; }
        }

        /// <summary>
        /// デバイスの商品状況を取得/設定します
        /// </summary>
        public int ProductStatus
        {
            // SetGpuInfo sets this to GpuInfo.RECOMEND_PRODUCT (0), MINIMAL_PRODUCT (1) or
            // NOT_PRODUCT (-1). A fresh instance holds 0 until then, which reads the same as
            // RECOMEND_PRODUCT.
            get { return productStatus; }
            set { productStatus = value; }
        }
    }

    /// <summary>
    /// グラフィックボード情報取得クラス
    /// </summary>
    class GpuInfo
    {
        /// <summary>
        /// 必須グラフィックボードドライババージョン番号
        /// </summary>
        public static int MUST_VERSION = GpuInfoData.mustVersion;

        private const int vPartsNum = 4;
        /// <summary>
        /// This is a relative path, so the file is looked up against the process's current
        /// directory.
        /// </summary>
        private const string GPU_INFO_PATH = (@".\\gpuInfo.xml");

        /// <summary>
        /// 推奨商品
        /// </summary>
        public const int RECOMEND_PRODUCT = 0;
        /// <summary>
        /// 最小商品
        /// </summary>
        public const int MINIMAL_PRODUCT = 1;
        /// <summary>
        /// 検索ディスプレイまたは未選定商品
        /// </summary>
        public const int NOT_PRODUCT = -1;

        /// <summary>
        /// Filled by init with substrings that mark a device name as a graphics device, followed
        /// below by the substrings for recommended and minimal products. Each stays null if init
        /// fails before reaching it.
        /// </summary>
        private string[] searchGPU;
        private string[] GPUproduct;
        private string[] GPUproductMin;

        /// <summary>
        /// Null until SetGpuInfo runs, and each call replaces it with a new list.
        /// </summary>
        private List<GpuInfoData> gpuDevice;

        /// <summary>
        /// グラフィックポード一覧をList型で返します
        /// </summary>
        public List<GpuInfoData> GpuDevice
        {
            get { return gpuDevice; }
        }

        /// <summary>
        /// 初期化処理
        /// </summary>
        public void init()
        {
            // Any failure (missing file, absent child element, non-numeric version) is printed and
            // swallowed. Arrays assigned before the failure keep their new values, and later ones
            // keep what they had.
            try
            {
                //XMLドキュメントを読み込み 
                System.Xml.Linq.XElement xElement = System.Xml.Linq.XElement.Load(GPU_INFO_PATH);
                //要素の値を表示 
                IEnumerable<System.Xml.Linq.XElement> chileElements = from item in xElement.Elements("gpuKind") select item;
                // The count is taken first so each array is sized exactly to the number of
                // matching elements. Each element must have the named child, or .Value throws and
                // lands in the catch.
                int loopcnt = chileElements.Count();
                searchGPU = new string[loopcnt];
                int idx = 0;

                foreach (System.Xml.Linq.XElement chile in chileElements)
                {
                    string serch = chile.Element("kind").Value;
                    searchGPU[idx++] = serch;
                }

                ////要素の値を表示 
                IEnumerable<System.Xml.Linq.XElement> chileElements1 = from item in xElement.Elements("gpuProduct") select item;
                loopcnt = chileElements1.Count();
                GPUproduct = new string[loopcnt];
                idx = 0;
                foreach (System.Xml.Linq.XElement chile in chileElements1)
                {
                    string product = chile.Element("product").Value;
                    GPUproduct[idx++] = product;
                }

                ////要素の値を表示 
                IEnumerable<System.Xml.Linq.XElement> chileElements11 = from item in xElement.Elements("gpuProductMin") select item;
                loopcnt = chileElements11.Count();
                GPUproductMin = new string[loopcnt];
                idx = 0;
                foreach (System.Xml.Linq.XElement chile in chileElements11)
                {
                    string product = chile.Element("productMin").Value;
                    GPUproductMin[idx++] = product;
                }

                // Every driverVersion element is parsed in turn, so with several of them the last
                // one sets MUST_VERSION. The value is static and shared by all GpuInfo instances.
                IEnumerable<System.Xml.Linq.XElement> driverElements1 = from item in xElement.Elements("driverVersion") select item;
                foreach (System.Xml.Linq.XElement chile in driverElements1)
                {
                    string product = chile.Element("version").Value;
                    MUST_VERSION = int.Parse(product);
                }

            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
            }
            
        }

        /// <summary>
        /// グラフィックボードのドライバ名を取得し、gpuList内のデータを塗り替える
        /// （取得情報が、ASF_BOX規定ドライバに合致するかを確認できる）
        /// </summary>
        public void SetGpuInfo()
        {
            // init runs on every call, so edits to the XML take effect on the next SetGpuInfo.
            init();

            gpuDevice = new List<GpuInfoData>();

            ManagementObjectSearcher SearchDevice = new ManagementObjectSearcher();

            ManagementObjectCollection getDevice;

            string msg = "";
            string getBoardInfo = "";
            string getDriveInfo = "";

            try
            {
                // Win32_PnPSignedDriver lists signed drivers of every device class; the name
                // filter below picks out graphics devices.
                SearchDevice.Query.QueryString = "SELECT * FROM Win32_PnPSignedDriver";
                
                getDevice = SearchDevice.Get();
                foreach (ManagementObject device in getDevice)
                {
                    if (device["DeviceName"] != null)
                    {
                        getBoardInfo = device["DeviceName"].ToString();
                        
                        // A device is added once per kind its name contains, so a name matching
                        // two kinds yields two entries. If init failed and searchGPU is null, this
                        // throws and the catch ends the whole scan.
                        for (int i = 0; i < searchGPU.Length; i++)
                        {
                            if (getBoardInfo.Contains(searchGPU[i]))
                            {
                                GpuInfoData getInfo = new GpuInfoData();
                                getInfo.DeviceName = getBoardInfo;

                                getInfo.ProductStatus = NOT_PRODUCT;
                                bool flg_productIN = false;
                                bool flg_productMin = false;

                                // Recommended products are checked first and win. The minimal list
                                // is consulted only when no recommended substring matched, and a
                                // device matching neither stays NOT_PRODUCT.
                                for(int j =0; j < GPUproduct.Length; j++)
                                {
                                    if(getBoardInfo.Contains(GPUproduct[j]))
                                    {
                                        getInfo.ProductStatus = RECOMEND_PRODUCT;
                                        flg_productIN = true;
                                        break;
                                    }
                                }
                                //推奨商品に該当しない場合に、最小商品の検索を行う
                                if(!flg_productIN)
                                {
                                    for(int j =0; j < GPUproductMin.Length; j++)
                                    {
                                        if(getBoardInfo.Contains(GPUproductMin[j]))
                                        {
                                            getInfo.ProductStatus = MINIMAL_PRODUCT;
                                            flg_productMin = true;
                                            break;
                                        }
                                    }

                                    if (flg_productMin == false)
                                    {
                                        getInfo.ProductStatus = NOT_PRODUCT;
                                    }
                                    
                                }
                                //Version初期化
                                for (int j = 0; j < getInfo.Version.Length; j++)
                                {
                                    // Parts missing from the driver string then read as 0.
                                    getInfo.Version[j] = 0;
                                }

                                //version取得
                                if (device["DriverVersion"] != null)
                                {
                                    getDriveInfo = device["DriverVersion"].ToString();
                                    getInfo.DriverVersion = getDriveInfo;
                                    // For example, "27.20.100.8681" gives {27, 20, 100, 8681},
                                    // "1.2" gives {1, 2, 0, 0}, and parts past the fourth are
                                    // dropped. A part that is not an integer makes int.Parse
                                    // throw, which ends the scan for all remaining devices.
                                    string[] vSplit = getDriveInfo.Split('.');
                                    for (int j = 0; j < getInfo.Version.Length; j++)
                                    {
                                        if (j < vSplit.Length && vSplit[j] != null)
                                        {
                                            getInfo.Version[j] = int.Parse(vSplit[j]);
                                        }
                                    }
                                }
                                else
                                {
                                    // Without a driver version the entry keeps an empty string and
                                    // an all-zero Version.
                                    getInfo.DriverVersion = "";
                                    getDriveInfo = "";
                                }

                                gpuDevice.Add(getInfo);
                            }
                            msg += "DeviceName    : " + getBoardInfo + "\n";
                            msg += "DriverVersion : " + getDriveInfo + "\n";
                        }
                        
                    }
                    else
                    {
                        Console.WriteLine("null device");
                    }
                }
            }
            catch (Exception e)
            {
                // Devices added before an exception stay in gpuDevice.
                Console.WriteLine(e.Message);
            }

            return;
        }
    }

}
