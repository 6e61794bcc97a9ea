// Stand-in for the ch.cyberduck core library (Filter).
namespace ch.cyberduck.core
{
    public interface Filter
    {
        bool accept(object file);

        java.util.regex.Pattern toPattern();

        public static class __DefaultMethods
        {
            public static java.util.regex.Pattern toPattern(Filter filter) => java.util.regex.Pattern.compile(".*");
        }
    }
}
