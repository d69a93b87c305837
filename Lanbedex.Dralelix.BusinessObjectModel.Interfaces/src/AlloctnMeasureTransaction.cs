using System;
using System.Collections.Generic;
using Lanbedex.Dralelix.Common;
using Lanbedex.Dralelix.Common.PlatformIndependent.SerialisationObjects;

namespace Lanbedex.Dralelix.BusinessObjectModel.Interfaces
{
    /// <summary>
    /// This class provides the definition for the literal allocation measure transaction.  It is used to 
    /// return result sets to the the client packages.
    /// </summary>
    /// 
    public class AlloctnMeasureTransaction: IComparable
    {
        #region Private member variables

        /// <summary>
        /// String containing the time account key the measure transaction resides in.
        /// </summary>
        private string m_shKey;

        /// <summary>
        /// Event time of the measure transaction.
        /// </summary>
        private DateTime m_eventDateTime;

        /// <summary>
        /// Equipment to which the measure was performed for.
        /// </summary>
        private string m_equipmentCode;

        /// <summary>
        /// Primary equipment at the time of the measure to which the measure is attributed.
        /// </summary>
        private string m_primaryEquipment;

        /// <summary>
        /// Source code of the measure transaction
        /// </summary>
        private string m_sourceCode;

        /// <summary>
        /// Destination code of the measure transaction
        /// </summary>
        private string m_destnCode;

        /// <summary>
        /// Assigned destination code of the measure transaction
        /// </summary>
        private string m_assignedDestnCode;

        /// <summary>
        /// Haulage unit's material code at the time of the measure transaction
        /// if this was haulage or piggy back case.
        /// </summary>
        private string m_materialCode;

        /// <summary>
        /// Status of the equipment at the time of the transaction 
        /// </summary>
        private string m_primaryState;

        /// <summary>
        /// Primary operator for the equipment to which the measure transaction occurred for.
        /// </summary>
        private string m_primaryOperator;

        /// <summary>
        /// Measure transactions of the specific allocation equipment.
        /// </summary>
        private List<MeasureTransaction> m_measureTransactions;

        /// <summary>
        /// Defines the BO which the allocation budle originated from, this is sed in the case where a transaction
        /// is retun to a client as a part of packed payload / container object and the BO associated is important
        /// to know.
        /// </summary>
        private string m_originatingBusinessObjectCode;

        /// <summary>
        /// This holds any repair / fault status change to the transaction in the duration whilst the measure transaction
        /// was performed.
        /// </summary>
        private SerializableDictionary<DateTime, string> m_relatedRepairStates;

        /// <summary>
        /// This holds a list of SMU measurements related to the alloc measure transaction.
        /// </summary>
        private List<SMUMeasure> m_smuReadings;
        #endregion

        #region Public Method Section

        /// <summary>
        /// Default constructor for the allocation measure transaction class.
        /// </summary>
        public AlloctnMeasureTransaction()
        {
            // Empty strings instead of nulls let CompareTo call string.CompareTo on each field of
            // a default-constructed instance.
            m_relatedRepairStates = new SerializableDictionary<DateTime, string>();
            m_measureTransactions = new List<MeasureTransaction>();
            m_smuReadings = new List<SMUMeasure>();
            m_eventDateTime = DateTime.MinValue;
            m_equipmentCode = "";
            m_shKey = "";
            m_sourceCode = "";
            m_destnCode = "";
            m_assignedDestnCode = "";
            m_materialCode = "";
            m_primaryEquipment = "";
            m_primaryOperator = "";
            m_primaryState = "";
        }

        /// <summary>
        /// Constructor for the combine allocation measure transaction.
        /// </summary>
        /// <param name="transactionTime"> DateTime - Event time of the measure transaction</param>
        /// <param name="equipmentCode"> string code of the equipment for which the transaction is to be associated with</param>
        /// <param name="shKey"> string the shift key at the time of the measure transaction</param>
        /// <param name="source"> string the source at the time of the measure transaction</param>
        /// <param name="destn"> string the destination at the time of the measure transaction</param>
        /// <param name="assignedDestn"> string the assigned destination at the time of the measure transaction</param>
        /// <param name="material"> string the material being carried at the time of the measure transaction</param>
        /// <param name="status"> string the status at the time of the measure transction</param>
        /// <param name="primaryEquip"> string In the event of pig-back etc.. the main loader / hauling unit</param>
        /// <param name="primaryOperator"> string Operator associated with the equipment.</param>
        public AlloctnMeasureTransaction(DateTime transactionTime,
            string equipmentCode,
            string shKey,
            string source,
            string destn,
            string assignedDestn,
            string material,
            string status,
            string primaryEquip,
            string primaryOperator)
        {
            // The arguments are stored as given, with no null check. OriginatingBusinessObject is
            // set by neither constructor and stays null until assigned.
            m_relatedRepairStates = new SerializableDictionary<DateTime, string>();
            m_measureTransactions = new List<MeasureTransaction>();
            m_smuReadings = new List<SMUMeasure>();
            m_eventDateTime = transactionTime;
            m_equipmentCode = equipmentCode;
            m_shKey = shKey;
            m_sourceCode = source;
            m_destnCode = destn;
            m_assignedDestnCode = assignedDestn;
            m_materialCode = material;
            m_primaryEquipment = primaryEquip;
            m_primaryOperator = primaryOperator;
            m_primaryState = status;
        }

        /// <summary>
        /// Property declaration which has accessor methods for the shkey of the measure transaction time.
        /// </summary>
        /// <returns>string, the current shkey of the measure transaction time.</returns>
        public string ShKey
        {
            get { return m_shKey; }
            set { m_shKey = value; }
        }

        /// <summary>
        /// Property method declaration which has accessor methods for the Transaction event time.
        /// </summary>
        /// <returns>DateTime which stores the event time of the measure transaction in a literal manner.</returns>
        public DateTime EventDateTime
        {
            get { return m_eventDateTime; }
            set { m_eventDateTime = value; }
        }


        /// <summary>
        /// Property method declaration which has accessor methods for Equipment code
        /// </summary>
        public string Equipment
        {
            get { return m_equipmentCode; }
            set { m_equipmentCode = value; }
        }


        /// <summary>
        /// Property method declaration which has accessor methods for primary equipment string.
        /// </summary>
        /// <returns>sting containing the current primary equipment.</returns>
        public string PrimaryEquipment
        {
            get { return m_primaryEquipment; }
            set { m_primaryEquipment = value; }
        }


        /// <summary>
        /// Property method declaration which has accessor methods for the equipment source code.
        /// </summary>
        /// <returns> string containing the current source of the measure transaction.</returns>
        public string Source
        {
            get { return m_sourceCode; }
            set { m_sourceCode = value; }
        }


        /// <summary>
        /// Property method declaration which has accessor methods for the equipment Destination code.
        /// </summary>
        /// <returns>string containing the current destination code.</returns>
        public string Destination
        {
            get { return m_destnCode; }
            set { m_destnCode = value; }
        }

        /// <summary>
        /// Property method declaration which has accessor methods for the equipment assigned Destination code.
        /// </summary>
        /// <returns>string containing the current assigned destination code.</returns>
        public string AssignedDestination
        {
            get { return m_assignedDestnCode; }
            set { m_assignedDestnCode = value; }
        }


        /// <summary>
        /// Property method declaration which has accessor methods for the equipment Material code.
        /// </summary>
        /// <returns>string containing the current Material.</returns>
        public string Material
        {
            get { return m_materialCode; }
            set { m_materialCode = value; }
        }


        /// <summary>
        /// Property method declaration which has accessor methods for the equipment primary state.
        /// </summary>
        /// <returns>primary state at the time of the measure transaction.</returns>
        public string PrimaryState
        {
            get { return m_primaryState; }
            set { m_primaryState = value; }
        }


        /// <summary>
        /// Property method declaration which has accessor methods for the equipment primary Operator.
        /// </summary>
        /// <returns>The current primary Operator at the time of the measure transaction</returns>
        public string PrimaryOperator
        {
            get { return m_primaryOperator; }
            set { m_primaryOperator = value; }
        }

        /// <summary>
        /// Property accessor method for the Measure transaciton list if the measure transaciton list
        /// is empty then this alloctaion measure transaciton should be discarded as it is not relevent.
        /// </summary>
        /// <returns>Generic List of MeasureValues.</returns>
        public List<MeasureTransaction> MeasureTransactions
        {
            // An empty list marks this allocation transaction as not relevant, and it is to be
            // discarded.
            get { return m_measureTransactions; }
            set { m_measureTransactions = value; }
        }

        /// <summary>
        /// Property method declaration which has accessor methods for the Origination BusinessObject
        /// code which can be used by a caller to filter the returned resultsets associated with a specific
        /// BusinessObject code.
        /// </summary>
        /// <returns>string, Origination BusinessObject code.</returns>
        public string OriginatingBusinessObject
        {
            get { return m_originatingBusinessObjectCode; }
            set { m_originatingBusinessObjectCode = value; }
        }

        /// <summary>
        /// Accessor for the related repair states that the alloctaion measure transaction occurred
        /// in during the allocation instance, this might be useful for further diagnostics if the
        /// failure was a result of repair processing etc.
        /// </summary>
        /// <returns>SerializableDictionary&lt;DateTime,string&gt;</returns>
        public SerializableDictionary<DateTime, string> RepairStatusChanges
        {
            get { return m_relatedRepairStates; }
            set { m_relatedRepairStates = value; }
        }

        /// <summary>
        /// Accessor for the related SMU measure transactions .
        /// </summary>
        /// <returns>List&lt;SMUMeasure&gt;</returns>
        public List<SMUMeasure> SMUReadings
        {
            get { return m_smuReadings; }
            set { m_smuReadings = value; }
        }

        #endregion

        #region IComparable Members

        /// <summary>
        /// Standard comparison method used to determine if objects are greator than/less than or equal to.
        /// </summary>
        /// <remarks>
        /// This comparison is based on the shift key, DateTime and the remaining attributes of the allocation
        /// measure transaction and is used for the internal generic collections to sort the transactions in the correct order.
        /// </remarks>
        /// <param name="obj"> object which is to be compared will always be a allocation measure transaction.</param>
        /// <returns>int which will be the result of the comparison.
        /// 0 = obj and this are equal
        /// -1 if this is less than obj or 1 if this is greator than obj
        /// </returns>
        public int CompareTo(object obj)
        {
            // Fields are compared in a fixed order, and the first difference decides. A
            // transaction with an earlier shift key sorts first even if its event time is later.
            try
            {
                // Null or a different type returns -1, so this instance sorts first.
                if (obj == null)
                {
                    return -1;
                }
                AlloctnMeasureTransaction objToCompare = obj as AlloctnMeasureTransaction;
                if (objToCompare == null)
                {
                    return -1;
                }


                //  In-order to help with sorting the alloctions, the comparison
                //  includes all of the attributes of the transaction.
                int res = 0;
                res = m_shKey.CompareTo(objToCompare.m_shKey);
                if (res != 0)
                {
                    return res;
                }
                // Within the same shift key, event time decides before any code fields.
                res = m_eventDateTime.CompareTo(objToCompare.m_eventDateTime);
                if (res != 0)
                {
                    return res;
                }
                // The code fields use culture-sensitive string.CompareTo, so ordering can vary
                // with the current culture.
                res = m_equipmentCode.CompareTo(objToCompare.m_equipmentCode);
                if (res != 0)
                {
                    return res;
                }
                res = m_sourceCode.CompareTo(objToCompare.m_sourceCode);
                if (res != 0)
                {
                    return res;
                }
                res = m_destnCode.CompareTo(objToCompare.m_destnCode);
                if (res != 0)
                {
                    return res;
                }
                res = m_assignedDestnCode.CompareTo(objToCompare.m_assignedDestnCode);
                if (res != 0)
                {
                    return res;
                }
                res = m_materialCode.CompareTo(objToCompare.m_materialCode);
                if (res != 0)
                {
                    return res;
                }
                res = m_primaryState.CompareTo(objToCompare.m_primaryState);
                if (res != 0)
                {
                    return res;
                }
                res = m_primaryOperator.CompareTo(objToCompare.m_primaryOperator);
                if (res != 0)
                {
                    return res;
                }
                res = m_primaryEquipment.CompareTo(objToCompare.m_primaryEquipment);
                if (res != 0)
                {
                    return res;
                }
                res = m_primaryEquipment.CompareTo(objToCompare.m_primaryEquipment);
                if (res != 0)
                {
                    return res;
                }

                //  at this point we will stop comparing, this transaction is unique, although this
                //  doesn't always help as this sort can still order the transations to be out of order.
                //  it should handle shifts and will handle large scale date transitions etc... (which
                //  would be the most common occurance).
            }
            catch 
            {       
            }
            // Returning 0 means every compared field matched. The measure lists, SMU readings and
            // repair states play no part in the order.
            return 0;
        }

        #endregion
    }
}
