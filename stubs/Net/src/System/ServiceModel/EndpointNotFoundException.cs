// Stand-in for WCF (System.ServiceModel): no service answers at the address.
namespace System.ServiceModel
{
    public class EndpointNotFoundException : CommunicationException
    {
        public EndpointNotFoundException(string message, Exception innerException = null) : base(message, innerException)
        {
        }
    }
}
