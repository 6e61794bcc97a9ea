// Stand-in for the Cloud Files API wrapper (CF_SET_PIN_FLAGS).
namespace CfWrapper
{
    [System.Flags]
    public enum SetPinFlags
    {
        None = 0, Recurse = 1,
        CF_SET_PIN_FLAG_NONE = 0, CF_SET_PIN_FLAG_RECURSE = 1
    }
}
