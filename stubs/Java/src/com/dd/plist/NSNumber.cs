// Stand-in for the dd-plist library (NSNumber).
namespace com.dd.plist
{
    /// <summary>
    /// Holds only integers, unlike dd-plist's NSNumber, which also holds reals and booleans.
    /// </summary>
    public sealed class NSNumber : NSObject
    {
        private readonly long value;

        public NSNumber(long value) => this.value = value;

        public long longValue() => value;

        public int intValue() => (int)value;

        public override string ToString() => value.ToString(global::System.Globalization.CultureInfo.InvariantCulture);

        public override bool Equals(object obj) => obj is NSNumber n && n.value == value;

        public override int GetHashCode() => value.GetHashCode();
    }
}
