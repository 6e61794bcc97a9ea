// Told when a persistent queue grows or shrinks.
namespace ch.renrinix.mountainduck.sync.queue.tape
{
    public interface QueueCallbacks
    {
        static readonly QueueCallbacks DISABLED = new Disabled();

        void changed(int size);

        private sealed class Disabled : QueueCallbacks
        {
            public void changed(int size)
            {
            }
        }
    }
}
