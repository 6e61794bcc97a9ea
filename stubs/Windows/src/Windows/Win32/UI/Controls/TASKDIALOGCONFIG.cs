// Stand-in for the Windows interop that CsWin32 generates (TASKDIALOGCONFIG); linked as source into the parts that lack it.
using global::System.Runtime.InteropServices;

namespace Windows.Win32.UI.Controls
{
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    internal unsafe struct TASKDIALOGCONFIG
    {
        internal uint cbSize;
        internal Foundation.HWND hwndParent;
        internal Foundation.HINSTANCE hInstance;
        internal TASKDIALOG_FLAGS dwFlags;
        internal TASKDIALOG_COMMON_BUTTON_FLAGS dwCommonButtons;
        internal Foundation.PCWSTR pszWindowTitle;
        internal _Anonymous1_e__Union Anonymous1;
        internal Foundation.PCWSTR pszMainInstruction;
        internal Foundation.PCWSTR pszContent;
        internal uint cButtons;
        internal TASKDIALOG_BUTTON* pButtons;
        internal int nDefaultButton;
        internal uint cRadioButtons;
        internal TASKDIALOG_BUTTON* pRadioButtons;
        internal int nDefaultRadioButton;
        internal Foundation.PCWSTR pszVerificationText;
        internal Foundation.PCWSTR pszExpandedInformation;
        internal Foundation.PCWSTR pszExpandedControlText;
        internal Foundation.PCWSTR pszCollapsedControlText;
        internal _Anonymous2_e__Union Anonymous2;
        internal Foundation.PCWSTR pszFooter;
        internal delegate* unmanaged[Stdcall]<Foundation.HWND, uint, Foundation.WPARAM, Foundation.LPARAM, nint, Foundation.HRESULT> pfCallback;
        internal nint lpCallbackData;
        internal uint cxWidth;

        [StructLayout(LayoutKind.Explicit, Pack = 1)]
        internal struct _Anonymous1_e__Union
        {
            /// <summary>
            /// The real union also holds an hMainIcon icon handle at this offset; this stub gives
            /// only the string form.
            /// </summary>
            [FieldOffset(0)]
            internal Foundation.PCWSTR pszMainIcon;
        }

        [StructLayout(LayoutKind.Explicit, Pack = 1)]
        internal struct _Anonymous2_e__Union
        {
            /// <summary>
            /// Likewise only pszFooterIcon; the real union's hFooterIcon handle is left out.
            /// </summary>
            [FieldOffset(0)]
            internal Foundation.PCWSTR pszFooterIcon;
        }
    }
}
