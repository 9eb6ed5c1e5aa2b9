namespace ASF900VersionUp.Properties {
    /// <summary>
    ///   ローカライズされた文字列などを検索するための、厳密に型指定されたリソース クラスです。
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Resources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        internal Resources() {
        }
        
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("ASF900VersionUp.Properties.Resources", typeof(Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        internal static string dmsg00011 {
            get {
                return ResourceManager.GetString("dmsg00011", resourceCulture);
            }
        }
        
        internal static string dmsg00012 {
            get {
                return ResourceManager.GetString("dmsg00012", resourceCulture);
            }
        }
        
        internal static string dmsg00013 {
            get {
                return ResourceManager.GetString("dmsg00013", resourceCulture);
            }
        }
        
        internal static string dmsg00014 {
            get {
                return ResourceManager.GetString("dmsg00014", resourceCulture);
            }
        }
        
        internal static string dmsg00015 {
            get {
                return ResourceManager.GetString("dmsg00015", resourceCulture);
            }
        }
        
        internal static string dmsg00016 {
            get {
                return ResourceManager.GetString("dmsg00016", resourceCulture);
            }
        }
        
        internal static string dmsg00017 {
            get {
                return ResourceManager.GetString("dmsg00017", resourceCulture);
            }
        }
        
        internal static string dmsg00018 {
            get {
                return ResourceManager.GetString("dmsg00018", resourceCulture);
            }
        }
        
        internal static string dmsg0010 {
            get {
                return ResourceManager.GetString("dmsg0010", resourceCulture);
            }
        }
        
        internal static string dmsg0020 {
            get {
                return ResourceManager.GetString("dmsg0020", resourceCulture);
            }
        }
        
        internal static string dmsg0030 {
            get {
                return ResourceManager.GetString("dmsg0030", resourceCulture);
            }
        }
        
        internal static string dmsg0040 {
            get {
                return ResourceManager.GetString("dmsg0040", resourceCulture);
            }
        }
        
        internal static string dmsg0101 {
            get {
                return ResourceManager.GetString("dmsg0101", resourceCulture);
            }
        }
        
        internal static string dmsg0202 {
            get {
                return ResourceManager.GetString("dmsg0202", resourceCulture);
            }
        }
        
        internal static string dmsg0205 {
            get {
                return ResourceManager.GetString("dmsg0205", resourceCulture);
            }
        }
        
        internal static string dmsg1001 {
            get {
                return ResourceManager.GetString("dmsg1001", resourceCulture);
            }
        }
        
        internal static string dmsg1002 {
            get {
                return ResourceManager.GetString("dmsg1002", resourceCulture);
            }
        }
        
        internal static string dmsg3001 {
            get {
                return ResourceManager.GetString("dmsg3001", resourceCulture);
            }
        }
        
        internal static string dmsg3002 {
            get {
                return ResourceManager.GetString("dmsg3002", resourceCulture);
            }
        }
        
        internal static string dmsg3003 {
            get {
                return ResourceManager.GetString("dmsg3003", resourceCulture);
            }
        }
        
        internal static string dmsg3203 {
            get {
                return ResourceManager.GetString("dmsg3203", resourceCulture);
            }
        }
        
        internal static string dmsg3204 {
            get {
                return ResourceManager.GetString("dmsg3204", resourceCulture);
            }
        }
        
        internal static string dmsg3205 {
            get {
                return ResourceManager.GetString("dmsg3205", resourceCulture);
            }
        }
        
        internal static string dmsg3206 {
            get {
                return ResourceManager.GetString("dmsg3206", resourceCulture);
            }
        }
        
        internal static string dmsg3207 {
            get {
                return ResourceManager.GetString("dmsg3207", resourceCulture);
            }
        }
        
        internal static string dmsg3208 {
            get {
                return ResourceManager.GetString("dmsg3208", resourceCulture);
            }
        }
        
        internal static string dmsg3210 {
            get {
                return ResourceManager.GetString("dmsg3210", resourceCulture);
            }
        }
        
        internal static string dmsg3217 {
            get {
                return ResourceManager.GetString("dmsg3217", resourceCulture);
            }
        }
        
        internal static string dmsg3218 {
            get {
                return ResourceManager.GetString("dmsg3218", resourceCulture);
            }
        }
        
        internal static string dmsg3219 {
            get {
                return ResourceManager.GetString("dmsg3219", resourceCulture);
            }
        }
        
        internal static string dmsg4204 {
            get {
                return ResourceManager.GetString("dmsg4204", resourceCulture);
            }
        }
        
        internal static string msg00000 {
            get {
                return ResourceManager.GetString("msg00000", resourceCulture);
            }
        }
        
        internal static string msg00005 {
            get {
                return ResourceManager.GetString("msg00005", resourceCulture);
            }
        }
        
        internal static string msg00027 {
            get {
                return ResourceManager.GetString("msg00027", resourceCulture);
            }
        }
        
        internal static string msg00032 {
            get {
                return ResourceManager.GetString("msg00032", resourceCulture);
            }
        }
        
        internal static string msg00046 {
            get {
                return ResourceManager.GetString("msg00046", resourceCulture);
            }
        }
        
        internal static string msg00073 {
            get {
                return ResourceManager.GetString("msg00073", resourceCulture);
            }
        }
        
        internal static string msg00075 {
            get {
                return ResourceManager.GetString("msg00075", resourceCulture);
            }
        }
        
        internal static string msg00076 {
            get {
                return ResourceManager.GetString("msg00076", resourceCulture);
            }
        }
        
        internal static string msg00100 {
            get {
                return ResourceManager.GetString("msg00100", resourceCulture);
            }
        }
        
        internal static string msg00106 {
            get {
                return ResourceManager.GetString("msg00106", resourceCulture);
            }
        }
        
        internal static string stpMsg00011 {
            get {
                return ResourceManager.GetString("stpMsg00011", resourceCulture);
            }
        }
        
        internal static string stpMsg00021 {
            get {
                return ResourceManager.GetString("stpMsg00021", resourceCulture);
            }
        }
        
        internal static string stpMsg01010 {
            get {
                return ResourceManager.GetString("stpMsg01010", resourceCulture);
            }
        }
        
        internal static string stpMsg02000 {
            get {
                return ResourceManager.GetString("stpMsg02000", resourceCulture);
            }
        }
        
        internal static string stpMsg02005 {
            get {
                return ResourceManager.GetString("stpMsg02005", resourceCulture);
            }
        }
        
        internal static string stpMsg02010 {
            get {
                return ResourceManager.GetString("stpMsg02010", resourceCulture);
            }
        }
        
        internal static string stpMsg02011 {
            get {
                return ResourceManager.GetString("stpMsg02011", resourceCulture);
            }
        }
        
        internal static string stpMsg02020 {
            get {
                return ResourceManager.GetString("stpMsg02020", resourceCulture);
            }
        }
        
        internal static string stpMsg03010 {
            get {
                return ResourceManager.GetString("stpMsg03010", resourceCulture);
            }
        }
        
        internal static string stpMsg03011 {
            get {
                return ResourceManager.GetString("stpMsg03011", resourceCulture);
            }
        }
        
        internal static string stpMsg03012 {
            get {
                return ResourceManager.GetString("stpMsg03012", resourceCulture);
            }
        }
        
        internal static string stpMsg03013 {
            get {
                return ResourceManager.GetString("stpMsg03013", resourceCulture);
            }
        }
        
        internal static string stpMsg03014 {
            get {
                return ResourceManager.GetString("stpMsg03014", resourceCulture);
            }
        }
        
        internal static string upgMsg0001a {
            get {
                return ResourceManager.GetString("upgMsg0001a", resourceCulture);
            }
        }
        
        internal static string upgMsg0001b {
            get {
                return ResourceManager.GetString("upgMsg0001b", resourceCulture);
            }
        }
        
        internal static string upgMsg0002 {
            get {
                return ResourceManager.GetString("upgMsg0002", resourceCulture);
            }
        }
        
        internal static string upgMsg0003 {
            get {
                return ResourceManager.GetString("upgMsg0003", resourceCulture);
            }
        }
        
        internal static string upgMsg0003a {
            get {
                return ResourceManager.GetString("upgMsg0003a", resourceCulture);
            }
        }
        
        internal static string insMsg0001 {
            get {
                return ResourceManager.GetString("insMsg0001", resourceCulture);
            }
        }
        
        internal static string insMsg0002 {
            get {
                return ResourceManager.GetString("insMsg0002", resourceCulture);
            }
        }
        
        internal static string insMsg0003 {
            get {
                return ResourceManager.GetString("insMsg0003", resourceCulture);
            }
        }
        
        internal static string insMsg0004 {
            get {
                return ResourceManager.GetString("insMsg0004", resourceCulture);
            }
        }
        
        internal static string insMsg0005 {
            get {
                return ResourceManager.GetString("insMsg0005", resourceCulture);
            }
        }
        
        internal static string insMsg0006 {
            get {
                return ResourceManager.GetString("insMsg0006", resourceCulture);
            }
        }
        
        internal static string insMsg0007 {
            get {
                return ResourceManager.GetString("insMsg0007", resourceCulture);
            }
        }
        
        internal static string insMsg0008 {
            get {
                return ResourceManager.GetString("insMsg0008", resourceCulture);
            }
        }
        
        internal static string insMsg0010 {
            get {
                return ResourceManager.GetString("insMsg0010", resourceCulture);
            }
        }
        
        internal static string insMsg0011 {
            get {
                return ResourceManager.GetString("insMsg0011", resourceCulture);
            }
        }
        
        internal static string insMsg0012 {
            get {
                return ResourceManager.GetString("insMsg0012", resourceCulture);
            }
        }
        
        internal static string insMsg0013 {
            get {
                return ResourceManager.GetString("insMsg0013", resourceCulture);
            }
        }
    }
}
