/*
 * Builds measurement EventPackets for equipment, locations and persons: material moved or loaded,
 * summed and SMU measures, new-meter installs and a set-quantity event. Each create method selects
 * one EventTypeCode and packs the measure code and numeric readings into a DataElement array under
 * fixed keys. It then passes that array to EventPacketCreator.CreateEventPacket, together with the
 * entity name, entity kind, source, time and position reading. Initialise must be called first,
 * because the services manager and event-id delegate it stores are forwarded on every call.
 * GetRequiredDataElements mirrors the keys each create method sends, and failures are traced
 * through MMTrace and rethrown.
 */
using System;
using System.Collections.Generic;
using Lanbedex.Dralelix.Common;
using Lanbedex.Dralelix.EventPacketFactory.Interfaces;
using Lanbedex.Dralelix.GeneralServices.Interfaces;
using Lanbedex.Dralelix.Common.PlatformIndependent.SerialisationObjects;

namespace Lanbedex.Dralelix.EventPacketFactory
{
    /// <summary>
    /// Keeps no per-event state: every create call builds a new element array and packet, and the
    /// only shared values are the ones Initialise stores.
    /// </summary>
    public class MeasureEventFactory:IMeasureEventFactory
    {
        // global
        #region Fields...
        IGeneralServicesManager m_IGeneralServicesManager;

        private string m_shiftId;
        /// <summary>
        /// Never invoked here; it is passed unchanged to EventPacketCreator with each packet
        /// request.
        /// </summary>
        private EventIdDelegate m_GetNextEventId;

        #endregion

        #region Initializer..
        /// <summary>
        /// Stores the services manager and the event-id delegate that every create method forwards.
        /// Until this runs, both are null and would be passed to EventPacketCreator as null. A
        /// second call overwrites all three fields.
        /// </summary>
        public void Initialise(IGeneralServicesManager IgeneralServicesManager, string shiftId,
            EventIdDelegate getNextEventIdDelegate)
        {
            m_IGeneralServicesManager = IgeneralServicesManager;
            m_shiftId = shiftId;
            m_GetNextEventId = getNextEventIdDelegate;
        }
        #endregion

        #region Public methods...
        /// <summary>
        /// Raises a RECORD_MATERIAL_MOVEMENT_DUMPED_AGAINST_EQUIPMENT packet against the equipment.
        /// For example, equipment "T1", destination "D1", measure "M" and value 120.0 give a packet
        /// for entity T1 of kind EQUIPMENT carrying DESTINATION=D1, MEASURECODE=M and
        /// MEASUREVALUE=120.0.
        /// </summary>
        public EventPacket CreateMeasureEventMaterialMovedAgainstEquipment(string equipment, string destination,
            string measure, double measureValue, string eventSource, DateTime eventTime, PositionReading pr)
        {
            // Replaced by the CreateEventPacket result on success. On failure the method leaves
            // through the rethrow, so the catch never hands back this initial null.
            EventPacket ep = null;
            // measureValue is handed to DataElement as a double rather than converted to text, and
            // it is not range checked: zero, negative and NaN values all pass straight into the
            // packet.
            try
            {
                // Get the event type for event record "Material Moved"
                int iEt = (int)EventTypeCode.RECORD_MATERIAL_MOVEMENT_DUMPED_AGAINST_EQUIPMENT;

                // Measure Event - Material Moved against Equipment

                DataElement[] arrayDe = new DataElement[] {
                    new DataElement("DESTINATION", destination),
                    new DataElement("MEASURECODE", measure),
                    new DataElement("MEASUREVALUE", measureValue)				    
                };

                // Create the EventPacket
                ep = EventPacketCreator.CreateEventPacket(equipment,
                    iEt,
                    eventSource,
                    "EQUIPMENT",
                    eventTime,
                    pr,
                    arrayDe,
                    m_GetNextEventId,
                    m_IGeneralServicesManager);
            }
            catch (Exception ex)
            {
                // Traces the full exception text and rethrows, so the caller sees the failure and
                // gets no packet.
                MMTrace.TraceError("Creating material moved against equipment measure event. " + ex.ToString());
                throw ex;
            }
            return ep;
        }

        /// <summary>
        /// Two equipment names are involved: the packet is raised against equipment, while
        /// loadingEquipment travels as the EQUIPMENT data element. For example, truck "T1" loaded
        /// by "L1" yields a packet for entity T1 with EQUIPMENT=L1; swapping the two arguments
        /// would record the load against L1 instead.
        /// </summary>
        public EventPacket CreateMeasureEventMaterialLoadedAgainstEquipment(string equipment, string loadingEquipment,
            string measure, double measureValue, string eventSource, DateTime eventTime, PositionReading pr)
        {
            EventPacket ep = null;
            try
            {
                // Get the event type for event record "Material Loaded"
                int iEt = (int)EventTypeCode.RECORD_MATERIAL_MOVEMENT_LOADED_ON_EQUIPMENT;

                // Measure Event - Material Loaded against Equipment

                DataElement[] arrayDe = new DataElement[] {
                    new DataElement("EQUIPMENT", loadingEquipment),
                    new DataElement("MEASURECODE", measure),
                    new DataElement("MEASUREVALUE", measureValue)				    
                };

                // Create the EventPacket
                ep = EventPacketCreator.CreateEventPacket(equipment,
                    iEt,
                    eventSource,
                    "EQUIPMENT",
                    eventTime,
                    pr,
                    arrayDe,
                    m_GetNextEventId,
                    m_IGeneralServicesManager);
            }
            catch (Exception ex)
            {
                MMTrace.TraceError("Creating material moved against equipment measure event. " + ex.ToString());
                throw ex;
            }
            return ep;
        }
        /// <summary>
        /// Sends only MEASURECODE and MEASUREVALUE, matching the
        /// RECORD_SUMMED_MEASURE_AGAINST_EQUIPMENT case in GetRequiredDataElements. The value
        /// passed in is sent unchanged; nothing is added up here.
        /// </summary>
        public EventPacket CreateMeasureEventSummedMeasureAgainstEquipment(string equipment, string measure,
            double measureValue, string eventSource, DateTime eventTime, PositionReading pr)
        {
            EventPacket ep = null;
            try
            {
                // Get the event type for event record "Summed Measure"
                int iEt = (int)EventTypeCode.RECORD_SUMMED_MEASURE_AGAINST_EQUIPMENT;

                // Measure Event - Summed Measure against Equipment

                DataElement[] arrayDe = new DataElement[] {
				    new DataElement("MEASURECODE", measure),
                    new DataElement("MEASUREVALUE", measureValue)				    
                };

                // Create the EventPacket
                ep = EventPacketCreator.CreateEventPacket(equipment,
                    iEt,
                    eventSource,
                    "EQUIPMENT",
                    eventTime,
                    pr,
                    arrayDe,
                    m_GetNextEventId,
                    m_IGeneralServicesManager);
            }
            catch (Exception ex)
            {
                MMTrace.TraceError("Creating material summed against equipment measure event. " + ex.ToString());
                throw ex;
            }
            return ep;
        }

        /// <summary>
        /// Location counterpart of the equipment summed measure: it uses the same two keys, with
        /// entity kind LOCATION.
        /// </summary>
        public EventPacket CreateMeasureEventSummedMeasureAgainstLocation(string location, string measure,
            double measureValue, string eventSource, DateTime eventTime, PositionReading pr)
        {
            EventPacket ep = null;
            try
            {
                // Get the event type for event record "Summed Measure"
                int iEt = (int)EventTypeCode.RECORD_SUMMED_MEASURE_AGAINST_LOCATION;

                // Measure Event - Summed Measure against LOCATION

                DataElement[] arrayDe = new DataElement[] {
				    new DataElement("MEASURECODE", measure),
                    new DataElement("MEASUREVALUE", measureValue)				    
                };

                // Create the EventPacket
                ep = EventPacketCreator.CreateEventPacket(location,
                    iEt,
                    eventSource,
                    "LOCATION",
                    eventTime,
                    pr,
                    arrayDe,
                    m_GetNextEventId,
                    m_IGeneralServicesManager);
            }
            catch (Exception ex)
            {
                MMTrace.TraceError("Creating material summed against a location measure event. " + ex.ToString());
                throw ex;
            }
            return ep;
        }

        /// <summary>
        /// Person counterpart: it uses the same two keys, with the person string as the packet's
        /// entity name and kind PERSON.
        /// </summary>
        public EventPacket CreateMeasureEventSummedMeasureAgainstPerson(string person, string measure,
            double measureValue, string eventSource, DateTime eventTime, PositionReading pr)
        {
            EventPacket ep = null;
            try
            {
                // Get the event type for event record "Summed Measure"
                int iEt = (int)EventTypeCode.RECORD_SUMMED_MEASURE_AGAINST_PERSON;

                // Measure Event - Summed Measure against PERSON

                DataElement[] arrayDe = new DataElement[] {
				    new DataElement("MEASURECODE", measure),
                    new DataElement("MEASUREVALUE", measureValue)				    
                };

                // Create the EventPacket
                ep = EventPacketCreator.CreateEventPacket(person,
                    iEt,
                    eventSource,
                    "PERSON",
                    eventTime,
                    pr,
                    arrayDe,
                    m_GetNextEventId,
                    m_IGeneralServicesManager);
            }
            catch (Exception ex)
            {
                MMTrace.TraceError("Creating material summed against a person measure event. " + ex.ToString());
                throw ex;
            }
            return ep;
        }

        /// <summary>
        /// Uses the same two keys as the summed measures, so an SMU packet and a summed packet for
        /// the same equipment differ only in their event type code.
        /// </summary>
        public EventPacket CreateMeasureEventSMUMeasureAgainstEquipment(string equipment, string measure,
            double measureValue, string eventSource, DateTime eventTime, PositionReading pr)
        {
            EventPacket ep = null;
            try
            {
                // Get the event type for event record "SMU Measure"
                int iEt = (int)EventTypeCode.RECORD_SMU_MEASURE_AGAINST_EQUIPMENT;

                // Measure Event - SMU Measure against Equipment

                DataElement[] arrayDe = new DataElement[] {
				    new DataElement("MEASURECODE", measure),
                    new DataElement("MEASUREVALUE", measureValue)				    
                };

                // Create the EventPacket
                ep = EventPacketCreator.CreateEventPacket(equipment,
                    iEt,
                    eventSource,
                    "EQUIPMENT",
                    eventTime,
                    pr,
                    arrayDe,
                    m_GetNextEventId,
                    m_IGeneralServicesManager);
            }
            catch (Exception ex)
            {
                MMTrace.TraceError("Creating SMU Measure against equipment event. " + ex.ToString());
                throw ex;
            }
            return ep;
        }

        /// <summary>
        /// Location variant of the SMU measure, with the same two-key payload and entity kind
        /// LOCATION.
        /// </summary>
        public EventPacket CreateMeasureEventSMUMeasureAgainstLocation(string location, string measure,
            double measureValue, string eventSource, DateTime eventTime, PositionReading pr)
        {
            EventPacket ep = null;
            try
            {
                // Get the event type for event record "SMU Measure"
                int iEt = (int)EventTypeCode.RECORD_SMU_MEASURE_AGAINST_LOCATION;

                // Measure Event - SMU Measure against LOCATION

                DataElement[] arrayDe = new DataElement[] {
				    new DataElement("MEASURECODE", measure),
                    new DataElement("MEASUREVALUE", measureValue)				    
                };

                // Create the EventPacket
                ep = EventPacketCreator.CreateEventPacket(location,
                    iEt,
                    eventSource,
                    "LOCATION",
                    eventTime,
                    pr,
                    arrayDe,
                    m_GetNextEventId,
                    m_IGeneralServicesManager);
            }
            catch (Exception ex)
            {
                MMTrace.TraceError("Creating SMU Measure against a location event. " + ex.ToString());
                throw ex;
            }
            return ep;
        }

        /// <summary>
        /// Person variant of the SMU measure, with the same two-key payload and entity kind PERSON.
        /// </summary>
        public EventPacket CreateMeasureEventSMUMeasureAgainstPerson(string person, string measure,
            double measureValue, string eventSource, DateTime eventTime, PositionReading pr)
        {
            EventPacket ep = null;
            try
            {
                // Get the event type for event record "SMU Measure"
                int iEt = (int)EventTypeCode.RECORD_SMU_MEASURE_AGAINST_PERSON;

                // Measure Event - SMU Measure against PERSON

                DataElement[] arrayDe = new DataElement[] {
				    new DataElement("MEASURECODE", measure),
                    new DataElement("MEASUREVALUE", measureValue)				    
                };

                // Create the EventPacket
                ep = EventPacketCreator.CreateEventPacket(person,
                    iEt,
                    eventSource,
                    "PERSON",
                    eventTime,
                    pr,
                    arrayDe,
                    m_GetNextEventId,
                    m_IGeneralServicesManager);
            }
            catch (Exception ex)
            {
                MMTrace.TraceError("Creating SMU Measure against a person event. " + ex.ToString());
                throw ex;
            }
            return ep;
        }

        /// <summary>
        /// The equipment variant carries MEASUREVALUE, filled from measureReading, plus
        /// ABSOLUTEREADING. The location and person variants carry OLDREADING and NEWREADING
        /// instead. Each variant's keys are mirrored in its own GetRequiredDataElements case.
        /// </summary>
        public EventPacket CreateMeasureEventSMUNewMeterInstalledForEquipment(string equipment, string measure,
            double measureReading, double absoluteReading, string eventSource, DateTime eventTime, PositionReading pr)
        {
            EventPacket ep = null;
            try
            {
                // Get the event type for event record "SMU New Meter Installed"
                int iEt = (int)EventTypeCode.RECORD_SMU_NEW_METER_INSTALLED_FOR_EQUIPMENT;

                // Measure Event - SMU New Meter Installed for Equipment

                DataElement[] arrayDe = new DataElement[] {
				    new DataElement("MEASURECODE", measure),
				    new DataElement("MEASUREVALUE", measureReading),
				    new DataElement("ABSOLUTEREADING", absoluteReading)
                };

                // Create the EventPacket
                ep = EventPacketCreator.CreateEventPacket(equipment,
                    iEt,
                    eventSource,
                    "EQUIPMENT",
                    eventTime,
                    pr,
                    arrayDe,
                    m_GetNextEventId,
                    m_IGeneralServicesManager);
            }
            catch (Exception ex)
            {
                MMTrace.TraceError("Creating new SMU Metre installed for equipment event. " + ex.ToString());
                throw ex;
            }
            return ep;
        }

        /// <summary>
        /// Both readings pass through without being compared. For example, oldReading 1520.5 and
        /// newReading 0.0 produce MEASURECODE, OLDREADING=1520.5 and NEWREADING=0.0, so a new
        /// reading lower than the old one is accepted.
        /// </summary>
        public EventPacket CreateMeasureEventSMUNewMeterInstalledForLocation(string location, string measure,
            double oldReading, double newReading, string eventSource, DateTime eventTime, PositionReading pr)
        {
            EventPacket ep = null;
            try
            {
                // Get the event type for event record "SMU New Meter Installed"
                int iEt = (int)EventTypeCode.RECORD_SMU_NEW_METER_INSTALLED_FOR_LOCATION;

                // Measure Event - SMU New Meter Installed for LOCATION

                DataElement[] arrayDe = new DataElement[] {
				    new DataElement("MEASURECODE", measure),
				    new DataElement("OLDREADING", oldReading),
				    new DataElement("NEWREADING", newReading)
                };

                // Create the EventPacket
                ep = EventPacketCreator.CreateEventPacket(location,
                    iEt,
                    eventSource,
                    "LOCATION",
                    eventTime,
                    pr,
                    arrayDe,
                    m_GetNextEventId,
                    m_IGeneralServicesManager);
            }
            catch (Exception ex)
            {
                MMTrace.TraceError("Creating new SMU Metre installed for location event. " + ex.ToString());
                throw ex;
            }
            return ep;
        }

        /// <summary>
        /// Person variant, using the same OLDREADING and NEWREADING keys as the location one.
        /// </summary>
        public EventPacket CreateMeasureEventSMUNewMeterInstalledForPerson(string person, string measure,
            double oldReading, double newReading, string eventSource, DateTime eventTime, PositionReading pr)
        {
            EventPacket ep = null;
            try
            {
                // Get the event type for event record "SMU New Meter Installed"
                int iEt = (int)EventTypeCode.RECORD_SMU_NEW_METER_INSTALLED_FOR_PERSON;

                // Measure Event - SMU New Meter Installed for PERSON

                DataElement[] arrayDe = new DataElement[] {
				    new DataElement("MEASURECODE", measure),
				    new DataElement("OLDREADING", oldReading),
				    new DataElement("NEWREADING", newReading)
                };

                // Create the EventPacket
                ep = EventPacketCreator.CreateEventPacket(person,
                    iEt,
                    eventSource,
                    "PERSON",
                    eventTime,
                    pr,
                    arrayDe,
                    m_GetNextEventId,
                    m_IGeneralServicesManager);
            }
            catch (Exception ex)
            {
                MMTrace.TraceError("Creating new SMU Metre installed for person event. " + ex.ToString());
                throw ex;
            }
            return ep;
        }

        /// <summary>
        /// Create a set material movement quantity on equipment event.
        /// </summary>
        /// <param name="equipment">equipment name</param>
        /// <param name="measure">measure</param>
        /// <param name="quantity">quantity</param>
        /// <param name="eventSource">event source</param>
        /// <param name="eventTime">event time</param>
        /// <param name="pr">position reading</param>
        /// <returns>event packet</returns>
        public EventPacket CreateMeasureEventSetMaterialQuantityForEquipment(string equipment, string measure,
            double quantity, string eventSource, DateTime eventTime, PositionReading pr)
        {
            // Stays null only until CreateEventPacket returns; a failure exits through the rethrow
            // below.
            EventPacket ep = null;
            try
            {
                // Get the event type for event record
                int iEt = (int)EventTypeCode.RECORD_SET_MATERIAL_MOVEMENT_QUANTITY_ON_EQUIPMENT;

                // quantity travels under MEASUREVALUE, so this payload has the same keys as a
                // summed equipment measure. Only the
                // RECORD_SET_MATERIAL_MOVEMENT_QUANTITY_ON_EQUIPMENT type code marks it as a
                // set-quantity event.
                DataElement[] arrayDe = new DataElement[] {
				    new DataElement("MEASURECODE", measure),
                    new DataElement("MEASUREVALUE", quantity)				    
                };

                // create the EventPacket
                ep = EventPacketCreator.CreateEventPacket(equipment,
                    iEt,
                    eventSource,
                    "EQUIPMENT",
                    eventTime,
                    pr,
                    arrayDe,
                    m_GetNextEventId,
                    m_IGeneralServicesManager);
            }
            catch(Exception ex)
            {
                // Traces and rethrows like the other create methods, so no packet reaches the
                // caller on failure.
                MMTrace.TraceError("Creating set material movement quantity on equipment event. " + ex.ToString());
                throw ex;
            }

            // Holds whatever CreateEventPacket returned when no exception occurred.
            return ep;
        }

        #endregion

        #region IEventFactoryBase Implementation

        /// <summary>
        /// Appends the keys an event type needs to the caller's list without clearing it, so
        /// repeated calls duplicate keys. It returns true for the twelve measure codes handled
        /// below, and false, with the list untouched, for anything else. A null list throws
        /// NullReferenceException on the first Add for a handled code.
        /// </summary>
        public bool GetRequiredDataElements(EventType eventType, ref List<string> requiredDataElements)
        {
            switch (eventType.EventTypeCode)
            {
                // Matches the three keys sent for a dumped material movement: DESTINATION,
                // MEASURECODE and MEASUREVALUE.
                case EventTypeCode.RECORD_MATERIAL_MOVEMENT_DUMPED_AGAINST_EQUIPMENT:
                    requiredDataElements.Add("DESTINATION");
                    requiredDataElements.Add("MEASURECODE");
                    requiredDataElements.Add("MEASUREVALUE");
                    break;
                // EQUIPMENT here is the loading equipment's data element, not the entity the
                // packet is raised against.
                case EventTypeCode.RECORD_MATERIAL_MOVEMENT_LOADED_ON_EQUIPMENT:
                    requiredDataElements.Add("EQUIPMENT");
                    requiredDataElements.Add("MEASURECODE");
                    requiredDataElements.Add("MEASUREVALUE");
                    break;
                // Six codes share this two-key set: the summed and SMU measures for equipment,
                // locations and persons.
                case EventTypeCode.RECORD_SUMMED_MEASURE_AGAINST_EQUIPMENT:
                    requiredDataElements.Add("MEASURECODE");
                    requiredDataElements.Add("MEASUREVALUE");
                    break;
                case EventTypeCode.RECORD_SUMMED_MEASURE_AGAINST_LOCATION:
                    requiredDataElements.Add("MEASURECODE");
                    requiredDataElements.Add("MEASUREVALUE");
                    break;
                case EventTypeCode.RECORD_SUMMED_MEASURE_AGAINST_PERSON:
                    requiredDataElements.Add("MEASURECODE");
                    requiredDataElements.Add("MEASUREVALUE");
                    break;
                case EventTypeCode.RECORD_SMU_MEASURE_AGAINST_EQUIPMENT:
                    requiredDataElements.Add("MEASURECODE");
                    requiredDataElements.Add("MEASUREVALUE");
                    break;
                case EventTypeCode.RECORD_SMU_MEASURE_AGAINST_LOCATION:
                    requiredDataElements.Add("MEASURECODE");
                    requiredDataElements.Add("MEASUREVALUE");
                    break;
                case EventTypeCode.RECORD_SMU_MEASURE_AGAINST_PERSON:
                    requiredDataElements.Add("MEASURECODE");
                    requiredDataElements.Add("MEASUREVALUE");
                    break;
                // Only the equipment new-meter code requires ABSOLUTEREADING. The location and
                // person new-meter codes below require OLDREADING and NEWREADING, and no
                // MEASUREVALUE.
                case EventTypeCode.RECORD_SMU_NEW_METER_INSTALLED_FOR_EQUIPMENT:
                    requiredDataElements.Add("MEASURECODE");
                    requiredDataElements.Add("MEASUREVALUE");
                    requiredDataElements.Add("ABSOLUTEREADING");
                    break;
                case EventTypeCode.RECORD_SMU_NEW_METER_INSTALLED_FOR_LOCATION:
                    requiredDataElements.Add("MEASURECODE");
                    requiredDataElements.Add("OLDREADING");
                    requiredDataElements.Add("NEWREADING");
                    break;
                case EventTypeCode.RECORD_SMU_NEW_METER_INSTALLED_FOR_PERSON:
                    requiredDataElements.Add("MEASURECODE");
                    requiredDataElements.Add("OLDREADING");
                    requiredDataElements.Add("NEWREADING");
                    break;
                // Uses the same two keys as the summed measures, because the set-quantity method
                // stores quantity under MEASUREVALUE.
                case EventTypeCode.RECORD_SET_MATERIAL_MOVEMENT_QUANTITY_ON_EQUIPMENT:
                    requiredDataElements.Add("MEASURECODE");
                    requiredDataElements.Add("MEASUREVALUE");
                    break;
                // Codes this factory does not build, such as the attribute ones, fall here and
                // report false.
                default:
                    return false;
            }

            return true;
        }
        #endregion
    }
}
