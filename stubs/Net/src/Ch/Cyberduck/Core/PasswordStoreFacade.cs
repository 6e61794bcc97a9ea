// Stand-in for the core library's Windows password store: bookmark passwords in the Windows Credential Manager.
using System;
using System.Runtime.InteropServices;
using ch.cyberduck.core;

namespace Ch.Cyberduck.Core
{
    public class PasswordStoreFacade : HostPasswordStore
    {
        private const uint CRED_TYPE_GENERIC = 1;
        private const uint CRED_PERSIST_LOCAL_MACHINE = 2;

        public string findLoginPassword(Host bookmark)
        {
            if (!CredRead(Target(bookmark), CRED_TYPE_GENERIC, 0, out var pointer)) {
                return null;
            }
            try {
                var credential = Marshal.PtrToStructure<CREDENTIAL>(pointer);
                return Marshal.PtrToStringUni(credential.CredentialBlob, (int)credential.CredentialBlobSize / 2);
            } finally {
                CredFree(pointer);
            }
        }

        public void save(Host bookmark)
        {
            var password = bookmark.getCredentials().getPassword() ?? string.Empty;
            var blob = Marshal.StringToCoTaskMemUni(password);
            try {
                var credential = new CREDENTIAL {
                    Type = CRED_TYPE_GENERIC, TargetName = Target(bookmark), CredentialBlob = blob,
                    CredentialBlobSize = (uint)password.Length * 2, Persist = CRED_PERSIST_LOCAL_MACHINE,
                    UserName = bookmark.getCredentials().getUsername()
                };
                CredWrite(ref credential, 0);
            } finally {
                Marshal.ZeroFreeCoTaskMemUnicode(blob);
            }
        }

        private static string Target(Host bookmark) =>
            $"{bookmark.getProtocol().getIdentifier()}://{bookmark.getCredentials().getUsername()}@{bookmark.getHostname()}:{bookmark.getPort()}";

        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        private struct CREDENTIAL
        {
            public uint Flags;
            public uint Type;
            public string TargetName;
            public string Comment;
            public long LastWritten;
            public uint CredentialBlobSize;
            public IntPtr CredentialBlob;
            public uint Persist;
            public uint AttributeCount;
            public IntPtr Attributes;
            public string TargetAlias;
            public string UserName;
        }

        [DllImport("ADVAPI32.dll", EntryPoint = "CredReadW", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern bool CredRead(string target, uint type, uint flags, out IntPtr credential);

        [DllImport("ADVAPI32.dll", EntryPoint = "CredWriteW", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern bool CredWrite(ref CREDENTIAL credential, uint flags);

        [DllImport("ADVAPI32.dll")]
        private static extern void CredFree(IntPtr buffer);
    }
}
