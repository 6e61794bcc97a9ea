using Microsoft.Win32.SafeHandles;
using System;
using System.CodeDom.Compiler;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Runtime.Versioning;
using System.Security.Principal;
using Windows.Win32.Foundation;
using Windows.Win32.Security;
using static Windows.Win32.Foundation.NTSTATUS;
namespace Windows.Win32
{
    [GeneratedCode("Microsoft.Windows.CsWin32", "0.3.106+a37a0b4b70")]
    internal static partial class PInvoke
    {
        internal const uint DRIVE_NO_ROOT_DIR = 1;

        internal const uint MAX_PATH = 260;

        [DllImport("ADVAPI32.dll", ExactSpelling = true, SetLastError = true)]
        [DefaultDllImportSearchPaths(DllImportSearchPath.System32)]
        [SupportedOSPlatform("windows5.1.2600")]
        internal static extern unsafe BOOL AccessCheck(PSECURITY_DESCRIPTOR pSecurityDescriptor, HANDLE ClientToken, uint DesiredAccess, GENERIC_MAPPING* GenericMapping, [Optional] PRIVILEGE_SET* PrivilegeSet, uint* PrivilegeSetLength, uint* GrantedAccess, BOOL* AccessStatus);

        [DllImport("ADVAPI32.dll", ExactSpelling = true, SetLastError = true)]
        [DefaultDllImportSearchPaths(DllImportSearchPath.System32)]
        [SupportedOSPlatform("windows5.1.2600")]
        internal static extern unsafe BOOL DuplicateToken(HANDLE ExistingTokenHandle, SECURITY_IMPERSONATION_LEVEL ImpersonationLevel, HANDLE* DuplicateTokenHandle);

        [DllImport("ADVAPI32.dll", ExactSpelling = true, SetLastError = true)]
        [DefaultDllImportSearchPaths(DllImportSearchPath.System32)]
        [SupportedOSPlatform("windows5.1.2600")]
        internal static extern unsafe BOOL GetTokenInformation(HANDLE TokenHandle, TOKEN_INFORMATION_CLASS TokenInformationClass, [Optional] void* TokenInformation, uint TokenInformationLength, uint* ReturnLength);

        [DllImport("ADVAPI32.dll", ExactSpelling = true)]
        [DefaultDllImportSearchPaths(DllImportSearchPath.System32)]
        [SupportedOSPlatform("windows5.1.2600")]
        internal static extern unsafe void* FreeSid(PSID pSid);

        [DllImport("KERNEL32.dll", EntryPoint = "GetDriveTypeW", ExactSpelling = true)]
        [DefaultDllImportSearchPaths(DllImportSearchPath.System32)]
        [SupportedOSPlatform("windows5.1.2600")]
        internal static extern uint GetDriveType(PCWSTR lpRootPathName);

        [DllImport("MPR.dll", EntryPoint = "WNetGetConnectionW", ExactSpelling = true)]
        [DefaultDllImportSearchPaths(DllImportSearchPath.System32)]
        [SupportedOSPlatform("windows5.0")]
        internal static extern unsafe WIN32_ERROR WNetGetConnection(PCWSTR lpLocalName, PWSTR lpRemoteName, uint* lpnLength);

        [DllImport("SECUR32.dll", ExactSpelling = true)]
        [DefaultDllImportSearchPaths(DllImportSearchPath.System32)]
        [SupportedOSPlatform("windows5.1.2600")]
        internal static extern unsafe NTSTATUS LsaEnumerateLogonSessions(uint* LogonSessionCount, LUID** LogonSessionList);

        [DllImport("SECUR32.dll", ExactSpelling = true)]
        [DefaultDllImportSearchPaths(DllImportSearchPath.System32)]
        [SupportedOSPlatform("windows5.1.2600")]
        internal static extern unsafe NTSTATUS LsaFreeReturnBuffer(void* Buffer);

        [DllImport("SECUR32.dll", ExactSpelling = true)]
        [DefaultDllImportSearchPaths(DllImportSearchPath.System32)]
        [SupportedOSPlatform("windows5.1.2600")]
        internal static extern unsafe NTSTATUS LsaGetLogonSessionData(LUID* LogonId, Security.Authentication.Identity.SECURITY_LOGON_SESSION_DATA** ppLogonSessionData);

        public static unsafe NTSTATUS LsaEnumerateLogonSessions(out int count, out SafeLogonSessionsHandle LogonSessionList)
        {
            fixed (int* countLocal = &count)
            {
                LUID* LogonSessionListLocal;
                NTSTATUS __result = LsaEnumerateLogonSessions((uint*)countLocal, &LogonSessionListLocal);
                LogonSessionList = new SafeLogonSessionsHandle((nint)LogonSessionListLocal, true);
                return __result;
            }
        }

        public static unsafe NTSTATUS LsaGetLogonSessionData(in Foundation.LUID LogonId, out SafeSecurityLogonSessionData ppLogonSessionData)
        {
            fixed (Foundation.LUID* LogonIdLocal = &LogonId)
            {
                Security.Authentication.Identity.SECURITY_LOGON_SESSION_DATA* ppLogonSessionDataLocal;
                NTSTATUS __result = LsaGetLogonSessionData(LogonIdLocal, &ppLogonSessionDataLocal);
                ppLogonSessionData = new SafeSecurityLogonSessionData((nint)ppLogonSessionDataLocal, true);
                return __result;
            }
        }

        public static unsafe BOOL AccessCheck(in ReadOnlySpan<byte> pSecurityDescriptor, SafeHandle ClientToken, uint DesiredAccess, in Security.GENERIC_MAPPING GenericMapping, out uint GrantedAccess, out BOOL AccessStatus)
        {
            bool ClientTokenLocalAddRef = false;

            try
            {
                fixed (byte* pSecurityDescriptorLocal = pSecurityDescriptor)
                fixed (Security.GENERIC_MAPPING* GenericMappingLocal = &GenericMapping)
                fixed (uint* GrantedAccessLocal = &GrantedAccess)
                fixed (BOOL* AccessStatusLocal = &AccessStatus)
                {
                    HANDLE ClientTokenLocal;
                    if (ClientToken is not null)
                    {
                        ClientToken.DangerousAddRef(ref ClientTokenLocalAddRef);
                        ClientTokenLocal = (HANDLE)ClientToken.DangerousGetHandle();
                    }
                    else
                    {
                        throw new ArgumentNullException(nameof(ClientToken));
                    }

                    Security.PRIVILEGE_SET __PrivilegeSetLocal = default;
                    uint __PrivilegeSetLengthLocal = (uint)Marshal.SizeOf<Security.PRIVILEGE_SET>();

                    BOOL __result = AccessCheck((PSECURITY_DESCRIPTOR)(void*)pSecurityDescriptorLocal, ClientTokenLocal, DesiredAccess, GenericMappingLocal, &__PrivilegeSetLocal, &__PrivilegeSetLengthLocal, GrantedAccessLocal, AccessStatusLocal);

                    return __result;
                }
            }
            finally
            {
                if (ClientTokenLocalAddRef)
                    ClientToken.DangerousRelease();
            }
        }

        public static unsafe BOOL DuplicateToken(HANDLE ExistingTokenHandle, SECURITY_IMPERSONATION_LEVEL ImpersonationLevel, out HANDLE DuplicateTokenHandle)
        {
            fixed (HANDLE* DuplicateTokenHandleLocal = &DuplicateTokenHandle)
            {
                BOOL __result = DuplicateToken(ExistingTokenHandle, ImpersonationLevel, DuplicateTokenHandleLocal);
                return __result;
            }
        }

        public static BOOL DuplicateToken(SafeHandle ExistingTokenHandle, SECURITY_IMPERSONATION_LEVEL ImpersonationLevel, out SafeHandle DuplicateTokenHandle)
        {
            BOOL __result = DuplicateToken(ExistingTokenHandle, ImpersonationLevel, out SafeFileHandle DuplicateTokenHandleLocal);
            DuplicateTokenHandle = DuplicateTokenHandleLocal;
            return __result;
        }

        [SupportedOSPlatform("windows5.1.2600")]
        internal static unsafe BOOL AccessCheck(PSECURITY_DESCRIPTOR pSecurityDescriptor, SafeHandle ClientToken, uint DesiredAccess, in Security.GENERIC_MAPPING GenericMapping, Security.PRIVILEGE_SET* PrivilegeSet, ref uint PrivilegeSetLength, out uint GrantedAccess, out BOOL AccessStatus)
        {
            bool ClientTokenLocalAddRef = false;

            try
            {
                fixed (BOOL* AccessStatusLocal = &AccessStatus)
                fixed (uint* GrantedAccessLocal = &GrantedAccess)
                fixed (uint* PrivilegeSetLengthLocal = &PrivilegeSetLength)
                fixed (Security.GENERIC_MAPPING* GenericMappingLocal = &GenericMapping)
                {
                    HANDLE ClientTokenLocal;
                    if (ClientToken is not null)
                    {
                        ClientToken.DangerousAddRef(ref ClientTokenLocalAddRef);
                        ClientTokenLocal = (HANDLE)ClientToken.DangerousGetHandle();
                    }
                    else
                    {
                        throw new ArgumentNullException(nameof(ClientToken));
                    }
                    BOOL __result = AccessCheck(pSecurityDescriptor, ClientTokenLocal, DesiredAccess, GenericMappingLocal, PrivilegeSet, PrivilegeSetLengthLocal, GrantedAccessLocal, AccessStatusLocal);
                    return __result;
                }
            }
            finally
            {
                if (ClientTokenLocalAddRef)
                    ClientToken.DangerousRelease();
            }
        }

        [SupportedOSPlatform("windows5.1.2600")]
        internal static unsafe BOOL DuplicateToken(SafeHandle ExistingTokenHandle, SECURITY_IMPERSONATION_LEVEL ImpersonationLevel, out SafeFileHandle DuplicateTokenHandle)
        {
            bool ExistingTokenHandleLocalAddRef = false;

            try
            {
                HANDLE ExistingTokenHandleLocal;
                if (ExistingTokenHandle is not null)
                {
                    ExistingTokenHandle.DangerousAddRef(ref ExistingTokenHandleLocalAddRef);
                    ExistingTokenHandleLocal = (HANDLE)ExistingTokenHandle.DangerousGetHandle();
                }
                else
                {
                    throw new ArgumentNullException(nameof(ExistingTokenHandle));
                }
                HANDLE DuplicateTokenHandleLocal;
                BOOL __result = DuplicateToken(ExistingTokenHandleLocal, ImpersonationLevel, &DuplicateTokenHandleLocal);
                DuplicateTokenHandle = new SafeFileHandle((nint)DuplicateTokenHandleLocal, true);
                return __result;
            }
            finally
            {
                if (ExistingTokenHandleLocalAddRef)
                    ExistingTokenHandle.DangerousRelease();
            }
        }

        [SupportedOSPlatform("windows5.1.2600")]
        internal static unsafe BOOL GetTokenInformation(SafeHandle TokenHandle, TOKEN_INFORMATION_CLASS TokenInformationClass, void* TokenInformation, uint TokenInformationLength, out uint ReturnLength)
        {
            bool TokenHandleLocalAddRef = false;

            try
            {
                fixed (uint* ReturnLengthLocal = &ReturnLength)
                {
                    HANDLE TokenHandleLocal;
                    if (TokenHandle is not null)
                    {
                        TokenHandle.DangerousAddRef(ref TokenHandleLocalAddRef);
                        TokenHandleLocal = (HANDLE)TokenHandle.DangerousGetHandle();
                    }
                    else
                    {
                        throw new ArgumentNullException(nameof(TokenHandle));
                    }
                    BOOL __result = GetTokenInformation(TokenHandleLocal, TokenInformationClass, TokenInformation, TokenInformationLength, ReturnLengthLocal);
                    return __result;
                }
            }
            finally
            {
                if (TokenHandleLocalAddRef)
                    TokenHandle.DangerousRelease();
            }
        }

        [SupportedOSPlatform("windows5.1.2600")]
        internal static unsafe uint GetDriveType(string lpRootPathName)
        {
            fixed (char* lpRootPathNameLocal = lpRootPathName)
            {
                uint __result = GetDriveType((PCWSTR)lpRootPathNameLocal);
                return __result;
            }
        }

        [SupportedOSPlatform("windows5.0")]
        internal static unsafe WIN32_ERROR WNetGetConnection(string lpLocalName, PWSTR lpRemoteName, ref uint lpnLength)
        {
            fixed (uint* lpnLengthLocal = &lpnLength)
            fixed (char* lpLocalNameLocal = lpLocalName)
            {
                WIN32_ERROR __result = WNetGetConnection((PCWSTR)lpLocalNameLocal, lpRemoteName, lpnLengthLocal);
                return __result;
            }
        }

        [SupportedOSPlatform("windows5.1.2600")]
        internal static unsafe NTSTATUS LsaEnumerateLogonSessions(out uint LogonSessionCount, out Foundation.LUID* LogonSessionList)
        {
            fixed (Foundation.LUID** LogonSessionListLocal = &LogonSessionList)
            fixed (uint* LogonSessionCountLocal = &LogonSessionCount)
            {
                NTSTATUS __result = LsaEnumerateLogonSessions(LogonSessionCountLocal, LogonSessionListLocal);
                return __result;
            }
        }

        [SupportedOSPlatform("windows5.1.2600")]
        internal static unsafe NTSTATUS LsaGetLogonSessionData(in Foundation.LUID LogonId, out Security.Authentication.Identity.SECURITY_LOGON_SESSION_DATA* ppLogonSessionData)
        {
            fixed (Security.Authentication.Identity.SECURITY_LOGON_SESSION_DATA** ppLogonSessionDataLocal = &ppLogonSessionData)
            fixed (Foundation.LUID* LogonIdLocal = &LogonId)
            {
                NTSTATUS __result = LsaGetLogonSessionData(LogonIdLocal, ppLogonSessionDataLocal);
                return __result;
            }
        }

        internal static readonly HANDLE INVALID_HANDLE_VALUE = (HANDLE)(nint)(-1);
    }
}
