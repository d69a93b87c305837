using System;

namespace DralelixInterface
{
    internal partial class ReferenceDataProxy
    {
        // Passed on to the host's observer until Release clears it.
        private unsafe void OnReferenceGroupObjectChanged(string referenceGroupName, string referenceGroupType, long referenceGroupVersion)
        {
            IReferenceDataObserver* pParent = m_pParent;
            if (pParent != null)
            {
                pParent->OnReferenceGroupObjectChanged(referenceGroupName, referenceGroupType, referenceGroupVersion);
            }
        }

        /// <summary>
        /// The field is copied once, so the null check and the call see the same pointer even if
        /// Release clears the field in between.
        /// </summary>
        private unsafe void OnReferenceGroupMajorVersionPublished(long majorVersionNumber, DateTime publishTime)
        {
            IReferenceDataObserver* pParent = m_pParent;
            if (pParent != null)
            {
                pParent->OnReferenceGroupMajorVersionPublished(majorVersionNumber, publishTime);
            }
        }
    }
}
