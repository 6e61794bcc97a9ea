// Stand-in for the ch.cyberduck core library (the private keys found in the OpenSSH folder).
using System.IO;
using System.Linq;

namespace ch.cyberduck.core.sftp.openssh
{
    public class OpenSSHPrivateKeyConfigurator
    {
        private readonly Local directory;

        public OpenSSHPrivateKeyConfigurator(Local directory)
        {
            this.directory = directory;
        }

        public java.util.List list()
        {
            var keys = new java.util.ArrayList();
            if (directory.isDirectory())
            {
                foreach (var file in Directory.GetFiles(directory.getAbsolute()).OrderBy(f => f))
                {
                    if (File.ReadLines(file).FirstOrDefault()?.Contains("PRIVATE KEY") == true)
                    {
                        keys.add(LocalFactory.get(file));
                    }
                }
            }
            return keys;
        }
    }
}
