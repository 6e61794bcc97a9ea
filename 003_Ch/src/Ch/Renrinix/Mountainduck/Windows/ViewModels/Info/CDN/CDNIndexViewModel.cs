/*
 * Exposes a CDN distribution's index document. Setting it writes to the distribution and then
 * pushes the change to the server, while a new distribution reloads the value without writing
 * anything back.
 */
using ch.cyberduck.core.cdn;

namespace ch.renrinix.mountainduck.windows.ViewModels.Info.CDN
{
    public class CDNIndexViewModel : CDNViewModel<ch.cyberduck.core.cdn.features.Index>
    {
        private string indexDocument;

        public CDNIndexViewModel(CDNInfoViewModel cdn) : base(cdn)
        {
        }

        public bool Enabled => Feature != null;

        public string IndexDocument
        {
            get { return indexDocument; }
            set
            {
                // Unchanged values stop here, so retyping the same text causes no server write.
                if (!this.RaiseSetIfChanged(ref indexDocument, value, nameof(IndexDocument)))
                {
                    return;
                }

                Distribution.setIndexDocument(value);
                CDN.WriteToServer();
            }
        }

        protected override void OnDistributionChanged(Distribution value)
        {
            base.OnDistributionChanged(value);
            // Sets the field directly and skips the setter, so loading a distribution does not
            // trigger WriteToServer.
            indexDocument = value.getIndexDocument();
        }
    }
}
