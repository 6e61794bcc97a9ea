// Stand-in for the ch.cyberduck core library (Quota: used and available space of the remote storage).
namespace ch.cyberduck.core.features
{
    public interface Quota
    {
        Space get();

        public class Space
        {
            public readonly java.lang.Long used;
            public readonly java.lang.Long available;

            public Space(java.lang.Long used, java.lang.Long available)
            {
                this.used = used;
                this.available = available;
            }
        }
    }
}
