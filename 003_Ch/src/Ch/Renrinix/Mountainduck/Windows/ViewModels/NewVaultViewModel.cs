/*
 * Holds a new-vault form's state: name, passphrase, region choice and whether regions are offered.
 * Regions mirrors JavaRegions as view models, and each region is wrapped in a
 * LocationNameViewModel.
 */
using ch.cyberduck.core.features;
using ch.renrinix.mountainduck.windows.Interop;

namespace ch.renrinix.mountainduck.windows.ViewModels
{
    public class NewVaultViewModel : NotifyBase
    {
        private string name;
        private Location.Name selectedRegion;
        private bool useRegions;

        public NewVaultViewModel()
        {
            JavaRegions = new JavaSet<Location.Name>(null);
            // The third argument maps each region to its string form.
            Regions = new DerivedCyberduckCollection<Location.Name, LocationNameViewModel>(JavaRegions, r => new LocationNameViewModel(r), r => r.toString());
        }

        public JavaSet<Location.Name> JavaRegions { get; }

        public string Name
        {
            get => name;
            set => RaiseSetIfChanged(ref name, value);
        }

        /// <summary>
        /// A plain auto-property, so unlike the other setters it raises no change notification.
        /// </summary>
        public string Passphrase { get; set; }

        public DerivedCyberduckCollection<Location.Name, LocationNameViewModel> Regions { get; }

        public Location.Name SelectedRegion
        {
            get => selectedRegion;
            set => RaiseSetIfChanged(ref selectedRegion, value);
        }

        public bool UseRegions
        {
            get => useRegions;
            set => RaiseSetIfChanged(ref useRegions, value);
        }
    }
}
