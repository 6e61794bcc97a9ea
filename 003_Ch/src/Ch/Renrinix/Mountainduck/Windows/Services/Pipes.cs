/*
 * Derives one named-pipe address per product, user, domain and Windows session, so a service host
 * and its clients in the same session build the same net.pipe endpoint.
 */
using ch.renrinix.mountainduck.windows.Services;
using System;
using System.Diagnostics;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.Text;

namespace ch.renrinix.mountainduck.windows.Services {
    public static class Pipes {
        public static string PipeName { get; }

        static Pipes() {
            string domain = Environment.UserDomainName;
            string user = Environment.UserName;
            int session = Process.GetCurrentProcess().SessionId;

            string s = $"{Localization.AssemblyProduct}/{user}@{domain}+{session}";
            // The text product/user@domain+session is Base64-encoded and then URI-escaped, since
            // Base64 output can contain /, + and =.
            string encoded = Convert.ToBase64String(Encoding.Default.GetBytes(s));
            PipeName = "renrinix/" + Uri.EscapeDataString(encoded);
        }

        public static void ConfigureServiceHost<T>(ServiceHost host) {
            host.AddServiceEndpoint(typeof(T), new NetNamedPipeBinding(), new Uri("net.pipe://localhost/" + PipeName));
        }

        public static ChannelFactory<T> GetChannelFactory<T>() {
            return new ChannelFactory<T>(new NetNamedPipeBinding(),
              new EndpointAddress("net.pipe://localhost/" + PipeName));
        }
    }
}
