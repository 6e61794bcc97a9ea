/*
 * Runs a WMI query for one ManagementQuery and turns the answer into a ManagementInfoResult: each
 * returned object adds its display-field value as a node and its property list as a child result.
 */
using System;
using System.Collections.Generic;
using System.Management;

namespace ch.renrinix.mountainduck.windows.Reporting
{
    internal static class ManagementObjectRetriever
    {
        public static ManagementInfoResult Retrieve(ManagementQuery sysInfoQuery)
        {
            // The query text is a WMI class name, giving e.g. SELECT * FROM Win32_OperatingSystem.
            using var searcher = new ManagementObjectSearcher(
                string.Format("SELECT * FROM {0}", sysInfoQuery.QueryText));
            var result = new ManagementInfoResult(sysInfoQuery.Name);

            using var managementObjects = searcher.Get();
            foreach (ManagementObject managementObject in managementObjects)
            {
                result.AddNode(managementObject.GetPropertyValue(sysInfoQuery.DisplayField).ToString().Trim());
                // Each returned object appends its own child results, so ChildResults grows by one
                // entry per object that has properties.
                result.AddChildren(GetChildren(sysInfoQuery, managementObject));
            }

            return result;
        }

        /// <summary>
        /// All properties go into one child named with a _Child suffix, created on the first
        /// property, so an object with no properties yields an empty list. Entries take the "Name =
        /// value" form that Filter matches, with null values as empty strings.
        /// </summary>
        private static IEnumerable<ManagementInfoResult> GetChildren(ManagementQuery query,
            ManagementBaseObject managementObject)
        {
            ManagementInfoResult result = null;
            ICollection<ManagementInfoResult> resultList = new List<ManagementInfoResult>();

            foreach (PropertyData property in managementObject.Properties)
            {
                if (result == null)
                {
                    result = new ManagementInfoResult(query.Name + "_Child");
                    resultList.Add(result);
                }

                result.Nodes.Add(string.Format("{0} = {1}", property.Name, Convert.ToString(property.Value)));
            }

            return resultList;
        }
    }
}
