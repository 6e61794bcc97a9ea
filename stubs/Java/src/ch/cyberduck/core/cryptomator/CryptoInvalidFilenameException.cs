// Stand-in for the ch.cyberduck core library (a file name too long for an encrypted vault).
namespace ch.cyberduck.core.cryptomator
{
    public class CryptoInvalidFilenameException : exception.BackgroundException
    {
        public CryptoInvalidFilenameException(string message) : base(message)
        {
        }
    }
}
