/*
 * Constant English label texts: one introducing support contact details, one asking for an account
 * of what led to an exception.
 */
namespace ch.renrinix.mountainduck.windows.Reporting
{
    public static class DefaultLabelMessages
    {
        public const string DefaultContactMessageTop = "The following details can be used to obtain support for this application";
        public const string DefaultExplanationLabel = "Please enter a brief explanation of events leading up to this exception";
    }
}
