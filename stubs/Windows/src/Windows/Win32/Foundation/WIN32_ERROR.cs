// Stand-in for the Windows interop that CsWin32 generates (WIN32_ERROR); linked as source into the parts that lack it.
namespace Windows.Win32.Foundation
{
    internal enum WIN32_ERROR : uint
    {
        NO_ERROR = 0U,
        ERROR_SUCCESS = 0U,
        ERROR_FILE_NOT_FOUND = 2U,
        ERROR_PATH_NOT_FOUND = 3U,
        ERROR_ACCESS_DENIED = 5U,
        ERROR_SHARING_VIOLATION = 32U,
        ERROR_NOT_SUPPORTED = 50U,
        ERROR_INVALID_NAME = 123U,
        ERROR_ALREADY_EXISTS = 183U,
        ERROR_FILENAME_EXCED_RANGE = 206U,
        ERROR_MORE_DATA = 234U,
        ERROR_DISK_FULL = 112U,
        ERROR_NOT_A_CLOUD_FILE = 376U,
        ERROR_INTERNAL_ERROR = 1359U,
        ERROR_CONNECTION_UNAVAIL = 1201U,
    }
}
