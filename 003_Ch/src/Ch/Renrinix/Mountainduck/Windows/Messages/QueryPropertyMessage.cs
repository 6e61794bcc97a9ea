/*
 * Serializable property message adding nothing to the inherited property name.
 */
using System;

namespace ch.renrinix.mountainduck.windows.Messages
{
    [Serializable]
    public class QueryPropertyMessage : PropertyMessage
    {
    }
}
