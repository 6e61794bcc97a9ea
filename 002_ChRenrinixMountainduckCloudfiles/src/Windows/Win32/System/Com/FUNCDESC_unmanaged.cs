/*
 * An empty internal struct with no fields; it carries no data.
 */
namespace Windows.Win32.System.Com
{
    [global::System.CodeDom.Compiler.GeneratedCode("Microsoft.Windows.CsWin32", "0.3.106+a37a0b4b70")]
    internal struct FUNCDESC_unmanaged
    {
    }
}
