/*
 * Serializable message carrying only the path string inherited from PathMessage.
 */
using System;

namespace ch.renrinix.mountainduck.windows.Messages
{
    [Serializable]
    public class ProfileMessage : PathMessage
    {
        public ProfileMessage(string path) : base(path)
        {
        }
    }
}
