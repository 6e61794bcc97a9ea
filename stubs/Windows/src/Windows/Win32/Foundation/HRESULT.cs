// Stand-in for the Windows interop that CsWin32 generates (HRESULT); linked as source into the parts that lack it.
namespace Windows.Win32.Foundation
{
    internal readonly struct HRESULT : global::System.IEquatable<HRESULT>
    {
        internal readonly int Value;

        internal HRESULT(int value) => Value = value;

        public static implicit operator int(HRESULT value) => value.Value;

        public static implicit operator HRESULT(int value) => new HRESULT(value);

        public static bool operator ==(HRESULT left, HRESULT right) => left.Value == right.Value;

        public static bool operator !=(HRESULT left, HRESULT right) => !(left == right);

        public bool Equals(HRESULT other) => Value == other.Value;

        public override bool Equals(object obj) => obj is HRESULT other && Equals(other);

        public override int GetHashCode() => Value.GetHashCode();

        public override string ToString() => string.Format(global::System.Globalization.CultureInfo.InvariantCulture, "0x{0:X8}", Value);

        internal bool Succeeded => Value >= 0;

        internal bool Failed => Value < 0;

        internal HRESULT ThrowOnFailure()
        {
            global::System.Runtime.InteropServices.Marshal.ThrowExceptionForHR(Value);
            return this;
        }
    }
}
