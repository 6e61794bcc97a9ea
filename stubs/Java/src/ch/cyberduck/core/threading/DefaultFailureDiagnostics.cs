// Stand-in for the ch.cyberduck core library (DefaultFailureDiagnostics: sorts a failure by its type and causes).
using ch.cyberduck.core.exception;

namespace ch.cyberduck.core.threading
{
    public class DefaultFailureDiagnostics : FailureDiagnostics
    {
        /// <summary>
        /// This stub never yields login or antivirus, which the library returns for its login and
        /// antivirus failures.
        /// </summary>
        public FailureDiagnostics.Type determine(System.Exception failure)
        {
            for (var e = failure; e != null; e = e.InnerException)
            {
                switch (e)
                {
                    case ConnectionCanceledException:
                        return FailureDiagnostics.Type.cancel;
                    case QuotaException:
                        return FailureDiagnostics.Type.quota;
                    case UnsupportedException:
                        return FailureDiagnostics.Type.unsupported;
                    case System.Net.Sockets.SocketException:
                    case System.Net.Http.HttpRequestException:
                    case System.TimeoutException:
                        return FailureDiagnostics.Type.network;
                }
            }
            return FailureDiagnostics.Type.application;
        }
    }
}
