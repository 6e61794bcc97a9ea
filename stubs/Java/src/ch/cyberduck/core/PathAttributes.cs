// Stand-in for the ch.cyberduck core library (PathAttributes: size, dates and permission of a remote file).
namespace ch.cyberduck.core
{
    public class PathAttributes : Attributes
    {
        private long size = -1;
        private long modified = -1;
        private long created = -1;
        private long accessed = -1;
        private Permission permission = new Permission(Permission.DEFAULT);
        private string displayname;
        private readonly java.util.Map custom = new java.util.HashMap();
        private string owner;
        private string group;
        private io.Checksum checksum;

        /// <summary>
        /// Writes only the size and the three dates, even when they are -1; the library's
        /// PathAttributes also serializes further fields, such as the permission.
        /// </summary>
        public object serialize(serializer.Serializer dict)
        {
            dict.setStringForKey(size.ToString(), "Size");
            dict.setStringForKey(modified.ToString(), "Modified");
            dict.setStringForKey(created.ToString(), "Created");
            dict.setStringForKey(accessed.ToString(), "Accessed");
            return dict.getSerialized();
        }

        public long getSize() => size;

        public PathAttributes setSize(long size)
        {
            this.size = size;
            return this;
        }

        public long getModificationDate() => modified;

        public PathAttributes setModificationDate(long millis)
        {
            modified = millis;
            return this;
        }

        public long getCreationDate() => created;

        public PathAttributes setCreationDate(long millis)
        {
            created = millis;
            return this;
        }

        public long getAccessedDate() => accessed;

        public PathAttributes setAccessedDate(long millis)
        {
            accessed = millis;
            return this;
        }

        public Permission getPermission() => permission;

        public PathAttributes setPermission(Permission permission)
        {
            this.permission = permission;
            return this;
        }

        public string getDisplayname() => displayname;

        public java.util.Map getCustom() => custom;

        public string getOwner() => owner;

        public void setOwner(string owner) => this.owner = owner;

        public string getGroup() => group;

        public void setGroup(string group) => this.group = group;

        public io.Checksum getChecksum() => checksum;

        public void setChecksum(io.Checksum checksum) => this.checksum = checksum;

        public override string ToString() => $"size={size}, modified={modified}, created={created}, accessed={accessed}, permission={permission}";
    }
}
