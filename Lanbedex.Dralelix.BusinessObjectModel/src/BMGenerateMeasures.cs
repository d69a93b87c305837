using System;
using System.Collections.Generic;
using Lanbedex.Dralelix.BusinessObjectModel.Interfaces;
using Lanbedex.Dralelix.Common;
using Lanbedex.Dralelix.Common.ReferenceGroup.Interfaces;

namespace Lanbedex.Dralelix.BusinessObjectModel
{
    /// <summary>
    /// class BMGenerateMeasures 
    /// implementation of the Generate Measures logic
    /// </summary>
    public class BMGenerateMeasures
    {
        /// <summary>
        /// The generate measure definitions
        /// </summary>
        Dictionary<string, IGenerateMeasureDefinition> m_generateMeasureDefinitions;

        /// <summary>
        /// Public constructor
        /// </summary>
        public BMGenerateMeasures()
        {
            m_generateMeasureDefinitions = new Dictionary<string, IGenerateMeasureDefinition>();
        }

        /// <summary>
        /// setter to allow us to (re)Set the generate measures definition that we will use for calculations
        /// </summary>
        /// <param name="refGroup"></param>
        public void SetGenerateMeasureReferenceGroup(IGenerateMeasuresReferenceGroup refGroup)
        {
            // The definitions are replaced as a whole, so after this call only the new reference
            // group is used.
            m_generateMeasureDefinitions.Clear();

            List<IGenerateMeasureDefinition> measureDefinitions = null;
            refGroup.GetGenerateMeasureDefinitions(out measureDefinitions);

            foreach (IGenerateMeasureDefinition measureDef in measureDefinitions)
            {
                // Definitions are keyed by derived measure code. Two definitions for the same
                // derived measure make Add throw, and the dictionary is left partly filled.
                m_generateMeasureDefinitions.Add(measureDef.DerivedMeasure, measureDef);
            }
        }

        /// <summary>
        /// Givena derivedMeasure, indicate the source codes the value depends upon.
        /// </summary>
        /// <param name="generatedMeasureCode"></param>
        /// <param name="sourceMeasureCodes"></param>
        public void GetRelevantSourceMeasureCodes(string generatedMeasureCode, out List<string> sourceMeasureCodes)
        {
            sourceMeasureCodes = new List<string>();
            // An unknown generated code gives an empty list rather than an error.
            if (m_generateMeasureDefinitions.ContainsKey(generatedMeasureCode))
            {
                IGenerateMeasureDefinition def = m_generateMeasureDefinitions[generatedMeasureCode];
                def.GetSourceMeasureCodes(out sourceMeasureCodes);
            }
        }

        /// <summary>
        /// Given a source measure code, find all the derived measure codes that will change when 
        /// the source is modified
        /// </summary>
        /// <param name="sourceCode"></param>
        /// <param name="derivedCodes"></param>
        public void GetDerivedMeasureCodes(string sourceCode, out List<string> derivedCodes)
        {
            // Only the first level is returned: measures derived from the results themselves are
            // not included.
            derivedCodes = new List<string>();
            List<string> tempList = null;
            foreach (IGenerateMeasureDefinition def in m_generateMeasureDefinitions.Values)
            {
                def.GetSourceMeasureCodes(out tempList);
                if (tempList.Contains(sourceCode))
                {
                    if (!derivedCodes.Contains(def.DerivedMeasure))
                    {
                        derivedCodes.Add(def.DerivedMeasure);
                    }
                }
            }
        }

        /// <summary>
        /// recursive function to get all applicable derived measure codes that will change when the source is modified.
        /// </summary>
        /// <param name="sourceCode">The source code.</param>
        /// <param name="derivedCodes">The derived codes.</param>
        /// <param name="numberOfRecursions">The number of recursions.</param>
        private void GetDerivedMeasureCodesRecursive(string sourceCode, ref List<string> derivedCodes, int numberOfRecursions)
        {
            // The depth cap stops runaway recursion in cyclic definitions. The derivedCodes check
            // already stops any code being added or visited twice, so the cap limits chain length
            // to about 21 levels.
            if (numberOfRecursions > 20) //  just to ensure we are no stuck in a loop - should only be a problem get we have some terrible data definitions
            {
                return;
            }

            numberOfRecursions++;

            List<string> tempList = null;
            foreach (IGenerateMeasureDefinition def in m_generateMeasureDefinitions.Values)
            {
                def.GetSourceMeasureCodes(out tempList);

                if (tempList.Contains(sourceCode))
                {
                    if (!derivedCodes.Contains(def.DerivedMeasure))
                    {
                        derivedCodes.Add(def.DerivedMeasure);
                        // Recursion happens only for newly found codes, which guarantees that a
                        // cycle such as A to B to A ends.
                        GetDerivedMeasureCodesRecursive(def.DerivedMeasure, ref derivedCodes, numberOfRecursions);
                    }
                }
            }
        }

        /// <summary>
        /// Calculates the generated measure.
        /// </summary>
        /// <param name="eventTime">The event time.</param>
        /// <param name="businessObject">The business object.</param>
        /// <param name="sourceMeasureCode">The source measure code.</param>
        /// <param name="sourceMeasureValue">The source measure value.</param>
        /// <param name="generatedMeasureCode">The generated measure code.</param>
        /// <param name="generatedMeasureValue">The generated measure value.</param>
        /// <returns>success</returns>
        public bool CalculateGeneratedMeasure(DateTime eventTime, BusinessObject businessObject, string sourceMeasureCode, double sourceMeasureValue, string generatedMeasureCode, out double generatedMeasureValue)
        {
            generatedMeasureValue = 0;

            try
            {
                if (!m_generateMeasureDefinitions.ContainsKey(generatedMeasureCode))
                {
                    return false;
                }

                if (businessObject == null)
                {
                    return false;
                }

                IGenerateMeasureDefinition generateMeasureDef = m_generateMeasureDefinitions[generatedMeasureCode];

                List<GenerateMeasureRule> rules = null;
                // No rule set for this source measure means the derived value cannot be produced
                // from it, so false is returned and the output stays 0.
                if (!generateMeasureDef.GetRuleSet(sourceMeasureCode, out rules))
                {
                    return false;
                }

                // Rules are applied in list order, and each rule multiplies then adds. For
                // example, source 10 with rule (attr 2, ×3, +1) and then rule (attr 1, ×1, +5)
                // gives 10×2×3+1=61 and then 61×1×1+5=66.
                double value = sourceMeasureValue;
                double variableValue = 1;
                foreach (GenerateMeasureRule rule in rules)
                {
                    variableValue = businessObject.GetTransactionObjectAttributeValue(eventTime, rule.TransactionObject, sourceMeasureCode, rule.AttributeName);
                    value = value * variableValue * rule.ConstantMultiplier;
                    value += rule.ConstantAddition;
                }

                generatedMeasureValue = value;

                return true;
            }
            catch (Exception ee)
            {
                MMDebug.Assert(false, ee.ToString());
                // The assert shows the error in debug builds, and the bare throw keeps the
                // original stack for callers.
                throw;
            }
        }
    }
}
