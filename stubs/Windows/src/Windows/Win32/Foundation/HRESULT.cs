// Stand-in for the Windows interop that CsWin32 generates (HRESULT); linked as source into the parts that lack it.
namespace Windows.Win32.Foundation
{
    internal readonly struct HRESULT
    {
        internal readonly int Value;

        internal HRESULT(int value) => Value = value;

        internal HRESULT ThrowOnFailure()
        {
            global::System.Runtime.InteropServices.Marshal.ThrowExceptionForHR(Value);
            return this;
        }
    }
}
