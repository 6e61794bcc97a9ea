/*
 * Serializable message with no fields; its type is its whole payload.
 */
using System;

namespace ch.renrinix.mountainduck.windows.Messages
{
    [Serializable]
    public class HeloMessage : Message
    {
    }
}
