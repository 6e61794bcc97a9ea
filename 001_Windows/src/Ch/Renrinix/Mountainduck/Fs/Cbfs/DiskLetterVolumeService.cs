/*
 * Hands out and takes back Windows drive letters for mounts, and reports the state of all 26
 * letters. A letter counts as free only if nothing is mounted on it, this service has not already
 * handed it out, and it is not a current or remembered network connection. The mounts list holds
 * the letters handed out and is read and written only while its own lock is held.
 */
using System;
using System.Collections.Generic;
using CommunityToolkit.HighPerformance;
using ch.cyberduck.core;
using ch.cyberduck.core.exception;
using ch.cyberduck.core.local;
using ch.renrinix.mountainduck.fs;
using Ch.Renrinix.Mountainduck.Core.Fs;
using System.Buffers;
using Windows.Win32;
using Windows.Win32.Foundation;

namespace Ch.Renrinix.Mountainduck.Fs.Cbfs;

public sealed class DiskLetterVolumeService : VolumeService
{
    private static readonly org.apache.logging.log4j.Logger Log = org.apache.logging.log4j.LogManager.getLogger(typeof(DiskLetterVolumeService).FullName);

    private readonly IList<char> mounts = new List<char>();

    public Local borrow(Host bookmark, Path workdir)
    {
        lock (mounts)
        {
            if (bookmark.getVolume() is null)
            {
                return BorrowDiskLetter();
            }
            // Only the first character of the requested volume path is used as its letter; for
            // example, "M:\" gives M.
            var letter = bookmark.getVolume().getAbsolute()[0];
            if (IsFreeDisk(letter))
            {
                mounts.Add(letter);
                return bookmark.getVolume();
            }
            var local = BorrowDiskLetter();
            Log.warn($"Selected drive letter {letter} is not free, using {local}");
            return local;
        }
    }

    public List<Mapping> Mappings()
    {
        // A pooled array may be longer than 26, so only its first 26 slots are copied out before
        // it goes back to the pool.
        var mappings = ArrayPool<Mapping>.Shared.Rent(26);
        try
        {
            for (var l = 25; l >= 0; l--)
            {
                // Index 0 maps to 'A' (65) and index 25 to 'Z'; the loop fills the slots from Z
                // down to A.
                var letter = (char)(65 + l);
                var path = letter + @":\";
                var drive = letter + @":";
                // The connection result is computed once here and passed into IsFreeDisk, so that
                // method does not query it again.
                var hasUnc = GetUNCPath(drive, true, out var uncPath);
                bool free;
                lock (mounts)
                {
                    free = IsFreeDisk(letter, true, hasUnc);
                }
                var volumeLabel = GetVolumeLabel(path);
                mappings[l] = new Mapping(letter, free, uncPath, volumeLabel);
            }
            return new List<Mapping>(new ArraySegment<Mapping>(mappings, 0, 26));
        }
        finally
        {
            ArrayPool<Mapping>.Shared.Return(mappings);
        }
    }

    public void release(Local volume)
    {
        lock (mounts)
        {
            ReleaseDiskLetter(volume.getAbsolute()[0]);
        }
    }

    private Local BorrowDiskLetter()
    {
        var letter = FindFreeDiskLetter();
        mounts.Add(letter);
        return LocalFactory.get($@"{letter}:\");
    }

    private char FindFreeDiskLetter()
    {
        // Starts at C, so A and B appear in Mappings but are never picked automatically.
        for (var letter = 'C'; letter <= 'Z'; letter++)
        {
            if (IsFreeDisk(letter, true))
            {
                return letter;
            }
        }
        throw new LocalAccessDeniedException("No free disk letters");
    }

    private string? GetVolumeLabel(string path)
    {
        if (!VolumeInformation.TryFromPath(path, out var volumeInfo))
        {
            return null;
        }
        return volumeInfo.VolumeName;
    }

    /// <summary>
    /// Callers hold the mounts lock. A non-null hasUNC supplies a known connection result; null
    /// makes this method look it up.
    /// </summary>
    private bool IsFreeDisk(char letter, bool nolog = false, bool? hasUNC = null)
    {
        var drive = letter + @":\";
        var driveType = PInvoke.GetDriveType(drive);
        // only if nothing mounted on the probed letter
        const uint DRIVE_FREE = PInvoke.DRIVE_NO_ROOT_DIR;
        // DRIVE_NO_ROOT_DIR means no volume is mounted at the letter's root; any other drive type
        // rejects the letter.
        if (driveType != DRIVE_FREE)
        {
            return false;
        }
        if (!nolog && Log.isDebugEnabled())
        {
            Log.debug($"Drive letter {letter} is a candidate with type flag {DRIVE_FREE}");
        }
        // only if not currently managed by mountainduck (we don't mount twice)
        if (mounts.Contains(letter))
        {
            if (!nolog)
            {
                Log.warn($"Drive {letter} seems already mounted");
            }
            return false;
        }
        // check that it's not a remembered connection
        if (hasUNC ?? GetUNCPath(letter + ":", false, out var uncPath))
        {
            if (!nolog && Log.isDebugEnabled())
            {
                Log.debug($"{letter} is a remembered connection.");
            }
            return false;
        }
        if (!nolog && Log.isDebugEnabled())
        {
            Log.debug($"{letter} is free");
        }
        return true;
    }

    private void ReleaseDiskLetter(char diskLetter)
    {
        mounts.Remove(diskLetter);
    }

    /// <summary>
    /// Returns true when the drive is a current or remembered network connection; uncPath is filled
    /// only when formatDrive is true.
    /// </summary>
    private static bool GetUNCPath(string drive, bool formatDrive, out string? uncPath)
    {
        IMemoryOwner<char>? buffer = null;
        try
        {
            uncPath = null;
            // The first call passes an empty buffer, so Windows reports the required length in n.
            var buf = Memory<char>.Empty;
            uint n;
            while (true)
            {
                n = (uint)buf.Length;
                WIN32_ERROR error = PInvoke.WNetGetConnection(drive, ref buf.Span.DangerousGetReference(), ref n);
                switch (error)
                {
                    case WIN32_ERROR.NO_ERROR:
                        if (buf.Length > 0)
                        {
                            int length = buf.Length;
                            if (buf.Span[buf.Length - 1] == '\0')
                            {
                                length--;
                            }

                            uncPath = buf.Span[..length].ToString();
                        }
                        else
                        {
                            uncPath = null;
                        }
                        return true;
                    case WIN32_ERROR.ERROR_MORE_DATA:
                        if (!formatDrive)
                        {
                            // ERROR_MORE_DATA already shows that a connection exists, so without
                            // formatDrive the path is not fetched.
                            return true;
                        }
                        // Rents a buffer of the reported length and retries; the rented memory may
                        // be longer, hence the slice.
                        buffer = MemoryPool<char>.Shared.Rent((int)n);
                        buf = buffer.Memory[..(int)n];
                        continue;
                    case WIN32_ERROR.ERROR_CONNECTION_UNAVAIL:
                        // A remembered connection that is not connected now still counts, with
                        // uncPath left null.
                        return true;
                }
                // Any other result returns false with uncPath null.
                return false;
            }
        }
        finally
        {
            buffer?.Dispose();
        }
    }

    /// <summary>
    /// One row of Mappings: a letter, whether IsFreeDisk accepted it, and its UNC path and volume
    /// label when these are known.
    /// </summary>
    public struct Mapping
    {
        public bool Free { get; }

        public char Letter { get; }

        public string? UNCPath { get; }

        public string? VolumeLabel { get; }

        public Mapping(char letter, bool free, string? uncPath, string? volumeLabel)
        {
            Letter = letter;
            Free = free;
            UNCPath = uncPath;
            VolumeLabel = volumeLabel;
        }
    }
}
