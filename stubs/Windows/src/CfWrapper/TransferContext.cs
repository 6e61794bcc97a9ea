// Stand-in for the Cloud Files API wrapper (the connection and transfer keys of a data transfer).
using System;

namespace CfWrapper
{
    public sealed class TransferContext : IDisposable
    {
        internal string File { get; set; }
        internal long Transferred { get; set; }
        public long ConnectionKey { get; internal set; }
        public long TransferKey { get; internal set; }
        public uint? Status { get; internal set; }

        public void Dispose()
        {
        }
    }
}
