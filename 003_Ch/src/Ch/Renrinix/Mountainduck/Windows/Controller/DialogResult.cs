// Ids of the custom task dialog buttons: the dialog numbers them from 128 in array order.
namespace ch.renrinix.mountainduck.windows.Controller
{
    public enum DialogResult
    {
        Copy = 128
    }
}
