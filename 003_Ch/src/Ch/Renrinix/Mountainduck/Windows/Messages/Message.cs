/*
 * Abstract, member-free serializable base from which every message class here derives.
 */
using System;

namespace ch.renrinix.mountainduck.windows.Messages
{
    [Serializable]
    public abstract class Message
    {
    }
}
