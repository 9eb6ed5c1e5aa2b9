namespace ASF900UtilityTool.Properties
{
    /// <summary>
    /// リソース（Resources.resx）
    /// </summary>
    internal class Resources
    {
        private static global::System.Resources.ResourceManager resourceMan;

        internal static global::System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if (resourceMan == null)
                {
                    resourceMan = new global::System.Resources.ResourceManager("ASF900UtilityTool.Properties.Resources", typeof(Resources).Assembly);
                }
                return resourceMan;
            }
        }

        /// <summary>Warning</summary>
        internal static string dmsg0030
        {
            get { return ResourceManager.GetString("dmsg0030"); }
        }

        /// <summary>The number of cameras has reached the limit.</summary>
        internal static string dmsg4228
        {
            get { return ResourceManager.GetString("dmsg4228"); }
        }

        /// <summary>The face match server is not found.</summary>
        internal static string dmsg6021
        {
            get { return ResourceManager.GetString("dmsg6021"); }
        }

        /// <summary>The number of face match servers has reached the limit.</summary>
        internal static string dmsg6103
        {
            get { return ResourceManager.GetString("dmsg6103"); }
        }

        /// <summary>Broker Server</summary>
        internal static string msg0300
        {
            get { return ResourceManager.GetString("msg0300"); }
        }

        /// <summary>Face Match Server</summary>
        internal static string msg0301
        {
            get { return ResourceManager.GetString("msg0301"); }
        }

        /// <summary>Camera</summary>
        internal static string msg0302
        {
            get { return ResourceManager.GetString("msg0302"); }
        }

        /// <summary>No Camera</summary>
        internal static string msg0303
        {
            get { return ResourceManager.GetString("msg0303"); }
        }
    }
}
