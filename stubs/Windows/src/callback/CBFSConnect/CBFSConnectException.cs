// Stand-in for the CBFS Connect driver (its error).
namespace callback.CBFSConnect
{
    public class CBFSConnectException : System.Exception
    {
        public CBFSConnectException(int code, string message) : base(message)
        {
            Code = code;
        }

        public int Code { get; }
    }
}
