using System;
using System.CodeDom.Compiler;
using System.Diagnostics;

namespace Windows.Win32.Security
{
    // https://learn.microsoft.com/windows/win32/api/winnt/ns-winnt-sid
    [DebuggerDisplay("{" + nameof(Value) + "}")]
    [GeneratedCode("Microsoft.Windows.CsWin32", "0.3.106+a37a0b4b70")]
    internal readonly unsafe struct
    #nullable disable
    PSID : IEquatable<PSID>
    #nullable restore
    {
        internal readonly void* Value;

        internal PSID(void* value)
        {
            Value = value;
        }

        public static implicit operator void*(Security.PSID value) => value.Value;

        public static explicit operator Security.PSID(void* value) => new Security.PSID(value);

        public static bool operator ==(PSID left, PSID right) => (nint)left.Value == (nint)right.Value;

        public static bool operator !=(PSID left, PSID right) => !(left == right);

        public bool Equals(PSID other) => (nint)Value == (nint)other.Value;

        public override bool Equals(object obj) => obj is PSID other && this.Equals(other);

        public override int GetHashCode() => (int)Value;

        public override string ToString() => $"0x{(nuint)Value:x}";

        /// <summary>
        /// Allows conversion of this type to an <see cref="IntPtr"/>.
        /// </summary>
        /// <param name="value">The instance of this type.</param>
        public static implicit operator nint(Security.PSID value) => new(value.Value);

        /// <summary>
        /// Allows conversion of an <see cref="IntPtr"/> to this type.
        /// </summary>
        /// <param name="value">The instance of <see cref="IntPtr"/> to convert.</param>
        public static explicit operator Security.PSID(nint value) => new((void*)value);

        /// <summary>
        /// Allows conversion of a <see cref="UIntPtr"/> to this type.
        /// </summary>
        /// <param name="value">The instance of <see cref="UIntPtr"/> to convert.</param>
        public static explicit operator Security.PSID(nuint value) => new((void*)value);
    }
}
