/*
 * Converts a BackgroundException into an NTSTATUS for the Cloud Files callbacks.
 * DefaultFailureDiagnostics first classifies the exception into a failure category, and each
 * category then picks a status, in some cases refined by the exception's concrete type. A finally
 * block logs each mapped result. A category with no branch falls through to MapUnhandled, which
 * logs the exception and returns STATUS_CLOUD_FILE_UNSUCCESSFUL.
 */
using System;
using System.Runtime.CompilerServices;
using Windows.Win32.Foundation;
using ch.cyberduck.core.exception;
using ch.cyberduck.core.threading;

// ReSharper disable InconsistentNaming

namespace Ch.Renrinix.Mountainduck.Cloudfiles;

public partial class CloudFilesExceptionHandler
{
        /// <summary>
        /// When the caller omits memberName, the compiler fills in the calling member's name, and
        /// that name then appears in every log line written here.
        /// </summary>
        internal static NTSTATUS MapFailure(BackgroundException e, [CallerMemberName] string memberName = null)
        {
            var failure = new DefaultFailureDiagnostics().determine(e);
            // status starts at default (zero) so the finally block can tell whether a branch
            // assigned a value; each return assigns status before leaving.
            var status = default(NTSTATUS);
            try
            {
                if (failure == FailureDiagnostics.Type.network)
                {
                    // Timeouts get their own status; any other network failure is reported as
                    // network unavailable.
                    return status = e switch
                    {
                        ConnectionTimeoutException => NTSTATUS.STATUS_CLOUD_FILE_REQUEST_TIMEOUT,
                        _ => NTSTATUS.STATUS_CLOUD_FILE_NETWORK_UNAVAILABLE
                    };
                }
                if (failure == FailureDiagnostics.Type.quota)
                {
                    return status = NTSTATUS.STATUS_CLOUD_FILE_ACCESS_DENIED;
                }
                if (failure == FailureDiagnostics.Type.antivirus)
                {
                    return status = NTSTATUS.STATUS_CLOUD_FILE_ACCESS_DENIED;
                }
                if (failure == FailureDiagnostics.Type.login)
                {
                    return status = NTSTATUS.STATUS_CLOUD_FILE_AUTHENTICATION_FAILED;
                }
                if (failure == FailureDiagnostics.Type.cancel)
                {
                    return status = NTSTATUS.STATUS_CLOUD_FILE_REQUEST_CANCELED;
                }
                // Skipped work is reported the same way as a cancellation.
                if (failure == FailureDiagnostics.Type.skip)
                {
                    return status = NTSTATUS.STATUS_CLOUD_FILE_REQUEST_CANCELED;
                }
                if (failure == FailureDiagnostics.Type.unsupported)
                {
                    return status = NTSTATUS.STATUS_CLOUD_FILE_NOT_SUPPORTED;
                }
                if (failure == FailureDiagnostics.Type.application)
                {
                    // Within application failures only access-denied and interoperability errors
                    // are told apart; any other application error reports network unavailable.
                    return status = e switch
                    {
                        AccessDeniedException => NTSTATUS.STATUS_CLOUD_FILE_ACCESS_DENIED,
                        InteroperabilityException => NTSTATUS.STATUS_CLOUD_FILE_INVALID_REQUEST,
                        _ => NTSTATUS.STATUS_CLOUD_FILE_NETWORK_UNAVAILABLE
                    };
                }
            }
            finally
            {
                // This is false when no branch matched, because status is still zero; MapUnhandled
                // then does its own logging.
                if (status != default(NTSTATUS))
                {
                    Log.error($"Mapped exception in \"{memberName}\" to status {status}", e);
                }
            }

            return MapUnhandled(e, memberName);
        }

        internal static NTSTATUS MapUnhandled(Exception error, string memberName)
        {
            Log.error("Encountered unhandled exception in \"" + memberName + "\"", error);
            return NTSTATUS.STATUS_CLOUD_FILE_UNSUCCESSFUL;
        }

}
