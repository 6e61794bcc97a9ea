/*
 * Checks that the Pipes helpers connect a client channel to a hosted instance. A ServiceHost
 * around a local IInstance is configured with Pipes.ConfigureServiceHost and opened. A channel
 * from Pipes.GetChannelFactory for the same contract then calls it. One test checks that arguments
 * reach the instance and return values come back. The other checks that the bookmark and profile
 * readers answer null for files that do not exist.
 */
using System;
using System.Collections.Generic;
using System.ServiceModel;
using ch.cyberduck.core;
using ch.renrinix.mountainduck.windows.Services;

namespace Tests.Pipes
{
    public class PipesTests
    {
        [ServiceContract]
        public interface IInstance
        {
            [OperationContract]
            void OpenBookmark(string path);

            [OperationContract]
            bool OAuth(Uri result);

            [OperationContract]
            void RegisterProfile(string path);
        }

        private class Instance : IInstance
        {
            public string Opened;

            public void OpenBookmark(string path) => Opened = path;

            public bool OAuth(Uri result) => result.AbsolutePath == "/oauth";

            public void RegisterProfile(string path) => Opened = path;
        }

        // Reads the file it is handed as App.OpenBookmark and App.RegisterProfile do; they go on only with what the reader answers.
        private class Reader : IInstance
        {
            /// <summary>
            /// Holds each reader's answer in call order, so the test can compare it with the
            /// expected pair.
            /// </summary>
            public readonly List<object> Read = new List<object>();

            public void OpenBookmark(string path) => Read.Add(HostReaderFactory.get().read(LocalFactory.get(path)));

            public bool OAuth(Uri result) => false;

            public void RegisterProfile(string path) => Read.Add(ProfileReaderFactory.get().read(LocalFactory.get(path)));
        }

        [Fact]
        public void ACallThroughTheChannelFactoryReachesTheHostedInstance()
        {
            var instance = new Instance();
            var host = new ServiceHost(instance);
            global::ch.renrinix.mountainduck.windows.Services.Pipes.ConfigureServiceHost<IInstance>(host);
            host.Open();
            try {
                var channel = global::ch.renrinix.mountainduck.windows.Services.Pipes.GetChannelFactory<IInstance>().CreateChannel();
                channel.OpenBookmark(@"C:\bookmarks\a.duck");
                // OperationContract defaults to request-reply, so the call returns only after the
                // host's method has run, which is why Opened can be checked at once.
                Assert.Equal(@"C:\bookmarks\a.duck", instance.Opened);
                Assert.True(channel.OAuth(new Uri("x-callback://localhost/oauth?code=1")));
            } finally {
                host.Close();
            }
        }

        [Fact]
        public void AMissingBookmarkOrProfileForwardedToTheRunningInstanceIsReadAsNothing()
        {
            var instance = new Reader();
            var host = new ServiceHost(instance);
            global::ch.renrinix.mountainduck.windows.Services.Pipes.ConfigureServiceHost<IInstance>(host);
            host.Open();
            try {
                var channel = global::ch.renrinix.mountainduck.windows.Services.Pipes.GetChannelFactory<IInstance>().CreateChannel();
                // The temporary folder exists, but nothing named "a" is created inside it, so both
                // forwarded paths name missing files.
                var missing = System.IO.Path.Combine(System.IO.Directory.CreateTempSubdirectory("gone").FullName, "a");
                channel.OpenBookmark(missing + ".duck");
                channel.RegisterProfile(missing + ".cyberduckprofile");
                Assert.Equal(new object[] { null, null }, instance.Read);
            } finally {
                host.Close();
            }
        }
    }
}
