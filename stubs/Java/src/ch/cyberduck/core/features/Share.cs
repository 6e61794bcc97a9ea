// Stand-in for the ch.cyberduck core library: creates links to download a file or to upload into a folder.
namespace ch.cyberduck.core.features
{
    public interface Share
    {
        bool isSupported(Path file, Type type);

        DescriptiveUrl toDownloadUrl(Path file, object options, PasswordCallback callback);

        DescriptiveUrl toUploadUrl(Path file, object options, PasswordCallback callback);

        public sealed class Type : java.lang.Enum
        {
            public static readonly Type download = new Type("download", 0);
            public static readonly Type upload = new Type("upload", 1);

            private Type(string name, int ordinal) : base(name, ordinal)
            {
            }
        }
    }
}
