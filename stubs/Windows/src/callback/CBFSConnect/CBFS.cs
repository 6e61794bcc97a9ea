// Stand-in for the CBFS Connect driver: records storage, media and mounting points, and lets a caller raise its events in process.
using System;
using System.Collections.Generic;

namespace callback.CBFSConnect
{
    public class CBFS
    {
        private readonly Dictionary<Type, Delegate> handlers = new Dictionary<Type, Delegate>();
        private readonly Dictionary<string, string> config = new Dictionary<string, string> { ["SectorSize"] = "512" };
        private readonly List<MountingPoint> mountingPoints = new List<MountingPoint>();
        private bool initialized;
        private readonly List<(string FileName, int Action, string OldFileName)> notifications = new List<(string, int, string)>();

        public bool StoragePresent { get; private set; }

        public bool Active { get; private set; }

        public IReadOnlyList<MountingPoint> MountingPoints => mountingPoints;

        public IReadOnlyList<(string FileName, int Action, string OldFileName)> Notifications => notifications;

        public event EventHandler<CBFSCanFileBeDeletedEventArgs> OnCanFileBeDeleted { add => Add(value); remove => Remove(value); }
        public event EventHandler<CBFSCloseDirectoryEnumerationEventArgs> OnCloseDirectoryEnumeration { add => Add(value); remove => Remove(value); }
        public event EventHandler<CBFSCloseFileEventArgs> OnCloseFile { add => Add(value); remove => Remove(value); }
        public event EventHandler<CBFSCreateFileEventArgs> OnCreateFile { add => Add(value); remove => Remove(value); }
        public event EventHandler<CBFSDeleteFileEventArgs> OnDeleteFile { add => Add(value); remove => Remove(value); }
        public event EventHandler<CBFSEjectedEventArgs> OnEjected { add => Add(value); remove => Remove(value); }
        public event EventHandler<CBFSEnumerateDirectoryEventArgs> OnEnumerateDirectory { add => Add(value); remove => Remove(value); }
        public event EventHandler<CBFSFlushFileEventArgs> OnFlushFile { add => Add(value); remove => Remove(value); }
        public event EventHandler<CBFSGetFileInfoEventArgs> OnGetFileInfo { add => Add(value); remove => Remove(value); }
        public event EventHandler<CBFSGetFileNameByFileIdEventArgs> OnGetFileNameByFileId { add => Add(value); remove => Remove(value); }
        public event EventHandler<CBFSGetVolumeIdEventArgs> OnGetVolumeId { add => Add(value); remove => Remove(value); }
        public event EventHandler<CBFSGetVolumeLabelEventArgs> OnGetVolumeLabel { add => Add(value); remove => Remove(value); }
        public event EventHandler<CBFSGetVolumeSizeEventArgs> OnGetVolumeSize { add => Add(value); remove => Remove(value); }
        public event EventHandler<CBFSIsDirectoryEmptyEventArgs> OnIsDirectoryEmpty { add => Add(value); remove => Remove(value); }
        public event EventHandler<CBFSMountEventArgs> OnMount { add => Add(value); remove => Remove(value); }
        public event EventHandler<CBFSOpenFileEventArgs> OnOpenFile { add => Add(value); remove => Remove(value); }
        public event EventHandler<CBFSReadFileEventArgs> OnReadFile { add => Add(value); remove => Remove(value); }
        public event EventHandler<CBFSRenameOrMoveFileEventArgs> OnRenameOrMoveFile { add => Add(value); remove => Remove(value); }
        public event EventHandler<CBFSSetFileAttributesEventArgs> OnSetFileAttributes { add => Add(value); remove => Remove(value); }
        public event EventHandler<CBFSSetFileSizeEventArgs> OnSetFileSize { add => Add(value); remove => Remove(value); }
        public event EventHandler<CBFSSetVolumeLabelEventArgs> OnSetVolumeLabel { add => Add(value); remove => Remove(value); }
        public event EventHandler<CBFSUnmountEventArgs> OnUnmount { add => Add(value); remove => Remove(value); }
        public event EventHandler<CBFSWriteFileEventArgs> OnWriteFile { add => Add(value); remove => Remove(value); }

        /// <summary>
        /// Only checks that the GUID is non-empty; unlike the library, this stub never checks that
        /// a driver is installed.
        /// </summary>
        public void Initialize(string productGuid)
        {
            if (string.IsNullOrEmpty(productGuid))
            {
                throw new CBFSConnectException(87, "Product GUID not specified");
            }
            initialized = true;
        }

        public string Config(string configurationString)
        {
            int i = configurationString.IndexOf('=');
            if (i < 0)
            {
                return config.TryGetValue(configurationString, out var value) ? value : string.Empty;
            }
            config[configurationString.Substring(0, i)] = configurationString.Substring(i + 1);
            return string.Empty;
        }

        public void CreateStorage()
        {
            if (!initialized)
            {
                throw new CBFSConnectException(21, "Driver not initialized");
            }
            StoragePresent = true;
        }

        /// <summary>
        /// The timeout is ignored here, whereas the library uses it for how long the driver waits
        /// on event handlers.
        /// </summary>
        public void MountMedia(int timeout)
        {
            if (!StoragePresent)
            {
                throw new CBFSConnectException(21, "Storage not created");
            }
            Active = true;
            Raise(new CBFSMountEventArgs());
        }

        /// <summary>
        /// Points are only recorded in the list; unlike the library, no drive or folder is made
        /// visible to the system.
        /// </summary>
        public void AddMountingPoint(string mountingPoint, int flags, long authenticationId)
        {
            if (!Active)
            {
                throw new CBFSConnectException(21, "Media not mounted");
            }
            mountingPoints.Add(new MountingPoint(mountingPoint, flags, authenticationId));
        }

        public void RemoveMountingPoint(int index, string mountingPoint, int flags, long authenticationId)
        {
            int i = index >= 0 ? index : mountingPoints.FindIndex(p => p.Name == mountingPoint && p.Flags == flags && p.AuthenticationId == authenticationId);
            if (i < 0 || i >= mountingPoints.Count)
            {
                throw new CBFSConnectException(2, "Mounting point not found: " + mountingPoint);
            }
            mountingPoints.RemoveAt(i);
        }

        public void UnmountMedia(bool forceUnmount)
        {
            if (Active)
            {
                Raise(new CBFSUnmountEventArgs());
                Active = false;
            }
        }

        public void DeleteStorage(bool forceUnmount)
        {
            if (Active && !forceUnmount)
            {
                throw new CBFSConnectException(5, "Media still mounted");
            }
            UnmountMedia(forceUnmount);
            mountingPoints.Clear();
            StoragePresent = false;
        }

        /// <summary>
        /// Notifications are only appended to the list and deferNotification is ignored; the
        /// library passes them on to the system.
        /// </summary>
        public bool NotifyDirectoryChange(string fileName, int action, string oldFileName, bool deferNotification)
        {
            if (!Active)
            {
                return false;
            }
            notifications.Add((fileName, action, oldFileName));
            return true;
        }

        /// <summary>
        /// Always the current process, unlike the library, which reports the process that opened
        /// the handle.
        /// </summary>
        public int GetHandleCreatorProcessId(long handleInfo) => Environment.ProcessId;

        /// <summary>
        /// Raise has no counterpart in the library, where the driver fires events; here a caller
        /// fires them in process.
        /// </summary>
        public T Raise<T>(T args)
        {
            if (!Active && !(args is CBFSMountEventArgs || args is CBFSUnmountEventArgs || args is CBFSEjectedEventArgs))
            {
                throw new CBFSConnectException(21, "Media not mounted");
            }
            if (handlers.TryGetValue(typeof(T), out var handler))
            {
                ((EventHandler<T>)handler)(this, args);
            }
            return args;
        }

        private void Add<T>(EventHandler<T> handler) => handlers[typeof(T)] = Delegate.Combine(handlers.GetValueOrDefault(typeof(T)), handler);

        private void Remove<T>(EventHandler<T> handler)
        {
            var rest = Delegate.Remove(handlers.GetValueOrDefault(typeof(T)), handler);
            if (rest == null)
            {
                handlers.Remove(typeof(T));
            }
            else
            {
                handlers[typeof(T)] = rest;
            }
        }
    }
}
