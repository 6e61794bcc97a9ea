/*
 * Groups host view models under a header and rolls their mount states into one group State. The
 * state is recomputed whenever the collection changes, which also raises HostCount, or when a
 * caller invokes MountStateChanged.
 */
using ch.renrinix.mountainduck.fs;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using Filesystem = ch.renrinix.mountainduck.fs.Filesystem;

namespace ch.renrinix.mountainduck.windows.ViewModels
{
    public class HostGroupViewModel : NotifyBase
    {
        public string Header { get; }
        public int HostCount => Hosts.Count;

        public ICollection<HostViewModel> Hosts { get; }
        public Filesystem.State State { get; private set; }

        public HostGroupViewModel(string header)
        {
            Header = header;
            var observable = new ObservableCollection<HostViewModel>();
            observable.CollectionChanged += Hosts_CollectionChanged;
            Hosts = observable;
        }

        public void MountStateChanged()
        {
            EvaluateState();
        }

        /// <summary>
        /// Hosts with no session or no status are skipped, and closed never overwrites the result.
        /// Once busy is seen it sticks; otherwise the last non-closed status wins. So [open, busy,
        /// open] gives busy, and a group where every host is closed or unmounted gives null.
        /// </summary>
        private void EvaluateState()
        {
            Filesystem.State result = null;
            foreach (var host in Hosts)
            {
                var mountStatus = host.Session?.getMountStatus();
                if (mountStatus == null)
                {
                    continue;
                }

                if (mountStatus != Filesystem.State.closed && result != Filesystem.State.busy) // busy is kept once seen
                {
                    result = mountStatus;
                }
            }
            State = result;
            Notify("State");
        }

        /// <summary>
        /// Adding or removing hosts changes the count and can change the rolled-up state, so both
        /// are raised.
        /// </summary>
        private void Hosts_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            EvaluateState();
            Notify("HostCount");
        }
    }
}
