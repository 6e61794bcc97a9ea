// The Explorer overlay icons of files on a filesystem.
using System.Collections.Generic;
using ch.cyberduck.core;
using ch.cyberduck.core.transfer;
using ch.renrinix.mountainduck.fs;
using ch.renrinix.mountainduck.indexer;
using ch.renrinix.mountainduck.sync.queue;
using com.liferay.nativity.control;
using com.liferay.nativity.modules.fileicon;

namespace ch.renrinix.mountainduck.nativity
{
    public class FileIconService : BackgroundStatusListener, FileIconControlCallback
    {
        /// <summary>
        /// Listeners receive refresh calls in the order withListener added them.
        /// </summary>
        private readonly List<BackgroundStatusListener> listeners = new List<BackgroundStatusListener>();

        public FileIconService(NativityControl control)
        {
            // Registers this object as the icon callback and switches file icons on.
            FileIconControlUtil.getFileIconControl(control, this).enableFileIcons();
        }

        /// <summary>
        /// For subclasses built without a control, such as DisabledFileBadgeService, which only
        /// overrides getIconForFile.
        /// </summary>
        protected FileIconService()
        {
        }

        /// <summary>
        /// Returns this so listeners can be chained at construction.
        /// </summary>
        public FileIconService withListener(BackgroundStatusListener listener)
        {
            listeners.Add(listener);
            return this;
        }

        public virtual int getIconForFile(string path)
        {
            var fs = FilesystemMountRegistry.get().lookup(path);
            var badge = fs?.getBadge(ContextMenuService.Resolve(fs, path));
            // Returns -1 when the path is on no mount or the filesystem gives no badge. Otherwise
            // the badge name is parsed as a SyncState and its ordinal is returned, so names
            // outside that enum throw.
            return badge == null ? -1 : FileStatusService.SyncState.valueOf(badge.ToString()).ordinal();
        }

        /// <summary>
        /// The three refresh overloads only fan out to the listeners; nothing is stored.
        /// </summary>
        public void refresh(DirectoryIndexer.Status status) => listeners.ForEach(l => l.refresh(status));

        public void refresh(SyncQueue.Status status) => listeners.ForEach(l => l.refresh(status));

        public void refresh(TransferProgress progress) => listeners.ForEach(l => l.refresh(progress));
    }
}
