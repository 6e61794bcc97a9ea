/*
 * Renders results as indented text: the result name, each node prefixed with "-", each child node
 * with "--", and a blank line after each result.
 */
using System.Collections.Generic;
using System.Text;

namespace ch.renrinix.mountainduck.windows.Reporting
{
    public static class ManagementInfoResultMapper
    {
        public static string CreateStringList(IEnumerable<ManagementInfoResult> results)
        {
            var sb = new StringBuilder();

            foreach (var result in results)
            {
                sb.AppendLine(result.Name);
                foreach (var node in result.Nodes)
                {
                    sb.AppendLine("-" + node);

                    // Every child node is written under each top-level node, so two nodes print
                    // the full child list twice.
                    foreach (var child in result.ChildResults)
                    {
                        foreach (var childNode in child.Nodes)
                        {
                            sb.AppendLine("--" + childNode);
                        }
                    }
                }
                sb.AppendLine();
            }

            return sb.ToString();
        }
    }
}
