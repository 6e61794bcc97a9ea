// Stand-in for the core library's WPF layer: its images, read from the Images folder beside the program (null when absent).
using System;
using System.IO;
using System.Linq;

namespace Ch.Cyberduck.Core.Refresh.Services
{
    public class CyberduckImageSource : IIconProviderImageSource
    {
        public Stream GetStream(string name)
        {
            var folder = Path.Combine(AppContext.BaseDirectory, "Images", Path.GetDirectoryName(name) ?? string.Empty);
            var file = Directory.Exists(folder) ? Directory.EnumerateFiles(folder, Path.GetFileName(name) + ".*").FirstOrDefault() : null;
            return file == null ? null : File.OpenRead(file);
        }
    }
}
