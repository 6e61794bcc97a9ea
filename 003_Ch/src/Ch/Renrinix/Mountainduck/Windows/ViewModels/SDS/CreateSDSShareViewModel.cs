/*
 * Provides the base for share-creation forms. Errors from the validator surface through
 * INotifyDataErrorInfo, and the Create command runs the subclass's OnCreate only after validation
 * succeeds. Share queues a background action that loops: it runs the worker and shows the
 * resulting link, or reports the failure and tries again while the alert asks for a retry.
 * Subclass setters call Changed so each edit raises its notification and revalidates the form.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Reactive;
using System.Runtime.CompilerServices;
using ch.cyberduck.core;
using ch.cyberduck.core.exception;
using ch.cyberduck.core.threading;
using ch.cyberduck.core.worker;
using ch.renrinix.mountainduck.fs;
using ch.renrinix.mountainduck.windows.Controller;
using ch.renrinix.mountainduck.windows.Services.Interfaces;
using ch.renrinix.mountainduck.windows.Validation;
using ReactiveUI;
using Splat;

namespace ch.renrinix.mountainduck.windows.ViewModels.SDS
{
    /// <summary>
    /// T is the subclass itself, so the validator can receive the view model with its concrete
    /// type.
    /// </summary>
    public abstract class CreateSDSShareViewModel<T> : ReactiveObject, INotifyDataErrorInfo where T : CreateSDSShareViewModel<T>
    {
        private readonly FluentValidator<T> validator;

        protected CreateSDSShareViewModel(FluentValidator<T> validator)
        {
            this.validator = validator;
            // Re-raises with this view model as the sender, so bindings see the form as the error
            // source.
            validator.ErrorsChanged += (s, e) => ErrorsChanged?.Invoke(this, e);
            // An invalid form does nothing here; the errors reach the view through ErrorsChanged.
            Create = ReactiveCommand.Create(() =>
            {
                if (Validate())
                {
                    OnCreate();
                }
            });
        }

        public event EventHandler<DataErrorsChangedEventArgs> ErrorsChanged;

        public ReactiveCommand<Unit, Unit> Create { get; }

        public bool HasErrors => validator.HasErrors;

        public IEnumerable GetErrors(string propertyName) => validator.GetErrors(propertyName);

        /// <summary>
        /// Casts this to T, which holds only when the subclass passes itself as T.
        /// </summary>
        public bool Validate() => validator.Validate((T)this).IsValid;

        protected abstract void OnCreate();

        /// <summary>
        /// Creates the share in the background on a session of the filesystem's pool. The link is
        /// shown in the share link dialog on the UI thread; a failure is reported in the alert,
        /// whose Try Again creates the share again.
        /// </summary>
        protected static void Share(string title, ch.cyberduck.core.Controller controller, Filesystem filesystem, Worker worker) =>
            controller.background(new ShareAction(title, controller, filesystem, worker));

        private sealed class ShareAction : BackgroundAction
        {
            private readonly string title;
            private readonly ch.cyberduck.core.Controller controller;
            private readonly Filesystem filesystem;
            private readonly Worker worker;

            public ShareAction(string title, ch.cyberduck.core.Controller controller, Filesystem filesystem, Worker worker)
            {
                this.title = title;
                this.controller = controller;
                this.filesystem = filesystem;
                this.worker = worker;
            }

            public object call()
            {
                // Repeats until the share succeeds or the alert declines a retry.
                while (true)
                {
                    try
                    {
                        // The worker's result is used as the share link.
                        var url = (DescriptiveUrl)new WorkerBackgroundAction(controller, filesystem.getPool(), worker).call();
                        // The dialog is shown through IDispatch because this code runs off the UI
                        // thread.
                        Locator.Current.GetService<IDispatch>().Invoke(() => ShareLinkDialog.Show(IntPtr.Zero, title, url));
                        return url;
                    }
                    catch (BackgroundException e)
                    {
                        // A false result ends the action with null; a true result loops and runs
                        // the worker again.
                        if (!AlertCallbackFactory.get(controller).alert(filesystem.getHost(), e, new java.lang.StringBuilder()))
                        {
                            return null;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// The property name is filled from the calling member, so the Passphrase setter raises
        /// "Passphrase"; validation runs after every edit.
        /// </summary>
        protected void Changed([CallerMemberName] string propertyName = null)
        {
            this.RaisePropertyChanged(propertyName);
            Validate();
        }
    }
}
