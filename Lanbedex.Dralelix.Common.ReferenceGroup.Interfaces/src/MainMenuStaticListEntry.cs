using System.Collections.Generic;

namespace Lanbedex.Dralelix.Common.ReferenceGroup.Interfaces
{
    /// <summary>
    /// One entry of a screen's static list: the text shown (default and per locale) and the value
    /// returned when it is chosen.
    /// </summary>
    public class MainMenuStaticListEntry
    {
        private SortedList<string, string> m_localisedDisplayText = new SortedList<string, string>();

        public string ScreenId { get; set; }
        public long StaticListSequence { get; set; }
        public string DisplayValue { get; set; }
        public string ReturnValueText { get; set; }
        public double ReturnValueNumeric { get; set; }

        public void GetLocalisedDisplayTextList(out SortedList<string, string> localisedDisplayText)
        {
            localisedDisplayText = m_localisedDisplayText;
        }

        public void SetLocalisedDisplayTextList(SortedList<string, string> localisedDisplayText)
        {
            m_localisedDisplayText = localisedDisplayText;
        }
    }
}
