/*
 * Creates download and upload share links for a path. For the sds protocol type it opens a
 * dedicated share window. For every other type it runs a share worker through the controller's
 * background queue and shows the resulting link in a dialog. A native parent window handle,
 * supplied through withWindow, owns both the windows and the dialogs.
 */
using ch.cyberduck.core;
using ch.cyberduck.core.exception;
using ch.cyberduck.core.local;
using ch.cyberduck.core.worker;
using ch.renrinix.mountainduck.fs;
using ch.renrinix.mountainduck.service;
using ch.renrinix.mountainduck.windows.Extensions;
using ch.renrinix.mountainduck.windows.i18n;
using ch.renrinix.mountainduck.windows.Interop;
using ch.renrinix.mountainduck.windows.Model.Shares.SDS;
using ch.renrinix.mountainduck.windows.Services.Interfaces;
using ch.renrinix.mountainduck.windows.ViewModels.SDS;
using ch.renrinix.mountainduck.windows.Views.SDS;
using Ch.Cyberduck.Core;
using Ch.Cyberduck.Core.Refresh.Model;
using Ch.Cyberduck.Core.TaskDialog;
using System;
using System.Web;
using System.Windows;
using Windows.Win32.UI.Controls;
using org.apache.commons.lang;

namespace ch.renrinix.mountainduck.windows.Controller
{
    public class ShareProviderServiceController : ShareProviderService, WindowAwareService
    {
        /// <summary>
        /// Null until withWindow receives an Integer or Long handle. Values of any other type leave
        /// the previous handle unchanged.
        /// </summary>
        private IntPtr? windowParent;
        public void download(ch.cyberduck.core.Controller controller, Filesystem filesystem, Path path)
        {
            // Returns early so the sds path never runs the generic worker and link dialog.
            if (filesystem.getHost().getProtocol().getType() == Protocol.Type.sds)
            {
                RunWindow<CreateSDSShareWindow, CreateSDSDownloadShareViewModel>(new CreateSDSDownloadShareViewModel(new CreateSDSDownloadShareModel(controller, filesystem, path)));
                return;
            }
            // The worker receives null as its second argument and a password callback bound to the
            // controller.
            var worker = new DownloadShareWorker(path, null, ch.cyberduck.core.PasswordCallbackFactory.get(controller));
            RunDialog(ShareStrings.CreateDownloadShare, worker, controller, filesystem);
        }

        public void upload(ch.cyberduck.core.Controller controller, Filesystem filesystem, Path path)
        {
            if (filesystem.getHost().getProtocol().getType() == Protocol.Type.sds)
            {
                RunWindow<CreateSDSUploadShareWindow, CreateSDSUploadShareViewModel>(new CreateSDSUploadShareViewModel(new CreateSDSUploadShareModel(controller, filesystem, path)));
                return;
            }
            var worker = new UploadShareWorker(path, null, ch.cyberduck.core.PasswordCallbackFactory.get(controller));
            RunDialog(UploadStrings.CreateUploadShare, worker, controller, filesystem);
        }

        void WindowAwareService.withWindow(object window)
        {
            switch (window)
            {
                case java.lang.Integer i:
                    {
                        // A 32-bit Java Integer and a 64-bit Java Long are both accepted and
                        // converted to a native pointer.
                        windowParent = new IntPtr(i.intValue());
                        break;
                    }
                case java.lang.Long l:
                    {
                        windowParent = new IntPtr(l.longValue());
                        break;
                    }
            }
        }

        private void RunDialog<TWorker>(string title, TWorker worker, ch.cyberduck.core.Controller controller, Filesystem filesystem) where TWorker : Worker
        {
            // The background action runs the worker against the filesystem's connection pool. Its
            // completion callback shows the resulting URL in the link dialog, which is parented to
            // the stored handle or to IntPtr.Zero when none has been set.
            var background = new NativeWorkerBackgroundAction<DescriptiveUrl>(
                    controller,
                    filesystem.getPool(),
                    worker,
                    url => ShareLinkDialog.Show(windowParent ?? IntPtr.Zero, title, url));
            controller.background(background);
        }

        private void RunWindow<TWindow, TDataContext>(TDataContext context) where TWindow : Window, new() where TDataContext : CreateSDSShareViewModel<TDataContext>
        {
            // Off the UI thread, the method re-invokes itself synchronously on the dispatcher and
            // returns, so the window is always created on the UI thread.
            if (!System.Windows.Application.Current.Dispatcher.CheckAccess())
            {
                System.Windows.Application.Current.Dispatcher.Invoke(() => RunWindow<TWindow, TDataContext>(context));
                return;
            }
            var window = new TWindow
            {
                ShowActivated = true,
                DataContext = context,
            };
            // The nullable handle is passed through unchanged, so the window is shown even when no
            // parent has been supplied.
            window.ShowWithOwner(windowParent);
        }
    }
}
