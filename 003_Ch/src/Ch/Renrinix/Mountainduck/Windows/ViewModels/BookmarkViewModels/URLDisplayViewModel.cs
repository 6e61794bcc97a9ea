/*
 * Drives the bookmark URL preview and a reachability warning for the host being edited. Url is
 * recomputed from the host store whenever the credentials raise a property change or the hostname,
 * port or default path changes. Hostname and port changes also start the reachability check. That
 * check runs off the UI thread and sets Alert when the host is unreachable or the test throws. It
 * cannot start again while it is still running.
 */
using ch.cyberduck.core;
using ch.cyberduck.core.diagnostics;
using ch.cyberduck.core.local;
using ch.cyberduck.core.preferences;
using ch.renrinix.mountainduck.windows.Interop;
using org.apache.logging.log4j;
using ReactiveUI;
using ReactiveUI.Fody.Helpers;
using System;
using System.Reactive;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using System.Threading.Tasks;

namespace ch.renrinix.mountainduck.windows.ViewModels.BookmarkViewModels {
    public class URLDisplayViewModel : ReactiveObject {
        private static readonly Logger logger = LogManager.getLogger("URLDisplayViewModel");

        private readonly CredentialsWrapper credentials;
        private readonly BackedHostBridge host;

        public URLDisplayViewModel(BackedHostBridge host, CredentialsWrapper credentials, Preferences preferences) {
            this.host = host;
            this.credentials = credentials;
            // Read once at construction, so later preference changes do not update it.
            this.Available = preferences.getBoolean("bookmark.url.shown");
            var alertSubject = new Subject<bool>();
            // Alert starts false and follows this subject. It is cleared when a check begins and
            // set to the negated result when the check ends.
            alertSubject.ToPropertyEx(this, v => v.Alert, initialValue: false);
            // Reachability
            var showProgressSubject = new Subject<bool>();
            Reachability = ReactiveCommand.CreateFromTask(async cancel => {
                alertSubject.OnNext(false);
                var reachable = false;
                try {
                    // An exception leaves reachable false, so a failed test shows the alert
                    // instead of escaping the command.
                    reachable = await Task.Run(() => ReachabilityFactory.get().isReachable(this.host.Store), cancel);
                } catch(Exception e) {
                    logger.warn("Reachability test failure", e);
                }
                alertSubject.OnNext(!reachable);
            }, showProgressSubject.Select(v => !v));
            Reachability.IsExecuting.Subscribe(showProgressSubject);
            // Update URL preview
            var updateWhen =
                Observable.Merge(
                    Observable.FromEventPattern<System.ComponentModel.PropertyChangedEventHandler, System.ComponentModel.PropertyChangedEventArgs>(
                        h => credentials.PropertyChanged += h,
                        h => credentials.PropertyChanged -= h
                    ).Select(_ => Unit.Default),
                    host.WhenAnyValue(v => v.Hostname).Select(_ => Unit.Default),
                    host.WhenAnyValue(v => v.Port).Select(_ => Unit.Default),
                    host.WhenAnyValue(v => v.DefaultPath).Select(_ => Unit.Default)
                );
            // WhenAnyValue emits the current value on subscription, so Url is filled in right away
            // as well as on every later change.
            updateWhen
                .Select(_ => this.UrlProvider.get(this.host.Store))
                .ToPropertyEx(this, v => v.Url);
            // These sources also emit on subscription, so a reachability check starts as soon as
            // the view model is constructed.
            Observable.Merge(
                    host.WhenAnyValue(v => v.Hostname).Select(_ => Unit.Default),
                    host.WhenAnyValue(v => v.Port).Select(_ => Unit.Default)
                )
                .InvokeCommand(Reachability);
        }

        public bool Alert {
            [ObservableAsProperty]
            get;
        }

        public bool Available {
            get;
        }

        public ReactiveCommand<Unit, Unit> Reachability {
            get;
        }

        public HostUrlProvider UrlProvider { get; } = new HostUrlProvider(true, true);

        public string Url {
            [ObservableAsProperty]
            get;
        }
    }
}
