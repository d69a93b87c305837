/*
 * Assembles a complete EventPacket from caller-supplied values. The next event id comes from the
 * caller's delegate and the sender's client id from the services manager. A null position reading
 * is replaced by a placeholder. The reference data major version comes from a static delegate that
 * SetGetMajorVersionDelegate must install first, and it is shared by every caller in the process.
 */
using System;
using Lanbedex.Dralelix.Common;
using Lanbedex.Dralelix.Common.PlatformIndependent.SerialisationObjects;
using Lanbedex.Dralelix.GeneralServices.Interfaces;
using Lanbedex.Dralelix.ClientComponentFactoryInterface;
using Lanbedex.Dralelix.ClientPackageInterface;
using Lanbedex.Dralelix.EventPacketFactory.Interfaces;

using Lanbedex.Dralelix.ReferenceDataStore.Interfaces;

namespace Lanbedex.Dralelix.EventPacketFactory
{
    class EventPacketCreator
    {
        /// <summary>
        /// Null until SetGetMajorVersionDelegate runs; while null, every packet carries major
        /// version 0.
        /// </summary>
        static GetReferenceDataVersionDelegate m_delGetRefVersionMethod;
        public static void SetGetMajorVersionDelegate(GetReferenceDataVersionDelegate del)
        {
            //Set the Get Major Version Delegate
            m_delGetRefVersionMethod = (del);
        }
        public static EventPacket CreateEventPacket(string primaryToken,
                                                    int eventType,
                                                    string eventSource,
                                                    string primaryTokenReferenceGroup,
                            DateTime eventTime, PositionReading positionReading,
                                                    DataElement[] dataElement,
                                                    EventIdDelegate getNextEventIdDelegate,
                                                    IGeneralServicesManager generalServicesManager)
        {
   
            // The delegate is invoked exactly once per packet, before anything else, and its
            // result is narrowed to int.
            int nextEventId = (int) getNextEventIdDelegate();
            ClientId senderClientId = generalServicesManager.GetClientId();
            senderClientId = generalServicesManager.GetClientId();
            // A missing reading becomes a placeholder with zero values and the label
            // NotApplicable. A supplied reading instead has its EventTime overwritten, so the
            // reading and the packet carry the same timestamp.
            if (positionReading == null)
            {
                positionReading = new PositionReading(0, 0, 0, 0, "NotApplicable",
                                                    0,
                                                    default(GpsFix), 0, 0, 0, false);
            }
            else
            {
                positionReading.EventTime = eventTime;
            }

            // Stays 0 unless a version delegate is installed.
            long refMajorVersion = 0;
            if (m_delGetRefVersionMethod != null)
            {
                //Get the major version from the reference data store
                m_delGetRefVersionMethod(out refMajorVersion, eventTime);
                
            }

            // The integer event type is wrapped in a new EventType here, so callers pass only the
            // code.
            EventPacket resultPacket = new EventPacket(eventTime, senderClientId,
                nextEventId, primaryToken, primaryTokenReferenceGroup, refMajorVersion,
                                                        new EventType(eventType),
                                                        eventSource, positionReading, dataElement);
                                                            
            return resultPacket;
        }
    }
}
