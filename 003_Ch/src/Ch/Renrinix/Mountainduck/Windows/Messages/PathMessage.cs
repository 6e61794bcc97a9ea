/*
 * Abstract serializable message base holding one settable path string, which the constructor sets.
 */
using System;

namespace ch.renrinix.mountainduck.windows.Messages
{
    [Serializable]
    public abstract class PathMessage : Message
    {
        public string Path { get; set; }

        public PathMessage(string path)
        {
            Path = path;
        }
    }
}
