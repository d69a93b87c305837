/*
 * Wraps a native equipment object and owns the Windows critical section it shares with that
 * object. The constructor allocates and initialises the section and stores its pointer on the
 * native equipment. Dispose(true) deletes and frees the section, then nulls the field so that a
 * second Dispose does nothing.
 */
namespace DralelixInterface
{
    using Lanbedex.Dralelix.BusinessObjectModel.Interfaces;
    using Lanbedex.Dralelix.Common;

    using System;
    using System.Collections.Generic;
    using System.Runtime.InteropServices;

    internal class DralelixEquipmentProxy : IDisposable
    {
        /// <summary>
        /// Allocated with Module1.@new and released with Module1.delete; null after disposal.
        /// </summary>
        private unsafe _RTL_CRITICAL_SECTION* m_pCriticalSection;

        private unsafe DralelixEquipment* m_pEquipment;

        private IBusinessObjectReader m_businessObject;

        private BMPropertySheet m_bmPropSheet;

        private Dictionary<string, IBMProperty> m_pPropertyMap;

        /// <summary>
        /// Creates the equipment's critical section and hands it to the native equipment, which
        /// holds it while the host reads values and while changes are passed on.
        /// </summary>
        public unsafe DralelixEquipmentProxy(DralelixEquipment* pEquipment)
        {
            m_pEquipment = pEquipment;
            m_pCriticalSection = (_RTL_CRITICAL_SECTION*)Module1.@new(sizeof(_RTL_CRITICAL_SECTION));
            Module1.InitializeCriticalSection(m_pCriticalSection);
            pEquipment->m_pCriticalSection = m_pCriticalSection;
        }

        private unsafe void DestroyCriticalSection()
        {
            Module1.DeleteCriticalSection(this.m_pCriticalSection);
            Module1.delete((void*)this.m_pCriticalSection);
        }

        protected virtual unsafe void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            // Only the explicit path, with disposing true, frees the section; the null check makes
            // repeated calls harmless.
            if (disposing && this.m_pCriticalSection != null)
            {
                Module1.DeleteCriticalSection(this.m_pCriticalSection);
                Module1.delete((void*)this.m_pCriticalSection);
                this.m_pCriticalSection = null;
            }
        }
        public void Dispose()
        {
            Dispose(true);
            // The native section has already been released, so finalization is suppressed.
            GC.SuppressFinalize(this);
        }
    }
}
