/*
 * Models an alarm for a stockpile whose level is out of bounds, keeping the stockpile code,
 * description and the minimum, maximum and current levels given at construction. The base class
 * handles activation time, clearing and acknowledgement. This subclass only supplies the alarm id,
 * type and description text, and keeps clearing enabled.
 */
using System;
using Lanbedex.Dralelix.EventPacketFactory.Interfaces;
using Lanbedex.Dralelix.BusinessObjectModel.Interfaces;
using System.Xml.Serialization;

namespace Lanbedex.Dralelix.BusinessObjectModel.Interfaces
{
    public class BMAlarmStockpileLevel : BMAlarmAbstract
    {
        #region memebers
        private string m_stockpileCode;
        private string m_stockpileDescription;
 
        private double m_minimumLevel;
        private double m_maximumLevel;
        private double m_currentLevel;
        #endregion

        #region statics
        /// <summary>
        /// Used to form unique alarm ids for stockpiles
        /// </summary>
        /// <param name="stockpileCode">The code of the stockpile the alarm applies to.</param>
        public static string ConstructAlarmId(string stockpileCode)
        {
            // The id embeds the current clock ticks, so it changes with the time of the call,
            // unlike the AlarmId property; for code "ROM" it looks like "SPLvl-<ticks>-ROM".
            return "SPLvl-" + DateTime.Now.Ticks.ToString() + "-" + stockpileCode;
        }
        #endregion

        #region constructors
        /// <summary>
        /// Leaves every field at its default; the base class lists this type for XML serialization,
        /// which needs a parameterless constructor.
        /// </summary>
        public BMAlarmStockpileLevel()
        {
        }
        public BMAlarmStockpileLevel(IBusinessObject bo, long eventHashCode, string stockpileCode, string stockpileDescription, double minLevel, double maxLevel, double currentLevel, DateTime activationDateTime, BMAlarmPriority priority, long editTimestamp, long alarmEventKey)
            : base(bo, eventHashCode, activationDateTime, priority, editTimestamp, alarmEventKey)
        {
            m_stockpileCode = stockpileCode;
            m_stockpileDescription = stockpileDescription;
            m_minimumLevel = minLevel;
            m_maximumLevel = maxLevel;
            m_currentLevel = currentLevel;
        }

        #endregion

        #region properties
#region overridden properties
        /// <summary>
        /// The unique identifier of the alarm is the alarm type, the source event id and the stockpile code.
        /// </summary>
        public override string AlarmId
        {
            get
            {
                // Built only from stored values, so one stockpile and source event always yield
                // the same id; for source event 42 and code "ROM" it is
                // "stockpileLevelViolation-42-ROM". The base CompareTo orders alarms by this
                // string.
                return AlarmType.ToString() + "-" + m_sourceEventId.ToString() + "-" + m_stockpileCode;
            }
        }

        public override BMAlarmType AlarmType
        {
            get { return BMAlarmType.stockpileLevelViolation; }
        }

        public override string AlarmDescription
        {
            get
            {
                string desc="";
          
                // A level equal to the maximum counts as a maximum violation. Any lower level
                // takes the minimum message: with min 100 and max 500, a level of 500 reports the
                // maximum and 300 reports the minimum.
                if (m_currentLevel >= m_maximumLevel)
                {
                    desc = String.Format(BusinessModelResources.StockpileValidationMaximumViolated, m_stockpileDescription, m_currentLevel, m_maximumLevel);
                }
                else
                {
                    desc = String.Format(BusinessModelResources.StockpileValidationMinimumViolated, m_stockpileDescription, m_currentLevel, m_minimumLevel);
                }
                return desc;
            }
        }

        /// <summary>
        /// Stockpile level alarms can always be cleared.
        /// </summary>
        public override bool CanAlarmBeCleared()
        {
            return true;
        }

        #endregion
        #endregion
    }
}
