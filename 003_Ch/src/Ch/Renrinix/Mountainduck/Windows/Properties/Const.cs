/*
 * Fixed identifier constants; PRODUCT_UUID supplies the application.productuuid preference
 * default.
 */
namespace ch.renrinix.mountainduck.windows.Properties
{
    public static class Const
    {
        public const string AUMID = "com.mellera.folder.Mellera Cloud Folder";
        public const string TOAST_UUID = "0ba7a036-14ea-4caa-9b6c-cbef824846d4";
        public const string PRODUCT_UUID = "0ba7a036-14ea-4caa-9b6c-cbef824846d4";
    }
}
