// Stand-in for the Cloud Files API wrapper (a batch of placeholders for CfCreatePlaceholders, or the reply to a FetchPlaceholders callback).
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using Windows.Storage.Streams;

namespace CfWrapper
{
    public sealed class CreatePlaceholdersContext : IDisposable
    {
        private readonly CloudFiles cf;
        private readonly bool populate;
        private readonly List<(CreatePlaceholderInfo Info, long Size, bool Directory, IBuffer Identity)> pending = new();
        private readonly List<PlaceholderCreateResult> results = new();

        internal CreatePlaceholdersContext(CloudFiles cf, string path, bool populate)
        {
            this.cf = cf;
            this.populate = populate;
            Path = path;
        }

        public string Path { get; }

        public IReadOnlyList<CreatePlaceholderInfo> Items => pending.ConvertAll(p => p.Info);

        public IReadOnlyList<PlaceholderCreateResult> Results => results;

        public uint? Status { get; private set; }

        public void AddDirectory(CreatePlaceholderInfo info, IBuffer identity)
        {
            pending.Add((info, 0, true, identity));
        }

        public void AddFile(CreatePlaceholderInfo info, long size, IBuffer identity)
        {
            pending.Add((info, size, false, identity));
        }

        public void Error(uint status)
        {
            Status = status;
        }

        public void Execute()
        {
            int failure = 0;
            foreach (var item in pending)
            {
                var result = new PlaceholderCreateResult();
                try
                {
                    // Each item becomes a plain file or folder through CloudFiles.Created, not a
                    // placeholder made by the filter as CfCreatePlaceholders does.
                    cf.Created(Path, item.Info, item.Size, item.Directory, item.Identity, populate);
                }
                catch (Exception e)
                {
                    result.Result = e.HResult;
                    if (failure == 0) failure = e.HResult;
                }
                results.Add(result);
            }
            pending.Clear();
            if (populate)
            {
                cf.Populated(Path);
                Status = 0;
            }
            if (failure != 0)
            {
                throw new COMException($"Failure creating placeholders in {Path}", failure);
            }
        }

        public void Dispose()
        {
            pending.Clear();
        }
    }
}
