// Stand-in for the ch.cyberduck core library (RevealService: shows a local file to the user).
namespace ch.cyberduck.core.local
{
    public interface RevealService
    {
        bool reveal(Local file);

        bool reveal(Local file, bool select);

        public static class __DefaultMethods
        {
            public static bool reveal(RevealService service, Local file) => service.reveal(file, true);
        }
    }
}
