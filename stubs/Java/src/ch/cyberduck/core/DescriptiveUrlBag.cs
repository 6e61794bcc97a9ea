// Stand-in for the ch.cyberduck core library: the URLs known for a file.
using System.Collections.Generic;

namespace ch.cyberduck.core
{
    public class DescriptiveUrlBag : List<DescriptiveUrl>
    {
        public DescriptiveUrl find(DescriptiveUrl.Type type) => Find(u => u.getType() == type) ?? DescriptiveUrl.EMPTY;
    }
}
