// Stand-in for the ch.cyberduck core library (the character sets this runtime knows).
using System.Linq;
using System.Text;

namespace ch.cyberduck.core
{
    public class DefaultCharsetProvider
    {
        public string[] availableCharsets() =>
            Encoding.GetEncodings().Select(e => e.Name.ToUpperInvariant()).Distinct().OrderBy(n => n).ToArray();
    }
}
