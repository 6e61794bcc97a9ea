// Stand-in for the ch.cyberduck core library (password strength levels and their scores).
namespace ch.cyberduck.core
{
    public class PasswordStrengthValidator
    {
        public sealed class Strength : java.lang.Enum
        {
            public static readonly Strength veryweak = new Strength("veryweak", 0);
            public static readonly Strength weak = new Strength("weak", 1);
            public static readonly Strength fair = new Strength("fair", 2);
            public static readonly Strength strong = new Strength("strong", 3);
            public static readonly Strength verystrong = new Strength("verystrong", 4);

            private Strength(string name, int ordinal) : base(name, ordinal)
            {
            }

            public int getScore() => ordinal();
        }
    }
}
