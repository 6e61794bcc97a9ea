/*
 * Wraps a raw pointer to a LUID as a value type. Equality and hashing work on the address, not on
 * the LUID it points to, and conversions go to and from LUID*, nint and nuint.
 */
using System;

namespace Windows.Win32.Foundation
{
    internal readonly unsafe struct
    #nullable disable
    PLUID : IEquatable<PLUID>
    #nullable restore
    {
        /// <inheritdoc cref="LUID"/>
        public readonly LUID* Value;

        public PLUID(LUID* value)
        {
            Value = value;
        }

        public static implicit operator Foundation.LUID*(Foundation.PLUID value) => value.Value;

        public static explicit operator Foundation.PLUID(Foundation.LUID* value) => new Foundation.PLUID(value);

        /// <summary>
        /// Two PLUIDs pointing at distinct LUIDs that hold the same value compare unequal.
        /// </summary>
        public static bool operator ==(PLUID left, PLUID right) => (nint)left.Value == (nint)right.Value;

        public static bool operator !=(PLUID left, PLUID right) => !(left == right);

        public bool Equals(PLUID other) => (nint)Value == (nint)other.Value;

        public override bool Equals(object obj) => obj is PLUID other && this.Equals(other);

        /// <summary>
        /// On 64-bit the address is truncated to int, so distinct pointers can share a hash;
        /// equality still decides.
        /// </summary>
        public override int GetHashCode() => (int)Value;

        /// <summary>
        /// Prints the address in hex; a null pointer prints 0x0.
        /// </summary>
        public override string ToString() => $"0x{(nuint)Value:x}";

        /// <inheritdoc cref="Foundation.PLUID"/>
        public static implicit operator nint(Foundation.PLUID value) => new(value.Value);

        /// <inheritdoc cref="Foundation.LUID"/>
        public static explicit operator Foundation.PLUID(nint value) => new((LUID*)value);

        /// <inheritdoc cref="Foundation.LUID"/>
        public static explicit operator Foundation.PLUID(nuint value) => new((LUID*)value);
    }
}
