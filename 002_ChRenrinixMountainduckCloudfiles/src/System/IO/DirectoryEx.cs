// Directory helpers that act on the path as given.
namespace System.IO
{
    public static class DirectoryEx
    {
        public static void Delete(string path, bool recursive) => Directory.Delete(path, recursive);
    }
}
