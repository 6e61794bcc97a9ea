/*
 * Mutable pair of a unit label and its multiplier, such as MB with 1048576, as filled in by the
 * upload share model.
 */
namespace ch.renrinix.mountainduck.windows.Model
{
    public class FileSizeSuffix
    {
        private string displayName;
        private long modifier;

        public string DisplayName
        {
            get => displayName;
            set => displayName = value;
        }

        public long Modifier
        {
            get => modifier;
            set => modifier = value;
        }
    }
}
