using System.Windows;
using System.Windows.Controls;

namespace ch.renrinix.mountainduck.windows.Controls
{
    /// <summary>
    /// Search Text Box Menu Item for displaying the Search TextBox as a menu item in the WPF ContextMenus.
    /// </summary>
    [TemplatePart(Name = SearchBoxPartName, Type = typeof(TextBox))]
    public class SearchBoxMenuItem : MenuItem
    {
        /// <summary>
        /// Dependency property definition for the SearchText property, which links the TextBox Text to any associated ViewModel.
        /// </summary>
        public static readonly DependencyProperty SearchTextProperty;

        /// <summary>
        /// Internal reference to the search box text box.
        /// </summary>
        private TextBox searchBox;

        /// <summary>
        /// Get/Set the search box textbox text.
        /// </summary>
        public string SearchText
        {
            get { return (string) GetValue(SearchTextProperty); }
            set { SetValue(SearchTextProperty, value); }
        }

        /// <summary>
        /// Static constructor for establishing the required default style and registrying the SearchTextProperty
        /// dependency property.
        /// </summary>
        static SearchBoxMenuItem()
        {
            // Registered without metadata, so SearchText defaults to null and is not two-way by
            // default; callers binding it must set Mode explicitly.
            SearchTextProperty = DependencyProperty.Register("SearchText", typeof(string), typeof(SearchBoxMenuItem));
            // Points the default style key at this type so the themed template supplying
            // PART_SearchBox is applied instead of the plain MenuItem template.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(SearchBoxMenuItem),
                new FrameworkPropertyMetadata(typeof(SearchBoxMenuItem)));
        }

        /// <summary>
        /// On visual application of the control template, bind the search box reference.
        /// </summary>
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            // The result is null when the template lacks a TextBox named PART_SearchBox; any use
            // of searchBox must allow for that.
            searchBox = (TextBox) GetTemplateChild(SearchBoxPartName);
        }

        /// <summary>
        /// The search box name for WPF binding discovery.
        /// </summary>
        public const string SearchBoxPartName = "PART_SearchBox";
    }
}
