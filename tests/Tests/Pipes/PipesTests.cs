using System;
using System.ServiceModel;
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
        }

        private class Instance : IInstance
        {
            public string Opened;

            public void OpenBookmark(string path) => Opened = path;

            public bool OAuth(Uri result) => result.AbsolutePath == "/oauth";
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
                Assert.Equal(@"C:\bookmarks\a.duck", instance.Opened);
                Assert.True(channel.OAuth(new Uri("x-callback://localhost/oauth?code=1")));
            } finally {
                host.Close();
            }
        }
    }
}
