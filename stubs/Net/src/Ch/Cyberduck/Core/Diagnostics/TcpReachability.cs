// Stand-in for the core library's Windows diagnostics: a bookmark is reachable when its port accepts a connection.
using System;
using System.Net.Sockets;
using ch.cyberduck.core;
using ch.cyberduck.core.diagnostics;

namespace Ch.Cyberduck.Core.Diagnostics
{
    public class TcpReachability : Reachability
    {
        public bool isReachable(Host bookmark)
        {
            try {
                using (var client = new TcpClient()) {
                    return client.ConnectAsync(bookmark.getHostname(), bookmark.getPort()).Wait(TimeSpan.FromSeconds(10)) && client.Connected;
                }
            } catch (AggregateException) {
                return false;
            } catch (SocketException) {
                return false;
            }
        }
    }
}
