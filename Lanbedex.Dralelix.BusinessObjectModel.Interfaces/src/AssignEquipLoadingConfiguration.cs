using System;

using Lanbedex.Dralelix.Common;

namespace Lanbedex.Dralelix.BusinessObjectModel.Interfaces
{
    /// <summary>
    /// AssignEquipLoadingConfiguration Class to organise and present the loading system configuration
    /// </summary>
    public class AssignEquipLoadingConfiguration
    {
        #region Private members

        /// <summary>
        /// EVENT GENERATOR NAME
        /// </summary>
        public const string EVENT_GENERATOR_NAME = "AssignEquipmentToLoading";

        /// <summary>
        /// Assign to surface miner true or false
        /// </summary>
        private bool m_assignToSurfaceMiner;
        /// <summary>
        /// Assign to loading unit true or false - trucks to loaders
        /// </summary>
        private bool m_assignToLoadingUnit;
        /// <summary>
        /// Valid start time interval
        /// </summary>
        private int m_validateStartTimeInterval;
        /// <summary>
        /// Validate the start time true or false
        /// </summary>
        private bool m_validateStartTime;
        /// <summary>
        /// Valid primary status description
        /// </summary>
        private String m_validPrimaryStatus;
        /// <summary>
        /// Valid truck radius in metres
        /// </summary>
        private int m_validTruckRadius;
        /// <summary>
        /// Position system - DIP or MINEGRID
        /// </summary>
        private String m_positionSystem;

        #endregion // Private members

        #region Public Properties

        /// <summary>
        /// Assign to surface miner true or false
        /// </summary>
        public bool AssignToSurfaceMiner
        {
            get { return m_assignToSurfaceMiner; }
            set { m_assignToSurfaceMiner = value; }
        }
        
        /// <summary>
        /// Assign to loading unit true or false
        /// </summary>
        public bool AssignToLoadingUnit
        {
            get { return m_assignToLoadingUnit; }
            set { m_assignToLoadingUnit = value; }
        }

        /// <summary>
        /// Valid start time interval
        /// </summary>
        public int ValidateStartTimeInterval
        {
            get { return m_validateStartTimeInterval; }
            set { m_validateStartTimeInterval = value; }
        }

        /// <summary>
        /// Validate the start time true or false
        /// </summary>
        public bool ValidateStartTime
        {
            get { return m_validateStartTime; }
            set { m_validateStartTime = value; }
        }

        /// <summary>
        /// Valid primary status description
        /// </summary>
        public String ValidPrimaryStatus
        {
            get { return m_validPrimaryStatus; }
            set { m_validPrimaryStatus = value; }
        }

        /// <summary>
        /// Valid truck radius in metres
        /// </summary>
        public int ValidTruckRadius
        {
            get { return m_validTruckRadius; }
            set { m_validTruckRadius = value; }
        }

        /// <summary>
        /// Valid position data age in seconds
        /// </summary>
        public int AllowedGPSDataAgeSeconds
        {
            get { return m_gpsSecondsThreshold; }
            set { m_gpsSecondsThreshold = value; }
        }

        /// <summary>
        /// Position system - DIP or MINEGRID
        /// </summary>
        public String PositionSystem
        {
            get { return m_positionSystem; }
            set { m_positionSystem = value; }
        }
        #endregion // Public Properties

        #region Constructors

        /// <summary>
        /// Constructor for this class
        /// </summary>
        public AssignEquipLoadingConfiguration()
        {
            InitialiseDefaults();
        }


        /// <summary>
        /// Constructor for this class
        /// </summary>
        /// <param name="businessModel">Business Model to get configuration values from</param>
        public AssignEquipLoadingConfiguration(IBusinessModel businessModel)
        {
            // Defaults are set first, so any setting that is missing keeps its default value.
            InitialiseDefaults();

            // Get the configuration from the business model
            bool bConfigVal;
            // Get surface miner assignment setting
            if (businessModel.GetBMSettingValue(EVENT_GENERATOR_NAME, CONFIG_SURFACE_MINER_ACTIVE, out bConfigVal) == true)
            {
                m_assignToSurfaceMiner = bConfigVal;
            }

            // Get loading unit/trucks assignment setting
            if (businessModel.GetBMSettingValue(EVENT_GENERATOR_NAME, CONFIG_LOADING_UNIT_ACTIVE, out bConfigVal) == true)
            {
                m_assignToLoadingUnit = bConfigVal;
            }

            // Get start time validation setting
            if (businessModel.GetBMSettingValue(EVENT_GENERATOR_NAME, CONFIG_VALIDATE_START_TIME, out bConfigVal) == true)
            {
                m_validateStartTime = bConfigVal;
            }
            
            String sConfigVal;
            Double dConfigVal;
            // Get start time validation interval
            if (businessModel.GetBMSettingValue(EVENT_GENERATOR_NAME, CONFIG_VALIDATE_START_TIME_INTERVAL, out dConfigVal) == true)
            {
                // Convert.ToInt32 rounds to the nearest integer, with halves going to the even
                // number, so 14.5 gives 14. The position age below is truncated instead, so 14.9
                // gives 14.
                m_validateStartTimeInterval = Convert.ToInt32(dConfigVal);
            }

            // Get truck radius validation setting
            if (businessModel.GetBMSettingValue(EVENT_GENERATOR_NAME, CONFIG_VALID_TRUCK_RADIUS, out dConfigVal) == true)
            {
                m_validTruckRadius = Convert.ToInt32(dConfigVal);
            }

            // Get valid primary status setting
            if (businessModel.GetBMSettingValue(EVENT_GENERATOR_NAME, CONFIG_VALID_PRIMARY_STATUS, out sConfigVal) == true)
            {
                m_validPrimaryStatus = sConfigVal;
            }

            // Get position system setting
            if (businessModel.GetBMSettingValue(EVENT_GENERATOR_NAME, CONFIG_POSITION_SYSTEM, out sConfigVal) == true)
            {
                m_positionSystem = sConfigVal;
            }

            // Get position age setting
            if (businessModel.GetBMSettingValue(EVENT_GENERATOR_NAME, CONFIG_POSITION_AGE, out dConfigVal) == true)
            {
                // A cast rather than Convert, so fractional seconds are dropped.
                m_gpsSecondsThreshold = (int)dConfigVal;
            }
        }
        #endregion // end Constructors

        #region Private methods

        /// <summary>
        /// Initialise this entity before further processing
        /// </summary>
        private void InitialiseDefaults()
        {
            // Default configuration
            m_gpsSecondsThreshold = 600;
            m_assignToLoadingUnit = false;
            m_assignToSurfaceMiner = false;
            m_positionSystem = "MINEGRID";
            m_validateStartTimeInterval = 15;
            m_validateStartTime = true;
            m_validPrimaryStatus = "LoadingTrucks";
            m_validTruckRadius = 50;
        }

        /// <summary>
        /// AssignEquipLoadingConfiguration CONFIG setting names
        /// </summary>
        private const String CONFIG_SURFACE_MINER_ACTIVE = "UseForSurfaceMiners";
        private const String CONFIG_LOADING_UNIT_ACTIVE = "UseForTruckToLoaderAllocation";
        private const String CONFIG_VALIDATE_START_TIME = "UseContinuousLoadingValidation";
        private const String CONFIG_VALIDATE_START_TIME_INTERVAL = "MaximumValidContinuousLoadingIntervalMinutes";
        private const String CONFIG_VALID_PRIMARY_STATUS = "SurfaceMinerLoadingTrucksStatusCode";
        private const String CONFIG_VALID_TRUCK_RADIUS = "AssignmentRadiusMetres";
        private const String CONFIG_POSITION_SYSTEM = "MineGridPositionSystem";
        private const String CONFIG_POSITION_AGE = "GPSAgeThresholdSeconds";
        /// <summary>
        /// The same default as InitialiseDefaults, so the object built with the parameterless
        /// constructor also starts at 600.
        /// </summary>
        private int m_gpsSecondsThreshold = 600;
        #endregion // Private methods
    }
}
