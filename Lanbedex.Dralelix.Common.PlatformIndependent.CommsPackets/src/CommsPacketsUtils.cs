/*
 * Converts objects between two forms: plain transport packets and the comms packet wrappers built
 * around them. It also turns an object into a compressed byte array by binary serialization
 * followed by the compression helper. Outgoing packets go through
 * CreateCommsPacketFromTransportPacket and their parameters through
 * CopyTransportParamsArrayToCommsParamsArray. Incoming ones go through
 * CreateTransportPacketFromCommsPacket and CopyCommsParamsArrayToTransportParamsArray, with a
 * comms version number handed to each wrapper constructor or Create method on the way. Every
 * converter is a chain of type tests where the first match wins; unmatched top-level packets come
 * back as null, while unmatched parameter elements are copied through unchanged.
 */
using System;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using Lanbedex.Dralelix.Common.PlatformIndependent.SerialisationObjects;

namespace Lanbedex.Dralelix.Common.PlatformIndependent.CommsPackets
{
    /// <summary>
    /// Holds only static methods and no fields, so calls share no state through this class and need
    /// no set-up or particular call order.
    /// </summary>
    public class CommsPacketsUtils
    {
        /// <summary>
        /// Serializes obj with BinaryFormatter into a memory stream, passes that stream to
        /// CompressionHelper, and returns the bytes of the compressed stream it gives back. The
        /// object graph must be serializable for BinaryFormatter, otherwise Serialize throws a
        /// SerializationException before any compression starts. The result holds only the
        /// compressed form, so a reader has to decompress before deserializing, in the order
        /// UnCompressFromByteArray uses.
        /// </summary>
        public static byte[] CompressToByteArray(object obj)
        {
            MemoryStream memoryStreamForObject = new MemoryStream();

            BinaryFormatter formatterForObject = new BinaryFormatter();

            // After Serialize the stream position sits at the end of the bytes just written, not
            // at their start.
            formatterForObject.Serialize(memoryStreamForObject, obj);

            // Rewinds so that a reader starting from the current position sees the whole
            // serialized payload from its first byte rather than nothing.
            memoryStreamForObject.Seek(0, SeekOrigin.Begin);

            // The cast requires the helper to hand back a MemoryStream; any other stream type
            // makes this line throw InvalidCastException.
            MemoryStream compressedMemoryStreamForObject = (MemoryStream)CompressionHelper.GetCompressedStreamCopy(memoryStreamForObject);

            // ToArray copies the entire contents of a memory stream whatever its current position,
            // so the compressed stream does not need rewinding before this call.
            byte[] compressedArrayOfBytesForObject = compressedMemoryStreamForObject.ToArray();

            return compressedArrayOfBytesForObject;
        }

        /// <summary>
        /// Reverses CompressToByteArray: it wraps the bytes in a stream, has CompressionHelper
        /// produce a decompressed copy, and deserializes one object from that copy with
        /// BinaryFormatter. The result is typed as object, so the caller has to cast it to the type
        /// it expects. Deserialize throws on data that is not a BinaryFormatter stream.
        /// </summary>
        private static object UnCompressFromByteArray(byte[] compressedObject)
        {
            // This MemoryStream constructor wraps the caller's array without copying it, so the
            // array must not change while the method runs.
            MemoryStream compressedMemoryStreamForObject = new MemoryStream(compressedObject);

            compressedMemoryStreamForObject.Seek(0, SeekOrigin.Begin);

            // The same MemoryStream requirement applies here as when compressing; another stream
            // type from the helper makes the cast throw.
            MemoryStream decompressedMemoryStreamForObject = (MemoryStream)CompressionHelper.GetUncompressedStreamCopy(compressedMemoryStreamForObject);

            BinaryFormatter formatterForObject = new BinaryFormatter();

            // Deserialize reads from the current position, so rewinding makes it start at the
            // first decompressed byte whatever position the helper left the stream at.
            decompressedMemoryStreamForObject.Seek(0, SeekOrigin.Begin);

            object returnedObject = formatterForObject.Deserialize(decompressedMemoryStreamForObject);

            return returnedObject;
        }

        /// <summary>
        /// Wraps an outgoing transport packet in the comms class matching its runtime type. Every
        /// wrapper except the connection-ready one receives commsVersion; that one's constructor
        /// takes only the packet. A ConnectionPingCommsPacket is already in comms form and comes
        /// back as the same instance. Any other type, and a null transportPacket (for which every
        /// is test is false), gives null, so callers must check the result before using it. For
        /// example, a MultiTransportPacket with commsVersion 3 becomes a
        /// MultiTransportPacketCommsPacket built with 3.
        /// </summary>
        public static object CreateCommsPacketFromTransportPacket(object transportPacket, int commsVersion)
        {
            object returnObject = null;

            // The tests run top to bottom and the first match wins. If one of these packet types
            // derives from another listed below it, the derived type has to stay above its base to
            // keep its own wrapper.
            if (transportPacket is ConnectionReadyPacket)
            {
                returnObject = new ConnectionReadyPacketCommsPacket((ConnectionReadyPacket)transportPacket);
            }
            else if (transportPacket is ConnectionTransportPacket)
            {
                returnObject = new ConnectionTransportPacketCommsPacket((ConnectionTransportPacket)transportPacket, commsVersion);
            }
            else if (transportPacket is EventServerTransportPacket)
            {
                returnObject = new EventServerTransportPacketCommsPacket((EventServerTransportPacket)transportPacket, commsVersion);
            }
            else if (transportPacket is GeneralServicesTransportPacket)
            {
                returnObject = new GeneralServicesTransportPacketCommsPacket((GeneralServicesTransportPacket)transportPacket, commsVersion);
            }
            else if (transportPacket is ReferenceDataServerTransportPacket)
            {
                returnObject = new ReferenceDataServerTransportPacketCommsPacket((ReferenceDataServerTransportPacket)transportPacket, commsVersion);
            }
            else if (transportPacket is BusinessModelServerTransportPacket)
            {
                returnObject = new BusinessModelServerTransportPacketCommsPacket((BusinessModelServerTransportPacket)transportPacket, commsVersion);
            }
            else if(transportPacket is MultiTransportPacket)
            {
                returnObject = new MultiTransportPacketCommsPacket((MultiTransportPacket)transportPacket, commsVersion);
            }
            else if(transportPacket is ConnectionPingCommsPacket)
            {
                // The ping is not copied or wrapped, so the caller gets back the very reference it
                // passed in.
                returnObject = transportPacket;
            }

            return returnObject;
        }

        /// <summary>
        /// Mirror of CreateCommsPacketFromTransportPacket for incoming data: each comms wrapper
        /// rebuilds its transport packet with sourceCommsVersion passed on. The exception is the
        /// connection-ready wrapper, whose Create method takes no version. Pings pass through as
        /// the same instance, and unknown types or null give null. Each wrapper type tested here is
        /// the one the outgoing method builds for the matching transport type, so the two chains
        /// must be kept in step when a packet type is added.
        /// </summary>
        public static object CreateTransportPacketFromCommsPacket(object incomingObject, int sourceCommsVersion)
        {
            object tempPacket = incomingObject;
            object returnPacket = null;

            if(tempPacket is ConnectionReadyPacketCommsPacket)
            {
                returnPacket = ((ConnectionReadyPacketCommsPacket)tempPacket).CreateConnectionReadyPacket();
            }
            else if(tempPacket is ConnectionTransportPacketCommsPacket)
            {
                returnPacket = ((ConnectionTransportPacketCommsPacket)tempPacket).CreateConnectionTransportPacket(sourceCommsVersion);
            }
            else if(tempPacket is EventServerTransportPacketCommsPacket)
            {
                returnPacket = ((EventServerTransportPacketCommsPacket)tempPacket).CreateEventServerTransportPacket(sourceCommsVersion);
            }
            else if(tempPacket is GeneralServicesTransportPacketCommsPacket)
            {
                returnPacket = ((GeneralServicesTransportPacketCommsPacket)tempPacket).CreateGeneralServicesTransportPacket(sourceCommsVersion);
            }
            else if(tempPacket is ReferenceDataServerTransportPacketCommsPacket)
            {
                returnPacket = ((ReferenceDataServerTransportPacketCommsPacket)tempPacket).CreateReferenceDataServerTransportPacket(sourceCommsVersion);
            }
            else if(tempPacket is BusinessModelServerTransportPacketCommsPacket)
            {
                returnPacket = ((BusinessModelServerTransportPacketCommsPacket)tempPacket).CreateBusinessModelServerTransportPacket(sourceCommsVersion);
            }
            else if(tempPacket is MultiTransportPacketCommsPacket)
            {
                returnPacket = ((MultiTransportPacketCommsPacket)tempPacket).CreateMultiTransportPacket(sourceCommsVersion);
            }
            else if(tempPacket is ConnectionPingCommsPacket)
            {
                returnPacket = tempPacket;
            }

            return returnPacket;
        }

        /// <summary>
        /// Builds a transport-form parameter array of the same length as theCommsArray, element by
        /// element. Each known comms wrapper becomes its transport object with commsVersion, and
        /// compressed event set parts are unpacked into an EventPacketSet. DateTime values are
        /// moved to local time, and any other element, null included, is copied across unchanged. A
        /// null theCommsArray throws NullReferenceException at the first statement, before the out
        /// array is assigned; an empty one gives an empty array.
        /// </summary>
        internal static void CopyCommsParamsArrayToTransportParamsArray(object[] theCommsArray, out object[] theTransportArray, int commsVersion)
        {
            // Allocated up front with the input's length so each branch fills its own slot by
            // index. No slot is skipped, since every branch, including the final fall-through,
            // assigns element i, so output index i always comes from input index i.
            theTransportArray = new object[theCommsArray.Length];

            try
            {
                // Matching is first-wins in this order. If a wrapper type here derived from one
                // tested above it, the earlier branch would catch it, so a new derived wrapper
                // type belongs above its base.
                for(int i = 0; i < theCommsArray.Length; i++)
                {
                    if(theCommsArray[i] is BusinessModelAsyncQueryPacketCommsPacket)
                    {
                        theTransportArray[i] = ((BusinessModelAsyncQueryPacketCommsPacket)(theCommsArray[i])).CreateBusinessModelAsyncQueryPacket(commsVersion);
                    }
                    else if(theCommsArray[i] is BusinessModelAsyncQueryPacketSetCommsPacket)
                    {
                        theTransportArray[i] = ((BusinessModelAsyncQueryPacketSetCommsPacket)(theCommsArray[i])).CreateBusinessModelAsyncQueryPacketSet(commsVersion);
                    }
                    else if(theCommsArray[i] is BusinessModelAsyncEnquiryPacketCommsPacket)
                    {
                        // The outgoing converter wraps a BusinessModelEnquiryPacket in
                        // BusinessModelAsyncEnquiryPacketCommsPacket, so this is the branch where
                        // such enquiry packets come back in despite the differing names; the set
                        // wrapper below pairs the same way with BusinessModelEnquiryPacketSet.
                        theTransportArray[i] = ((BusinessModelAsyncEnquiryPacketCommsPacket)(theCommsArray[i])).CreateBusinessModelAsyncEnquiryPacket(commsVersion);
                    }
                    else if(theCommsArray[i] is BusinessModelAsyncEnquiryPacketSetCommsPacket)
                    {
                        theTransportArray[i] = ((BusinessModelAsyncEnquiryPacketSetCommsPacket)(theCommsArray[i])).CreateBusinessModelAsyncEnquiryPacketSet(commsVersion);
                    }
                    else if(theCommsArray[i] is EventKeySetCommsPacket)
                    {
                        theTransportArray[i] = ((EventKeySetCommsPacket)(theCommsArray[i])).CreateEventKeySet(commsVersion);
                    }
                    else if(theCommsArray[i] is ClientIdCommsPacket)
                    {
                        theTransportArray[i] = ((ClientIdCommsPacket)(theCommsArray[i])).CreateClientId(commsVersion);
                    }
                    else if(theCommsArray[i] is ClientIdParametersCommsPacket)
                    {
                        theTransportArray[i] = ((ClientIdParametersCommsPacket)(theCommsArray[i])).CreateClientIdParameters(commsVersion);;
                    }
                    else if(theCommsArray[i] is ClientIdSetCommsPacket)
                    {
                        theTransportArray[i] = ((ClientIdSetCommsPacket)(theCommsArray[i])).CreateClientIdSet(commsVersion);
                    }
                    else if(theCommsArray[i] is ClientRequestIdCommsPacket)
                    {
                        theTransportArray[i] = ((ClientRequestIdCommsPacket)(theCommsArray[i])).CreateClientRequestId(commsVersion);
                    }
                    else if(theCommsArray[i] is ClientRequestResultCommsPacket)
                    {
                        theTransportArray[i] = ((ClientRequestResultCommsPacket)(theCommsArray[i])).CreateClientRequest(commsVersion);
                    }
                    else if(theCommsArray[i] is ClientSubscribedItemCommsPacket)
                    {
                        theTransportArray[i] = ((ClientSubscribedItemCommsPacket)(theCommsArray[i])).CreateClientSubscribedItem(commsVersion);
                    }
                    else if(theCommsArray[i] is ClientSubscribedItemSetCommsPacket)
                    {
                        theTransportArray[i] = ((ClientSubscribedItemSetCommsPacket)(theCommsArray[i])).CreateClientSubscribedItemSet(commsVersion);
                    }
                    else if(theCommsArray[i] is ClientSubscriptionCommsPacket)
                    {
                        theTransportArray[i] = ((ClientSubscriptionCommsPacket)(theCommsArray[i])).CreateClientSubscription(commsVersion);
                    }
                    else if(theCommsArray[i] is DataElementCommsPacket)
                    {
                        theTransportArray[i] = ((DataElementCommsPacket)(theCommsArray[i])).CreateDataElement(commsVersion);
                    }
                    else if(theCommsArray[i] is EventCategoryCommsPacket)
                    {
                        theTransportArray[i] = ((EventCategoryCommsPacket)(theCommsArray[i])).CreateEventCategory(commsVersion);
                    }
                    else if(theCommsArray[i] is EventPacketCommsPacket)
                    {
                        theTransportArray[i] = ((EventPacketCommsPacket)(theCommsArray[i])).CreateEventPacket(commsVersion);
                    }
                    else if(theCommsArray[i] is EventPacketKeyCommsPacket)
                    {
                        theTransportArray[i] = ((EventPacketKeyCommsPacket)(theCommsArray[i])).CreateEventPacketKey(commsVersion);
                    }
                    else if(theCommsArray[i] is EventPacketResultCommsPacket)
                    {
                        theTransportArray[i] = ((EventPacketResultCommsPacket)(theCommsArray[i])).CreateEventPacketResults(commsVersion);
                    }
                    else if(theCommsArray[i] is EventPacketSetCommsPacket)
                    {
                        theTransportArray[i] = ((EventPacketSetCommsPacket)(theCommsArray[i])).CreateEventPacketSet(commsVersion);
                    }
                    else if(theCommsArray[i] is EventPacketSetCompressedCommsPacket || theCommsArray[i] is EventPacketSetCompressedDetailCommsPacket || theCommsArray[i] is EventPacketSetCompressedMasterCommsPacket)
                    {
                        // a compressed set or master arrives as the event packet set it holds; a detail
                        // alone has no master part to make an event from, so it arrives as it is
                        EventPacketSet eventPacketSet = new EventPacketSet();
                        // The slot holds this set instance before it is filled, so the packets the
                        // calls below add to this instance are what the caller finds at index i.
                        theTransportArray[i] = eventPacketSet;
                        // A full compressed set fills the empty set through GetEventPackets, while
                        // a master part adds its packets through AddEventPacketsToSet. Both take
                        // the set by ref together with commsVersion.
                        if(theCommsArray[i] is EventPacketSetCompressedCommsPacket)
                        {
                            ((EventPacketSetCompressedCommsPacket)(theCommsArray[i])).GetEventPackets(ref eventPacketSet, commsVersion);
                        }
                        else if(theCommsArray[i] is EventPacketSetCompressedMasterCommsPacket)
                        {
                            ((EventPacketSetCompressedMasterCommsPacket)(theCommsArray[i])).AddEventPacketsToSet(ref eventPacketSet, commsVersion);
                        }
                        else
                        {
                            // Overwrites the empty set placed in the slot above. Code reading the
                            // result must therefore test for
                            // EventPacketSetCompressedDetailCommsPacket at this index rather than
                            // assume every compressed element became an EventPacketSet.
                            theTransportArray[i] = theCommsArray[i];
                        }
                    }
                    else if(theCommsArray[i] is EventTypeCommsPacket)
                    {
                        theTransportArray[i] = ((EventTypeCommsPacket)(theCommsArray[i])).CreateEventType(commsVersion);
                    }
                    else if(theCommsArray[i] is LogMessagePacketCommsPacket)
                    {
                        theTransportArray[i] = ((LogMessagePacketCommsPacket)(theCommsArray[i])).CreateLogMessagePacket(commsVersion);
                    }
                    else if(theCommsArray[i] is LogMessagePacketKeyCommsPacket)
                    {
                        theTransportArray[i] = ((LogMessagePacketKeyCommsPacket)(theCommsArray[i])).CreateLogMessagePacketKey(commsVersion);
                    }
                    else if(theCommsArray[i] is LogMessagePacketSetCommsPacket)
                    {
                        theTransportArray[i] = ((LogMessagePacketSetCommsPacket)(theCommsArray[i])).CreateLogMessagePacketSet(commsVersion);
                    }
                    else if(theCommsArray[i] is LogMessagePacketResultCommsPacket)
                    {
                        theTransportArray[i] = ((LogMessagePacketResultCommsPacket)(theCommsArray[i])).CreateLogMessagePacketResult(commsVersion);
                    }
                    else if(theCommsArray[i] is LogMessageParametersCommsPacket)
                    {
                        theTransportArray[i] = ((LogMessageParametersCommsPacket)(theCommsArray[i])).CreateLogMessageParameters(commsVersion);
                    }
                    else if(theCommsArray[i] is PositionReadingCommsPacket)
                    {
                        theTransportArray[i] = ((PositionReadingCommsPacket)(theCommsArray[i])).CreatePositionReading(commsVersion);
                    }
                    else if(theCommsArray[i] is RequestMessageLogParametersCommsPacket)
                    {
                        theTransportArray[i] = ((RequestMessageLogParametersCommsPacket)(theCommsArray[i])).CreateRequestMessageLogParameters(commsVersion);
                    }
                    else if(theCommsArray[i] is ShiftIdCommsPacket)
                    {
                        theTransportArray[i] = ((ShiftIdCommsPacket)(theCommsArray[i])).CreateShiftId(commsVersion);
                    }
                    else if(theCommsArray[i] is RequestReferenceGroupCommsPacket)
                    {
                        theTransportArray[i] = ((RequestReferenceGroupCommsPacket)(theCommsArray[i])).CreateRequestReferenceGroups(commsVersion);
                    }
                    else if(theCommsArray[i] is ReferenceVersionMappingCommsPacket)
                    {
                        theTransportArray[i] = ((ReferenceVersionMappingCommsPacket)(theCommsArray[i])).CreateReferenceVersionMapping(commsVersion);
                    }
                    else if(theCommsArray[i] is ReferenceGroupDetailsCommsPacket)
                    {
                        theTransportArray[i] = ((ReferenceGroupDetailsCommsPacket)(theCommsArray[i])).CreateReferenceGroupDetails(commsVersion);
                    }
                    else if(theCommsArray[i] is ReferenceGroupGenericObjectCommsPacket)
                    {
                        theTransportArray[i] = ((ReferenceGroupGenericObjectCommsPacket)(theCommsArray[i])).CreateReferenceGroupGenericObject(commsVersion);
                    }
                    else if(theCommsArray[i] is ReferenceGroupChecksumValidationPacketCommsPacket)
                    {
                        theTransportArray[i] = ((ReferenceGroupChecksumValidationPacketCommsPacket)(theCommsArray[i])).CreateReferenceGroupChecksumValidationPacket(commsVersion);
                    }
                    else if(theCommsArray[i] is ReferenceGroupChecksumDetailsCommsPacket)
                    {
                        theTransportArray[i] = ((ReferenceGroupChecksumDetailsCommsPacket)(theCommsArray[i])).CreateReferenceGroupChecksumDetails(commsVersion);
                    }
                    else if(theCommsArray[i] is ConnectedClientInformationRequestCommsPacket)
                    {
                        theTransportArray[i] = ((ConnectedClientInformationRequestCommsPacket)(theCommsArray[i])).CreateRequestObject(commsVersion);
                    }
                    else if(theCommsArray[i] is ConnectedClientInformationSetCommsPacket)
                    {
                        theTransportArray[i] = ((ConnectedClientInformationSetCommsPacket)(theCommsArray[i])).CreateInformationSetObject(commsVersion);
                    }
                    else if(theCommsArray[i] is ConnectedClientInformationCommsPacket)
                    {
                        theTransportArray[i] = ((ConnectedClientInformationCommsPacket)(theCommsArray[i])).CreateInformationObject(commsVersion);
                    }
                    else if(theCommsArray[i] is NotificationPacketCommsPacket)
                    {
                        theTransportArray[i] = ((NotificationPacketCommsPacket)(theCommsArray[i])).CreateNotificationPacketObject(commsVersion);
                    }
                    else if(theCommsArray[i] is NotificationPacketSetCommsPacket)
                    {
                        theTransportArray[i] = ((NotificationPacketSetCommsPacket)(theCommsArray[i])).CreatePacketSetObject(commsVersion);
                    }
                    else if(theCommsArray[i] is NotificationPacketResultCommsPacket)
                    {
                        theTransportArray[i] = ((NotificationPacketResultCommsPacket)(theCommsArray[i])).CreateNotificationResultObject(commsVersion);
                    }
                    else if(theCommsArray[i] is DateTime)
                    {
                        // DateTime is a value type held boxed in the array, and the is test checks
                        // the boxed type. ToLocalTime reverses the ToUniversalTime applied by the
                        // outgoing converter. For example, 12:00 with Kind Utc becomes 13:00 with
                        // Kind Local on a machine at UTC+1. A value already of Kind Local is
                        // returned as it is, and one of Kind Unspecified is treated as UTC.
                        theTransportArray[i] = ((DateTime)(theCommsArray[i])).ToLocalTime();
                    }
                    else
                    {
                        // Strings, numbers, null and any type without a branch pass on unchanged,
                        // and reference types keep the same reference rather than a copy.
                        theTransportArray[i] = theCommsArray[i];
                    }
                }
            }
            catch(Exception)
            {
                // A bare throw rethrows with the original stack trace, so an exception from any
                // Create call reaches the caller as it was raised.
                throw;
            }
        }

        /// <summary>
        /// Outgoing counterpart of CopyCommsParamsArrayToTransportParamsArray: builds a comms-form
        /// array of the same length, index for index. Each known transport object is wrapped with
        /// targetCommsVersion, compressed event set parts are copied as they stand, and DateTime
        /// values go to universal time. Anything else, null included, is copied unchanged. A null
        /// input throws NullReferenceException before the output is assigned; an empty one gives an
        /// empty array.
        /// </summary>
        internal static void CopyTransportParamsArrayToCommsParamsArray(object[] theTransportArray, out object[] theCommsArray, int targetCommsVersion)
        {
            theCommsArray = new object[theTransportArray.Length];

            try
            {
                for(int i = 0; i < theTransportArray.Length; i++)
                {
                    // Order matters where types may derive from one another.
                    // LogMessagePacketResult is tested before LogMessagePacket, and
                    // ConnectedClientInformationRequest and ConnectedClientInformationSet before
                    // ConnectedClientInformation, so each keeps its own wrapper even if it derives
                    // from the later type.
                    if(theTransportArray[i] is EventKeySet)
                    {
                        theCommsArray[i] = new EventKeySetCommsPacket((EventKeySet)theTransportArray[i], targetCommsVersion);
                    }
                    else if(theTransportArray[i] is ClientId)
                    {
                        theCommsArray[i] = new ClientIdCommsPacket((ClientId)theTransportArray[i], targetCommsVersion);
                    }
                    else if(theTransportArray[i] is ClientIdParameters)
                    {
                        theCommsArray[i] = new ClientIdParametersCommsPacket((ClientIdParameters)theTransportArray[i], targetCommsVersion);
                    }
                    else if(theTransportArray[i] is ClientIdSet)
                    {
                        theCommsArray[i] = new ClientIdSetCommsPacket((ClientIdSet)theTransportArray[i], targetCommsVersion);
                    }
                    else if(theTransportArray[i] is ClientRequestId)
                    {
                        theCommsArray[i] = new ClientRequestIdCommsPacket((ClientRequestId)theTransportArray[i], targetCommsVersion);
                    }
                    else if(theTransportArray[i] is ClientRequestResult)
                    {
                        theCommsArray[i] = new ClientRequestResultCommsPacket((ClientRequestResult)theTransportArray[i], targetCommsVersion);
                    }
                    else if(theTransportArray[i] is ClientSubscribedItem)
                    {
                        theCommsArray[i] = new ClientSubscribedItemCommsPacket((ClientSubscribedItem)theTransportArray[i], targetCommsVersion);
                    }
                    else if(theTransportArray[i] is ClientSubscribedItemSet)
                    {
                        theCommsArray[i] = new ClientSubscribedItemSetCommsPacket((ClientSubscribedItemSet)theTransportArray[i], targetCommsVersion);
                    }
                    else if(theTransportArray[i] is ClientSubscription)
                    {
                        theCommsArray[i] = new ClientSubscriptionCommsPacket((ClientSubscription)theTransportArray[i], targetCommsVersion);
                    }
                    else if(theTransportArray[i] is DataElement)
                    {
                        theCommsArray[i] = new DataElementCommsPacket((DataElement)theTransportArray[i], targetCommsVersion);
                    }
                    else if(theTransportArray[i] is EventCategory)
                    {
                        theCommsArray[i] = new EventCategoryCommsPacket((EventCategory)theTransportArray[i], targetCommsVersion);
                    }
                    else if(theTransportArray[i] is EventPacket)
                    {
                        theCommsArray[i] = new EventPacketCommsPacket((EventPacket)theTransportArray[i], targetCommsVersion);
                    }
                    else if(theTransportArray[i] is EventPacketKey)
                    {
                        theCommsArray[i] = new EventPacketKeyCommsPacket((EventPacketKey)theTransportArray[i], targetCommsVersion);
                    }
                    else if(theTransportArray[i] is EventPacketResult)
                    {
                        theCommsArray[i] = new EventPacketResultCommsPacket((EventPacketResult)theTransportArray[i], targetCommsVersion);
                    }
                    else if(theTransportArray[i] is EventPacketSet)
                    {
                        // Only plain event packet sets are wrapped here. Compressed parts are
                        // comms objects and are matched by the next branch, which hands them on
                        // without a new wrapper.
                        theCommsArray[i] = new EventPacketSetCommsPacket((EventPacketSet)theTransportArray[i], targetCommsVersion);
                    }
                    else if(theTransportArray[i] is EventPacketSetCompressedCommsPacket || theTransportArray[i] is EventPacketSetCompressedDetailCommsPacket || theTransportArray[i] is EventPacketSetCompressedMasterCommsPacket)
                    {
                        // compressed event packet sets are already in comms form and go as they are
                        theCommsArray[i] = theTransportArray[i];
                    }
                    else if(theTransportArray[i] is BusinessModelAsyncQueryPacket)
                    {
                        theCommsArray[i] = new BusinessModelAsyncQueryPacketCommsPacket((BusinessModelAsyncQueryPacket)theTransportArray[i], targetCommsVersion);
                    }
                    else if(theTransportArray[i] is BusinessModelAsyncQueryPacketSet)
                    {
                        theCommsArray[i] = new BusinessModelAsyncQueryPacketSetCommsPacket((BusinessModelAsyncQueryPacketSet)theTransportArray[i], targetCommsVersion);
                    }
                    else if(theTransportArray[i] is BusinessModelEnquiryPacket)
                    {
                        // An enquiry packet goes into the Async enquiry comms class, which the
                        // incoming converter turns back through
                        // CreateBusinessModelAsyncEnquiryPacket.
                        theCommsArray[i] = new BusinessModelAsyncEnquiryPacketCommsPacket((BusinessModelEnquiryPacket)theTransportArray[i], targetCommsVersion);
                    }
                    else if(theTransportArray[i] is BusinessModelEnquiryPacketSet)
                    {
                        theCommsArray[i] = new BusinessModelAsyncEnquiryPacketSetCommsPacket((BusinessModelEnquiryPacketSet)theTransportArray[i], targetCommsVersion);
                    }
                    else if(theTransportArray[i] is EventType)
                    {
                        theCommsArray[i] = new EventTypeCommsPacket((EventType)theTransportArray[i], targetCommsVersion);
                    }
                    else if(theTransportArray[i] is LogMessagePacketResult)
                    {
                        theCommsArray[i] = new LogMessagePacketResultCommsPacket((LogMessagePacketResult)theTransportArray[i], targetCommsVersion);
                    }
                    else if(theTransportArray[i] is LogMessagePacket)
                    {
                        theCommsArray[i] = new LogMessagePacketCommsPacket((LogMessagePacket)theTransportArray[i], targetCommsVersion);
                    }
                    else if(theTransportArray[i] is LogMessagePacketKey)
                    {
                        theCommsArray[i] = new LogMessagePacketKeyCommsPacket((LogMessagePacketKey)theTransportArray[i], targetCommsVersion);
                    }
                    else if(theTransportArray[i] is LogMessagePacketSet)
                    {
                        theCommsArray[i] = new LogMessagePacketSetCommsPacket((LogMessagePacketSet)theTransportArray[i], targetCommsVersion);
                    }
                    else if(theTransportArray[i] is LogMessageParameters)
                    {
                        theCommsArray[i] = new LogMessageParametersCommsPacket((LogMessageParameters)theTransportArray[i], targetCommsVersion);
                    }
                    else if(theTransportArray[i] is PositionReading)
                    {
                        theCommsArray[i] = new PositionReadingCommsPacket((PositionReading)theTransportArray[i], targetCommsVersion);
                    }
                    else if(theTransportArray[i] is RequestMessageLogParameters)
                    {
                        theCommsArray[i] = new RequestMessageLogParametersCommsPacket((RequestMessageLogParameters)theTransportArray[i], targetCommsVersion);
                    }
                    else if(theTransportArray[i] is ShiftId)
                    {
                        theCommsArray[i] = new ShiftIdCommsPacket((ShiftId)theTransportArray[i], targetCommsVersion);
                    }
                    else if(theTransportArray[i] is RequestReferenceGroup)
                    {
                        theCommsArray[i] = new RequestReferenceGroupCommsPacket((RequestReferenceGroup)theTransportArray[i], targetCommsVersion);
                    }
                    else if(theTransportArray[i] is ReferenceVersionMapping)
                    {
                        theCommsArray[i] = new ReferenceVersionMappingCommsPacket((ReferenceVersionMapping)theTransportArray[i], targetCommsVersion);
                    }
                    else if(theTransportArray[i] is ReferenceVersionMapping.ReferenceGroupDetails)
                    {
                        // The nested ReferenceGroupDetails type can appear as a parameter element
                        // of its own and gets its own wrapper, separate from the
                        // ReferenceVersionMapping that declares it.
                        theCommsArray[i] = new ReferenceGroupDetailsCommsPacket((ReferenceVersionMapping.ReferenceGroupDetails)theTransportArray[i], targetCommsVersion);
                    }
                    else if(theTransportArray[i] is ReferenceGroupGenericObject)
                    {
                        theCommsArray[i] = new ReferenceGroupGenericObjectCommsPacket((ReferenceGroupGenericObject)theTransportArray[i], targetCommsVersion);
                    }
                    else if(theTransportArray[i] is ReferenceGroupChecksumValidationPacket)
                    {
                        theCommsArray[i] = new ReferenceGroupChecksumValidationPacketCommsPacket((ReferenceGroupChecksumValidationPacket)theTransportArray[i], targetCommsVersion);
                    }
                    else if(theTransportArray[i] is ReferenceGroupChecksumValidationPacket.ReferenceGroupChecksumDetails)
                    {
                        // Likewise the nested checksum details type is wrapped on its own, apart
                        // from its outer validation packet type.
                        theCommsArray[i] = new ReferenceGroupChecksumDetailsCommsPacket((ReferenceGroupChecksumValidationPacket.ReferenceGroupChecksumDetails)theTransportArray[i], targetCommsVersion);
                    }
                    else if(theTransportArray[i] is ConnectedClientInformationRequest)
                    {
                        // These branches use as rather than a cast. Right after a matching is
                        // test, as cannot yield null, so each constructor receives the same object
                        // a cast would give.
                        theCommsArray[i] = new ConnectedClientInformationRequestCommsPacket(theTransportArray[i] as ConnectedClientInformationRequest, targetCommsVersion);
                    }
                    else if(theTransportArray[i] is ConnectedClientInformationSet)
                    {
                        theCommsArray[i] = new ConnectedClientInformationSetCommsPacket(theTransportArray[i] as ConnectedClientInformationSet, targetCommsVersion);
                    }
                    else if(theTransportArray[i] is ConnectedClientInformation)
                    {
                        theCommsArray[i] = new ConnectedClientInformationCommsPacket(theTransportArray[i] as ConnectedClientInformation, targetCommsVersion);
                    }
                    else if(theTransportArray[i] is NotificationPacket)
                    {
                        theCommsArray[i] = new NotificationPacketCommsPacket(theTransportArray[i] as NotificationPacket, targetCommsVersion);
                    }
                    else if(theTransportArray[i] is NotificationPacketSet)
                    {
                        theCommsArray[i] = new NotificationPacketSetCommsPacket(theTransportArray[i] as NotificationPacketSet, targetCommsVersion);
                    }
                    else if(theTransportArray[i] is NotificationPacketResult)
                    {
                        theCommsArray[i] = new NotificationPacketResultCommsPacket(theTransportArray[i] as NotificationPacketResult, targetCommsVersion);
                    }
                    else if(theTransportArray[i] is DateTime)
                    {
                        // Converts to universal time so both sides exchange instants in one zone,
                        // and the incoming converter turns them back with ToLocalTime. For
                        // example, 14:00 Local on a sender at UTC+2 leaves as 12:00 Utc and
                        // becomes 13:00 Local on a receiver at UTC+1. Kind Unspecified is treated
                        // as local here, and a value already of Kind Utc is unchanged.
                        theCommsArray[i] = ((DateTime)(theTransportArray[i])).ToUniversalTime();
                    }
                    else
                    {
                        // Unmatched elements, including null and any type without a wrapper, are
                        // passed on as the same reference rather than a copy.
                        theCommsArray[i] = theTransportArray[i];
                    }
                }
            }
            catch(Exception)
            {
                throw;
            }
        }
    }
}
