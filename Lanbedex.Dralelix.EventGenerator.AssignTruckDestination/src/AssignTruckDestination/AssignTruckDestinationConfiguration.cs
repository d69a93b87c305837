namespace Lanbedex.Dralelix.EventGenerator.AssignTruckDestination
{
    using Lanbedex.Dralelix.BusinessObjectModel.Interfaces;

    /// <summary>
    /// Provides a centralised location to retrieve configuration settings.
    /// </summary>
    public class AssignTruckDestinationConfiguration
    {
        /// <summary>
        /// Section name for settings lookups and the category passed to logged messages; it matches
        /// the generator's Name property.
        /// </summary>
        internal const string EVENT_GENERATOR_NAME = "AssignTruckDestination";
        private const string CONFIG_TRUCK_DESTINATION_ACTIVE = "UseForTrucks";
        private const string CONFIG_VALID_CYCLE_STATUS = "LoadingCycleStatusCode";
        private const string CONFIG_VALID_ATTRIBUTE_NAME = "AssignedDumpAttributeName";
        private bool m_generateTruckDestinationEvents;
        private string m_cycleStatus;
        private string m_attributeName;
        /// <summary>
        /// Initializes a new instance of the <see cref="AssignTruckDestinationConfiguration"/> class.
        /// </summary>
        public AssignTruckDestinationConfiguration()
        {
            this.InitialiseDefaults();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="AssignTruckDestinationConfiguration"/> class.
        /// </summary>
        /// <param name="businessModel">The business model.</param>
        public AssignTruckDestinationConfiguration(IBusinessModel businessModel)
        {
            // Defaults are applied first so that any setting the business model does not return
            // keeps its default instead of being left null.
            this.InitialiseDefaults();
            string cycleStatus;
            bool generateEvents;
            // Each setting is read independently under the "AssignTruckDestination" section; a
            // failed read leaves only that one value at its default.
            if (businessModel.GetBMSettingValue(AssignTruckDestinationConfiguration.EVENT_GENERATOR_NAME, AssignTruckDestinationConfiguration.CONFIG_TRUCK_DESTINATION_ACTIVE, out generateEvents))
            {
                this.m_generateTruckDestinationEvents = generateEvents;
            }

            if (businessModel.GetBMSettingValue(AssignTruckDestinationConfiguration.EVENT_GENERATOR_NAME, AssignTruckDestinationConfiguration.CONFIG_VALID_CYCLE_STATUS, out cycleStatus))
            {
                this.m_cycleStatus = cycleStatus;
            }

            // The cycleStatus local is reused here as the out variable; the value read is the
            // attribute name, not a status.
            if (businessModel.GetBMSettingValue(AssignTruckDestinationConfiguration.EVENT_GENERATOR_NAME, AssignTruckDestinationConfiguration.CONFIG_VALID_ATTRIBUTE_NAME, out cycleStatus))
            {
                this.m_attributeName = cycleStatus;
            }
        }

        /// <summary>
        /// Gets a value indicating whether [generate truck destination events].
        /// </summary>
        /// <value>
        /// <c>true</c> if [generate truck destination events]; otherwise, <c>false</c>.
        /// </value>
        public bool GenerateTruckDestinationEvents
        {
            // Loaded from "UseForTrucks", but GenerateEvents in AssignTruckDestination does not
            // read this flag.
            get { return this.m_generateTruckDestinationEvents; }
            set { this.m_generateTruckDestinationEvents = value; }
        }

        /// <summary>
        /// Gets the cycle status.
        /// </summary>
        /// <value>
        /// The cycle status.
        /// </value>
        public string CycleStatus
        {
            // Compared case-insensitively against the packet's STATUS value, so "Loading" matches
            // "LOADING".
            get { return this.m_cycleStatus; }

            set { this.m_cycleStatus = value; }
        }

        /// <summary>
        /// Gets the name of the attribute.
        /// </summary>
        /// <value>
        /// The name of the attribute.
        /// </value>
        public string AttributeName
        {
            // Names the attribute on the loading location whose value is the dump location code.
            // If empty, the attribute lookup receives an empty name.
            get { return this.m_attributeName; }

            set { this.m_attributeName = value; }
        }

        #region Private methods

        /// <summary>
        /// Sets the values used when a setting is absent: no attribute name, a cycle status of
        /// "Loading", and event generation switched off.
        /// </summary>
        private void InitialiseDefaults()
        {
            this.m_attributeName = "";
            this.m_cycleStatus = "Loading";
            this.m_generateTruckDestinationEvents = false;
        }

        #endregion
    }
}
