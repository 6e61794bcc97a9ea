/*
 * Builds a text listing of the assemblies the given assembly references, one line each with its
 * name and version.
 */
using System.Reflection;
using System.Text;

namespace ch.renrinix.mountainduck.windows.Reporting {
    public static class AssemblyReferenceDigger {
        public static string CreateReferencesString(Assembly assembly) {
            var sb = new StringBuilder();

            // Only the direct references recorded in the manifest are listed; nothing is loaded or
            // followed further.
            foreach(var refAssembly in assembly.GetReferencedAssemblies()) {
                sb.AppendLine($"{refAssembly.Name}, Version={refAssembly.Version}");
            }
            return sb.ToString();
        }
    }
}
