// Stand-in for the core library's Windows certificate store: the names of the user's personal certificates.
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography.X509Certificates;

namespace Ch.Cyberduck.Core
{
    public class SystemCertificateStore
    {
        public static IEnumerable<string> ListAliases()
        {
            using (var store = new X509Store(StoreName.My, StoreLocation.CurrentUser)) {
                store.Open(OpenFlags.ReadOnly);
                return store.Certificates.Select(c => c.GetNameInfo(X509NameType.SimpleName, false)).ToList();
            }
        }
    }
}
