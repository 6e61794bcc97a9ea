/*
 * Gives a ReactiveUI view an editable working copy of a Host. The constructor clones the source
 * host, credentials and labels into Store. Each property reads and writes Store only, and Save
 * copies every edited field back onto Source, so Source's fields stay as they were until Save
 * runs.
 */
using ch.cyberduck.core;
using ch.renrinix.mountainduck.fs;
using ReactiveUI;
using System;
using System.Collections.Generic;
using java.util;

namespace ch.renrinix.mountainduck.windows.Interop
{
    public class BackedHostBridge : ReactiveObject
    {
        public BackedHostBridge(Host source)
        {
            // Copies the source credentials when present and otherwise starts empty, so editing
            // Credentials never works on Source's own object.
            Credentials = source.getCredentials() != null ? new Credentials(source.getCredentials()) : new Credentials();
            // A fresh set copied from the source labels; it is edited in place, since Labels has
            // no setter.
            Labels = new java.util.HashSet(source.getLabels());
            Source = source;
            // Store starts as a copy of source carrying the copied credentials, and every property
            // below reads and writes it.
            Store = new Host(source).withCredentials(Credentials);
            Store.setLabels(Labels);
        }

        /// <summary>
        /// Like every editable property below, the setter writes to Store first and then raises
        /// PropertyChanged so bound views refresh.
        /// </summary>
        public string Comment
        {
            get => Store.getComment();
            set
            {
                Store.setComment(value);
                this.RaisePropertyChanged();
            }
        }

        public ConnectMode ConnectMode
        {
            // Yields null when no connect mode is configured on Store, instead of calling
            // ConnectMode.get.
            get => !ConnectMode.isConfigured(Store) ? null : ConnectMode.get(Store);
            set
            {
                ConnectMode.set(Store, value);
                this.RaisePropertyChanged();
            }
        }

        public Credentials Credentials { get; }

        public string DefaultPath
        {
            get => Store.getDefaultPath();
            set
            {
                Store.setDefaultPath(value);
                this.RaisePropertyChanged();
            }
        }

        public string Encoding
        {
            get => Store.getEncoding();
            set
            {
                Store.setEncoding(value);
                this.RaisePropertyChanged();
            }
        }

        public string Hostname
        {
            get => Store.getHostname();
            set
            {
                Store.setHostname(value);
                this.RaisePropertyChanged();
            }
        }

        public java.util.Set Labels { get; }

        public string Nickname
        {
            get => Store.getNickname();
            set
            {
                Store.setNickname(value);
                this.RaisePropertyChanged();
            }
        }

        public int Port
        {
            get => Store.getPort();
            set
            {
                Store.setPort(value);
                this.RaisePropertyChanged();
            }
        }

        public Protocol Protocol
        {
            get => Store.getProtocol();
            set
            {
                Store.setProtocol(value);
                this.RaisePropertyChanged();
            }
        }

        public bool Readonly
        {
            // A null readonly flag on Store reads as false; the setter always stores an explicit
            // boxed Boolean.
            get => Store.getReadonly()?.booleanValue() ?? false;
            set
            {
                Store.setReadonly(java.lang.Boolean.valueOf(value));
                this.RaisePropertyChanged();
            }
        }

        public string Region
        {
            get => Store.getRegion();
            set
            {
                Store.setRegion(value);
                this.RaisePropertyChanged();
            }
        }

        public Host Source { get; }
        public Host Store { get; }

        public java.util.TimeZone TimeZone
        {
            get => Store.getTimezone();
            set
            {
                Store.setTimezone(value);
                this.RaisePropertyChanged();
            }
        }

        public Local Volume
        {
            get => Store.getVolume();
            set
            {
                Store.setVolume(value);
                this.RaisePropertyChanged();
            }
        }

        /// <summary>
        /// Writes the edited values back onto Source field by field.
        /// </summary>
        public void Save()
        {
            Source.setNickname(Store.getNickname());
            Source.setProtocol(Store.getProtocol());
            Source.setHostname(Store.getHostname());
            Source.setPort(Store.getPort());
            Source.setDefaultPath(Store.getDefaultPath());
            Source.setEncoding(Store.getEncoding());
            Source.setTimezone(Store.getTimezone());
            Source.setRegion(Store.getRegion());
            Source.setComment(Store.getComment());
            Source.setVolume(Store.getVolume());
            Source.setReadonly(Store.getReadonly());
            // An unconfigured mode on Store is written to Source as null, matching the getter.
            ConnectMode.set(Source, ConnectMode.isConfigured(Store) ? ConnectMode.get(Store) : null);
            // Credentials and labels go to Source as new copies, so later edits through the bridge
            // do not reach Source until the next Save.
            Source.setCredentials(new Credentials(Credentials));
            Source.setLabels(new java.util.HashSet(Labels));
        }
    }
}
