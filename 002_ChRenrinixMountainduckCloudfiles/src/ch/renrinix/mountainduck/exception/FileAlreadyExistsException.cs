// A file or placeholder of that name is already there.
namespace ch.renrinix.mountainduck.exception
{
    public class FileAlreadyExistsException : ch.cyberduck.core.exception.BackgroundException
    {
        public FileAlreadyExistsException(string message, global::System.Exception cause) : base(message, cause)
        {
        }
    }
}
