namespace Lanbedex.Dralelix.EventPacketFactory
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Reflection;
    using Lanbedex.Dralelix.ClientPackageInterface;
    using Lanbedex.Dralelix.Common.PlatformIndependent.SerialisationObjects;
    using Lanbedex.Dralelix.EventPacketFactory.Interfaces;
    using Lanbedex.Dralelix.GeneralServices.Interfaces;
    using Lanbedex.Dralelix.ReferenceDataStore.Interfaces;

    /// <summary>
    /// Class to manage instances of event packet factory.
    /// </summary>
    public class EventPacketFactoryInstanceManager : IEventPacketFactoryInstanceManager, IPackageInterface
    {
        #region Private fields

        /// <summary>
        /// The event packet factory instances.
        /// </summary>
        private SortedList m_eventPacketFactoryInstances;
        #endregion

        #region Public methods

        /// <summary>
        /// Initializes a new instance of the <see cref="EventPacketFactoryInstanceManager"/> class.
        /// </summary>
        public EventPacketFactoryInstanceManager()
        {
            // This is a non-generic SortedList with the default comparer. Every ShiftId used as a
            // key must implement IComparable, or Add and ContainsKey throw.
            this.m_eventPacketFactoryInstances = new SortedList();
        }

        /// <summary>
        /// The get event packet factory for shift.
        /// </summary>
        /// <param name="genServicesManager">
        /// The gen services manager.
        /// </param>
        /// <param name="shift">
        /// The shift.
        /// </param>
        /// <param name="refVersionMethod">
        /// The reference version Method.
        /// </param>
        /// <returns>
        /// The <see cref="IEventPacketFactory"/>.
        /// </returns>
        public IEventPacketFactory GetEventPacketFactoryForShift(IGeneralServicesManager genServicesManager, ShiftId shift, GetReferenceDataVersionDelegate refVersionMethod)
        {
            // The lookup and the insert happen under one lock on the list. Without it, two callers
            // could both miss and both call Add for the same shift, and the second Add would throw
            // a duplicate key exception.
            lock (this.m_eventPacketFactoryInstances)
            {
                if (!this.m_eventPacketFactoryInstances.ContainsKey(shift))
                {
                    // The factory is created only on the first request for a shift. Later calls
                    // return that same instance and ignore the services manager and reference
                    // version method they pass in.
                    IEventPacketFactory eventFact = new EventPacketFactory();
                    eventFact.Initialise(genServicesManager, shift, refVersionMethod);
                    // Entries are never removed, so there is one factory per shift ever requested
                    // for the life of this manager.
                    this.m_eventPacketFactoryInstances.Add(shift, eventFact);
                }

                return (IEventPacketFactory)this.m_eventPacketFactoryInstances[shift];
            }
        }
        #endregion

        #region IPackageInterface Properties

        /// <summary>
        /// Gets the PackageName.
        /// </summary>
        public string PackageName
        {
            get
            {
                // The package name is fixed text that other code can use to find this package.
                return "EventFactory";
            }
        }

        /// <summary>
        /// Gets the PackageVersion.
        /// </summary>
        public Version PackageVersion
        {
            get
            {
                // The version reported is the version of the assembly holding this class.
                return Assembly.GetExecutingAssembly().GetName().Version;
            }
        }
        #endregion
    }
}
