/*
 * Holds one rectangular box with a day and a night fill colour and a fill flag; the constructor
 * normalises its inputs once, and the other members only hand the stored values back.
 */
using System;
using System.Drawing;

namespace Lanbedex.Dralelix.ReferenceGroup.PropertySheetGroup
{
    public class PropertySheetBox : Lanbedex.Dralelix.Common.ReferenceGroup.Interfaces.IPropertySheetBox
    {
		#region private member variables
		private System.Drawing.Rectangle m_rectangle;
        private System.Drawing.Color m_dayColour;
        private System.Drawing.Color m_nightColour;
        private System.Boolean m_fillMode;
		#endregion

		public PropertySheetBox(System.Int32 left,
								System.Int32 top,
								System.Int32 right,
								System.Int32 bottom,
								System.Drawing.Color dayColour,
								System.Drawing.Color nightColour,
								System.Boolean fillMode)
		{
            try
            {
                // A reversed or zero width becomes a width of one. For example, left 10 and right
                // 5 gives right 11 and so a width of 1. The height follows the same rule below.
                if (right <= left)
                {
                    right = left + 1;
                }
                if (bottom <= top)
                {
                    bottom = top + 1;
                }
                // The alpha of each colour is replaced with 255, so a stored fill colour is fully
                // opaque whatever alpha the caller passed.
                m_dayColour = System.Drawing.Color.FromArgb(255, dayColour);
                m_nightColour = System.Drawing.Color.FromArgb(255, nightColour);
                m_fillMode = fillMode;

                m_rectangle = new Rectangle(left, top, right - left, bottom - top);
            }
            catch (Exception)
            {
            }
        }

		#region BoundingRectangle method
		/// <summary>
		/// Rectangle is a struct, so the caller receives a copy and cannot change the stored box
		/// through it.
		/// </summary>
		public void GetDimensions(out System.Drawing.Rectangle boxRectangle)
		{
			boxRectangle = m_rectangle;
        }
		#endregion
		#region FillMode method
		public System.Boolean FillMode()
		{
			return m_fillMode;
        }
		#endregion

		#region FillColourDayMode method
		public System.Drawing.Color FillColourDayMode()
		{
            return m_dayColour;
        }
		#endregion

		#region FillColourNightMode method
		public System.Drawing.Color FillColourNightMode()
		{
            return m_nightColour;
        }
		#endregion
    }

}
