/*
 * Serializable message carrying a single settable Uri string, with no constructor.
 */
using System;

namespace ch.renrinix.mountainduck.windows.Messages
{
    [Serializable]
    public class QuickConnectMessage : Message
    {
        public string Uri { get; set; }
    }
}
