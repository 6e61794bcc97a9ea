/*
 * Mount lifecycle contract for hosts: mount with an optional RevealCallback, check, reveal, open a
 * terminal, disconnect one or all, restore, and Mounted and Unmounted events carrying the affected
 * Host.
 */
using System;
using ch.cyberduck.core;
using ch.renrinix.mountainduck.fs;
using static ch.renrinix.mountainduck.windows.Services.MountService;

namespace ch.renrinix.mountainduck.windows.Services.Interfaces
{
    public interface IMountService
    {
        event EventHandler<Host> Mounted;
        
        event EventHandler<Host> Unmounted;

        void Disconnect(Host bookmark, bool forceRemoval);

        /// <summary>
        /// The filesystem-based disconnect takes separate delete and await flags, unlike the
        /// host-based overload's single forceRemoval.
        /// </summary>
        void Disconnect(Filesystem fs, bool delete, bool await);

        bool IsMounted(Host host);

        void Mount(Host host);

        void Mount(Host host, RevealCallback reveal);

        void Restore();

        void Reveal(Host host);

        void Terminal(Host host);

        bool TryDisconnectAll();
    }
}
