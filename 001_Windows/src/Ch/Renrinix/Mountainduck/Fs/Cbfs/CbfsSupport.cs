using System;
using callback.CBFSConnect;

namespace Ch.Renrinix.Mountainduck.Fs.Cbfs
{
    /// <summary>
    /// Initializes the driver for this program and tells whether the installed driver or shell
    /// extension is older than the versions this build needs.
    /// </summary>
    public class CbfsSupport : ICbfsSupport
    {
        private const string ProductGuid = "{5F1D6C2A-8E43-4B1C-9B7E-2D0F4A6C3E81}";
        private static readonly Version RequiredCbfsVersion = new Version(24, 0);
        private static readonly Version RequiredNativityVersion = new Version(1, 0);

        public bool RequiresCbfsUpdate(Version cbfsVersion) => cbfsVersion == null || cbfsVersion < RequiredCbfsVersion;

        public bool RequiresNativityUpdate(Version nativityVersion) => nativityVersion == null || nativityVersion < RequiredNativityVersion;

        public bool RequiresUpdate(Version nativityVersion, Version cbfsVersion) =>
            RequiresNativityUpdate(nativityVersion) || RequiresCbfsUpdate(cbfsVersion);

        public void Setup(CBFS cbfs)
        {
            cbfs.Initialize(ProductGuid);
        }
    }
}
