// Stand-in for WCF (System.ServiceModel): how a service host holds its service instance.
namespace System.ServiceModel
{
    public enum InstanceContextMode
    {
        PerSession,
        PerCall,
        Single
    }
}
