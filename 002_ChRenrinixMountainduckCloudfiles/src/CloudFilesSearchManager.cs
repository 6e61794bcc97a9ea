namespace Ch.Renrinix.Mountainduck.Cloudfiles {
    using org.apache.logging.log4j;

    using System;
    using System.Buffers;
    using System.IO;

    using global::Windows.Win32.Foundation;

    using static global::Windows.Win32.PInvoke;
    using global::Windows.Win32.System.Search;

    using global::Windows.Win32.System_Search_ISearchCrawlScopeManager_Extensions;

    using global::Windows.Win32.System_Search_ISearchManager_Extensions;

    internal class CloudFilesSearchManager {
        private const string MSSEARCH_INDEX = "SystemIndex";

        private const uint FF_INDEXCOMPLEXURLS = 1;

        /// <summary>
        /// Add sync root item to search index as default include scope
        /// </summary>
        /// <param name="path">sync root physical location</param>
        public static void Register(string path) {
            var url = ToUrl(path);

            try {
                var manager = GetCrawlScopeManager();

                // true makes this an include rule; SaveAll commits the change to the catalog.
                manager.AddDefaultScopeRule(url, true, FF_INDEXCOMPLEXURLS);
                manager.SaveAll();
            }
            catch (global::System.Exception e) {
                if (Log.isDebugEnabled()) {
                    Log.debug($"Register SyncRoot \"{path}\"in Search Index", e);
                }
            }
        }

        public static void Unregister(string path) {
            var url = ToUrl(path);

            try {
                var manager = GetCrawlScopeManager();

                // Removes the same URL form that Register adds, so both must go through ToUrl.
                manager.RemoveDefaultScopeRule(url);
                manager.SaveAll();
            }
            catch (global::System.Exception e) {
                if (Log.isDebugEnabled()) {
                    Log.debug($"Unregister SyncRoot \"{path}\"from Search Index", e);
                }
            }
        }

        private static ISearchCrawlScopeManager GetCrawlScopeManager() {
            var searchCatalogManager = ((ISearchManager)new CSearchManager()).GetCatalog(MSSEARCH_INDEX);
            return searchCatalogManager.GetCrawlScopeManager();
        }

        private static string ToUrl(string path) {
            return string.Create(path.Length + 8, path, (buffer, path) => {
                "file:///".CopyTo(buffer);

                var pathBuffer = buffer[8..];
                path.CopyTo(pathBuffer);
                pathBuffer.Replace(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar);
            });
        }

        private static readonly Logger Log = LogManager.getLogger((typeof(CloudFilesSearchManager)));
    }
}
