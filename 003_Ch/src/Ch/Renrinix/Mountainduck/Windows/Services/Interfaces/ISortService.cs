/*
 * Menu-providing service that holds the current sort property as a string.
 */
namespace ch.renrinix.mountainduck.windows.Services.Interfaces
{
    public interface ISortService : IMenu
    {
        string SortProperty { get; set; }
    }
}
