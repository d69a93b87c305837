/*
 * Holds the settings for automated queueing of hauling units, starting from built-in defaults that
 * RefreshReferenceData overwrites with values from the "AutomatedQueueing" module of a settings
 * reference group. Each key is read on its own, so a key the group does not supply leaves its
 * field at the default or at the last value read.
 */
using System;
using Lanbedex.Dralelix.Common.ReferenceGroup.Interfaces;

namespace Lanbedex.Dralelix.BusinessObjectModel.Interfaces
{
    public class BMAutomatedQueueingConfiguration
    {
        /// <summary>
        /// The module name and the key names looked up in the reference group. Each key feeds
        /// exactly one public field below.
        /// </summary>
        private const string MODULE_NAME="AutomatedQueueing";
        private const string ENABLE="EnableAutomatedQueueing";
        private const string POSITION_SYSTEM="QueueingPositionSystem";
        private const string RADIUS = "QueueingRadius";
        private const string VELOCITY_THRESHOLD = "QueueingVelocityThreshold";
        private const string LOADER_DATA_AGE = "MaximumLoaderPositionAgeSeconds";
        private const string HAULING_DATA_AGE = "MaximumHaulingPositionAgeSeconds";

        /// <summary>
        /// These are public fields, not properties, and callers read them directly after a refresh.
        /// Each keeps the default shown until RefreshReferenceData finds its key.
        /// </summary>
        public bool AutomatedQueueingEnabled=false;
        public string QueueingPositionSystem="MINEGRID";      // Does the position system match the one specified
        public double QueueingRadius=50;                      // Is the hauling unit inside the radius specified
        public double QueueingVelocityThreshold = 10;         // Is the hauling unit velocity below the threshold
        public double LoadingUnitPositionAgeThreshold = 120;  // The position must be younger than the threshold
        public double HaulingUnitPositionAgeThreshold = 60;   // The position must be younger than the threshold

        public BMAutomatedQueueingConfiguration() 
        {

        }

        /// <summary>
        /// Assigns a field only when GetValue returns true for its key. Repeated calls therefore
        /// change only the values the group currently supplies.
        /// </summary>
        public void RefreshReferenceData(IBusinessModelSettingsReferenceGroup refGroup)
        {
            try
            {
                bool boolResult = false;
                double numericResult = 0;
                string stringResult = "";

                if (refGroup.GetValue(MODULE_NAME,ENABLE, out boolResult))
                {
                    AutomatedQueueingEnabled = boolResult;
                }

                if (refGroup.GetValue(MODULE_NAME, POSITION_SYSTEM, out stringResult))
                {
                    QueueingPositionSystem = stringResult;
                }

                // The same numericResult variable is reused for all four numeric keys. It is
                // copied into a field only when GetValue reports success, so a value read for one
                // key never lands in the field of a later key.
                if (refGroup.GetValue(MODULE_NAME, RADIUS, out numericResult))
                {
                    QueueingRadius= numericResult;
                }

                if (refGroup.GetValue(MODULE_NAME, VELOCITY_THRESHOLD, out numericResult))
                {
                    QueueingVelocityThreshold= numericResult;
                }
                
                if (refGroup.GetValue(MODULE_NAME, LOADER_DATA_AGE, out numericResult))
                {
                    LoadingUnitPositionAgeThreshold= numericResult;
                }
                
                if (refGroup.GetValue(MODULE_NAME, HAULING_DATA_AGE, out numericResult))
                {
                    HaulingUnitPositionAgeThreshold= numericResult;
                }


            }
            catch (Exception e)
            {
            }
        }
    }
}
