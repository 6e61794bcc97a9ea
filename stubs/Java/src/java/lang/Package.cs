// Stand-in for the Java runtime (java.lang.Package: the version of the library that holds a class).
namespace java.lang
{
    public sealed class Package
    {
        private readonly global::System.Reflection.Assembly assembly;

        public Package(global::System.Reflection.Assembly assembly)
        {
            this.assembly = assembly;
        }

        public string getImplementationVersion() => assembly.GetName().Version?.ToString();
    }
}
