using CydeRio.Properties;
using System.Collections.Generic;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace CydeRio {
    /// <summary>
    /// Exposes all avaliable cultures and provides a quick way to embed the current UI culture into the UI
    /// </summary>
    internal class CultureResources {
        /// <summary>
        /// Order is the order a language selector would list them; the list is never changed after
        /// the static constructor, so indexes stay stable.
        /// </summary>
        private static readonly List<CultureInfo> cultures = new List<CultureInfo>();
        private static ObjectDataProvider provider;

        static CultureResources() {
            cultures.Add(CultureInfo.GetCultureInfo("en-US"));
            cultures.Add(CultureInfo.GetCultureInfo("ja-JP"));
            cultures.Add(CultureInfo.GetCultureInfo("zh-CN"));
        }

        public static IList<CultureInfo> Cultures {
            get {
                return cultures;
            }
        }

        /// <summary>
        /// Returns a new instance of the string resources
        /// </summary>
        public CydeRio.Properties.Resources GetResourceInstance() {
            return new CydeRio.Properties.Resources();
        }

        /// <summary>
        /// Provides the ObjectDataProvider "Resources" from the application resources.
        /// </summary>
        public static ObjectDataProvider ResourceProvider {
            // The provider is looked up once and cached; while no Application exists this returns
            // null and tries again on the next call.
            get {
                // Grab the resource from the app resources root...
                if (provider == null && Application.Current != null)
                    provider = (ObjectDataProvider)Application.Current.FindResource("Resources");
                return provider;
            }
        }

        /// <summary>
        /// Changes the current culture used in the resource files and refreshes the resource provider.
        /// </summary>
        public static void ChangeCulture(CultureInfo culture) {
            // Setting the culture alone does not update bound text; the provider must be refreshed
            // so bindings re-read the strings. Throws if no provider was found.
            Resources.Culture = culture;
            // Reload the resource provider
            ResourceProvider.Refresh();
        }

    }
}
