/*
 * Holds the settings for the loading-location generator, read from the business model under the
 * section AllocateLoadingLocation. Defaults are applied first. Each setting replaces its default
 * only when the business model reports it was found, so missing settings leave both paths off, no
 * dig states, a 15-minute interval and the MINEGRID position system.
 */
using System;
using System.Collections.Generic;
using Lanbedex.Dralelix.Common;
using Lanbedex.Dralelix.BusinessObjectModel.Interfaces;

namespace Lanbedex.Dralelix.EventGenerator.AssignLoadingLocation
{
    public class AssignLoadingLocationConfiguration
    {
        /// <summary>
        /// Used both as the settings section name and by the generator as its Name and log
        /// parameter.
        /// </summary>
        internal const string EVENT_GENERATOR_NAME = "AllocateLoadingLocation";

        #region Constants
        private const string CONFIG_SURFACE_MINER_ACTIVE = "UseForSurfaceMiners";
        private const string CONFIG_FIXED_LOADING_UNIT_ACTIVE = "UseForFixedLoadingUnits";
        private const string CONFIG_VALIDATE_START_TIME = "UseContinuousLoadingValidation";
        private const string CONFIG_VALIDATE_START_TIME_INTERVAL = "MaximumValidContinuousLoadingIntervalMinutes";
        private const string CONFIG_VALID_PRIMARY_STATUS = "DigStatusCodes";
        private const string CONFIG_POSITION_SYSTEM = "MineGridPositionSystem";
        #endregion

        private bool m_generateSurfaceMiner;
        private bool m_generateFixedLoadingUnit;
        /// <summary>
        /// Whole minutes, rounded from the double setting read in the constructor.
        /// </summary>
        private int m_validStartCycleInterval;
        /// <summary>
        /// An empty array by default; filled with the DigStatusCodes list when that setting exists.
        /// </summary>
        private string[] m_digStates;
        private string m_positionSystem;

        public bool GenerateSurfaceMinerEvents
        {
            get
            {
                return m_generateSurfaceMiner;
            }
            set
            {
                m_generateSurfaceMiner = value;
            }
        }

        public bool GenerateFixedLoaderEvents
        {
            get
            {
                return m_generateFixedLoadingUnit;
            }
            set
            {
                m_generateFixedLoadingUnit = value;
            }
        }

        public int ValidStartEndCycleInterval
        {
            get
            {
                return m_validStartCycleInterval;
            }
            set
            {
                m_validStartCycleInterval = value;
            }
        }

        public string[] DigStates
        {
            get
            {
                return m_digStates;
            }
            set
            {
                m_digStates = value;
            }
        }

        public string PositionSystem
        {
            get
            {
                return m_positionSystem;
            }
            set
            {
                m_positionSystem = value;
            }
        }

        /// <summary>
        /// Gives the defaults only, without reading any business-model setting.
        /// </summary>
        public AssignLoadingLocationConfiguration()
        {
            InitialiseDefaults();
        }

        public AssignLoadingLocationConfiguration(IBusinessModel businessModel)
        {
            InitialiseDefaults();

            List<string> paramList = null;
            bool parameterValue = false;
            double doubleValue = 0.0;

            if (businessModel.GetBMSettingValue(AssignLoadingLocationConfiguration.EVENT_GENERATOR_NAME, CONFIG_SURFACE_MINER_ACTIVE, out parameterValue))
            {
                m_generateSurfaceMiner = parameterValue;
            }

            if (businessModel.GetBMSettingValue(AssignLoadingLocationConfiguration.EVENT_GENERATOR_NAME, CONFIG_FIXED_LOADING_UNIT_ACTIVE, out parameterValue))
            {
                m_generateFixedLoadingUnit = parameterValue;
            }

            if (businessModel.GetBMSettingValue(AssignLoadingLocationConfiguration.EVENT_GENERATOR_NAME, CONFIG_VALID_PRIMARY_STATUS, out paramList))
            {
                // The list's items are copied into a new array sized to the list's count.
                m_digStates = new string[paramList.Count];
                paramList.CopyTo(m_digStates);
            }

            if (businessModel.GetBMSettingValue(AssignLoadingLocationConfiguration.EVENT_GENERATOR_NAME, CONFIG_VALIDATE_START_TIME_INTERVAL, out doubleValue))
            {
                // Convert.ToInt32 rounds to the nearest integer with ties to even, so 12.5 becomes
                // 12 and 14.7 becomes 15.
                m_validStartCycleInterval = Convert.ToInt32(doubleValue);
            }

            string stringValue = string.Empty;

            if (businessModel.GetBMSettingValue(AssignLoadingLocationConfiguration.EVENT_GENERATOR_NAME, CONFIG_POSITION_SYSTEM, out stringValue))
            {
                m_positionSystem = stringValue;
            }
        }

        /// <summary>
        /// Both constructors call this first, so any setting absent from the business model keeps
        /// these values.
        /// </summary>
        private void InitialiseDefaults()
        {
            m_digStates = new string[]{};
            m_generateFixedLoadingUnit = false;
            m_generateSurfaceMiner = false;
            m_validStartCycleInterval = 15;

            m_positionSystem = "MINEGRID";
        }        
    }
}
