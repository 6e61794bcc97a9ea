// Stand-in for the Windows interop that CsWin32 generates (process, file time and minidump functions, with their friendly overloads); linked as source into the parts that lack it.
using global::System.Runtime.InteropServices;
using global::Windows.Win32.Foundation;
using global::Windows.Win32.System.Diagnostics.Debug;
using FILETIME = global::System.Runtime.InteropServices.ComTypes.FILETIME;

namespace Windows.Win32
{
    internal static partial class PInvoke
    {
        [DllImport("KERNEL32.dll", ExactSpelling = true, SetLastError = true)]
        internal static extern BOOL SetProcessShutdownParameters(uint dwLevel, uint dwFlags);

        [DllImport("KERNEL32.dll", ExactSpelling = true)]
        internal static extern uint GetCurrentThreadId();

        [DllImport("KERNEL32.dll", ExactSpelling = true, SetLastError = true)]
        internal static extern unsafe BOOL SetFileTime(SafeHandle hFile, FILETIME* lpCreationTime, FILETIME* lpLastAccessTime, FILETIME* lpLastWriteTime);

        internal static unsafe BOOL SetFileTime(SafeHandle hFile, FILETIME? lpCreationTime, FILETIME? lpLastAccessTime, FILETIME? lpLastWriteTime)
        {
            var creation = lpCreationTime.GetValueOrDefault();
            var access = lpLastAccessTime.GetValueOrDefault();
            var write = lpLastWriteTime.GetValueOrDefault();
            return SetFileTime(hFile, lpCreationTime.HasValue ? &creation : null, lpLastAccessTime.HasValue ? &access : null,
                lpLastWriteTime.HasValue ? &write : null);
        }

        [DllImport("DbgHelp.dll", ExactSpelling = true, SetLastError = true)]
        internal static extern unsafe BOOL MiniDumpWriteDump(SafeHandle hProcess, uint ProcessId, SafeHandle hFile, MINIDUMP_TYPE DumpType,
            MINIDUMP_EXCEPTION_INFORMATION* ExceptionParam, void* UserStreamParam, void* CallbackParam);

        internal static unsafe BOOL MiniDumpWriteDump(SafeHandle hProcess, uint ProcessId, SafeHandle hFile, MINIDUMP_TYPE DumpType,
            MINIDUMP_EXCEPTION_INFORMATION? ExceptionParam, void* UserStreamParam, void* CallbackParam)
        {
            var exception = ExceptionParam.GetValueOrDefault();
            return MiniDumpWriteDump(hProcess, ProcessId, hFile, DumpType, ExceptionParam.HasValue ? &exception : null, UserStreamParam, CallbackParam);
        }
    }
}
