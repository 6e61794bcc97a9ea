// Stand-in for the ch.cyberduck core library: byte counts in decimal units (1 KB = 1000 bytes).
namespace ch.cyberduck.core.formatter
{
    public class DecimalSizeFormatter : SizeFormatter
    {
        private static readonly string[] Units = { "B", "KB", "MB", "GB", "TB", "PB" };

        public string format(long size) => format(size, false);

        public string format(long size, bool plain)
        {
            if (size < 0) return "--";
            double value = size;
            var unit = 0;
            while (value >= 1000 && unit < Units.Length - 1)
            {
                value /= 1000;
                unit++;
            }
            var text = unit == 0 ? $"{size} {Units[0]}" : $"{value:0.#} {Units[unit]}";
            return plain && unit > 0 ? $"{text} ({size:N0} bytes)" : text;
        }
    }
}
