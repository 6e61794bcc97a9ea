// Stand-in for the ch.cyberduck core library: a bookmark is reachable when its server accepts a connection on its port.
using System;
using System.Net.Sockets;
using ch.cyberduck.core.diagnostics;

namespace ch.cyberduck.core
{
    public static class ReachabilityFactory
    {
        public static Reachability get() => new TcpReachability();

        private class TcpReachability : Reachability
        {
            public bool isReachable(Host bookmark)
            {
                if (string.IsNullOrEmpty(bookmark.getHostname())) return false;
                try
                {
                    using var client = new TcpClient();
                    return client.ConnectAsync(bookmark.getHostname(), bookmark.getPort()).Wait(TimeSpan.FromSeconds(10)) && client.Connected;
                }
                catch (Exception)
                {
                    return false;
                }
            }
        }
    }
}
