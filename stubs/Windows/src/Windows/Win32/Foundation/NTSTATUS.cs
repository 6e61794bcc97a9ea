// Stand-in for the Windows interop that CsWin32 generates (NTSTATUS with the cloud file status codes); linked as source into the parts that lack it.
namespace Windows.Win32.Foundation
{
    internal readonly struct NTSTATUS : global::System.IEquatable<NTSTATUS>
    {
        internal readonly int Value;

        internal NTSTATUS(int value) => Value = value;

        internal static readonly NTSTATUS STATUS_SUCCESS = (NTSTATUS)0;
        internal static readonly NTSTATUS STATUS_CLOUD_FILE_UNSUCCESSFUL = (NTSTATUS)unchecked((int)0xC00004C8);
        internal static readonly NTSTATUS STATUS_CLOUD_FILE_NETWORK_UNAVAILABLE = (NTSTATUS)unchecked((int)0xC00004CF);
        internal static readonly NTSTATUS STATUS_CLOUD_FILE_NOT_SUPPORTED = (NTSTATUS)unchecked((int)0xC00004CA);
        internal static readonly NTSTATUS STATUS_CLOUD_FILE_INVALID_REQUEST = (NTSTATUS)unchecked((int)0xC00004CB);
        internal static readonly NTSTATUS STATUS_CLOUD_FILE_ACCESS_DENIED = (NTSTATUS)unchecked((int)0xC00004D1);
        internal static readonly NTSTATUS STATUS_CLOUD_FILE_REQUEST_TIMEOUT = (NTSTATUS)unchecked((int)0xC00004D9);
        internal static readonly NTSTATUS STATUS_CLOUD_FILE_REQUEST_CANCELED = (NTSTATUS)unchecked((int)0xC00004D7);
        internal static readonly NTSTATUS STATUS_CLOUD_FILE_AUTHENTICATION_FAILED = (NTSTATUS)unchecked((int)0xC00004D0);

        public static implicit operator int(NTSTATUS value) => value.Value;

        public static explicit operator NTSTATUS(int value) => new NTSTATUS(value);

        public static explicit operator uint(NTSTATUS value) => unchecked((uint)value.Value);

        public static bool operator ==(NTSTATUS left, NTSTATUS right) => left.Value == right.Value;

        public static bool operator !=(NTSTATUS left, NTSTATUS right) => !(left == right);

        public bool Equals(NTSTATUS other) => Value == other.Value;

        public override bool Equals(object obj) => obj is NTSTATUS other && Equals(other);

        public override int GetHashCode() => Value.GetHashCode();

        public override string ToString() => string.Format(global::System.Globalization.CultureInfo.InvariantCulture, "0x{0:X8}", Value);
    }
}
