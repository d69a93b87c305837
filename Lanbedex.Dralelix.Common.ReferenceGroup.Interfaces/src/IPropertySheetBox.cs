/*
 * A rectangle on a property sheet, with a fill flag and separate day and night fill colours.
 */
using System.Drawing;

namespace Lanbedex.Dralelix.Common.ReferenceGroup.Interfaces
{
    public interface IPropertySheetBox
    {
        void GetDimensions(out Rectangle boxRectangle);
        bool FillMode();
        System.Drawing.Color FillColourDayMode();
        System.Drawing.Color FillColourNightMode();


    }
}
