/*
 * Backs a region prompt whose Locations list mirrors JavaLocations as LocationNameViewModel items.
 * Only SelectedLocation notifies on change.
 */
using ch.cyberduck.core.features;
using ch.renrinix.mountainduck.windows.Interop;

namespace ch.renrinix.mountainduck.windows.ViewModels
{
    public class PromptRegionServiceViewModel : NotifyBase
    {
        private Location.Name selectedLocation;

        public PromptRegionServiceViewModel()
        {
            JavaLocations = new JavaSet<Location.Name>(null);
            Locations = new DerivedCyberduckCollection<Location.Name, LocationNameViewModel>(JavaLocations, r => new LocationNameViewModel(r), r => r.toString());
        }

        public JavaSet<Location.Name> JavaLocations { get; }

        public DerivedCyberduckCollection<Location.Name, LocationNameViewModel> Locations { get; }

        public string Reason { get; set; }

        public Location.Name SelectedLocation
        {
            get => selectedLocation;
            set => RaiseSetIfChanged(ref selectedLocation, value);
        }

        public string Title { get; set; }

        /// <summary>
        /// Reason and Title do not notify by themselves; Invalidate delegates to NotifyAll after
        /// the caller changes them.
        /// </summary>
        public void Invalidate() => NotifyAll();
    }
}
