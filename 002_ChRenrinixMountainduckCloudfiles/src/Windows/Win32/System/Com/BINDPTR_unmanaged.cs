/*
 * Unmanaged COM BINDPTR union. All three pointer fields overlay offset zero, so only the one
 * matching the bind result's kind holds a valid pointer.
 */
namespace Windows.Win32.System.Com
{
[global::System.Runtime.InteropServices.StructLayout(global::System.Runtime.InteropServices.LayoutKind.Explicit)]
[global::System.CodeDom.Compiler.GeneratedCode("Microsoft.Windows.CsWin32", "0.3.106+a37a0b4b70")]
internal struct BINDPTR_unmanaged
{
[global::System.Runtime.InteropServices.FieldOffset(0)]
internal unsafe FUNCDESC_unmanaged* lpfuncdesc;
[global::System.Runtime.InteropServices.FieldOffset(0)]
internal unsafe VARDESC_unmanaged* lpvardesc;
[global::System.Runtime.InteropServices.FieldOffset(0)]
internal unsafe ITypeComp_unmanaged* lptcomp;
}
}
