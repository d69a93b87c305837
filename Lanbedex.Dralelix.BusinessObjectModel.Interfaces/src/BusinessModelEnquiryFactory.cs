using System;

using System.Collections.Generic;




using Lanbedex.Dralelix.Common;



using Lanbedex.Dralelix.Common.PlatformIndependent.SerialisationObjects;



namespace Lanbedex.Dralelix.BusinessObjectModel.Interfaces

{
    /// <summary>

    /// This class serve as a factory to assist in creating Enquiry objects.  

    /// </summary>
    public class BusinessModelEnquiryFactory
    {

        /// <summary>

        /// Create's a truck assignment enquiry object.  This assignment enquiry uses some kind of positional

        /// information to help work how how long the equipment took to complete the task and hence a comparison

        /// of the estimates/assignments stead vs what is calculated.

        /// </summary>

        /// <param name="loadingUnitCode">Long end loader</param>

        /// <param name="positionTrace">The GPS position trace of the loading unit</param>

        /// <param name="cuttingDepth">The key cutting depth associated with the material being cut/extracted</param>

        /// <param name="cuttingWidth">The key cutting width associated</param>

        /// <param name="endLoadEventTime">The end load time of the event - which all stats will be compared against</param>

        /// <returns>An enquiry object </returns>

        public BusinessModelEnquiry CreateAssignTruckBasedOnPositionTraceEnquiry(string loadingUnitCode,

                                                                                 List<PositionReading> positionTrace,

                                                                                 double cuttingDepth,

                                                                                 double cuttingWidth,

                                                                                 DateTime endLoadEventTime)

        {

            // Every factory method follows one pattern: build the enquiry, set the typed
            // parameters, and on failure trace the error and rethrow, so callers still get the
            // exception.
            BusinessModelEnquiry enquiry = null;

            try

            {

                enquiry = new BusinessModelEnquiry();

                // The enquiry type decides which parameter keys the handler reads, so the keys set
                // below must match it.
                enquiry.BusinessModelEnquiryType = EnquiryType.assignTruckDestinationBasedOnLoadersGPSTrace;

                enquiry.SetParameter(EnquiryParameters.loadingUnitCode, loadingUnitCode);

                enquiry.SetParameter(EnquiryParameters.positionTrace, positionTrace);

                enquiry.SetParameter(EnquiryParameters.cuttingDepth, cuttingDepth);

                enquiry.SetParameter(EnquiryParameters.cuttingWidth, cuttingWidth);

                // The end-load time is stored under the general event time key; this enquiry sets
                // no separate start time.
                enquiry.SetParameter(EnquiryParameters.eventDateTime, endLoadEventTime);

            }

            catch (Exception ex)

            {

                MMTrace.TraceError("Error creating truck assignment based on position trace enquiry object: " + ex.ToString());

                throw;

            }



            return enquiry;

        }



        /// <summary>

        /// Creates a request shortic control task enquiry object.((SIC task's are tasks assigned to a loading event that covers 

        /// short period of time (hence SIC - short interval control) where engineers have tasks that they need to comlete while 

        /// they wait for the work plans to catch up!

        /// </summary>

        /// <param name="queryWindowStart">The week start DateTime the SIC tasks need to be extracted for</param>

        /// <param name="queryWindowEnd">The week end DateTime - thus the window of time the SIC tasks covers. </param>

        /// <returns>A business model enquiry object for the kind of data to be provided</returns>

        public BusinessModelEnquiry CreateShortIntervalTasksQuery(DateTime queryWindowStart, DateTime queryWindowEnd)

        {

            BusinessModelEnquiry enquiry = null;

            try

            {

                enquiry = new BusinessModelEnquiry();



                enquiry.BusinessModelEnquiryType = EnquiryType.requestShortIntervalControlTasks; //Set the enquiry type

                // The window is passed through unchecked; nothing here enforces start before end.
                enquiry.SetParameter(EnquiryParameters.startPlanDateTime, queryWindowStart);

                enquiry.SetParameter(EnquiryParameters.endPlanDateTime, queryWindowEnd);

            }

            catch (Exception ex)

            {

                MMTrace.TraceError("Error creating Short Interval Control Tasks enquiry object: " + ex.ToString());

                throw;

            }

            return enquiry;



        }



        /// <summary>

        /// Request all personnel that are on the rosters in the days between the enquiry dates

        /// </summary>

        /// <param name="enquiryStartTime">The 'from' Date time</param>

        /// <param name="enquiryEndTime">the 'to' Date Time - select range demarking days of interest</param>

        /// <returns>A new enquiry business object</returns>

        public BusinessModelEnquiry CreateRequestPlannedPersonnelAllocationEnquiry(DateTime enquiryStartTime, DateTime enquiryEndTime)

        {

            BusinessModelEnquiry enquiry = null;

            try

            {

                enquiry = new BusinessModelEnquiry();

                enquiry.BusinessModelEnquiryType = EnquiryType.requestPlannedPersonnelAllocation;

                // The same start and end plan keys as the short-interval query are reused, and the
                // enquiry type alone tells the two apart.
                enquiry.SetParameter(EnquiryParameters.startPlanDateTime, enquiryStartTime);

                enquiry.SetParameter(EnquiryParameters.endPlanDateTime, enquiryEndTime);

            }

            catch (Exception ex)

            {

                MMTrace.TraceError("Error creating request planned personnel allocation enquiry object: " + ex.ToString());

                throw;

            }

            return enquiry;

        }





    }





}
