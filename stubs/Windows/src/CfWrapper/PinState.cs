// Stand-in for the Cloud Files API wrapper (CF_PIN_STATE).
namespace CfWrapper
{
    public enum PinState
    {
        Unspecified = 0, Pinned = 1, Unpinned = 2, Excluded = 3, Inherit = 4,
        CF_PIN_STATE_UNSPECIFIED = 0, CF_PIN_STATE_PINNED = 1, CF_PIN_STATE_UNPINNED = 2, CF_PIN_STATE_EXCLUDED = 3, CF_PIN_STATE_INHERIT = 4
    }
}
