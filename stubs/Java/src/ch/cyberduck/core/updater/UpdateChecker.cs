// Stand-in for the ch.cyberduck core library (UpdateChecker: looks for a newer version of the program).
namespace ch.cyberduck.core.updater
{
    public interface UpdateChecker
    {
        void check(bool background);

        bool hasUpdatePrivileges();

        public interface Handler
        {
            bool handle(Update update);

            void quit();
        }

        public class Update
        {
            private readonly string version;

            public Update(string version)
            {
                this.version = version;
            }

            public string getDisplayVersionString() => version;
        }
    }
}
