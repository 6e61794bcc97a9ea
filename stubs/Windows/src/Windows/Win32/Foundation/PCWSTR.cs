// Stand-in for the Windows interop that CsWin32 generates (PCWSTR); linked as source into the parts that lack it.
namespace Windows.Win32.Foundation
{
    internal readonly unsafe struct PCWSTR
    {
        internal readonly char* Value;

        internal PCWSTR(char* value) => Value = value;

        public static explicit operator char*(PCWSTR value) => value.Value;

        public static implicit operator PCWSTR(char* value) => new PCWSTR(value);

        internal static PCWSTR DangerousFromString(string value) =>
            new PCWSTR((char*)global::System.Runtime.CompilerServices.Unsafe.AsPointer(ref global::System.Runtime.CompilerServices.Unsafe.AsRef(in value.GetPinnableReference())));
    }
}
