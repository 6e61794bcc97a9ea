// Stand-in for the Cloud Files API wrapper (the shell item of a file under the sync root: its transfer and placeholder status).
using System;
using System.IO;

namespace CfWrapper
{
    public sealed class ShellItem : IDisposable
    {
        private readonly string path;

        public ShellItem(string path)
        {
            if (!File.Exists(path) && !Directory.Exists(path))
            {
                throw new FileNotFoundException(path, path);
            }
            this.path = path;
        }

        public long Total { get; private set; }

        public long Completed { get; private set; }

        public PlaceholderStates FilePlaceholderStatus
        {
            get
            {
                PlaceholderState state = default;
                if (CloudFiles.GetPlaceholderState(path, ref state) != null) return PlaceholderStates.None;
                return (PlaceholderStates)(int)(state & (PlaceholderState.Placeholder | PlaceholderState.InSync | PlaceholderState.Partial));
            }
        }

        public TransferStatus TransferStatusFlags
        {
            get
            {
                var e = CloudFiles.EntryOf(path, out var root);
                if (e == null) return root != null ? TransferStatus.NeedsUpload : TransferStatus.None;
                var status = TransferStatus.None;
                if (!e.InSync || root.Modified(System.IO.Path.GetFullPath(path), e) >= 0) status |= TransferStatus.NeedsUpload;
                if (e.Error) status |= TransferStatus.HasError;
                if (Total > 0 && Completed < Total) status |= TransferStatus.Transferring;
                if (status == TransferStatus.None && (e.Partial || (e.Dir && !e.Populated))) status = TransferStatus.EntirelyOnLine;
                return status;
            }
        }

        public bool SyncError
        {
            get => CloudFiles.EntryOf(path, out _)?.Error ?? false;
            set
            {
                var e = CloudFiles.EntryOf(path, out var root) ?? throw CloudFiles.Failure(CloudFiles.E_NOT_A_CLOUD_FILE, path);
                lock (root)
                {
                    e.Error = value;
                    root.Save();
                }
            }
        }

        public void BeginTransfer(long total)
        {
            Total = total;
            Completed = 0;
        }

        public void TransferProgress(long total, long completed)
        {
            Total = total;
            Completed = completed;
        }

        public void TransferCompleted()
        {
            Completed = Total;
        }

        public void Dispose()
        {
        }
    }
}
