// Stand-in for the ch.cyberduck core library: reads the SDS flags kept in a file's custom attributes.
namespace ch.cyberduck.core.sds
{
    public static class SDSAttributesAdapter
    {
        public static bool isEncrypted(PathAttributes attributes)
        {
            return "true".Equals(attributes.getCustom().get("encrypted"));
        }
    }
}
