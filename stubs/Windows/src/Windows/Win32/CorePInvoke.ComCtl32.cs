// Stand-in for the Windows interop that CsWin32 generates (the task dialog of common controls 6, in the core library's interop); linked as source.
using global::System.Runtime.InteropServices;
using global::Windows.Win32.Foundation;
using global::Windows.Win32.UI.Controls;

namespace Windows.Win32
{
    internal static partial class CorePInvoke
    {
        [DllImport("COMCTL32.dll", ExactSpelling = true)]
        internal static extern unsafe HRESULT TaskDialogIndirect(TASKDIALOGCONFIG* pTaskConfig, [Optional] int* pnButton, [Optional] int* pnRadioButton, [Optional] BOOL* pfVerificationFlagChecked);
    }
}
