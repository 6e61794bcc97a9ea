// Stand-in for the Java runtime (java.util.concurrent.CountDownLatch).
namespace java.util.concurrent
{
    public class CountDownLatch
    {
        private readonly global::System.Threading.CountdownEvent latch;

        public CountDownLatch(int count)
        {
            latch = new global::System.Threading.CountdownEvent(count);
        }

        /// <summary>
        /// Counting down past zero throws InvalidOperationException here; Java ignores it.
        /// </summary>
        public void countDown() => latch.Signal();

        public void await() => latch.Wait();
    }
}
