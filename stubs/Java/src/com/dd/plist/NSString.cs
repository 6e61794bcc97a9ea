// Stand-in for the dd-plist library (NSString).
namespace com.dd.plist
{
    public sealed class NSString : NSObject
    {
        private readonly string value;

        public NSString(string value) => this.value = value;

        public string getContent() => value;

        public override string ToString() => value;

        public override bool Equals(object obj) => obj is NSString s && s.value == value;

        public override int GetHashCode() => value?.GetHashCode() ?? 0;
    }
}
