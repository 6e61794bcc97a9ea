using System;
using ch.cyberduck.core;
using ch.cyberduck.core.local;
using ch.renrinix.mountainduck.service;
using ch.renrinix.mountainduck.windows.i18n;
using ch.renrinix.mountainduck.windows.Services.Interfaces;
using Ch.Cyberduck.Core.TaskDialog;
using org.apache.commons.lang;
using Splat;
using Windows.Win32.UI.Controls;

namespace ch.renrinix.mountainduck.windows.Controller
{
    /// <summary>
    /// Shows a created share link: the link, Copy URL and the provider's help link. Nothing is
    /// shown for an empty link.
    /// </summary>
    public static class ShareLinkDialog
    {
        public static void Show(IntPtr owner, string title, DescriptiveUrl url)
        {
            if (DescriptiveUrl.EMPTY != url)
            {
                var link = url.getUrl();
                // IntPtr.Zero opens the dialog unowned. Long URLs are cut in the middle to 80
                // characters for display, while the link keeps the full URL.
                Locator.Current.GetService<IDialogService>().Show(owner, false, title,
                    TaskDialogIcon.TD_SHIELD_SUCCESS_ICON, null,
                    $"<a href=\"{link}\">{StringUtils.abbreviateMiddle(link, "…", 80)}</a>",
                    null, false,
                    TASKDIALOG_COMMON_BUTTON_FLAGS.TDCBF_CLOSE_BUTTON,
                    null, null,
                    new string[] { MainStrings.CopyURL }, false, false, TaskDialogIcon.TD_INFORMATION_ICON,
                    $"<a href=\"{ProviderHelpServiceFactory.get().help()}\">{MainStrings.Help}</a>"
                    , false, null, false, (sender, e) =>
                    {
                        // A true result keeps the task dialog open; false lets it
                        // close.
                        switch(e)
                        {
                            case TaskDialogHyperlinkClickedEventArgs o:
                                return BrowserLauncherFactory.get().open(o.Url);
                            case TaskDialogButtonClickedEventArgs button:
                                {
                                    if (button.ButtonId == (int)DialogResult.Copy)
                                    {
                                        PasteboardServiceFactory.get().add(PasteboardService.Type.url, url.getUrl());
                                        // Prevent dialog from closing
                                        return true;
                                    }
                                    break;
                                }
                        }
                        return false;
                    }, false);
            }
        }
    }
}
