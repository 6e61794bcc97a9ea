// Stand-in for the Java runtime (java.util.concurrent.CompletableFuture).
namespace java.util.concurrent
{
    public class CompletableFuture : Future
    {
        private readonly object value;

        private CompletableFuture(object value)
        {
            this.value = value;
        }

        public static CompletableFuture completedFuture(object value) => new CompletableFuture(value);

        public object get() => value;

        public bool isDone() => true;
    }
}
