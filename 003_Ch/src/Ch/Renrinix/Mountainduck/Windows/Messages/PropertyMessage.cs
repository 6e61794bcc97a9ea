/*
 * Abstract serializable message base holding one settable property name string.
 */
using System;

namespace ch.renrinix.mountainduck.windows.Messages
{
    [Serializable]
    public abstract class PropertyMessage : Message
    {
        public string Property { get; set; }
    }
}
