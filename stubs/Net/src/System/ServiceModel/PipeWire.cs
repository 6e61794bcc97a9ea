// Stand-in for WCF (System.ServiceModel): the pipe name of an address and the framing of one request or reply.
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace System.ServiceModel
{
    internal static class PipeWire
    {
        public static string PipeName(Uri address) =>
            "wcf-" + Convert.ToHexString(SHA256.HashData(Encoding.UTF8.GetBytes(address.AbsoluteUri)), 0, 16);

        public static void Write(Stream stream, string json)
        {
            var body = Encoding.UTF8.GetBytes(json);
            stream.Write(BitConverter.GetBytes(body.Length));
            stream.Write(body);
            stream.Flush();
        }

        public static string Read(Stream stream)
        {
            var length = new byte[4];
            stream.ReadExactly(length);
            var body = new byte[BitConverter.ToInt32(length)];
            stream.ReadExactly(body);
            return Encoding.UTF8.GetString(body);
        }
    }
}
