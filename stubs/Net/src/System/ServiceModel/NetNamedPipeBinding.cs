// Stand-in for WCF (System.ServiceModel): the local named-pipe transport.
namespace System.ServiceModel
{
    public class NetNamedPipeBinding : Channels.Binding
    {
    }
}
