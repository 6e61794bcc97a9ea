// Stand-in for the ch.cyberduck core library (Host: a bookmark with its protocol, server, credentials and options).
using System.Collections.Generic;

namespace ch.cyberduck.core
{
    public class Host
    {
        private Protocol protocol;
        private string hostname;
        private int port;
        private Credentials credentials = new Credentials();
        private string uuid = System.Guid.NewGuid().ToString();
        private string nickname;
        private string defaultpath;
        private string comment;
        private string encoding;
        private string region;
        private java.lang.Boolean readonlyFlag;
        private java.util.Set labels = new java.util.HashSet();
        private Local volume;
        private java.util.TimeZone timezone;
        private readonly Dictionary<string, string> properties = new Dictionary<string, string>();

        public Host(Protocol protocol) : this(protocol, protocol.getDefaultHostname(), protocol.getDefaultPort())
        {
        }

        public Host(Protocol protocol, string hostname) : this(protocol, hostname, protocol.getDefaultPort())
        {
        }

        public Host(Protocol protocol, string hostname, int port)
        {
            this.protocol = protocol;
            this.hostname = hostname;
            this.port = port;
            defaultpath = protocol.getDefaultPath();
        }

        public Host(Host other)
        {
            protocol = other.protocol;
            hostname = other.hostname;
            port = other.port;
            credentials = new Credentials(other.credentials);
            uuid = other.uuid;
            nickname = other.nickname;
            defaultpath = other.defaultpath;
            comment = other.comment;
            encoding = other.encoding;
            region = other.region;
            readonlyFlag = other.readonlyFlag;
            labels = new java.util.HashSet(other.labels);
            volume = other.volume;
            timezone = other.timezone;
            foreach (var p in other.properties)
            {
                properties[p.Key] = p.Value;
            }
        }

        public Protocol getProtocol() => protocol;

        public void setProtocol(Protocol protocol) => this.protocol = protocol;

        public string getHostname() => hostname;

        public void setHostname(string hostname) => this.hostname = hostname;

        public int getPort() => port;

        public void setPort(int port) => this.port = port;

        public Credentials getCredentials() => credentials;

        public void setCredentials(Credentials credentials) => this.credentials = credentials;

        public Host withCredentials(Credentials credentials)
        {
            this.credentials = credentials;
            return this;
        }

        public string getUuid() => uuid;

        public void setUuid(string uuid) => this.uuid = uuid;

        public string getNickname() => nickname;

        public void setNickname(string nickname) => this.nickname = nickname;

        public string getDefaultPath() => defaultpath;

        public void setDefaultPath(string path) => defaultpath = path;

        public string getComment() => comment;

        public void setComment(string comment) => this.comment = comment;

        public string getEncoding() => encoding;

        public void setEncoding(string encoding) => this.encoding = encoding;

        public string getRegion() => region;

        public void setRegion(string region) => this.region = region;

        public java.lang.Boolean getReadonly() => readonlyFlag;

        public void setReadonly(java.lang.Boolean readonlyFlag) => this.readonlyFlag = readonlyFlag;

        public java.util.Set getLabels() => labels;

        public void setLabels(java.util.Set labels) => this.labels = labels;

        public java.util.TimeZone getTimezone() => timezone;

        public void setTimezone(java.util.TimeZone timezone) => this.timezone = timezone;

        public Local getVolume() => volume;

        public void setVolume(Local volume) => this.volume = volume;

        public string getProperty(string key) => properties.TryGetValue(key, out var v) ? v : null;

        public void setProperty(string key, string value) => properties[key] = value;

        public override bool Equals(object obj) => obj is Host h && h.uuid == uuid;

        public override int GetHashCode() => uuid.GetHashCode();

        public override string ToString() => $"{protocol?.getIdentifier()}://{hostname}{(port > 0 ? ":" + port : "")}{defaultpath}";
    }
}
