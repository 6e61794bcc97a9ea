using System;
using System.CodeDom.Compiler;
using System.Diagnostics;
using System.Runtime.InteropServices;

namespace Windows.Win32.Foundation
{
    [DebuggerDisplay("{" + nameof(Value) + "}")]
    [GeneratedCode("Microsoft.Windows.CsWin32", "0.3.106+a37a0b4b70")]
    internal readonly struct NTSTATUS : IEquatable<NTSTATUS>
    {
        internal readonly int Value;

        public NTSTATUS ThrowOnFailure()
        {
            Marshal.ThrowExceptionForHR(Value | 0x10000000);
            return this;
        }

        internal static readonly NTSTATUS STATUS_SUCCESS = (NTSTATUS)unchecked((int)0x00000000);

        internal NTSTATUS(int value)
        {
            Value = value;
        }

        public static implicit operator int(Foundation.NTSTATUS value) => value.Value;

        public static explicit operator Foundation.NTSTATUS(int value) => new Foundation.NTSTATUS(value);

        public static bool operator ==(NTSTATUS left, NTSTATUS right) => left.Value == right.Value;

        public static bool operator !=(NTSTATUS left, NTSTATUS right) => !(left == right);

        public bool Equals(NTSTATUS other) => Value == other.Value;

        public override bool Equals(object obj) => obj is NTSTATUS other && this.Equals(other);

        public override int GetHashCode() => Value.GetHashCode();

        internal enum Severity
        {
            Success,
            Informational,
            Warning,
            Error,
        }

        public override string ToString() => $"0x{Value:x}";

        internal Severity SeverityCode => (Severity)unchecked((uint)(Value & unchecked((int)0xC0000000)) >> 30);

        public static implicit operator uint(Foundation.NTSTATUS value) => (uint)value.Value;

        public static explicit operator Foundation.NTSTATUS(uint value) => new Foundation.NTSTATUS((int)value);
    }
}
