/*
 * Lookless WPF control that exposes a whole-number size and a chosen unit suffix as dependency
 * properties for its template and bindings, along with the list of suffixes to choose from.
 */
using ch.renrinix.mountainduck.windows.Model;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace ch.renrinix.mountainduck.windows.Controls {
    public class FileSizeUpDown : Control {
        static FileSizeUpDown() {
            // Makes the default style lookup use this type, so the control's look comes from a
            // style keyed by FileSizeUpDown; without it the plain Control has no template and
            // renders nothing.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(FileSizeUpDown), new FrameworkPropertyMetadata(typeof(FileSizeUpDown)));
        }

        /// <summary>
        /// Suffixes offered for selection; null until something sets or binds it.
        /// </summary>
        public static readonly DependencyProperty FileSizesProperty =
            DependencyProperty.Register("FileSizes",
                typeof(IEnumerable<FileSizeSuffix>),
                typeof(FileSizeUpDown), new PropertyMetadata(null));

        public IEnumerable<FileSizeSuffix> FileSizes {
            get => (IEnumerable<FileSizeSuffix>)this.GetValue(FileSizesProperty);
            set => this.SetValue(FileSizesProperty, value);
        }

        /// <summary>
        /// Selected suffix; two-way by default, so a plain binding writes the user's choice back to
        /// its source without setting Mode explicitly.
        /// </summary>
        public static readonly DependencyProperty FileSizeSuffixProperty =
            DependencyProperty.Register("FileSizeSuffix",
                typeof(FileSizeSuffix),
                typeof(FileSizeUpDown), new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

        public FileSizeSuffix FileSizeSuffix {
            get => (FileSizeSuffix)this.GetValue(FileSizeSuffixProperty);
            set => this.SetValue(FileSizeSuffixProperty, value);
        }

        /// <summary>
        /// Amount paired with the suffix, starting at 0 and also two-way by default; as an int it
        /// holds only whole numbers.
        /// </summary>
        public static readonly DependencyProperty FileSizeValueProperty =
            DependencyProperty.Register("FileSizeValue",
                typeof(int),
                typeof(FileSizeUpDown), new FrameworkPropertyMetadata(0, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

        public int FileSizeValue {
            get => (int)this.GetValue(FileSizeValueProperty);
            set => this.SetValue(FileSizeValueProperty, value);
        }
    }
}
