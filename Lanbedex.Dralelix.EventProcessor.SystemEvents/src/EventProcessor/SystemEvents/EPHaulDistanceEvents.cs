using System;
using Lanbedex.Dralelix.BusinessObjectModel.Interfaces;
using Lanbedex.Dralelix.Common;
using static Lanbedex.Dralelix.Common.DistanceConverter;
using Lanbedex.Dralelix.Common.ErrorCodes;
using Lanbedex.Dralelix.Common.PlatformIndependent.SerialisationObjects;
using Lanbedex.Dralelix.EventProcessors.Interfaces;

namespace Lanbedex.Dralelix.EventProcessor.SystemEvents
{
    /// <summary>
    /// Handles only HAUL_DISTANCE_CALIBRATION packets and turns each into a HaulCalibration record
    /// in the business model.
    /// </summary>
    internal class EPHaulDistanceEvents : EPAbstractBaseClass
    {
        private bool ShouldProcessEvent(EventPacket eventPacket)
        {
            if (eventPacket.EventType.EventTypeCode == EventTypeCode.SYSTEM_CALIBRATE_HAUL_DISTANCE)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Returns true for events of other types so they are not skipped because of this
        /// processor.
        /// </summary>
        public bool ValidateEvent(ref IBusinessModel businessModel, EventPacket eventPacket)
        {
            if (!ShouldProcessEvent(eventPacket))
            {
                return true;
            }


            //This is a calibration event so validate it
            //Has the parameters (ie the Envelope) of the event been set up correctly so the EPs can procese the event.
            //Don't actually modify BOM objects here at all. Return true if entire envelope is valid. 
            //Return false otherwise so it can be skipped.

            string location = "";
            if (!eventPacket.GetDataElementValue("LOCATION", ref location))
            {
                //The 'Location' field was not saved correctly in the Event Element table for this type of Event. This implies that the user out in the field is using an 
                //outdated version of the dispatch client and should be notified via the logging system.
                LogMessage("BUS_0002",
                                  string.Empty,
                                  ErrorConstants.ErrorSeverityLevel.Critical,
                                  new string[]{
                                                                eventPacket.EventType.ToString(),
                                                                eventPacket.EventTime.ToString(),
                                                                eventPacket.PrimaryToken});
                return false;
            }

            // Only checks that the element is present. The value read here is not used.
            if (!eventPacket.GetDataElementValue("DESTINATION", ref location))
            {
                //The 'Destination' field was not saved correctly in the Event Element table for this type of Event. This implies that the user out in the field is using an 
                //outdated version of the dispatch client and should be notified via the logging system.
                LogMessage("BUS_0002",
                                  string.Empty,
                                  ErrorConstants.ErrorSeverityLevel.Critical,
                                  new string[]{
                                                                eventPacket.EventType.ToString(),
                                                                eventPacket.EventTime.ToString(),
                                                                eventPacket.PrimaryToken});
                return false;
            }

            double ti = 0;
            // Presence is checked, not range. Zero and negative values pass.
            if (!eventPacket.GetDataElementValue("MEASUREVALUE", ref ti))
            {
                //The 'Measure Value' field was not saved correctly in the Event Element table for this type of Event. This implies that the user out in the field is using an 
                //outdated version of the dispatch client and should be notified via the logging system.
                LogMessage("BUS_0002",
                                  string.Empty,
                                  ErrorConstants.ErrorSeverityLevel.Critical,
                                  new string[]{
                                                                eventPacket.EventType.ToString(),
                                                                eventPacket.EventTime.ToString(),
                                                                eventPacket.PrimaryToken});
                return false;
            }
            return true;

        }

        /// <summary>
        /// There is no edited-event flag, unlike the shift processor. The record still receives the
        /// packet's edit timestamp.
        /// </summary>
        public void ProcessEvent(ref IBusinessModel businessMode, EventPacket eventPacket, ref int numberOfProcessorsThatProcessedEvent)
        {
            try
            {
                if (!ShouldProcessEvent(eventPacket))
                {
                    return;
                }

                string location = "";
                string destination = "";
                string distUnits = "";
                double ti = 0.0;

                eventPacket.GetDataElementValue("LOCATION", ref location);
                eventPacket.GetDataElementValue("DESTINATION", ref destination);
                eventPacket.GetDataElementValue("MEASUREVALUE", ref ti);
                // DISTANCEUNIT is not checked in ValidateEvent, so it may be missing. In that case
                // distUnits stays empty.
                eventPacket.GetDataElementValue("DISTANCEUNIT", ref distUnits);
                DistanceMeasures distue;
                // Enum.Parse throws on a null, empty or unrecognised name, and it matches
                // case-sensitively. Any such unit becomes default(DistanceMeasures) instead of
                // failing the event.
                try
                {
                    //try the enum conversion 
                    distue = (DistanceMeasures)Enum.Parse(typeof(DistanceMeasures), distUnits);
                }
                catch (Exception)
                {
                    //falls back to the default measure if previous line fails
                    distue = default(DistanceMeasures);
                }

                // The third argument is true only when the packet came from the business model's
                // own client.
                HaulCalibration hc = new HaulCalibration(eventPacket.EventKey,
                                                         eventPacket.EventTime,
                                                         eventPacket.ClientId == businessMode.BMClientId,
                                                         location,
                                                         destination,
                                                         distue,
                                                         ti,
                                                         eventPacket.EditTimestamp,
                                                         eventPacket.ClientId);

                businessMode.AddHaulDistanceCalibration(hc);

                // Reached only if the calibration was added without an exception.
                numberOfProcessorsThatProcessedEvent++;
            }
            catch (Exception exc)
            {
                MMTrace.TraceError("Error processing Haul Distance Calibration event: " + exc.Message);
                // Logged and swallowed, so one bad calibration does not stop the rest of the
                // stream.
                LogMessage("BUS_0003",
                           exc.ToString(),
                           ErrorConstants.ErrorSeverityLevel.Critical,
                           new string[] { eventPacket.EventType.ToString(), eventPacket.EventTime.ToString(), eventPacket.PrimaryToken });
            }
        }

    }
}
