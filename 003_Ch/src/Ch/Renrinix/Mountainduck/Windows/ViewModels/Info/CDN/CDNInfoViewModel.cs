/*
 * Shows the CDN distribution settings for the selected files in an info panel, using one parent
 * view model and section view models for method, logging, origin, index and purge. The parent
 * fetches a Distribution with a background worker for the chosen method and pushes it into every
 * section. Each section derives its display values from it in OnDistributionChanged. Editing a
 * section's toggle or bucket changes the shared Distribution object in place, writes it to the
 * server, and then reads it back, so the fresh result flows to all sections again. Changing the
 * method starts a new read.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using ch.cyberduck.core;
using ch.cyberduck.core.cdn;
using ch.cyberduck.core.preferences;
using ch.cyberduck.core.worker;
using ch.renrinix.mountainduck.windows.Controller;
using ch.renrinix.mountainduck.windows.Controls;
using ch.renrinix.mountainduck.windows.Extensions;
using ch.renrinix.mountainduck.windows.i18n;
using java.util;
using ReactiveUI.Fody.Helpers;
using org.apache.logging.log4j;

namespace ch.renrinix.mountainduck.windows.ViewModels.Info.CDN
{
    /// <summary>
    /// All sections receive the same Distribution object, and a write sends that object with
    /// whatever edits the sections have made to it.
    /// </summary>
    public class CDNInfoViewModel : FeatureViewModel<DistributionConfiguration>
    {
        private Distribution distribution;

        private ICommand selected;
        private string status;

        public CDNInfoViewModel(InfoController infoController) : base(infoController)
        {
            Method = new CDNMethodViewModel(this);
            Logging = new CDNLoggingViewModel(this);
            Origin = new CDNOriginViewModel(this);
            Index = new CDNIndexViewModel(this);
            Purge = new CDNPurgeViewModel(this);
        }

        public Distribution Distribution
        {
            get { return distribution; }
            set
            {
                // UpdateDistribution runs even when the value is unchanged, so a reread of an
                // equal distribution still refreshes every section.
                this.RaiseSetIfChanged(ref distribution, value, nameof(Distribution));
                UpdateDistribution(value);
            }
        }

        /// <summary>
        /// Adds the requirement of a non-null Path to the base condition.
        /// </summary>
        public override bool Enabled => base.Enabled && Path != null;

        public CDNIndexViewModel Index { get; }

        public CDNLoggingViewModel Logging { get; }

        public CDNMethodViewModel Method { get; }

        public CDNOriginViewModel Origin { get; }

        public CDNPurgeViewModel Purge { get; }

        public ICommand Selected => selected ?? (selected = new Command(UpdateFiles));

        public string Status
        {
            get { return status; }
            set { this.RaiseSetIfChanged(ref status, value, nameof(Status)); }
        }

        public void ReadFromServer()
        {
            // The method comes from the Method section, so it should be set before a read. When
            // the worker completes, its result is assigned to Distribution, which fans out to all
            // sections. The task is started without being awaited.
            this.RunWorkerAsync(new ReadDistributionWorker(Controller.Files.Source, App.GetInstance<LoginCallback>(), Method.DistributionMethod),
                result => Distribution = result).FireAndForget(App.Logger);
        }

        public void WriteToServer()
        {
            // Sends the shared Distribution as currently edited, then rereads it so the sections
            // show the server's state after the write.
            RunWorkerAsync(new WriteDistributionWorker(Controller.Files.Source, App.GetInstance<LoginCallback>(), Distribution),
                delegate
                {
                    ReadFromServer();
                }).FireAndForget(App.Logger);
        }

        protected override void UpdateFeature()
        {
            Method.UpdateFiles();
            Logging.UpdateFiles();
            Origin.UpdateFiles();
            Index.UpdateFiles();
            Purge.UpdateFiles();
        }

        private void UpdateDistribution(Distribution value)
        {
            Method.Distribution = value;
            Logging.Distribution = value;
            Origin.Distribution = value;
            Index.Distribution = value;
            Purge.Distribution = value;
            // Calls getStatus on the newly assigned value, so value must not be null.
            Status = Distribution.getStatus();
        }
    }

    public class CDNLoggingViewModel : CDNViewModel
    {
        private bool enabled;
        private string selectedBucket;

        public CDNLoggingViewModel(CDNInfoViewModel cdn) : base(cdn)
        {
            // Starts with no source. OnDistributionChanged later points it at the distribution's
            // containers, and Buckets projects each container to its name.
            JavaContainers = new Interop.JavaList<Path>(null);
            Buckets = new Interop.DerivedCyberduckCollection<Path, string>(JavaContainers, x => x.getName());
        }

        public Interop.DerivedCyberduckCollection<Path, string> Buckets { get; }

        public bool Enabled
        {
            get { return enabled; }
            set
            {
                // Returns when the value is unchanged, so reselecting the same value does not
                // trigger a server write.
                if (!this.RaiseSetIfChanged(ref enabled, value, nameof(Enabled)))
                {
                    return;
                }

                Distribution.setLogging(value);
                CDN.WriteToServer();
            }
        }

        public Interop.JavaList<Path> JavaContainers { get; }

        public string SelectedBucket
        {
            get { return selectedBucket; }
            set
            {
                if (!this.RaiseSetIfChanged(ref selectedBucket, value, nameof(SelectedBucket)))
                {
                    return;
                }

                Distribution.setLoggingContainer(value);
                CDN.WriteToServer();
            }
        }

        protected override void OnDistributionChanged(Distribution value)
        {
            JavaContainers.Source = value.getContainers();

            // Sets the backing fields rather than the properties, so loading a distribution does
            // not write it straight back to the server.
            enabled = Distribution.isLogging();

            if (!string.IsNullOrWhiteSpace(value.getLoggingContainer()))
            {
                selectedBucket = value.getLoggingContainer();
            }
            else
            {
                // When no logging container is configured, uses the current Container's name if
                // any bucket exists, and an empty string otherwise. For example, containers [a, b]
                // with Container b give b.
                selectedBucket = Buckets.Any() ? Container.getName() : string.Empty;
            }
        }
    }

    public class CDNMethodViewModel : CDNViewModel
    {
        private Distribution.Method distributionMethod;
        private bool enabled;
        private string title;

        public CDNMethodViewModel(CDNInfoViewModel cdn) : base(cdn)
        {
            JavaMethods = new Interop.JavaList<Distribution.Method>(null);

            // Pairs each method with its display text, with the method object as the key.
            Methods = new Interop.DerivedCyberduckCollection<Distribution.Method, KeyValuePair<Distribution.Method, string>>
                (JavaMethods, x => new KeyValuePair<Distribution.Method, string>(x, x.ToString()));
        }

        public Distribution.Method DistributionMethod
        {
            get { return distributionMethod; }
            set
            {
                // ReadFromServer runs even when the method is unchanged, so reassigning the same
                // value in OnUpdateFiles still fetches again.
                this.RaiseSetIfChanged(ref distributionMethod, value, nameof(DistributionMethod));
                CDN.ReadFromServer();
            }
        }

        public bool Enabled
        {
            get { return enabled; }
            set
            {
                if (!this.RaiseSetIfChanged(ref enabled, value, nameof(Enabled)))
                {
                    return;
                }

                Distribution.setEnabled(value);
                CDN.WriteToServer();
            }
        }

        public Interop.JavaList<Distribution.Method> JavaMethods { get; protected set; }

        public Interop.DerivedCyberduckCollection<Distribution.Method, KeyValuePair<Distribution.Method, string>> Methods { get; protected set; }

        public string Title
        {
            get { return title; }
            set { this.RaiseSetIfChanged(ref title, value, nameof(Title)); }
        }

        protected override void OnDistributionChanged(Distribution value)
        {
            // Goes through the field instead of the Enabled setter, because the setter would write
            // the distribution back to the server.
            this.RaiseSetIfChanged(ref enabled, value.isEnabled(), nameof(Enabled));
            Title = string.Format(StatusStrings.EnableP1Distribution, value.getName());
        }

        protected override void OnUpdateFiles()
        {
            // Methods is reset after the source is swapped so that it projects the new list.
            JavaMethods.Source = CDN.Feature.getMethods(Container);

            Methods.Reset();

            // Keeps the current method if there is one, and otherwise picks the first available.
            // First throws when the feature offers no methods. Either way the assignment starts a
            // read.
            DistributionMethod = DistributionMethod ?? Methods.First().Key;
        }
    }

    public class CDNOriginViewModel : CDNViewModel
    {
        public CDNOriginViewModel(CDNInfoViewModel cdn) : base(cdn)
        {
        }

        /// <summary>
        /// These properties raise no notifications themselves; the base Distribution setter calls
        /// NotifyAll after OnDistributionChanged so the UI picks them up.
        /// </summary>
        public string CName { get; private set; }

        public string CNameUrl { get; private set; }

        public bool CNameUrlEnabled { get; private set; }

        public string CNameUrlTooltip { get; private set; }

        public string Origin { get; private set; }

        public string Url { get; private set; }

        public bool UrlEnabled { get; private set; }

        public string UrlTooltip { get; private set; }

        protected override void OnDistributionChanged(Distribution value)
        {
            // When the distribution has no origin, Origin keeps its previous value.
            if (value.getOrigin() != null)
            {
                Origin = value.getOrigin().toString();
            }

            if (value.getUrl() != null)
            {
                Url = value.getUrl().toString();

                UrlEnabled = true;
                UrlTooltip = "CDN URL";
            }
            else
            {
                Url = LocalizableStrings.None;

                UrlEnabled = false;
                UrlTooltip = null;
            }

            string[] cnames = value.getCNAMEs();
            // With no CNAMEs, all CNAME fields are cleared and the URL lookup is skipped.
            if (!cnames.Any())
            {
                CName = string.Empty;

                CNameUrl = string.Empty;
                CNameUrlEnabled = false;
                CNameUrlTooltip = string.Empty;

                return;
            }

            // Several CNAMEs are joined with spaces, so [x, y] becomes "x y".
            CName = string.Join(" ", cnames);

            // Builds the distribution's URLs for Path and picks the CNAME one. EMPTY means none
            // was found, which is shown as None.
            DescriptiveUrl cname = new DistributionUrlProvider(value).toUrl(Path).find(DescriptiveUrl.Type.cname);
            if (!cname.equals(DescriptiveUrl.EMPTY))
            {
                CNameUrl = cname.getUrl();

                CNameUrlEnabled = true;
                CNameUrlTooltip = "CDN URL";
            }
            else
            {
                CNameUrl = LocalizableStrings.None;

                CNameUrlEnabled = false;
                CNameUrlTooltip = null;
            }
        }
    }

    public class CDNPurgeViewModel : CDNViewModel<ch.cyberduck.core.cdn.features.Purge>
    {
        private Command purgeCommand;
        private string status;
        private string tooltip;

        public CDNPurgeViewModel(CDNInfoViewModel cdn) : base(cdn)
        {
        }

        /// <summary>
        /// Runs a purge worker on the thread pool for the selected files, using the method
        /// currently selected in the Method section. It passes no result callback.
        /// </summary>
        public Command Purge => purgeCommand ?? (purgeCommand = new Command(() =>
                                    Task.Run(() => RunWorkerAsync(new DistributionPurgeWorker(Controller.Files.Source, App.GetInstance<LoginCallback>(),
                                        new[] { CDN.Method.DistributionMethod }), null).FireAndForget(App.Logger))));

        public string Status
        {
            get { return status; }
            set { this.RaiseSetIfChanged(ref status, value, nameof(Status)); }
        }

        public string Tooltip
        {
            get { return tooltip; }
            set { this.RaiseSetIfChanged(ref tooltip, value, nameof(Tooltip)); }
        }

        protected override void OnDistributionChanged(Distribution value)
        {
            // The base call first resolves Feature for the current method.
            base.OnDistributionChanged(value);
            Status = value.getInvalidationStatus();
            // Lists the absolute path of each selected file, one per line.
            Tooltip = string.Join(Environment.NewLine, Controller.Files.Select(x => x.getAbsolute()));
        }
    }

    /// <summary>
    /// Base class for sections. It holds the distribution pushed by the parent and gives subclasses
    /// a hook to derive their values from it.
    /// </summary>
    public abstract class CDNViewModel : FeatureViewModel
    {
        private Distribution distribution;

        public CDNViewModel(CDNInfoViewModel cdn) : base(cdn.Controller)
        {
            CDN = cdn;
        }

        public CDNInfoViewModel CDN { get; }

        public Distribution Distribution
        {
            get { return distribution; }
            set
            {
                // There is no equality check here, so every assignment runs the hook and
                // NotifyAll, and each read refreshes the section even when the value is equal.
                distribution = value;
                NotifyAuto(nameof(Distribution));
                OnDistributionChanged(value);
                // NotifyAll runs after the hook so that plain properties assigned inside it reach
                // the UI.
                NotifyAll();
            }
        }

        protected virtual void OnDistributionChanged(Distribution value)
        {
        }
    }

    public abstract class CDNViewModel<TFeature> : CDNViewModel
    {
        private TFeature feature;

        public CDNViewModel(CDNInfoViewModel cdn) : base(cdn)
        {
        }

        public TFeature Feature
        {
            get { return feature; }
            set
            {
                if (!this.RaiseSetIfChanged(ref feature, value, nameof(Feature)))
                {
                    return;
                }

                OnFeatureChanged(value);
            }
        }

        protected override void OnDistributionChanged(Distribution value)
        {
            // Looks up the TFeature feature for the current method. OnFeatureChanged runs only
            // when the lookup returns a different object.
            Feature = CDN.Feature.Feature<TFeature>(CDN.Method.DistributionMethod);
        }

        protected virtual void OnFeatureChanged(TFeature value)
        {
        }
    }
}
