/*
 * Serializable message carrying an OAuth state and code; the constructor takes state first, then
 * code.
 */
using System;

namespace ch.renrinix.mountainduck.windows.Messages
{
    [Serializable]
    public class OAuthMessage : Message
    {
        public string Code { get; set; }
        public string State { get; set; }

        public OAuthMessage(string state, string code)
        {
            State = state;
            Code = code;
        }
    }
}
