/*
 * Adapts an IPropertySheetBox by forwarding every call unchanged to the instance passed to the
 * constructor. The constructor does not check for null, so a null box only fails with a
 * NullReferenceException on the first forwarded call.
 */
using System.Drawing;
using Lanbedex.Dralelix.Common;
using Lanbedex.Dralelix.Common.ReferenceGroup.Interfaces;
using Lanbedex.Dralelix.Common.PlatformIndependent.SerialisationObjects;

namespace Lanbedex.Dralelix.BusinessObjectModel.Interfaces
{
    /// <summary>
    /// Summary description for BMPropertySheetBox.
    /// </summary>
    public class BMPropertySheetBox
    {
        public BMPropertySheetBox(IPropertySheetBox box)
        {
            m_propertySheetBox = box;
        }

        /// <summary>
        /// The wrapped box fills the out rectangle, and the caller receives it as is.
        /// </summary>
        public void GetDimensions(out System.Drawing.Rectangle boxRectangle)
        {
            m_propertySheetBox.GetDimensions(out boxRectangle);
        }

        public bool FillMode()
        {
            return m_propertySheetBox.FillMode();
        }

        public Color FillColourDayMode()
        {
            return m_propertySheetBox.FillColourDayMode();
        }

        public Color FillColourNightMode()
        {
            return m_propertySheetBox.FillColourNightMode();
        }

        #region Private member variables

        private IPropertySheetBox m_propertySheetBox;

        #endregion
    }
}
