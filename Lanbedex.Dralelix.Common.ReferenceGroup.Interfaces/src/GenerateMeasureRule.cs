/*
 * Holds one rule used when a derived measure is generated: an integer code picking the transaction
 * object to read, the attribute to take from it, and a constant multiplier and a constant
 * addition. Rule lists of this type come back from IGenerateMeasureDefinition.GetRuleSet, keyed by
 * source measure. All four values are plain get/set properties with no checks.
 */
namespace Lanbedex.Dralelix.Common.ReferenceGroup.Interfaces
{
    public class GenerateMeasureRule
    {
        /// <summary>
        /// Codes meant for TransactionObject; neither the constructor nor the setter limits the
        /// stored integer to these eight values.
        /// </summary>
        public const int GENMEAS_NOTRANSACTIONOBJECT = 0;
        public const int GENMEAS_SOURCE = 1;
        public const int GENMEAS_DESTN = 2;
        public const int GENMEAS_EQUIPMENT = 3;
        public const int GENMEAS_PRIMARYEQUIPMENT = 4;
        public const int GENMEAS_PRIMARYSTATUS = 5;
        public const int GENMEAS_MEASURE = 6;
        public const int GENMEAS_MATERIAL = 7;

        private int m_transactionObject;
        private string m_attributeName;
        private double m_constantMultiplier;
        private double m_constantAddition;

        /// <summary>
        /// The defaults are the neutral values for their operations: multiplying by 1 and adding 0
        /// leave a number unchanged, and the transaction object starts at the no-object code.
        /// </summary>
        public GenerateMeasureRule()
        {
            m_attributeName = "";
            m_constantMultiplier = 1;
            m_constantAddition = 0;
            m_transactionObject = GENMEAS_NOTRANSACTIONOBJECT;
        }

        /// <summary>
        /// Stores the arguments as given, with no validation, so a null attributeName stays null
        /// rather than becoming the default constructor's empty string.
        /// </summary>
        public GenerateMeasureRule(int transactionObject, string attributeName, double constantMultiplier, double constantAddition)
        {
            m_attributeName = attributeName;
            m_constantMultiplier = constantMultiplier;
            m_transactionObject = transactionObject;
            m_constantAddition = constantAddition;
        }

        public int TransactionObject
        {
            get
            {
                return m_transactionObject;
            }
            set
            {
                m_transactionObject = value;
            }
        }

        public string AttributeName
        {
            get
            {
                return m_attributeName;
            }
            set
            {
                m_attributeName = value;
            }
        }
        public double ConstantMultiplier
        {
            get
            {
                return m_constantMultiplier;
            }
            set
            {
                m_constantMultiplier = value;
            }
        }
        public double ConstantAddition
        {
            get
            {
                return m_constantAddition;
            }
            set
            {
                m_constantAddition = value;
            }
        }
    }
}
