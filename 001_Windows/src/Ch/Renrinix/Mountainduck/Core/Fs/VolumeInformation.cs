/*
 * Reads the label of the drive that holds a path. A drive that is not ready, or a path the drive
 * lookup rejects, gives false instead of an exception.
 */
using System;
using System.IO;

namespace Ch.Renrinix.Mountainduck.Core.Fs
{
    /// <summary>
    /// The label of a mounted volume.
    /// </summary>
    public sealed class VolumeInformation
    {
        private VolumeInformation(string volumeName)
        {
            VolumeName = volumeName;
        }

        public string? VolumeName { get; }

        public static bool TryFromPath(string path, out VolumeInformation volumeInfo)
        {
            volumeInfo = null;
            try
            {
                var drive = new DriveInfo(path);
                // Reading the label of a drive that is not ready throws, so such a drive is
                // reported as not found before the label is touched.
                if (!drive.IsReady)
                {
                    return false;
                }
                volumeInfo = new VolumeInformation(drive.VolumeLabel);
                return true;
            }
            catch (Exception e) when (e is ArgumentException || e is IOException || e is UnauthorizedAccessException)
            {
                // Invalid paths, I/O failures and denied access all end as false, with volumeInfo
                // left null.
                return false;
            }
        }
    }
}
