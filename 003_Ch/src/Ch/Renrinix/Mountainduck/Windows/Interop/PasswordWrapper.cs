/*
 * Concrete password wrapper over the given credentials, with nothing added to its generic base.
 */
using ch.cyberduck.core;

namespace ch.renrinix.mountainduck.windows.Interop;

public class PasswordWrapper : PasswordWrapper<PasswordWrapper>
{
    public PasswordWrapper(Credentials credentials) : base(credentials)
    {
    }
}
