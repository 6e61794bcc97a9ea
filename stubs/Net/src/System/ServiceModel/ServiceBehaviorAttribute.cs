// Stand-in for WCF (System.ServiceModel): service behaviour of a hosted class.
namespace System.ServiceModel
{
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ServiceBehaviorAttribute : Attribute
    {
        public InstanceContextMode InstanceContextMode { get; set; }
    }
}
