/*
 * Turns exceptions raised while serving a file-system callback into a WIN32_ERROR result code.
 * Handle logs every exception to the "audit.fs" logger and the class logger, then takes one of
 * three paths. Exceptions of the callback library's own type are rethrown. A
 * ConnectionCanceledException returns false and leaves args untouched. Any other exception gets a
 * code chosen by type, written to args' ResultCode, and Handle returns true. The type checks run
 * in order and the first match wins, so a later, broader branch only sees exceptions that no
 * earlier branch took.
 */
using System;
using System.Linq.Expressions;
using callback.CBFSConnect;
using ch.cyberduck.core.exception;
using org.apache.logging.log4j;
using Windows.Win32.Foundation;
using BackgroundException = ch.cyberduck.core.exception.BackgroundException;

namespace Ch.Renrinix.Mountainduck.Fs.Cbfs
{
    /// <summary>
    /// Maps exceptions to WIN32_ERROR result codes
    /// </summary>
    internal class CBFSExceptionHandler
    {
        /// <summary>
        /// Consulted only in the BackgroundException branch, to tell network failures apart from
        /// other failures.
        /// </summary>
        private readonly ch.cyberduck.core.threading.FailureDiagnostics diagnostics = new ch.cyberduck.core.threading.DefaultFailureDiagnostics();

        private static readonly Logger Log = LogManager.getLogger(typeof(CBFSExceptionHandler).FullName);
        private static readonly Logger Audit = LogManager.getLogger("audit.fs");

        /// <summary>
        /// Callers can use this to write a code directly, without going through Handle's exception
        /// mapping.
        /// </summary>
        public static void Set<T>(T args, Windows.Win32.Foundation.WIN32_ERROR value)
        {
            Helper<T>.Set(args, value);
        }

        // https://learn.microsoft.com/en-us/windows/win32/debug/system-error-codes--1000-1299-
        public bool Handle<T>(System.Exception e, T args, bool accessDeniedIsNotSupported = false)
        {
            Audit.warn("Map failure {}", e.ToString());
            Log.info(string.Format("Map failure {0}", e));
            // The callback library's own exceptions are passed on to the caller unchanged instead
            // of being mapped.
            if (e is CBFSConnectException)
            {
                throw e;
            }
            else if (e is ConnectionCanceledException)
            {
                // False means no code was written, so args keeps whatever ResultCode it already
                // had.
                return false;
            }

            // Zero is only a starting value; every branch below overwrites it before Set is
            // called.
            Windows.Win32.Foundation.WIN32_ERROR errorCode = 0;
            if (e is InvalidFilenameException)
            {
                errorCode = WIN32_ERROR.ERROR_INVALID_NAME;
            }
            else if (e is UnsupportedException)
            {
                // Unsupported operations always report access denied, whatever
                // accessDeniedIsNotSupported says.
                errorCode = WIN32_ERROR.ERROR_ACCESS_DENIED;
            }
            else if (e is NotfoundException)
            {
                errorCode = WIN32_ERROR.ERROR_FILE_NOT_FOUND;
            }
            else if (e is LockedException)
            {
                Log.warn(string.Format("Map failure {0} to sharing violation error", e));
                errorCode = WIN32_ERROR.ERROR_SHARING_VIOLATION;
            }
            else if (e is ch.cyberduck.core.cryptomator.CryptoInvalidFilenameException)
            {
                Log.warn(string.Format("Map failure {0} to name too long error", e));
                // ERROR_FILENAME_EXCED_RANGE 206
                errorCode = WIN32_ERROR.ERROR_FILENAME_EXCED_RANGE;
            }
            else if (e is AccessDeniedException)
            {
                Log.warn(string.Format("Map failure {0} to {1} error", e, accessDeniedIsNotSupported ? "not supported" : "access denied"));
                // With accessDeniedIsNotSupported true, the caller gets ERROR_NOT_SUPPORTED (50);
                // otherwise it gets ERROR_ACCESS_DENIED (5).
                errorCode = accessDeniedIsNotSupported ? WIN32_ERROR.ERROR_NOT_SUPPORTED : WIN32_ERROR.ERROR_ACCESS_DENIED;
            }
            else if (e is InteroperabilityException)
            {
                Log.warn(string.Format("Map failure {0} to not supported error", e));
                // The request is not supported
                errorCode = WIN32_ERROR.ERROR_NOT_SUPPORTED;
            }
            else if (e is QuotaException)
            {
                Log.warn(string.Format("Map failure {0} to quota error", e));
                // The disk is full
                errorCode = WIN32_ERROR.ERROR_DISK_FULL;
            }
            else if (e is BackgroundException)
            {
                Log.error(string.Format("Mapping failure {0}", e));
                errorCode = WIN32_ERROR.ERROR_INTERNAL_ERROR;
                // A network-type failure reports path not found instead of internal error.
                if (this.diagnostics.determine(e) == ch.cyberduck.core.threading.FailureDiagnostics.Type.network)
                {
                    errorCode = WIN32_ERROR.ERROR_PATH_NOT_FOUND;
                }
            }
            else
            {
                Log.error(string.Format("Map failure {0} to internal error", e));
                errorCode = WIN32_ERROR.ERROR_INTERNAL_ERROR;
            }
            // Reached by every mapped exception; this is the only place Handle writes to args.
            Set(args, errorCode);
            return true;
        }

        /// <summary>
        /// As a static generic class it exists once per closed T, so the setter is built once per
        /// argument type and reused on every later call.
        /// </summary>
        private static class Helper<T>
        {
            private static readonly Action<T, int> compiled;

            static Helper()
            {
                // If T has no public ResultCode property, the expression building throws here. It
                // then surfaces as a TypeInitializationException on the first Set for that T.
                ParameterExpression arg = Expression.Parameter(typeof(T));
                ParameterExpression field = Expression.Parameter(typeof(int), "resultCode");
                BinaryExpression body = Expression.Assign(Expression.Property(arg, "ResultCode"), field);
                // Compiling once avoids paying for reflection on each call; the lambda is
                // equivalent to (a, c) => a.ResultCode = c.
                compiled = Expression.Lambda<Action<T, int>>(body, arg, field).Compile();
            }

            public static void Set(T args, Windows.Win32.Foundation.WIN32_ERROR value)
            {

                // The enum is cast to int to match the compiled delegate's parameter type.
                compiled(args, (int)value);
            }
        }
    }
}
