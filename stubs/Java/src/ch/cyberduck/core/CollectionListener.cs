// Stand-in for the ch.cyberduck core library (listener of a core collection).
namespace ch.cyberduck.core
{
    public interface CollectionListener
    {
        void collectionLoaded();

        void collectionItemAdded(object item);

        void collectionItemRemoved(object item);

        void collectionItemChanged(object item);
    }
}
