/*
 * Converts a general services transport packet to a transport-friendly form and back. The message
 * type goes over as the enum member name and is parsed back by ConvertStringToMessageType.
 * CommsPacketsUtils converts the parameter array element by element for the given comms version.
 * The key and lifetime are copied across unchanged.
 */
using System;

using Lanbedex.Dralelix.Common.PlatformIndependent.SerialisationObjects;

namespace Lanbedex.Dralelix.Common.PlatformIndependent.CommsPackets
{
	[ System.Serializable ]
	public class GeneralServicesTransportPacketCommsPacket : ICommonPacket
	{
		// Contains all the variables required to reconstruct classes at the other end.
		public string m_messageType;
		public object[] m_data;

		/// <summary>
		/// Kept in private fields behind the Key and LifeTime properties, which
		/// CreateGeneralServicesTransportPacket copies onto the rebuilt packet.
		/// </summary>
		private long m_key;
		private TimeSpan m_liftTime;

		public GeneralServicesTransportPacketCommsPacket()
		{
		}

		public GeneralServicesTransportPacketCommsPacket(GeneralServicesTransportPacket gstp, int commsVersion)
		{
			m_key = gstp.Key;
			m_liftTime = gstp.LifeTime;
			m_messageType = gstp.MessageType.ToString();

			// Parameters must be an object array, or this cast throws.
			Object[] transportData = (Object[])gstp.Parameters;
			int parameterCount = transportData.Length;

			m_data = new object[parameterCount];
			// The utility assigns m_data through its out parameter and converts each transport
			// parameter for commsVersion.
			CommsPacketsUtils.CopyTransportParamsArrayToCommsParamsArray(transportData, out m_data, commsVersion);
		}

		public GeneralServicesTransportPacket CreateGeneralServicesTransportPacket(int commsVersion)
		{
			object[] transportData = new object[m_data.Length];
			CommsPacketsUtils.CopyCommsParamsArrayToTransportParamsArray(m_data, out transportData, commsVersion);

			GeneralServicesTransportPacket.GeneralMessageType gmt;
			// Parsing throws for a name it does not know, so the whole rebuild fails instead of
			// producing a packet of the wrong type.
			gmt = ConvertStringToMessageType(m_messageType);

			// create a new gstp object to return from the method
			GeneralServicesTransportPacket returnValue = new GeneralServicesTransportPacket(gmt, transportData);

			returnValue.Key = Key;
			returnValue.LifeTime = LifeTime;

			return returnValue;
		}

		private GeneralServicesTransportPacket.GeneralMessageType ConvertStringToMessageType(string messageString)
		{
			// This starting value is never returned as it is, because every case reassigns it and
			// the default throws.
			GeneralServicesTransportPacket.GeneralMessageType gmt = GeneralServicesTransportPacket.GeneralMessageType.LogMessage;

			// Matching is on the upper-cased name, so "ReturnClientId" and "RETURNCLIENTID" both
			// map to ReturnClientId. A new enum member needs its own case here, or packets of that
			// type throw on arrival. A null m_messageType throws NullReferenceException.
			switch (messageString.ToUpper())
			{
				case "LOGMESSAGE":
					gmt = GeneralServicesTransportPacket.GeneralMessageType.LogMessage;
					break;
				case "REQUESTCLIENTID":
					gmt = GeneralServicesTransportPacket.GeneralMessageType.RequestClientId;
					break;
				case "RETRIEVEMESSAGELOG":
					gmt = GeneralServicesTransportPacket.GeneralMessageType.RetrieveMessageLog;
					break;
				case "RETURNCLIENTID":
					gmt = GeneralServicesTransportPacket.GeneralMessageType.ReturnClientId;
					break;
				case "RETURNMESSAGELOG":
					gmt = GeneralServicesTransportPacket.GeneralMessageType.ReturnMessageLog;
					break;
				case "RETURNMESSAGELOGRESULT":
					gmt = GeneralServicesTransportPacket.GeneralMessageType.ReturnMessageLogResult;
					break;
				case "CLIENTUPDATE":
					gmt = GeneralServicesTransportPacket.GeneralMessageType.ClientUpdate;
					break;
				case "NOTIFICATIONPACKETSUBMIT":
					gmt = GeneralServicesTransportPacket.GeneralMessageType.NotificationPacketSubmit;
					break;
				case "CONNECTEDCLIENTINFORMATIONREQUEST":
					gmt = GeneralServicesTransportPacket.GeneralMessageType.ConnectedClientInformationRequest;
					break;
				case "NOTIFICATIONPACKETBROADCAST":
					gmt = GeneralServicesTransportPacket.GeneralMessageType.NotificationPacketBroadcast;
					break;
				case "NOTIFICATIONPACKETSERVERACK":
					gmt = GeneralServicesTransportPacket.GeneralMessageType.NotificationPacketServerAck;
					break;
				case "RETURNCONNECTEDCLIENTINFORMATION":
					gmt = GeneralServicesTransportPacket.GeneralMessageType.ReturnConnectedClientInformation;
					break;
				default:
					throw new Exception("An unknown GeneralServicesTransportPacket.GeneralMessageType was passed into the ConvertStringToMessageType function.");
			}

			return gmt;
		}

		public long Key
		{
			get
			{
				return m_key;
			}
			set
			{
				m_key = value;
			}
		}

		public TimeSpan LifeTime
		{
			get
			{
				return m_liftTime;
			}
			set
			{
				m_liftTime = value;
			}
		}
	}
}
