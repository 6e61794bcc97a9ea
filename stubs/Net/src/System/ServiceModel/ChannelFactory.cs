// Stand-in for WCF (System.ServiceModel): creates client channels to a contract served on a named pipe.
using System.Reflection;
using System.ServiceModel.Channels;

namespace System.ServiceModel
{
    public class ChannelFactory<T>
    {
        private readonly string pipe;

        public ChannelFactory(Binding binding, EndpointAddress remoteAddress)
        {
            pipe = PipeWire.PipeName(remoteAddress.Uri);
        }

        public T CreateChannel()
        {
            var channel = DispatchProxy.Create(typeof(T), typeof(PipeProxy));
            ((PipeProxy)channel).Pipe = pipe;
            return (T)channel;
        }
    }
}
