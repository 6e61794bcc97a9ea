// Stand-in for the ch.cyberduck core library: the transfer acceleration of a container.
namespace ch.cyberduck.core.features
{
    public interface TransferAcceleration
    {
        bool getStatus(Path container);

        void setStatus(Path container, bool enabled);
    }
}
