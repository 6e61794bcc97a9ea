// Stand-in for the Cloud Files API wrapper (the shell's placeholder status of an item).
namespace CfWrapper
{
    [System.Flags]
    public enum PlaceholderStates
    {
        None = 0, Placeholder = 1, InSync = 8, Partial = 0x10
    }
}
