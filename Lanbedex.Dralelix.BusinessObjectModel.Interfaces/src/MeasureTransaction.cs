using System;
using System.Collections.Generic;
using Lanbedex.Dralelix.Common;
using Lanbedex.Dralelix.Common.PlatformIndependent.SerialisationObjects;

namespace Lanbedex.Dralelix.BusinessObjectModel.Interfaces
{
    /// <summary>
    /// This class defines a measure transaction which may be contained within the
    /// allocation container object, this could be either a loader measure transaction,
    /// a haul unit measure transaction or it could be a hauling unit piggy back transaction
    /// measure transaction.
    /// </summary>
    public class MeasureTransaction
    {

        /// <summary>
        /// Contains the corporate system measure code setup within dralelix.
        /// </summary>
        private string m_measureCode;

        /// <summary>
        /// Contains the value of the measure transaction
        /// </summary>
        private double m_measureValue;

        /// <summary>
        /// Contains the date and time of the transcation.
        /// </summary>
        private DateTime m_measureTime;

        /// <summary>
        /// Contains the dump position (minegrid) at which the transaction occurred.
        /// </summary>
        private PositionReading m_dumpPosition;

        /// <summary>
        /// Contains a dictionary of cyclestate changes which times that the status changes
        /// occurred for the cycle details which applied at the time the measure was performed
        /// </summary>
        private SerializableDictionary<DateTime, string> m_relatedCycleStates;

        /// <summary>
        /// Contains the equipments standard cycle state change times.
        /// </summary>
        private StandardCycleStateChangeTimes m_standardCycleChangeTimes;

        /// <summary>
        /// Contains a dictionary of cyclestate changes which times that the status changes
        /// occurred for the cycle details which applied at the time the measure was performed
        /// </summary>
        private SerializableDictionary<DateTime, string> m_relatedLoaderCycleStates;

        /// <summary>
        /// Contains the equipments standard cycle state change times.
        /// </summary>
        private StandardCycleStateChangeTimes m_standardLoaderCycleChangeTimes;

        /// <summary>
        /// Contains a hauling unit code which can be attributed back to the loader to state
        /// that the specific measure was actually allocated to this hauling unit.  This might
        /// assist the client packages visualisation models.
        /// </summary>
        private string m_haulUnitCode;

        /// <summary>
        /// Contains a flag for the measure transaction to determine whether or not the measure
        /// was performed in real time to by the equipment the transaction was attributed or whether
        /// it was a result of a piggy back measure by a loader where one of the loaders was actually 
        /// performing a measure component cycle on a different hauling unit.
        /// </summary>
        private bool m_measurePerformedByThisUnit = true;

        /// <summary>
        /// Creates the measure transaction to have a code, value of the transaction, time of the
        /// transaction and the dump position at which the transaction occurred.
        /// The default measure performed by this unit property will be set to true.
        /// </summary>
        /// <param name="measCode">string the measure transaction code</param>
        /// <param name="measVal">double the value of the transaction</param>
        /// <param name="eventTime">DateTime the time at which the transaction occurred</param>
        /// <param name="dumpPosition">PostionReading the minegrid coordinates of the dump position at which the
        /// transacton event occurred</param>
        public MeasureTransaction(string measCode, double measVal, DateTime eventTime, PositionReading dumpPosition)
        {
            // The transaction's own fields come from the arguments. The collections and cycle-time
            // holders are always created here, so they are non-null unless a setter later replaces
            // them with null.
            m_measureTime = eventTime;
            m_measureCode = measCode;
            m_measureValue = measVal;
            m_dumpPosition = dumpPosition;
            m_relatedCycleStates = new SerializableDictionary<DateTime, string>();
            m_standardCycleChangeTimes = new StandardCycleStateChangeTimes();
            m_relatedLoaderCycleStates = new SerializableDictionary<DateTime, string>();
            m_standardLoaderCycleChangeTimes = new StandardCycleStateChangeTimes();
            // The default is true. Only loader piggy-back cases are expected to set it to false.
            m_measurePerformedByThisUnit = true;
            // This placeholder haul unit code stays in place until HaulingUnit is assigned.
            m_haulUnitCode = "--?--";
        }

        /// <summary>
        /// Property accessor to the measure transaction code.
        /// </summary>
        public string MeasureCode
        {
            get
            {
                return m_measureCode;
            }
            set
            {
                m_measureCode = value;
            }
        }

        /// <summary>
        /// Property accessor to the measure value of the transaction.
        /// </summary>
        public double MeasureValue
        {
            get
            {
                return m_measureValue;
            }
            set
            {
                m_measureValue = value;
            }
        }

        /// <summary>
        /// Property accessor to the measure of the transaction time.
        /// </summary>
        public DateTime MeasureTime
        {
            get
            {
                return m_measureTime;
            }
            set
            {
                m_measureTime = value;
            }
        }

        /// <summary>
        /// Property accessor to the dump position (MineGRID) of the transaction.
        /// </summary>
        public PositionReading DumpMineGridPosition
        {
            get
            {
                return m_dumpPosition;
            }
            set
            {
                m_dumpPosition = value;
            }
        }

        /// <summary>
        /// Accessor for the property to determine whether that measure transaction was performed by this
        /// equipment in real time, loader cycles are the only types of block that can perform 'piggy back'
        /// measure performances.  Meaning this property is only guaranteed correctly if the container is
        /// either a loader measure transaction container or being transmitted along with a loader measure
        /// transaction container object in the Container in the Container - Container relationship.
        /// </summary>
        public bool MeasurePerformedByThisUnit
        {
            // This flag is only meaningful in a loader measure container, as the summary above
            // explains.
            get { return m_measurePerformedByThisUnit; }
            set { m_measurePerformedByThisUnit = value; }
        }

        /// <summary>
        /// Accessor for the dictionary of cycle status changes which relate to the measure transaction
        /// during the cycle time.
        /// </summary>

        public SerializableDictionary<DateTime,string> CycleStatusChanges
        {
            get
            {
                // This returns the live dictionary, not a copy, so callers' edits change this
                // transaction.
                return m_relatedCycleStates;
            }
            set
            {
                m_relatedCycleStates = value;
            }
        }

        /// <summary>
        /// Accessor for the standard cycle state change times that this equipment measure transaction
        /// was a part of... useful for mostly the display hauling units charge time states.
        /// </summary>
        public StandardCycleStateChangeTimes StandardCycleStates
        {
            get
            {
                return m_standardCycleChangeTimes;
            }       
            set
            {
                m_standardCycleChangeTimes = value;
            }
        }

        /// <summary>
        /// Accessor for the dictionary of cycle status changes which are represent the cycle state
        /// changes that this measure transaction was performed under, this could be NEar/Far Queue,
        /// Loading, haulage, Dumping, Queue at Dump
        /// </summary>
        public SerializableDictionary<DateTime, string> LoaderCycleStatusChanges
        {
            get
            {
                return m_relatedLoaderCycleStates;
            }
            set
            {
                m_relatedLoaderCycleStates = value;
            }
        }

        /// <summary>
        /// Accessor for the code of the unit which this measure transaction was attributed against when
        /// the measure transaction is the loader/piggy back measure transaction state.
        /// </summary>
        public string HaulingUnit
        {
            get
            {
                return m_haulUnitCode;
            }
            set
            {
                m_haulUnitCode = value;
            }
        }

        /// <summary>
        /// Accessor for the cycle states of the loader, - this information is useful during post analysis
        /// of the measure as at the point of a piggyback measure being performed the loader cycle states
        /// might not be performing a load state hence the information will be incorrect.
        /// </summary>
        public StandardCycleStateChangeTimes LoaderStandardCycleStates
        {
            get
            {
                return m_standardLoaderCycleChangeTimes; 
            }
            set
            {
                m_standardLoaderCycleChangeTimes = value;
            }
        }
        
    }
}
