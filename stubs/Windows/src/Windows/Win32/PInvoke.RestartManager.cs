// Stand-in for the Windows interop that CsWin32 generates (Restart Manager functions, with their friendly overloads); linked as source into the parts that lack it.
using global::System;
using global::System.Runtime.InteropServices;
using global::Windows.Win32.Foundation;
using global::Windows.Win32.System.RestartManager;

namespace Windows.Win32
{
    internal static partial class PInvoke
    {
        [DllImport("RstrtMgr.dll", ExactSpelling = true)]
        internal static extern unsafe WIN32_ERROR RmStartSession(uint* pSessionHandle, uint dwSessionFlags, PWSTR strSessionKey);

        internal static unsafe WIN32_ERROR RmStartSession(out uint pSessionHandle, PWSTR strSessionKey)
        {
            fixed (uint* pSessionHandleLocal = &pSessionHandle)
                return RmStartSession(pSessionHandleLocal, 0, strSessionKey);
        }

        [DllImport("RstrtMgr.dll", ExactSpelling = true)]
        internal static extern WIN32_ERROR RmEndSession(uint dwSessionHandle);

        [DllImport("RstrtMgr.dll", ExactSpelling = true)]
        internal static extern unsafe WIN32_ERROR RmRegisterResources(uint dwSessionHandle, uint nFiles, PCWSTR* rgsFileNames,
            uint nApplications, RM_UNIQUE_PROCESS* rgApplications, uint nServices, PWSTR* rgsServiceNames);

        internal static unsafe WIN32_ERROR RmRegisterResources(uint dwSessionHandle, ReadOnlySpan<PCWSTR> rgsFileNames = default,
            ReadOnlySpan<RM_UNIQUE_PROCESS> rgApplications = default, ReadOnlySpan<PWSTR> rgsServiceNames = default)
        {
            fixed (PCWSTR* files = rgsFileNames)
            fixed (RM_UNIQUE_PROCESS* applications = rgApplications)
            fixed (PWSTR* services = rgsServiceNames)
                return RmRegisterResources(dwSessionHandle, (uint)rgsFileNames.Length, files,
                    (uint)rgApplications.Length, applications, (uint)rgsServiceNames.Length, services);
        }

        [DllImport("RstrtMgr.dll", ExactSpelling = true)]
        internal static extern unsafe WIN32_ERROR RmGetList(uint dwSessionHandle, uint* pnProcInfoNeeded, uint* pnProcInfo,
            RM_PROCESS_INFO* rgAffectedApps, uint* lpdwRebootReasons);

        internal static unsafe WIN32_ERROR RmGetList(uint dwSessionHandle, out uint pnProcInfoNeeded, out uint pnProcInfo,
            Span<RM_PROCESS_INFO> rgAffectedApps, out uint lpdwRebootReasons)
        {
            pnProcInfo = (uint)rgAffectedApps.Length;
            fixed (uint* needed = &pnProcInfoNeeded)
            fixed (uint* count = &pnProcInfo)
            fixed (RM_PROCESS_INFO* apps = rgAffectedApps)
            fixed (uint* reasons = &lpdwRebootReasons)
                return RmGetList(dwSessionHandle, needed, count, apps, reasons);
        }
    }
}
