/*
 * Serializable property message pairing the inherited property name with a Value string.
 */
using System;

namespace ch.renrinix.mountainduck.windows.Messages
{
    [Serializable]
    public class UpdatePropertyMessage : PropertyMessage
    {
        public string Value { get; set; }
    }
}
