/*
 * Runs Cyberduck main actions on the application dispatcher, blocking or asynchronously.
 */
using System;
using ch.cyberduck.core;
using ch.renrinix.mountainduck.windows.Services.Interfaces;
namespace ch.renrinix.mountainduck.windows.Interop;

public class NativeController : AbstractController
{
    private readonly IDispatch dispatch;

    public NativeController(IDispatch dispatch) => this.dispatch = dispatch;

    public override void invoke(MainAction runnable, bool wait)
    {
        // Actions no longer valid are dropped without running.
        if (!runnable.isValid())
        {
            return;
        }

        // An ObjectDisposedException from the dispatcher is swallowed, so the action is skipped;
        // other exceptions propagate to the caller.
        try
        {
            if (wait)
            {
                dispatch.Invoke(runnable.run);
            }
            else
            {
                dispatch.InvokeAsync(runnable.run);
            }
        }
        catch (ObjectDisposedException)
        {
        }
        catch (Exception e)
        {
            throw e;
        }
    }
}
