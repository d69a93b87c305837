namespace Lanbedex.Dralelix.Common.PlatformIndependent.SerialisationObjects
{
    using System;
    using System.Collections;

    /// <summary>
    /// Event Key Set Class
    /// </summary>
    [Serializable]
    public class EventKeySet : ArrayList
    {
        #region Constructors
        /// <summary>
        /// Initializes a new instance of the EventKeySet class.
        /// </summary>
        public EventKeySet()
            : base()
        {
        }

        /// <summary>
        /// Initializes a new instance of the EventKeySet class.
        /// </summary>
        /// <param name="c">Array list</param>
        public EventKeySet(ICollection c)
            : base(c)
        {
        }
        #endregion
    }
}
