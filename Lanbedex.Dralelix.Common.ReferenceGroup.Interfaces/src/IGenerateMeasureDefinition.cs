/*
 * Maps source measure codes to rule sets that produce one derived measure; GetRuleSet returns a
 * bool alongside the list for that source.
 */
using System.Collections.Generic;

namespace Lanbedex.Dralelix.Common.ReferenceGroup.Interfaces
{
    public interface IGenerateMeasureDefinition
    {
        bool DoesSourceMeasureApply(string sourceMeasure);
        string DerivedMeasure
        {
            get;
            set;
        }
        bool GetRuleSet(string sourceMeasure, out List<GenerateMeasureRule> ruleSet);

        void GetSourceMeasureCodes(out List<string> sourceMeasureCodes);
    }
}
