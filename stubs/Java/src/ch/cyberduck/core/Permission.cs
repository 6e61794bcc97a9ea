// Stand-in for the ch.cyberduck core library (Permission: the owner's rights of a remote file as an octal mode).
namespace ch.cyberduck.core
{
    public class Permission
    {
        public const int DEFAULT = 420;

        public static readonly Permission EMPTY = new Permission(0);
        private readonly int mode;

        public Permission(int mode)
        {
            this.mode = mode;
        }

        public bool isWritable() => (mode & 128) != 0;

        public bool isExecutable() => (mode & 64) != 0;

        public override string ToString() => System.Convert.ToString(mode, 8);
    }
}
