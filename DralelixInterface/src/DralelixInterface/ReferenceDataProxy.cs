/*
 * Connects a native reference data observer to the reference data reader taken from the client
 * layer object builder loader. The constructor attaches handlers for changed group objects and for
 * published major versions. Release nulls the observer pointer and detaches the same two handlers.
 */
using Lanbedex.Dralelix.ClientLayerObjectBuilder.Loader;
using Lanbedex.Dralelix.ReferenceDataStore.Interfaces;
namespace DralelixInterface
{
    internal partial class ReferenceDataProxy
    {
        /// <summary>
        /// Native observer supplied by the caller; null after Release.
        /// </summary>
        private unsafe IReferenceDataObserver* m_pParent;

        private IReferenceDataReader m_pReferenceReader;

        private string m_sType;

        public unsafe ReferenceDataProxy(IReferenceDataObserver* pParent)
        {
            m_pParent = pParent;

            m_pReferenceReader = ClientLayerObjectBuilderLoader.Instance().GetReferenceDataReaderInstance();
            m_pReferenceReader.OnReferenceGroupObjectChanged += new OnReferenceGroupObjectChangedDelegate(OnReferenceGroupObjectChanged);
            m_pReferenceReader.OnReferenceGroupMajorVersionPublished += new OnReferenceGroupMajorVersionPublishedDelegate(OnReferenceGroupMajorVersionPublished);
        }

        public unsafe void Release()
        {
            m_pParent = null;

            // New delegates over the same target and method compare equal, so these lines remove
            // the handlers attached in the constructor.
            m_pReferenceReader.OnReferenceGroupObjectChanged -= new OnReferenceGroupObjectChangedDelegate(OnReferenceGroupObjectChanged);
            m_pReferenceReader.OnReferenceGroupMajorVersionPublished -= new OnReferenceGroupMajorVersionPublishedDelegate(OnReferenceGroupMajorVersionPublished);
        }
    }
}
