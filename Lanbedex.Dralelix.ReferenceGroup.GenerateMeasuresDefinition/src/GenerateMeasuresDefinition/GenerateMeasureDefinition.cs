/*
 * Holds, for one derived measure, the rule lists keyed by the source measure codes it can be
 * generated from. AddSourceMeasure fills the map and replaces any earlier entry for the same code.
 * DoesSourceMeasureApply, GetRuleSet and GetSourceMeasureCodes read the map back. The derived
 * measure code is set by the constructor but can be reassigned through DerivedMeasure. Writes lock
 * on the dictionary itself; the read methods take no lock.
 */
using System;
using System.Collections.Generic;
using Lanbedex.Dralelix.Common;
using Lanbedex.Dralelix.Common.ReferenceGroup.Interfaces;

namespace Lanbedex.Dralelix.ReferenceGroup.GenerateMeasuresDefinition
{
    public class GenerateMeasureDefinition : IGenerateMeasureDefinition
    {
        string m_derivedMeasureCode;
        // SourceMeasureDefinition
        Dictionary<string, List<GenerateMeasureRule>> m_sourceMeasureDefinitions;

        public GenerateMeasureDefinition(string derivedMeasureCode)
        {
            m_derivedMeasureCode =  derivedMeasureCode;
            m_sourceMeasureDefinitions = new Dictionary<string, List<GenerateMeasureRule>>();
        }

        #region IGenerateMeasureDefinition Members


        public string DerivedMeasure
        {
            get
            {
                return m_derivedMeasureCode;
            }
            set
            {
                m_derivedMeasureCode = value;
            }
        }

        public void AddSourceMeasure(string sourceMeasureCode, List<GenerateMeasureRule> rules)
        {
            try
            {
                lock (m_sourceMeasureDefinitions)
                {
                    // a source measure might already exist in the dralelix source - if so then remove it
                    // any reference group addeed last in the ref group order wins
                    if (m_sourceMeasureDefinitions.ContainsKey(sourceMeasureCode))
                    {
                        // Dictionary.Add throws on a duplicate key, so the old entry has to be
                        // removed before the new list goes in.
                        m_sourceMeasureDefinitions.Remove(sourceMeasureCode);
                    }
                    m_sourceMeasureDefinitions.Add(sourceMeasureCode, rules);
                }
            }
            catch (Exception e)
            {
                // Any failure, such as a null code rejected by the dictionary, is traced here and
                // then passed on to the caller.
                MMTrace.TraceError("Error storing GenerateMeasure rule sets to dictionary: " + e.Message);
                throw e;
            }
        }
        public bool DoesSourceMeasureApply(string sourceMeasureCode)
        {
            return m_sourceMeasureDefinitions.ContainsKey(sourceMeasureCode);
        }

        /// <summary>
        /// On a hit, ruleSet is the same list object that AddSourceMeasure stored, so changing it
        /// changes the stored rules. On a miss, ruleSet is a new empty list and the result is
        /// false, so a miss never hands back null.
        /// </summary>
        public bool GetRuleSet(string sourceMeasureCode, out List<GenerateMeasureRule> ruleSet)
        {
            ruleSet = new List<GenerateMeasureRule>();
            if (m_sourceMeasureDefinitions.ContainsKey(sourceMeasureCode))
            {
                ruleSet = m_sourceMeasureDefinitions[sourceMeasureCode];
                return true;
            }
            return false;
        }
        /// <summary>
        /// Copies the keys into a new list, so the caller can change that list without touching the
        /// map.
        /// </summary>
        public void GetSourceMeasureCodes(out List<string> sourceMeasureCodes)
        {
            sourceMeasureCodes = new List<string>();
            foreach (string sourceCode in m_sourceMeasureDefinitions.Keys)
            {
                sourceMeasureCodes.Add(sourceCode);
            }
        }
        #endregion
    }
}
