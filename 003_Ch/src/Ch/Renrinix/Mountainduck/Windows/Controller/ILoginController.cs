namespace ch.renrinix.mountainduck.windows.Controller
{
    /// <summary>
    /// The data context of a login window.
    /// </summary>
    public interface ILoginController
    {
    }
}
