/*
 * Decides from given versions whether CBFS or Nativity components need updating, and configures a
 * CBFS instance.
 */
using System;
using callback.CBFSConnect;

namespace Ch.Renrinix.Mountainduck.Fs.Cbfs
{
    public interface ICbfsSupport
    {
        bool RequiresCbfsUpdate(Version cbfsVersion);
        bool RequiresNativityUpdate(Version nativityVersion);
        bool RequiresUpdate(Version nativityVersion, Version cbfsVersion);
        void Setup(CBFS cbfs);
    }
}
