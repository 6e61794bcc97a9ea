// Stand-in for the ch.cyberduck core library: formats timestamps (milliseconds since 1970) for the user.
namespace ch.cyberduck.core.date
{
    public interface UserDateFormatter
    {
        string getShortFormat(long milliseconds);

        string getMediumFormat(long milliseconds);

        string getLongFormat(long milliseconds, bool natural);
    }
}
