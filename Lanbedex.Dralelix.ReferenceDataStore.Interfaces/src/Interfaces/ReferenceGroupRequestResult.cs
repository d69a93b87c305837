namespace Lanbedex.Dralelix.ReferenceDataStore.Interfaces
{
    /// <summary>
    /// Holds only the result enum; every store call that reports an outcome returns one of its
    /// values rather than throwing.
    /// </summary>
    public class ReferenceGroupRequestResult
    {
      

        /// <summary>
        /// Success is the first member and so the default value of a freshly declared result;
        /// callers must assign a real outcome before returning.
        /// </summary>
        public enum RefGroupRequest
        {
            /// <summary>
            /// Reference group retrieval was successful including majorversion and reference group
            /// retrieval
            /// </summary>
            Success,
            /// <summary>
            /// Generic failure
            /// </summary>
            Failure,
            /// <summary>
            /// Reference group requested was missing from the reference group store
            /// </summary>
            MissingReferenceGroup,
            /// <summary>
            /// There is no local major version
            /// </summary>
            NoLocalMajorVersion,
            /// <summary>
            /// There was a failure retrieving the major version
            /// </summary>
            FailedRetrievingMajorVersion,
            /// <summary>
            /// THere was a failure retrieving the minor version
            /// </summary>
            FailedRetrievingMinorVersion,
            /// <summary>
            /// Reference group object was invalid due to an invalid transport package
            /// </summary>
            ReferenceGroupInvalid,
            /// <summary>
            /// Reference group assembly is missing the refernce group requested
            /// </summary>
            MissingReferenceGroupAssembly,
            /// <summary>
            /// The store's tables were upgraded to the current structure during initialisation
            /// </summary>
            tablesUpgraded,
            /// <summary>
            /// A new production map was published that needs reference groups not yet stored
            /// </summary>
            newProductionMapPublished,
        }
    }
}
