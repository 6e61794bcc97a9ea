// The kinds of sync operation a queue runs.
namespace ch.renrinix.mountainduck.sync.queue
{
    public sealed class Operation : java.lang.Enum
    {
        public enum __Enum
        {
            list, read, write, mkdir, delete, rename, copy, timestamp, @lock, unlock, exclude
        }

        public static readonly Operation list = new Operation(__Enum.list);
        public static readonly Operation read = new Operation(__Enum.read);
        public static readonly Operation write = new Operation(__Enum.write);
        public static readonly Operation mkdir = new Operation(__Enum.mkdir);
        public static readonly Operation delete = new Operation(__Enum.delete);
        public static readonly Operation rename = new Operation(__Enum.rename);
        public static readonly Operation copy = new Operation(__Enum.copy);
        public static readonly Operation timestamp = new Operation(__Enum.timestamp);
        public static readonly Operation @lock = new Operation(__Enum.@lock);
        public static readonly Operation unlock = new Operation(__Enum.unlock);
        public static readonly Operation exclude = new Operation(__Enum.exclude);

        /// <summary>
        /// The base constructor is private, so the eleven static instances are the only values, and
        /// they can be compared by reference.
        /// </summary>
        private Operation(__Enum value) : base(value.ToString(), (int)value)
        {
        }
    }
}
