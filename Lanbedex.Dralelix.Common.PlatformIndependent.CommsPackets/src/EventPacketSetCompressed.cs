using System;
using System.Collections.Generic;
using Lanbedex.Dralelix.Common.PlatformIndependent.SerialisationObjects;

namespace Lanbedex.Dralelix.Common.PlatformIndependent.CommsPackets
{
    /// <summary>
    /// Sends an event packet set as master packets, each carrying shared fields once, plus an array
    /// of per-event detail packets.
    /// </summary>
    [Serializable()]
    public class EventPacketSetCompressedCommsPacket
    {
        public object[] m_data;

        #region Generation from legacy classes and uncompress (client processing)

        /// <summary>
        /// Each event yields one master and one detail. Details gather in detailSet; when a new
        /// master is added, the list gathered so far goes to the previous master through SetDetails
        /// and a fresh list starts.
        /// </summary>
        public EventPacketSetCompressedCommsPacket(EventPacketSet packetSet, int targetCommsVersion)
        {
            //set which holds the master packets
            EventPacketSetCompressedMasterCommsPacket lastMasterPacket = null;
            EventPacketSetCompressedMasterCommsPacket compMasterPacket = null;

            //set which holds all of the grouped master-detail relationships
            Dictionary<EventPacketSetCompressedMasterCommsPacket, List<EventPacketSetCompressedDetailCommsPacket>> masterDetailRelations = new Dictionary<EventPacketSetCompressedMasterCommsPacket, List<EventPacketSetCompressedDetailCommsPacket>>();

            //set which holds the details just before they're moved to master set
            List<EventPacketSetCompressedDetailCommsPacket> detailSet = new List<EventPacketSetCompressedDetailCommsPacket>();

            //set which holds the masters that have been processed
            List<EventPacketSetCompressedMasterCommsPacket> masterSet = new List<EventPacketSetCompressedMasterCommsPacket>();

            //process the event packets, place in the master/detail relationship until all done.
            EventPacketSetCompressedDetailCommsPacket detailPacket = null;
            foreach (EventPacket ep in packetSet)
            {
                //create the master from the eventPacket
                compMasterPacket = new EventPacketSetCompressedMasterCommsPacket(ep, targetCommsVersion);
                //create the detail from the eventPacket
                detailPacket = new EventPacketSetCompressedDetailCommsPacket(ep, targetCommsVersion);

                //only add if first time assigned, or new master assignment key not equal to last one.
                if (compMasterPacket == lastMasterPacket)
                {
                    //add the detail to the list
                    detailSet.Add(detailPacket);
                }
                else
                {
                    //if detail set has been seen before, assign as required.
                    if (lastMasterPacket != null)
                    {
                        lastMasterPacket.SetDetails(detailSet);
                        detailSet = new List<EventPacketSetCompressedDetailCommsPacket>();
                    }
                    //otherwise, just add the detail to the list
                    detailSet.Add(detailPacket);

                    //add to master list.
                    masterSet.Add(compMasterPacket);
                }

                //assign to last master packet seen
                lastMasterPacket = compMasterPacket;
            }

            //final set required?
            if (lastMasterPacket != null)
            {
                // Hands the last gathered details to the final master. With no events, no master
                // exists and slot 0 ends as a zero-length array.
                lastMasterPacket.SetDetails(detailSet);
            }

            //flatten the grouping into an array
            EventPacketSetCompressedMasterCommsPacket[] masterPackets = new EventPacketSetCompressedMasterCommsPacket[masterSet.Count];
            // Copies masters in the order they were added.
            int indexMaster = 0;
            foreach (EventPacketSetCompressedMasterCommsPacket masterPacket in masterSet)
            {
                masterPackets[indexMaster] = masterPacket;
                indexMaster++;
            }

            //data contains the masters (with their details already assigned)
            m_data = new object[1];
            m_data[0] = masterPackets;
        }

        /// <summary>
        /// Events come out master by master, with each master's details in stored order. returnSet
        /// is appended to, not cleared.
        /// </summary>
        public void GetEventPackets(ref EventPacketSet returnSet, int commsVersion)
        {
            EventPacketSetCompressedMasterCommsPacket[] masters = (EventPacketSetCompressedMasterCommsPacket[])m_data[0];
            foreach (EventPacketSetCompressedMasterCommsPacket master in masters)
            {
                master.AddEventPacketsToSet(ref returnSet, commsVersion);
            }
        }

        #endregion
    }




    //holds each detail as part of the master
    [Serializable()]
    public class EventPacketSetCompressedDetailCommsPacket
    {
        
        public object[] m_objectData;

        /// <summary>
        /// Slots: 0 key, 1 deleted flag, 2 position reading, 3 edit timestamp, 4 data elements. A
        /// null DataElement stays null in slot 4, and an empty one becomes a zero-length array, so
        /// the two stay distinct.
        /// </summary>
        public EventPacketSetCompressedDetailCommsPacket(EventPacket eventPacket, int targetCommsVersion)
        {
            //detail
            m_objectData = new object[5];
            m_objectData[0] = new EventPacketKeyCommsPacket(eventPacket.Key, targetCommsVersion);
            m_objectData[1] = eventPacket.HasBeenDeleted;
            m_objectData[2] = new PositionReadingCommsPacket(eventPacket.PositionReading, targetCommsVersion);
            m_objectData[3] = eventPacket.EditTimestamp;
            if (eventPacket.DataElement == null)
            {
                m_objectData[4] = null;
            }
            else
            {
                DataElementCommsPacket[] dataElements = new DataElementCommsPacket[eventPacket.DataElement.Length];
                m_objectData[4] = dataElements;
                for (int index = 0; index < eventPacket.DataElement.Length; index++)
                {
                    dataElements[index] = new DataElementCommsPacket(eventPacket.DataElement[index], targetCommsVersion);
                }
            }
        }

        //assign the detail to the incoming event row
        public void AddDetailToEventPacket(ref EventPacket ep, int commsVersion)
        {
            //create the real objects
            EventPacketKey eventPacketKey = ((EventPacketKeyCommsPacket)m_objectData[0]).CreateEventPacketKey(commsVersion);
            PositionReading positionReading = null;
            // A null slot 2 gives a null position reading instead of a failure.
            if (m_objectData[2] != null)
            {
                positionReading = ((PositionReadingCommsPacket)m_objectData[2]).CreatePositionReading(commsVersion);
            }

            DataElementCommsPacket[] dataElements = m_objectData[4] as DataElementCommsPacket[];
            DataElement[] dataElementReal = null;
            if (dataElements != null)
            {
                dataElementReal = new DataElement[dataElements.Length];
                for (int index = 0; index < dataElements.Length; index++)
                {
                    dataElementReal[index] = dataElements[index].CreateDataElement(commsVersion);
                }
            }

            //assign last values
            ep.Key = eventPacketKey;
            ep.HasBeenDeleted = (bool)m_objectData[1];
            ep.PositionReading = positionReading;
            // Unboxing requires slot 3 to hold a boxed long.
            ep.EditTimestamp = (long) m_objectData[3];
            ep.DataElement = dataElementReal;
        }
    }

    [Serializable()]
    public class EventPacketSetCompressedMasterCommsPacket : IComparable
    {
        public object[] m_objectData;

        /// <summary>
        /// Fills slots 0 to 5 only. Slot 6 stays null until SetDetails runs, and
        /// AddEventPacketsToSet needs it set.
        /// </summary>
        public EventPacketSetCompressedMasterCommsPacket(EventPacket ep, int targetCommsVersion)
        {
            //master
            m_objectData = new object[7];
            m_objectData[0] = ep.PrimaryToken;
            m_objectData[1] = ep.PrimaryTokenReferenceGroup;
            m_objectData[2] = ep.ReferenceDataVersion;
            m_objectData[3] = new EventTypeCommsPacket(ep.EventType, targetCommsVersion);
            m_objectData[4] = new ClientIdCommsPacket(ep.ClientId, targetCommsVersion);
            m_objectData[5] = ep.EventSource;

            //details will be assigned after the generation.
        }

        //converts back to event packets once the details have been assigned during the uncompression process
        public void AddEventPacketsToSet(ref EventPacketSet returnSet, int commsVersion)
        {
            //get the details for converting to event packets
            EventPacketSetCompressedDetailCommsPacket[] details = m_objectData[6] as EventPacketSetCompressedDetailCommsPacket[];

            //temp working values
            EventPacket ep = null;
            EventTypeCommsPacket et;
            ClientIdCommsPacket client;

            //add to the return set
            foreach (EventPacketSetCompressedDetailCommsPacket detail in details)
            {
                //fill in details
                ep = new EventPacket();
                // Slots 0, 1 and 5 are read back through ToString, so a null in any of them
                // throws.
                ep.PrimaryToken = m_objectData[0].ToString();
                ep.PrimaryTokenReferenceGroup = m_objectData[1].ToString();
                // Unboxing requires slot 2 to hold a boxed long.
                ep.ReferenceDataVersion = (long)m_objectData[2];

                et = (EventTypeCommsPacket)m_objectData[3];
                ep.EventType = et.CreateEventType(commsVersion);
                client = (ClientIdCommsPacket)m_objectData[4];
                ep.ClientId = client.CreateClientId(commsVersion);
                ep.EventSource = m_objectData[5].ToString();

                //now give the detail the event packet object to populate.
                detail.AddDetailToEventPacket(ref ep, commsVersion);

                //now all parts are populated, add to the return set.
                returnSet.Add(ep);
            }
        }

        //assign the details assigned during the master/detail relationship
        public void SetDetails(List<EventPacketSetCompressedDetailCommsPacket> details)
        {
            //create the array from the incoming packet
            EventPacketSetCompressedDetailCommsPacket[] detailOut = new EventPacketSetCompressedDetailCommsPacket[details.Count];
            // Copies in list order. The list itself is not kept, so later changes to it do not
            // reach this packet.
            int index = 0;
            foreach (EventPacketSetCompressedDetailCommsPacket detPacket in details)
            {
                detailOut[index] = detPacket;
                index++;
            }

            //assign final value
            m_objectData[6] = detailOut;
        }

        #region IComparable Members

        //use coparison throughout (to return distinct set back in EventPacketSet)
        public int CompareTo(object obj)
        {
            // Returns -1 for null. Only slots 0 to 4 are compared, so event source and details
            // never affect the result, and comparison stops at the first slot that differs.
            EventPacketSetCompressedMasterCommsPacket objMaster = obj as EventPacketSetCompressedMasterCommsPacket;
            int returnValue = -1;

            if (obj != null)
            {
                returnValue = 0;
                for (int index = 0; index < 5 && returnValue == 0; index++)
                {
                    if (m_objectData[index] is EventTypeCommsPacket)
                    {
                        returnValue = ((EventTypeCommsPacket)m_objectData[index]).CompareTo((EventTypeCommsPacket)objMaster.m_objectData[index]);
                    }
                    else if (m_objectData[index] is ClientIdCommsPacket)
                    {
                        returnValue = ((ClientIdCommsPacket)m_objectData[index]).CompareTo((ClientIdCommsPacket)objMaster.m_objectData[index]);
                    }
                    else
                    {

                        // Other slots compare by their ToString text, so a ReferenceDataVersion of
                        // 10 sorts before 9.
                        returnValue = m_objectData[index].ToString().CompareTo(objMaster.m_objectData[index].ToString());
                    }
                }
            }

            return returnValue;
        }

        /// <summary>
        /// Equality follows CompareTo, so two masters that differ only in event source or details
        /// count as equal.
        /// </summary>
        public override bool Equals(object obj)
        {
            return (CompareTo(obj) == 0);
        }

        #endregion
    }

}
