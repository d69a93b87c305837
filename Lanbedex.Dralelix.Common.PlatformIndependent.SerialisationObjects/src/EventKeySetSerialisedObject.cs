namespace Lanbedex.Dralelix.Common.PlatformIndependent.SerialisationObjects
{
    using System;

    /// <summary>
    /// Event key set serialised object
    /// </summary>
    [Serializable]
    public class EventKeySetSerialisedObject
    {
        /// <summary>
        /// Event key array
        /// </summary>
        private long[] eventKeysArray;

        /// <summary>
        /// Gets or sets the event key array
        /// </summary>
        public long[] EventKeyArray
        {
            get
            {
                return eventKeysArray;
            }

            set
            {
                // The array is stored by reference, so the caller's later edits change this object
                // too.
                eventKeysArray = value;
            }
        }
    }
}
