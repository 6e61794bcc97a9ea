/*
 * File picker abstraction: configure name, filter with index, start folder and title, then call
 * ShowDialog for a nullable result.
 */
namespace ch.renrinix.mountainduck.windows.Services.Interfaces
{
    public interface ISelectFileService
    {
        string FileName { get; set; }
        
        string Filter { get; set; }
        
        int FilterIndex { get; set; }
        
        string InitialDirectory { get; set; }
        
        string Title { get; set; }

        bool? ShowDialog();
    }
}
