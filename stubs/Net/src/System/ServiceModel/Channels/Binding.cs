// Stand-in for WCF (System.ServiceModel.Channels): base of the transport bindings.
namespace System.ServiceModel.Channels
{
    public abstract class Binding
    {
    }
}
