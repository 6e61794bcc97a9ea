// The Restart Manager calls that list the processes locking a file; each is null where the system has none.
using System;
using System.Runtime.InteropServices;
using Windows.Win32;
using Windows.Win32.Foundation;
using Windows.Win32.System.RestartManager;

namespace ch.renrinix.mountainduck.windows.Services
{
    internal static unsafe class RestartManager
    {
        /// <summary>
        /// Each delegate returns the Win32 error code, zero on success. Callers start a session,
        /// register the files, list the processes, then end the session.
        /// </summary>
        internal delegate uint StartSession(out uint session, uint flags, string key);

        internal delegate uint RegisterResources(uint session, ReadOnlySpan<PWSTR> files, ReadOnlySpan<RM_UNIQUE_PROCESS> applications, ReadOnlySpan<PWSTR> services);

        internal delegate uint GetList(uint session, out uint needed, Span<RM_PROCESS_INFO> applications, out uint count);

        internal delegate uint EndSession(uint session);

        internal static readonly StartSession RmStartSession = OperatingSystem.IsWindows() ? Start : null;

        internal static readonly RegisterResources RmRegisterResources = OperatingSystem.IsWindows() ? Register : null;

        internal static readonly GetList RmGetList = OperatingSystem.IsWindows() ? List : null;

        internal static readonly EndSession RmEndSession = OperatingSystem.IsWindows() ? session => (uint)PInvoke.RmEndSession(session) : null;

        private static uint Start(out uint session, uint flags, string key)
        {
            // The key is an output of the call: it receives the new session key, up to 32 characters and the terminator.
            Span<char> buffer = stackalloc char[33];
            // A key longer than 32 characters is cut to its first 32; e.g. a 40-character key
            // copies 32. A null key throws.
            key.AsSpan(0, Math.Min(key.Length, 32)).CopyTo(buffer);
            // Assigned before its address is pinned and handed to the native call.
            session = 0;
            fixed (uint* handle = &session)
                return (uint)PInvoke.RmStartSession(handle, flags, PWSTR.DangerousFromSpan(ref buffer));
        }

        private static uint Register(uint session, ReadOnlySpan<PWSTR> files, ReadOnlySpan<RM_UNIQUE_PROCESS> applications, ReadOnlySpan<PWSTR> services) =>
            (uint)PInvoke.RmRegisterResources(session, MemoryMarshal.Cast<PWSTR, PCWSTR>(files), applications, services);

        private static uint List(uint session, out uint needed, Span<RM_PROCESS_INFO> applications, out uint count) =>
            (uint)PInvoke.RmGetList(session, out needed, out count, applications, out _);
    }
}
