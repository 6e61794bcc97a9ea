/*
 * Translates .NET, Win32, HRESULT and Java exceptions into a BackgroundException (ToBackground) or
 * an NTSTATUS (ToStatus). ToBackground passes BackgroundExceptions through and maps common IO and
 * access exceptions directly. Aggregates become one exception that carries their inner failures as
 * suppressed exceptions. Win32 and COM-style errors go through overloads keyed on the error code.
 * ToStatus walks the cause chain until it finds a BackgroundException for MapFailure; if the chain
 * ends first, it calls MapUnhandled.
 */
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Windows.Win32;
using Windows.Win32.Foundation;
using ch.cyberduck.core.exception;
using ch.cyberduck.core.threading;
using ch.renrinix.mountainduck.fs;
using Exception = System.Exception;

namespace Ch.Renrinix.Mountainduck.Cloudfiles;

public partial class CloudFilesExceptionHandler
{
    /// <summary>
    /// CloudFiles API expects win32 error references in HRESULT so we need to convert from windows error to win32 error first
    /// </summary>
    internal static readonly HRESULT E_NOT_A_CLOUD_FILE = PInvoke.HRESULT_FROM_WIN32(WIN32_ERROR.ERROR_NOT_A_CLOUD_FILE);
    
    /// <summary>
    /// Log records mapping results; Audit, named audit.fs, records every failure entering
    /// ToBackground or ToStatus and every unhandled one.
    /// </summary>
    private static readonly org.apache.logging.log4j.Logger Log = org.apache.logging.log4j.LogManager.getLogger(typeof(CloudFilesExceptionHandler).FullName);
    private static readonly org.apache.logging.log4j.Logger Audit = org.apache.logging.log4j.LogManager.getLogger("audit.fs");

    private readonly DelayedSubmitter state;
    
    public CloudFilesExceptionHandler(DelayedSubmitter state)
    {
        this.state = state;
    }
    
    public static BackgroundException ToBackground(Exception error, [CallerMemberName] string memberName = null)
    {
        Audit.warn("Map failure {}", error.ToString());
        // Arm order matters. Already-mapped BackgroundExceptions return unchanged. Win32Exception
        // derives from ExternalException, so it must come first to map its NativeErrorCode rather
        // than its HRESULT.
        return error switch
            {
                BackgroundException e => e,
                global::System.IO.FileNotFoundException e => new NotfoundException(e.FileName),
                global::System.IO.DirectoryNotFoundException e => new NotfoundException(e.Message),
                global::System.UnauthorizedAccessException e => new AccessDeniedException(e.Message),
                AggregateException e => HandleAggregate(e),
                Win32Exception e => ToBackground((WIN32_ERROR)e.NativeErrorCode, e, memberName),
                ExternalException e => ToBackground((HRESULT)e.ErrorCode, e, memberName),
                _ => ToBackground((HRESULT)error.HResult, error, memberName),
            };
    }

        private static BackgroundException HandleAggregate(AggregateException ae)
        {
            var result = new BackgroundException(ae);
            // Handle runs the predicate for each inner exception, and returning true keeps it from
            // rethrowing; each inner failure is mapped recursively and attached as suppressed.
            ae.Handle(inner =>
            {
                result.addSuppressed(ToBackground(inner, nameof(ToBackground)));
                return true;
            });

            return result;
        }

        /// <summary>
        /// HRESULT value
        /// </summary>
        internal static BackgroundException ToBackground(HRESULT result, Exception original = null, [CallerMemberName] string memberName = null) => result.Succeeded
                ? null // S_OK	Operation successful.
                : result.Value switch
                {
                    // https://learn.microsoft.com/en-us/windows/win32/api/winerror/nf-winerror-hresult_from_win32
                    // HRESULT result as defined by the HRESULT_FROM_WIN32 macro, which maps a Win32 error code to an HRESULT value.
                    // Such values have 0x8007 as the high word.
                    // In this space, the low word is the Win32 error value.
                    //
                    // _HypervErrorType_Mask = 0xFFFF0000, // Mask to identify Hyperv specific error types.
                    // _HypervErrorType_ErrorCode = 0x80000000, // The low word is a Microsoft Hyper-V error value.
                    // _HypervErrorType_Win32 = 0x80070000, // The low word is a Win32 error value.
                    var hr when ((hr >>> 16) & 0xFFFF) == 0x8007 => ToBackground((WIN32_ERROR)(hr & 0xFFFF), original, memberName),
                    _ => LogUnhandled(result, original, memberName)
                };

        /// <summary>
        /// This is reached only for failed HRESULTs outside the 0x8007 space; for example,
        /// 0x80070005 is first reduced to Win32 code 5 (access denied) and never gets here.
        /// </summary>
        private static BackgroundException LogUnhandled(HRESULT result, Exception original, string memberName)
        {
            if (original == null)
            {
                Log.error($"Encountered unhandled HRESULT value (0x{result:X8}) in \"{memberName}\"");
                // A COMException built from this HRESULT passes through the type dispatch again
                // with original now set, so the second pass wraps it instead of recursing.
                return ToBackground(Marshal.GetExceptionForHR((int)result), memberName);
            }
            return ToUnhandledBackground(original, memberName);
        }

        /// <summary>
        /// Win32 Error code
        /// </summary>
        internal static BackgroundException ToBackground(WIN32_ERROR error, Exception original = null, [CallerMemberName] string memberName = null) =>
            new Win32Exception((int)error) switch
            {
                { NativeErrorCode: (int)WIN32_ERROR.ERROR_ACCESS_DENIED } e => new AccessDeniedException(e.Message, e),
                { NativeErrorCode: (int)WIN32_ERROR.ERROR_ALREADY_EXISTS } e => new ch.renrinix.mountainduck.exception.FileAlreadyExistsException(e.Message, e),
                { NativeErrorCode: (int)WIN32_ERROR.ERROR_FILE_NOT_FOUND } e => new NotfoundException(e.Message, e),
                { NativeErrorCode: (int)WIN32_ERROR.ERROR_NOT_SUPPORTED } e => new UnsupportedException(e.Message, e),
                _ => LogUnhandled(error, original, memberName)
            };

        /// <summary>
        /// With no original exception, the Win32 code itself is wrapped so its system message is
        /// kept; otherwise the caller's exception is wrapped.
        /// </summary>
        private static BackgroundException LogUnhandled(WIN32_ERROR error, Exception original, string memberName)
        {
            if (original == null)
            {
                Log.error($"Encountered unhandled Win32 Error ({error}) in \"{memberName}\"");
                return new BackgroundException(new Win32Exception((int)error));
            }
            return ToUnhandledBackground(original, memberName);
        }
    
        /// <summary>
        /// A Java cause is followed before the .NET InnerException; a Throwable without a cause
        /// falls back to its InnerException, and the chain ends at MapUnhandled.
        /// </summary>
        internal static NTSTATUS ToStatus(Exception error, [CallerMemberName] string memberName = null)
        {
            Audit.warn("Map failure {}", error.ToString());
            // Try to parse the BackgroundException thrown by the exception handler
            return error switch
            {
                BackgroundException e => MapFailure(e, memberName),
                java.lang.Throwable e when e.getCause() is { } cause => ToStatus(cause, memberName),
                _ => error.InnerException switch
                {
                    { } cause => ToStatus(cause, memberName),
                    _ => MapUnhandled(error, memberName)
                }
            };
        }

        /// <summary>
        /// Shared fallback that writes an audit entry and wraps the exception unchanged in a
        /// generic BackgroundException.
        /// </summary>
        private static BackgroundException ToUnhandledBackground(Exception e, [CallerMemberName] string memberName = null)
        {
            Audit.error("Unhandled failure {}, memberName={}", e.ToString(), memberName);
            return new BackgroundException(e);
        }

        /// <summary>
        /// This only writes an audit entry; the exception is neither rethrown nor mapped.
        /// </summary>
        public void Handle(Exception e, ch.cyberduck.core.Path p)
        {
            Audit.error("Unhandled exception {}, path={}", e.ToString(), p);
        }
    }
