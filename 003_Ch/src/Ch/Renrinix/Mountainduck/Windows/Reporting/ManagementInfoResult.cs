/*
 * A named node for system-information reports: Nodes holds its display strings and ChildResults
 * holds nested results. Filter narrows the first child's entries to chosen property names.
 */
using System.Collections.Generic;

namespace ch.renrinix.mountainduck.windows.Reporting
{
    public class ManagementInfoResult
    {
        private readonly string _name;
        private readonly List<ManagementInfoResult> _childResults = new List<ManagementInfoResult>();
        private readonly List<string> _nodes = new List<string>();

        public ManagementInfoResult(string name)
        {
            _name = name;
        }

        public List<ManagementInfoResult> ChildResults => _childResults;

        public string Name => _name;

        public List<string> Nodes => _nodes;

        public void AddChildren(IEnumerable<ManagementInfoResult> children)
        {
            ChildResults.AddRange(children);
        }

        public void AddNode(string node)
        {
            _nodes.Add(node);
        }

        /// <summary>
        /// Keeps only entries in ChildResults[0] whose text contains a filter string followed by "
        /// = ", in their original order, and returns this for chaining; e.g. "Name" keeps "Name =
        /// PC1" and, as a plain substring match, also "UserName = x". Other children are untouched,
        /// and a result with no children throws.
        /// </summary>
        public ManagementInfoResult Filter(string[] filterStrings)
        {
            var filteredNodes = new List<string>();
            foreach (var node in ChildResults[0].Nodes)
            {
                foreach (var filterString in filterStrings)
                {
                    if (node.Contains(filterString + " = "))
                    {
                        filteredNodes.Add(node);
                        break;
                    }
                }
            }

            ChildResults[0].Clear();
            ChildResults[0].AddRange(filteredNodes);
            return this;
        }

        private void AddRange(IEnumerable<string> nodes)
        {
            _nodes.AddRange(nodes);
        }

        private void Clear()
        {
            _nodes.Clear();
        }
    }
}
