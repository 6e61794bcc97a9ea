// Stand-in for the ch.cyberduck core library: days after which files move to another storage class or expire.
namespace ch.cyberduck.core.lifecycle
{
    public class LifecycleConfiguration
    {
        private readonly java.lang.Integer transition;
        private readonly java.lang.Integer expiration;

        public LifecycleConfiguration(java.lang.Integer transition, java.lang.Integer expiration)
        {
            this.transition = transition;
            this.expiration = expiration;
        }

        public java.lang.Integer getTransition() => transition;

        public java.lang.Integer getExpiration() => expiration;
    }
}
