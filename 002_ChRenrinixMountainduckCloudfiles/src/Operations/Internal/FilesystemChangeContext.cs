namespace Ch.Renrinix.Mountainduck.Cloudfiles.Operations.Internal
{
    [global::System.Text.Json.Serialization.JsonSerializable(typeof(global::Ch.Renrinix.Mountainduck.Cloudfiles.Operations.Internal.FilesystemChange))]
    internal partial class FilesystemChangeContext : global::System.Text.Json.Serialization.JsonSerializerContext
    {
    }
}
