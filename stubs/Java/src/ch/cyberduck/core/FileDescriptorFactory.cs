// Stand-in for the ch.cyberduck core library: names the kind of a file from its type and extension.
namespace ch.cyberduck.core
{
    public static class FileDescriptorFactory
    {
        public static FileDescriptor get() => new ExtensionFileDescriptor();

        private class ExtensionFileDescriptor : FileDescriptor
        {
            public string getKind(Path file)
            {
                if (file.isDirectory()) return "Folder";
                var extension = file.getExtension();
                return string.IsNullOrEmpty(extension) ? "File" : $"{extension.ToUpperInvariant()} File";
            }
        }
    }
}
