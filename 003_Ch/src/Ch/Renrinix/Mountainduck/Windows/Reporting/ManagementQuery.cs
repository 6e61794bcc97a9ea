/*
 * Describes one WMI lookup: a report label, the WMI class to select from, and which property
 * labels each returned object.
 */
namespace ch.renrinix.mountainduck.windows.Reporting
{
    internal class ManagementQuery
    {
        private readonly string _name;
        private readonly string _queryText;

        private readonly bool _useNameAsDisplayField;

        /// <summary>
        /// Machine objects are labelled by their Name property, operating systems by Caption.
        /// </summary>
        public static readonly ManagementQuery Machine = new ManagementQuery("Machine", query: "Win32_ComputerSystem", useNameAsDisplayField:true);
        public static readonly ManagementQuery OperatingSystem = new ManagementQuery("Operating System", query: "Win32_OperatingSystem", useNameAsDisplayField:false);

        public ManagementQuery(string name, string query, bool useNameAsDisplayField)
        {
            _name = name;
            _useNameAsDisplayField = useNameAsDisplayField;
            _queryText = query;
        }

        /// <summary>
        /// Only two display fields are possible, chosen by the constructor flag.
        /// </summary>
        public string DisplayField => _useNameAsDisplayField ? "Name" : "Caption";

        public string Name => _name;

        public string QueryText => _queryText;
    }
}
