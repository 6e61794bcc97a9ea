// Stand-in for WCF (System.ServiceModel): the address a client connects to.
namespace System.ServiceModel
{
    public class EndpointAddress
    {
        public EndpointAddress(string uri)
        {
            Uri = new Uri(uri);
        }

        public Uri Uri { get; }
    }
}
