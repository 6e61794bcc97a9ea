// Stand-in for WCF (System.ServiceModel): marks a contract method callable over a named pipe.
namespace System.ServiceModel
{
    [AttributeUsage(AttributeTargets.Method)]
    public sealed class OperationContractAttribute : Attribute
    {
    }
}
