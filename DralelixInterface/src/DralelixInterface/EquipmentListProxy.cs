/*
 * Forwards business objects added to a model into a native equipment list, passing on only haul
 * units. Release nulls the parent pointer, and after that added objects are ignored.
 */
namespace DralelixInterface
{
    using Lanbedex.Dralelix.BusinessObjectModel.Interfaces;
    using Lanbedex.Dralelix.Common;
    internal class EquipmentListProxy
    {
        public unsafe DralelixEquipmentList* m_pParent;

        public IBusinessModelReader m_model;

        public string m_sType;

        public unsafe EquipmentListProxy(DralelixEquipmentList* pParent, IBusinessModelReader pPoolReader)
        {
            m_pParent = pParent;
            m_model = pPoolReader;
        }

        public unsafe void Release()
        {
            m_pParent = null;
        }

        public unsafe void OnBusinessObjectAdded(IBusinessModel model, BusinessObjectType classification, IBusinessObjectReader businessObject)
        {
            if (classification == BusinessObjectType.haulUnit)
            {
                DralelixEquipmentList* parent = this.m_pParent;
                // The pointer is read into a local once, so the null check and the call use the
                // same value.
                if (parent != null)
                {
                    Module1.AddEquipment(parent, businessObject);
                }
            }
        }

    }
}
