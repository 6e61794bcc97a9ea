// Stand-in for the Windows interop that CsWin32 generates (PWSTR); linked as source into the parts that lack it.
namespace Windows.Win32.Foundation
{
    internal readonly unsafe struct PWSTR
    {
        internal readonly char* Value;

        internal PWSTR(char* value) => Value = value;

        public static implicit operator char*(PWSTR value) => value.Value;

        public static implicit operator PWSTR(char* value) => new PWSTR(value);

        public static implicit operator PWSTR(string value) => new PWSTR((char*)global::System.Runtime.InteropServices.Marshal.StringToHGlobalUni(value));

        internal static PWSTR DangerousFromSpan(ref global::System.Span<char> value) =>
            new PWSTR((char*)global::System.Runtime.CompilerServices.Unsafe.AsPointer(ref global::System.Runtime.InteropServices.MemoryMarshal.GetReference(value)));
    }
}
