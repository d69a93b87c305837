/*
 * Records one allocation of a person to equipment, a location and a role, running from an
 * allocation time to a deallocation time. Measure transactions and SMU readings keyed by time are
 * attached to it. CompareTo orders instances by ShKey, then person, then times, so a sorted list
 * groups each ShKey's entries by person in time order.
 */
using System;
using Lanbedex.Dralelix.Common;
using Lanbedex.Dralelix.Common.PlatformIndependent.SerialisationObjects;
using System.Collections.Generic;

namespace Lanbedex.Dralelix.BusinessObjectModel.Interfaces
{
    public class PersonTransaction : IComparable
    {
        private string m_shKey;
        private string m_personCode;
        private string m_roleCode;
        private string m_equipmentCode;
        private string m_locationCode;
        private DateTime m_allocationEventTime;
        private DateTime m_deallocationEventTime;
        private List<MeasureTransaction> m_measureTransactions;
        private SerializableDictionary<DateTime, SMUMeasure> m_smuReadings;
        private string m_originatingBusinessObjectCode;

        /// <summary>
        /// The allocation runs from MinValue to MaxValue, and every code starts as an empty string,
        /// so the string comparisons in CompareTo have non-null operands. The originating object
        /// code stays null in both constructors.
        /// </summary>
        public PersonTransaction()
        {
            m_measureTransactions = new List<MeasureTransaction>();
            m_smuReadings = new SerializableDictionary<DateTime,SMUMeasure>();
            m_allocationEventTime = DateTime.MinValue;
            // MaxValue marks an allocation that has not ended, and it sorts after any real
            // deallocation time.
            m_deallocationEventTime = DateTime.MaxValue;

            m_equipmentCode = "";
            m_locationCode = "";
            m_shKey = "";
            m_personCode = "";
            m_roleCode = "";
        }

        /// <summary>
        /// The allocation starts at transactionTime and stays open-ended. The string arguments are
        /// stored exactly as given.
        /// </summary>
        public PersonTransaction(DateTime transactionTime, string personCode, string shKey, string equipmentCode, string locationCode,
            string roleCode)
        {
            m_measureTransactions = new List<MeasureTransaction>();
            m_smuReadings = new SerializableDictionary<DateTime, SMUMeasure>();

            m_allocationEventTime = transactionTime;
            m_deallocationEventTime = DateTime.MaxValue;

            m_equipmentCode = equipmentCode;
            m_locationCode = locationCode;
            m_shKey = shKey;
            m_personCode = personCode;
            m_roleCode = roleCode;
        }

        public string ShKey
        {
            get { return m_shKey; }
            set { m_shKey = value; }
        }

        public DateTime AllocationEventDateTime
        {
            get { return m_allocationEventTime; }
            set { m_allocationEventTime = value;}
        }

        public DateTime DeallocationEventDateTime
        {
            get { return m_deallocationEventTime; }
            set { m_deallocationEventTime = value; }
        }

        public string Equipment
        {
            get { return m_equipmentCode; }
            set { m_equipmentCode = value; }
        }

        public string Location
        {
            get { return m_locationCode; }
            set { m_locationCode = value; }
        }


        public string PersonRole
        {
            get { return m_roleCode; }
            set { m_roleCode = value; } 
        }

        public string Person
        {
            get { return m_personCode; }
            set { m_personCode = value; }
        }

        public List<MeasureTransaction> MeasureTransactions
        {
            get { return m_measureTransactions; }
            set { m_measureTransactions = value; }
        }

        public string OriginatingBusinessObject
        {
            get { return m_originatingBusinessObjectCode; }
            set { m_originatingBusinessObjectCode = value; } 
        }

        public SerializableDictionary<DateTime, SMUMeasure> SMUReadings
        {
            get { return m_smuReadings; }
            set { m_smuReadings = value; } 
        }

        /// <summary>
        /// Returns the first non-zero comparison among ShKey, person code, allocation time,
        /// deallocation time, equipment, location and role. For example, two entries with the same
        /// ShKey and person but allocations at 08:00 and 09:00 put the 08:00 one first. A null
        /// argument or an object of another type gives -1, placing this instance first. Measure
        /// transactions, SMU readings and the originating object play no part. An exception during
        /// the comparison makes it return 0.
        /// </summary>
        public int CompareTo(object obj)
        {
            try
            {
                if (obj == null)
                    return -1;

                PersonTransaction transactionObject = obj as PersonTransaction;
                if (transactionObject == null)
                    return -1;

                int result = 0;
                // String.CompareTo uses the current culture's ordering, not ordinal order.
                result = this.m_shKey.CompareTo(transactionObject.m_shKey);

                if (result != 0)
                    return result;

                result = this.m_personCode.CompareTo(transactionObject.m_personCode);

                if (result != 0)
                    return result;

                result = this.m_allocationEventTime.CompareTo(transactionObject.m_allocationEventTime);

                if (result != 0)
                    return result;

                result = this.m_deallocationEventTime.CompareTo(transactionObject.m_deallocationEventTime);

                if (result != 0)
                    return result;

                result = this.m_equipmentCode.CompareTo(transactionObject.m_equipmentCode);

                if (result != 0)
                    return result;

                result = this.m_locationCode.CompareTo(transactionObject.m_locationCode);

                if (result != 0)
                    return result;

                result = this.m_roleCode.CompareTo(transactionObject.m_roleCode);

                if (result != 0)
                    return result;

            }
            catch(Exception compareToException)
            { }

            return 0;
        }
    }
}
