/*
 * Turns shift start and shift end event packets into shift business events and adds them to the
 * business model. ValidateEvent checks that the data elements a shift event needs are present, and
 * ProcessEvent then reads them and builds the matching business event. Both methods use
 * ShouldProcessEvent first, so any other event type passes validation and is left untouched by
 * processing. ProcessEvent catches and logs its own exceptions instead of passing them to the
 * caller.
 */
using System;
using Lanbedex.Dralelix.BusinessObjectModel.Interfaces;
using Lanbedex.Dralelix.Common;
using Lanbedex.Dralelix.Common.ErrorCodes;
using Lanbedex.Dralelix.Common.PlatformIndependent.SerialisationObjects;
using Lanbedex.Dralelix.EventProcessors.Interfaces;

namespace Lanbedex.Dralelix.EventProcessor.SystemEvents
{
    internal class EPShiftEvents : EPAbstractBaseClass
    {
        /// <summary>
        /// Only the SHIFT_START and SHIFT_END codes are accepted; any other code makes both public
        /// methods return at once.
        /// </summary>
        private bool ShouldProcessEvent(EventPacket eventPacket)
        {
            if (eventPacket.EventType.EventTypeCode == EventTypeCode.SHIFT_START ||
                eventPacket.EventType.EventTypeCode == EventTypeCode.SHIFT_END)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Returns true for event types it does not handle, so the group validator that combines it
        /// with the haul distance validator using &amp;&amp; is not blocked by them.
        /// </summary>
        public bool ValidateEvent(ref IBusinessModel businessModel, EventPacket eventPacket)
        {
            if(!ShouldProcessEvent(eventPacket))
            {
                return true;
            }

            char sr = ' ';
            // Checks run in order: roster, then number, then crew. The first missing element logs
            // BUS_0002 at Critical severity with the event type, time and primary token and
            // returns false, so at most one message is logged per event.
            if (!eventPacket.GetDataElementValue("SHIFTROSTER", ref sr))
            {
                LogMessage("BUS_0002",
                                  string.Empty,
                                  ErrorConstants.ErrorSeverityLevel.Critical,
                                  new string[]{
                                                                   eventPacket.EventType.ToString(),
                                                                   eventPacket.EventTime.ToString(),
                                                                   eventPacket.PrimaryToken});


                return false;
            }


            int sn = 0;
            if (!eventPacket.GetDataElementValue("SHIFTNUMBER", ref sn))
            {
                LogMessage("BUS_0002",
                                  string.Empty,
                                  ErrorConstants.ErrorSeverityLevel.Critical,
                                  new string[]{
                                                                eventPacket.EventType.ToString(),
                                                                eventPacket.EventTime.ToString(),
                                                                eventPacket.PrimaryToken});
                return false;
            }

            string crew = "";
            // Crew is required only for shift start; a shift end packet with no crew element still
            // validates.
            if (eventPacket.EventType.EventTypeCode == EventTypeCode.SHIFT_START)
            {
                if (!eventPacket.GetDataElementValue("CREW", ref crew))
                {
                    LogMessage("BUS_0002",
                                      string.Empty,
                                      ErrorConstants.ErrorSeverityLevel.Critical,
                                      new string[]{
                                                                eventPacket.EventType.ToString(),
                                                                eventPacket.EventTime.ToString(),
                                                                eventPacket.PrimaryToken});
                    return false;
                }
            }

            return true;
        }


        /// <summary>
        /// The isAnEditedEvent flag is not used to choose a path; it is only passed into the
        /// business event constructors.
        /// </summary>
        public void ProcessEvent(ref IBusinessModel businessMode, EventPacket eventPacket, bool isAnEditedEvent, ref int numberOfProcessorsThatProcessedEvent)
        {
            try
            {
                if (!ShouldProcessEvent(eventPacket))
                {
                    return;
                }

                int sn = 0;
                char sr = ' ';//shift roster
                string crew = "";
                // Return values are ignored here, so a missing element leaves its default: a space
                // for the roster, 0 for the number and an empty crew.
                eventPacket.GetDataElementValue("SHIFTROSTER", ref sr);
                eventPacket.GetDataElementValue("SHIFTNUMBER", ref sn);
                
                if (eventPacket.EventType.EventTypeCode == EventTypeCode.SHIFT_START)
                {
                    eventPacket.GetDataElementValue("CREW", ref crew);

                    // The third argument is true when the packet's client id equals the model's
                    // BMClientId. Argument order differs between the two constructors: the start
                    // event takes number, edited flag, roster, while the end event takes edited
                    // flag, roster, number.
                    ShiftStartBusinessEvent ssBusinessEvent = new ShiftStartBusinessEvent(eventPacket.EventKey,
                                                                                          eventPacket.EventTime,
                                                                                          eventPacket.ClientId == businessMode.BMClientId,
                                                                                          sn,
                                                                                          isAnEditedEvent,
                                                                                          sr,
                                                                                          crew,
                                                                                          eventPacket.EditTimestamp,
                                                                                          eventPacket.ClientId);

                    businessMode.AddShiftStartEvent(ssBusinessEvent);
                }

                if (eventPacket.EventType.EventTypeCode == EventTypeCode.SHIFT_END)
                {
                    ShiftEndBusinessEvent seBusinessEvent = new ShiftEndBusinessEvent(eventPacket.EventKey,
                                                                                      eventPacket.EventTime,
                                                                                      eventPacket.ClientId == businessMode.BMClientId,
                                                                                      isAnEditedEvent,
                                                                                      sr,
                                                                                      sn,
                                                                                      eventPacket.EditTimestamp,
                                                                                      eventPacket.ClientId);

                    businessMode.AddShiftEndEvent(seBusinessEvent);

                }

                // Reached only for shift start or end packets whose business event was added
                // without an exception, so the shared counter rises by one per handled event.
                numberOfProcessorsThatProcessedEvent++;
            }
            catch (Exception exc)
            {
                // The exception is traced and logged as BUS_0003 with its full text but not
                // rethrown, so in the group processor the haul distance processor still runs for
                // this packet.
                MMTrace.TraceError("Error processing Status Change event: " + exc.Message);
                LogMessage("BUS_0003",
                                  exc.ToString(),
                                  ErrorConstants.ErrorSeverityLevel.Critical,
                                  new string[] { eventPacket.EventType.ToString(), eventPacket.EventTime.ToString(), eventPacket.PrimaryToken });
            }

            return;

        }



    }
}
