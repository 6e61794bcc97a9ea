/*
 * Checks that ToBackground picks the exception type from a Win32Exception's native code: 5 gives
 * access denied and 2 gives not found.
 */
using System.ComponentModel;
using ch.cyberduck.core.exception;
using Ch.Renrinix.Mountainduck.Cloudfiles;

namespace Tests.Cloudfiles;

public class CloudFilesExceptionHandlerTests
{
    [Fact]
    public void AWin32FailureMapsByItsNativeCode()
    {
        Assert.IsType<AccessDeniedException>(CloudFilesExceptionHandler.ToBackground(new Win32Exception(5)));
        Assert.IsType<NotfoundException>(CloudFilesExceptionHandler.ToBackground(new Win32Exception(2)));
    }
}
