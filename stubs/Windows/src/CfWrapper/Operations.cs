// Stand-in for the Cloud Files API wrapper (CF_OPERATION_* flags).
namespace CfWrapper
{
    public static class Operations
    {
        [System.Flags]
        public enum RestartHydrationFlags
        {
            NONE = 0, MARK_IN_SYNC = 2
        }
    }
}
