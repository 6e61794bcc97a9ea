// Ids of the custom task dialog buttons: the dialog numbers them by their index from 0 in array order.
namespace ch.renrinix.mountainduck.windows.Controller
{
    public enum DialogResult
    {
        Copy = 0
    }
}
