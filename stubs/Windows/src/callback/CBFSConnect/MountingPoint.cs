// Stand-in for the CBFS Connect driver (a mounting point of the storage).
namespace callback.CBFSConnect
{
    public class MountingPoint
    {
        public MountingPoint(string name, int flags, long authenticationId)
        {
            Name = name;
            Flags = flags;
            AuthenticationId = authenticationId;
        }

        public string Name { get; }

        public int Flags { get; }

        public long AuthenticationId { get; }
    }
}
