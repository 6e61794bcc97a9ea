/*
 * Turns an icon name or path into an image URI that the view can bind to.
 */
using System;
using System.IO;

namespace ch.renrinix.mountainduck.windows.ViewModels
{
    public class IconViewModel : NotifyBase
    {
        private string icon;
        
        public string Icon 
        {
            get => icon; 
            set
            {
                // Source is derived from icon, so it is re-raised only when the value actually
                // changed.
                if(RaiseSetIfChanged(ref icon, value))
                {
                    Notify("Source");
                }
            } 
        }
        
        public Uri Source
        {
            get
            {
                // "disk" maps to the packed resource images/disk.tiff, and "disk.png" keeps its
                // extension. A rooted path such as C:\x.ico becomes an absolute file URI.
                if (!Path.IsPathRooted(icon))
                {
#pragma warning disable CDU1500
                    return string.IsNullOrEmpty(Path.GetExtension(icon))
#pragma warning restore CDU1500
                        ? new Uri($"pack://application:,,,/Resources/images/{icon}.tiff", UriKind.Absolute)
                        : new Uri($"pack://application:,,,/Resources/images/{icon}", UriKind.Absolute);
                }
                
                return new Uri(icon, UriKind.Absolute);

            }
        }
    }
}
