// Stand-in for the log4j library (StringFormattedMessage: a message in printf form).
namespace org.apache.logging.log4j.message
{
    public class StringFormattedMessage
    {
        private readonly string format;
        private readonly object[] arguments;

        public StringFormattedMessage(string format, params object[] arguments)
        {
            this.format = format;
            this.arguments = arguments;
        }

        public override string ToString()
        {
            int i = 0;
            // Fills only %s and %d, unlike log4j, which uses String.format.
            return System.Text.RegularExpressions.Regex.Replace(format, "%[sd]", m => i < arguments.Length ? System.Convert.ToString(arguments[i++]) : m.Value);
        }
    }
}
