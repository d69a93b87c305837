using System;

namespace Lanbedex.Dralelix.Common.PlatformIndependent.SerialisationObjects
{
    public class CommsVersion
    {
        // Previous versions held in the version control revision history.
        // Version: increment when change to comms interface

        private const int VERSION = 8;

        public static int Version
        {
            get { return VERSION; }
        }

    }
}
