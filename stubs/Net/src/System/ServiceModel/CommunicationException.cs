// Stand-in for WCF (System.ServiceModel): a call over the pipe failed.
namespace System.ServiceModel
{
    public class CommunicationException : Exception
    {
        public CommunicationException(string message, Exception innerException = null) : base(message, innerException)
        {
        }
    }
}
