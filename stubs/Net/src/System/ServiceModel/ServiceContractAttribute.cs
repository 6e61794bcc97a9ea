// Stand-in for WCF (System.ServiceModel): marks a contract served over a named pipe.
namespace System.ServiceModel
{
    [AttributeUsage(AttributeTargets.Interface | AttributeTargets.Class, Inherited = false)]
    public sealed class ServiceContractAttribute : Attribute
    {
    }
}
