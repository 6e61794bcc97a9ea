// Stand-in for the ch.cyberduck core library (Credentials: user name, password and key of a bookmark).
namespace ch.cyberduck.core
{
    public class Credentials
    {
        private string user;
        private string password;
        private Local identity;
        private string certificate;
        /// <summary>
        /// Can be set but not read in this stub, whereas the library's Credentials reports it
        /// through isSaved.
        /// </summary>
        private bool saved;

        public Credentials()
        {
        }

        public Credentials(string user)
        {
            this.user = user;
        }

        public Credentials(string user, string password)
        {
            this.user = user;
            this.password = password;
        }

        public Credentials(Credentials copy)
        {
            user = copy.user;
            password = copy.password;
            identity = copy.identity;
            certificate = copy.certificate;
            saved = copy.saved;
        }

        public string getUsername() => user;

        public Credentials setUsername(string user)
        {
            this.user = user;
            return this;
        }

        public string getPassword() => password;

        public Credentials setPassword(string password)
        {
            this.password = password;
            return this;
        }

        public Local getIdentity() => identity;

        public Credentials setIdentity(Local identity)
        {
            this.identity = identity;
            return this;
        }

        public string getCertificate() => certificate;

        public Credentials setCertificate(string certificate)
        {
            this.certificate = certificate;
            return this;
        }

        public Credentials setSaved(bool saved)
        {
            this.saved = saved;
            return this;
        }
    }
}
