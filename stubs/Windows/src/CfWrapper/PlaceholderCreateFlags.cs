// Stand-in for the Cloud Files API wrapper (CF_PLACEHOLDER_CREATE_FLAGS).
namespace CfWrapper
{
    [System.Flags]
    public enum PlaceholderCreateFlags
    {
        None = 0, DisableOnDemandPopulation = 1, MarkInSync = 2,
        CF_PLACEHOLDER_CREATE_FLAG_NONE = 0, CF_PLACEHOLDER_CREATE_FLAG_DISABLE_ON_DEMAND_POPULATION = 1, CF_PLACEHOLDER_CREATE_FLAG_MARK_IN_SYNC = 2
    }
}
