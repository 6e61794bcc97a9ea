// Stand-in for the core library's task dialog: shows a Windows task dialog (common controls 6, TaskDialogIndirect) and answers the button that closed it and the state of its check box.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using Windows.Win32;
using Windows.Win32.Foundation;
using Windows.Win32.UI.Controls;
using Windows.Win32.UI.WindowsAndMessaging;

namespace Ch.Cyberduck.Core.TaskDialog
{
    public class TaskDialog
    {
        public delegate bool TaskDialogHandler(object sender, EventArgs e);

        // Custom buttons and command links are numbered from here in the dialog, apart from the common buttons;
        // callers see them numbered by their index from 0, the common buttons by their MESSAGEBOX_RESULT ids.
        private const int CustomButtonId = 100;

        private static int ButtonId(int id) => id >= CustomButtonId ? id - CustomButtonId : id;

        public static unsafe TaskDialogResult Show(nint owner, bool allowDialogCancellation, string title, TaskDialogIcon mainIcon,
            string mainInstruction, string content, string expandedInfo, bool expandedByDefault, TASKDIALOG_COMMON_BUTTON_FLAGS commonButtons,
            string[] customButtons, string[] radioButtons, string[] commandLinks, bool showProgressBar, bool showMarqueeProgressBar,
            TaskDialogIcon footerIcon, string footerText, bool expandToFooter, string verificationText, bool verificationByDefault,
            TaskDialogHandler callback, bool enableCallbackTimer)
        {
            var strings = new List<nint>();
            PCWSTR Text(string value)
            {
                var text = Marshal.StringToHGlobalUni(value);
                strings.Add(text);
                return (char*)text;
            }
            var buttons = (customButtons ?? Array.Empty<string>()).Concat(commandLinks ?? Array.Empty<string>())
                .Select((text, i) => new TASKDIALOG_BUTTON { nButtonID = CustomButtonId + i, pszButtonText = Text(text) }).ToArray();
            var radios = (radioButtons ?? Array.Empty<string>())
                .Select((text, i) => new TASKDIALOG_BUTTON { nButtonID = CustomButtonId + buttons.Length + i, pszButtonText = Text(text) }).ToArray();
            var flags = (allowDialogCancellation ? TASKDIALOG_FLAGS.TDF_ALLOW_DIALOG_CANCELLATION : 0)
                | (commandLinks != null ? TASKDIALOG_FLAGS.TDF_USE_COMMAND_LINKS : 0)
                | (expandToFooter ? TASKDIALOG_FLAGS.TDF_EXPAND_FOOTER_AREA : 0)
                | (expandedByDefault ? TASKDIALOG_FLAGS.TDF_EXPANDED_BY_DEFAULT : 0)
                | (verificationByDefault ? TASKDIALOG_FLAGS.TDF_VERIFICATION_FLAG_CHECKED : 0)
                | (showProgressBar ? TASKDIALOG_FLAGS.TDF_SHOW_PROGRESS_BAR : 0)
                | (showMarqueeProgressBar ? TASKDIALOG_FLAGS.TDF_SHOW_MARQUEE_PROGRESS_BAR : 0)
                // Links in the texts are live where a callback is there to open them.
                | (callback != null ? TASKDIALOG_FLAGS.TDF_ENABLE_HYPERLINKS : 0)
                | (callback != null && enableCallbackTimer ? TASKDIALOG_FLAGS.TDF_CALLBACK_TIMER : 0);
            PFTASKDIALOGCALLBACK notify = (hwnd, msg, wParam, lParam, data) =>
            {
                EventArgs e = (TASKDIALOG_NOTIFICATIONS)msg switch
                {
                    TASKDIALOG_NOTIFICATIONS.TDN_CREATED => new TaskDialogCreatedEventArgs(hwnd.Value),
                    TASKDIALOG_NOTIFICATIONS.TDN_BUTTON_CLICKED => new TaskDialogButtonClickedEventArgs(ButtonId((int)wParam.Value)),
                    TASKDIALOG_NOTIFICATIONS.TDN_HYPERLINK_CLICKED => new TaskDialogHyperlinkClickedEventArgs(new string((char*)lParam.Value)),
                    TASKDIALOG_NOTIFICATIONS.TDN_TIMER => new TaskDialogTimerEventArgs(hwnd.Value),
                    _ => null,
                };
                if (e is TaskDialogCreatedEventArgs && showMarqueeProgressBar)
                {
                    // A marquee bar moves once it is started.
                    TaskDialogMessages.SendMessage(hwnd.Value, TaskDialogMessages.TDM_SET_PROGRESS_BAR_MARQUEE, 1, 0);
                }
                // S_FALSE keeps the dialog open after a button click and restarts the timer count.
                return e != null && callback != null && callback(null, e) ? 1 : 0;
            };
            int button, radio;
            BOOL verification;
            try
            {
                fixed (TASKDIALOG_BUTTON* pButtons = buttons, pRadios = radios)
                {
                    var config = new TASKDIALOGCONFIG
                    {
                        cbSize = (uint)sizeof(TASKDIALOGCONFIG),
                        hwndParent = (HWND)owner,
                        dwFlags = flags,
                        dwCommonButtons = commonButtons,
                        pszWindowTitle = Text(title),
                        Anonymous1 = { pszMainIcon = (char*)(nint)mainIcon },
                        pszMainInstruction = Text(mainInstruction),
                        pszContent = Text(content),
                        cButtons = (uint)buttons.Length,
                        pButtons = pButtons,
                        cRadioButtons = (uint)radios.Length,
                        pRadioButtons = pRadios,
                        pszVerificationText = Text(verificationText),
                        pszExpandedInformation = Text(expandedInfo),
                        Anonymous2 = { pszFooterIcon = (char*)(nint)footerIcon },
                        pszFooter = Text(footerText),
                        pfCallback = (delegate* unmanaged[Stdcall]<HWND, uint, WPARAM, LPARAM, nint, HRESULT>)Marshal.GetFunctionPointerForDelegate(notify),
                    };
                    CorePInvoke.TaskDialogIndirect(&config, &button, &radio, &verification).ThrowOnFailure();
                }
            }
            finally
            {
                GC.KeepAlive(notify);
                strings.ForEach(Marshal.FreeHGlobal);
            }
            return new TaskDialogResult((MESSAGEBOX_RESULT)ButtonId(button), verification);
        }
    }
}
