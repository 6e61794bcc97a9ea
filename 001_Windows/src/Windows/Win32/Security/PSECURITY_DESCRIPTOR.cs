using System;
using System.CodeDom.Compiler;
using System.Diagnostics;

namespace Windows.Win32.Security
{
    [DebuggerDisplay("{" + nameof(Value) + "}")]
    [GeneratedCode("Microsoft.Windows.CsWin32", "0.3.106+a37a0b4b70")]
    internal readonly unsafe struct
    #nullable disable
    PSECURITY_DESCRIPTOR : IEquatable<PSECURITY_DESCRIPTOR>
    #nullable restore
    {
        internal readonly void* Value;

        internal PSECURITY_DESCRIPTOR(void* value)
        {
            Value = value;
        }

        public static implicit operator void*(Security.PSECURITY_DESCRIPTOR value) => value.Value;

        public static explicit operator Security.PSECURITY_DESCRIPTOR(void* value) => new Security.PSECURITY_DESCRIPTOR(value);

        public static bool operator ==(PSECURITY_DESCRIPTOR left, PSECURITY_DESCRIPTOR right) => (nint)left.Value == (nint)right.Value;

        public static bool operator !=(PSECURITY_DESCRIPTOR left, PSECURITY_DESCRIPTOR right) => !(left == right);

        public bool Equals(PSECURITY_DESCRIPTOR other) => (nint)Value == (nint)other.Value;

        public override bool Equals(object obj) => obj is PSECURITY_DESCRIPTOR other && this.Equals(other);

        public override int GetHashCode() => (int)Value;

        public override string ToString() => $"0x{(nuint)Value:x}";
    }
}
