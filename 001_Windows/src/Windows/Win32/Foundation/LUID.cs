using System.CodeDom.Compiler;

namespace Windows.Win32.Foundation
{
    /// <summary>
    /// <para>The <c>LUID</c> structure is 64 bits in size.</para>
    /// </summary>
    /// <remarks>
    /// <para>
    /// It contains two 32-bit parts: the low part and the high part, but it is used as a single entity and is not
    /// intended to be treated as separate values.
    /// </para>
    /// </remarks>
    // https://learn.microsoft.com/windows/win32/api/ntdef/ns-ntdef-luid
    [GeneratedCode("Microsoft.Windows.CsWin32", "0.3.106+a37a0b4b70")]
    internal struct LUID
    {
        internal uint LowPart;

        internal int HighPart;

        public static explicit operator long(in Foundation.LUID luid) => (long)luid.HighPart << 32 | (luid.LowPart & 0xFFFFFFFFL);
    }
}
