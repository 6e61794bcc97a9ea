/*
 * Holds an integer value and its display name, both fixed when the object is constructed.
 */
namespace ch.renrinix.mountainduck.windows.ViewModels.Info.S3 {
    public class S3OptionViewModel {
        public S3OptionViewModel(int value, string name) {
            Value = value;
            Name  = name;
        }

        public int Value { get; }

        public string Name { get; }
    }
}
