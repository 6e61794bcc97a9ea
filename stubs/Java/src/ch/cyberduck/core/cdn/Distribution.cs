// Stand-in for the ch.cyberduck core library: a CDN distribution of a container.
namespace ch.cyberduck.core.cdn
{
    public class Distribution
    {
        private readonly Method method;
        private readonly string name;
        private readonly java.net.URI origin;
        private readonly java.net.URI url;
        private readonly string[] cnames;
        private readonly java.util.List containers;
        private readonly string status;
        private readonly string invalidationStatus;
        private bool enabled;
        private bool logging;
        private string loggingContainer;
        private string indexDocument;

        public Distribution(Method method, string name, java.net.URI origin, java.net.URI url, string[] cnames, java.util.List containers,
            string status, string invalidationStatus, bool enabled, bool logging, string loggingContainer)
        {
            this.method = method;
            this.name = name;
            this.origin = origin;
            this.url = url;
            this.cnames = cnames;
            this.containers = containers;
            this.status = status;
            this.invalidationStatus = invalidationStatus;
            this.enabled = enabled;
            this.logging = logging;
            this.loggingContainer = loggingContainer;
        }

        public Method getMethod() => method;

        public string getName() => name;

        public java.net.URI getOrigin() => origin;

        public java.net.URI getUrl() => url;

        public string[] getCNAMEs() => cnames;

        public java.util.List getContainers() => containers;

        public string getStatus() => status;

        public string getInvalidationStatus() => invalidationStatus;

        public bool isEnabled() => enabled;

        public void setEnabled(bool enabled) => this.enabled = enabled;

        public bool isLogging() => logging;

        public void setLogging(bool logging) => this.logging = logging;

        public string getLoggingContainer() => loggingContainer;

        public void setLoggingContainer(string container) => loggingContainer = container;

        public string getIndexDocument() => indexDocument;

        public void setIndexDocument(string document) => indexDocument = document;

        /// <summary>
        /// Only four methods exist in this stub; the library's Distribution.Method has more.
        /// </summary>
        public sealed class Method : java.lang.Enum
        {
            public static readonly Method download = new Method("download", 0);
            public static readonly Method streaming = new Method("streaming", 1);
            public static readonly Method website = new Method("website", 2);
            public static readonly Method custom = new Method("custom", 3);

            private Method(string name, int ordinal) : base(name, ordinal)
            {
            }
        }
    }
}
