namespace Lanbedex.Dralelix.CommunicationsManager
{
	using System;
	using System.Data;
	using System.Runtime.Remoting.Channels;
	using System.Collections;
	using System.Collections.Generic;

	using Lanbedex.Dralelix.Common;
	using Lanbedex.Dralelix.Common.Communications;

	using Lanbedex.Dralelix.Common.PlatformIndependent.SerialisationObjects;
	using Lanbedex.Dralelix.Common.PlatformIndependent.CommsPackets;

	using Lanbedex.Dralelix.CommunicationsManager.Interfaces;
	using Lanbedex.Dralelix.ClientComponentFactoryInterface;
	using Lanbedex.Dralelix.ReferenceDataStore.Interfaces;
	using Lanbedex.Dralelix.EventStore.Interfaces;
	using Lanbedex.Dralelix.GeneralServices.Interfaces;

	/// <summary>
	/// Summary description for GeneralServicesConnectionManager.
	/// </summary>
	internal class GeneralServicesConnectionManager : CommunicationsConnectionManager
	{
		/// <summary>
		/// The manager's name is also the configuration tag of its connection settings.
		/// </summary>
		public GeneralServicesConnectionManager(IGeneralServicesManager generalServicesManager, string applicationType)
			: base("GeneralServicesConnectionManager", generalServicesManager, ConnectionSubsystem.GeneralServices)
		{
			m_applictionType = applicationType;
			m_handleNotificationReceieved = new NotificationPacketRecievedDelegate(generalServicesManager.HandleCommsNotificationPacketReceieved);
		}

		public event ClientIdRequestDelegate OnClientIdRequestResult
		{
			add
			{
				// Add and remove lock on this instance, so the combined delegate is replaced as a
				// whole.
				lock( this )
				{
					m_onClientIdRequestResult = (ClientIdRequestDelegate)Delegate.Combine( m_onClientIdRequestResult, value );
				}
			}
			remove
			{
				lock( this )
				{
					m_onClientIdRequestResult = (ClientIdRequestDelegate)Delegate.Remove( m_onClientIdRequestResult, value );
				}
			}

		}

		#region ClientId Request Methods...

		public void StartRequestClientId()
		{
			base.StartRequestClientId();
		}

		public void EndRequestClientId()
		{
			base.EndRequestClientId();
		}

		/// <summary>
		/// The handler is attached before Connect so that it is in place when the no-client-id
		/// event fires; it detaches itself on first use, so each call sends one request.
		/// </summary>
		public void RequestClientId()
		{
			try
			{
				m_OnConnectionNoClientIdHandler = new EventVoidDelegate( OnConnectionNoClientIdHandler );
				OnConnectionNoClientId += m_OnConnectionNoClientIdHandler;

				Connect();
			}
			catch (Exception ex)
			{
				WriteErrorToLog("CCM_0001", ex.ToString());
				MMTrace.TraceError(ex.ToString(), TraceCategory.General);
			}
		}

        /// <summary>
        /// Returns an object Containing the Client Parameters supplied to the General Services.
        /// </summary>
        public ClientIdParameters GetClientIdRequestParameters()
        {
            // create client parameter object...
            ClientIdParameters clientIdParameters = new ClientIdParameters();
            clientIdParameters.MachineName = LocalMachineInformation.MachineName;
            clientIdParameters.UserName = LocalMachineInformation.UserName;
            clientIdParameters.Culture = LocalMachineInformation.CurrentCulture;
            clientIdParameters.RequestTime = DateTime.Now;
            clientIdParameters.ApplicationType = m_applictionType;
            clientIdParameters.EquipmentCodeRepresenting = this.m_generalServicesManager.EquipmentCode;
			// additional information for log status report...
			clientIdParameters.CurrentDiskSpace = LocalMachineInformation.CurrentDiskSpace;
			clientIdParameters.FreeDiskSpace = LocalMachineInformation.FreeDiskSpace;
			clientIdParameters.PercentageFreeDiskSpace = LocalMachineInformation.DiskPercentageFree;
			clientIdParameters.PercentageUsedDiskSpace = LocalMachineInformation.DiskPercentageUsed;
			clientIdParameters.ApplicationVersion = LocalMachineInformation.ApplicationVersion;
			clientIdParameters.NumberOfEventsInLocalEventStore = LocalMachineInformation.NumberOfEventsInLocalEventStore;
            clientIdParameters.ProfileName = this.m_generalServicesManager.ProfileName;

            return clientIdParameters;
        }

        #endregion
	

		protected override void ProcessIncomingPacket(object incomingObject)
		{
			try
			{
				GeneralServicesTransportPacket transportPacket = incomingObject as GeneralServicesTransportPacket;
				if (transportPacket == null)
				{
					return;
				}

				switch (transportPacket.MessageType)
				{
					case GeneralServicesTransportPacket.GeneralMessageType.ReturnClientId:
					{
						// The delegate field is read twice without the lock; a handler removed in
						// between can still be called.
						if (m_onClientIdRequestResult != null)
						{
							m_onClientIdRequestResult((ClientId)((object[])transportPacket.Parameters)[0]);
						}
					}
						break;
					case GeneralServicesTransportPacket.GeneralMessageType.ReturnMessageLogResult:
					{
						ProcessReturnMessageLogRequestPacket(transportPacket);
					}
						break;
					case GeneralServicesTransportPacket.GeneralMessageType.ReturnMessageLog:
					{
						DataTable dataTable = ((object[])transportPacket.Parameters)[0] as DataTable;
						if (dataTable != null)
						{
							m_generalServicesManager.SendMessageLogToClient(dataTable);
						}
					}
						break;
					case GeneralServicesTransportPacket.GeneralMessageType.ReturnConnectedClientInformation:
					{
						ConnectedClientInformationSet connectedClients = ((object[])transportPacket.Parameters)[0] as ConnectedClientInformationSet;
						if (connectedClients != null)
						{
							m_generalServicesManager.SetReceivedConnectedClientInformation(connectedClients);
						}
					}
						break;
					case GeneralServicesTransportPacket.GeneralMessageType.NotificationPacketServerAck:
					{
						// get the notification packet which was received by General Services, note: will only return 1 in this implementation.
						NotificationPacket notificationPacket = ((object[])transportPacket.Parameters)[0] as NotificationPacket;
						// call the callback on a background thread...
						m_handleNotificationReceieved.BeginInvoke( notificationPacket, null, null );
					}
						break;
					case GeneralServicesTransportPacket.GeneralMessageType.NotificationPacketBroadcast:
					{
						ProcessNotifcationBroadcastPacket(transportPacket);
					}
						break;
				}
			}
			catch (Exception ex)
			{
				WriteErrorToLog("CCM_0001", ex.ToString());
				MMTrace.TraceError(ex.ToString());
			}
		}

		#region packet processing methods...

		private void ProcessNotifcationBroadcastPacket(GeneralServicesTransportPacket packet)
		{			
			NotificationPacketResult notificationResult = ((object[])packet.Parameters)[0] as NotificationPacketResult;
			// The retry entry is looked up by the hash of the returned key, matching the hash
			// stored when the set was split for the retry list.
			NotificationPacketKey notificationPacketKey = notificationResult.Identifier;

			// Get the packet, checking to see if the packet is still present in the RetryQueue. 
			// It might not be here if we got an ack previously and processed it. Meaning this is only a rebroadcast downstream.
			GeneralServicesTransportPacket retryPacket = this.RemoveFromRetryList(notificationPacketKey.GetHashCode(), "NotificationPacketServerAck") as GeneralServicesTransportPacket;

			// set the state of all the packets contained within the set, checking against the failed packets as we go.
			// we don't need to mark the backup events here, it should happen downstream at the client, leave it as pending until an ack comes back.
			if (retryPacket != null)
			{
				MarkAcknowledgedNotifcationSetAsProcessed(retryPacket, notificationResult);
			}
		}

		private void ProcessReturnMessageLogRequestPacket(GeneralServicesTransportPacket packet)
		{
			LogMessagePacketResult messageLogResult = ((object[])packet.Parameters)[0] as LogMessagePacketResult;
			LogMessagePacketKey logMessagePacketKey = messageLogResult.LogMessagePacketKey;

			//get the packet, checking to see if the packet is still present in the RetryQueue. It might not be here if we got an ack already
			// In which case there is no need to do anything upon seeing this duplicated ack.

			//get the packet, in reality we are getting a ref to the already stored packet in the TransportPacket (since reference type)
			GeneralServicesTransportPacket retryPacket = this.RemoveFromRetryList(messageLogResult.LogMessagePacketKey.GetHashCode(), "ReturnMessageLogResult") as GeneralServicesTransportPacket;
			if (retryPacket != null)
			{
				// set the state of all the packets contained within the set, checking against the failed packets as we go.
				MarkAcknowledgedPacketSetAsProcessed(retryPacket, messageLogResult);

				// The ack watermark only moves forward, so a late ack for an older set never
				// lowers it.
				if (m_lastReceivedAckLogMessagePacketKey == null)
				{
					m_lastReceivedAckLogMessagePacketKey = logMessagePacketKey;
				}
				else if (logMessagePacketKey.CompareTo(m_lastReceivedAckLogMessagePacketKey) > 0)
				{
					m_lastReceivedAckLogMessagePacketKey = logMessagePacketKey;
				}
				else
				{
					MMTrace.TraceInformation("GS: Already have a Later ack", TraceCategory.General);
				}
			}
			else
			{
				MMTrace.TraceInformation("General Services, did not find tran packet for ack " + messageLogResult.LogMessagePacketKey.GetHashCode().ToString() +
					" in retry queue. Assuming ack already received so ignoring this one.", TraceCategory.General);
			}
		}

		/// <summary>
		/// Decides whether an unacknowledged packet moved out of the retry list is queued again.
		/// Only message log sets are restricted; anything else always goes back. If nothing has
		/// been acked yet the set is held back, and a set at or beyond the last set queued is
		/// always resent. Otherwise it is resent only if its key is at or before the last acked
		/// key.
		/// </summary>
		protected override bool IsRetryPacketToGoBackIntoTxQueue(object transportPacket)
		{
			try
			{
				GeneralServicesTransportPacket packet = transportPacket as GeneralServicesTransportPacket;

				// get set from packet
				LogMessagePacketSet LogMessagePacketSet = ((object[])packet.Parameters)[0] as LogMessagePacketSet;
				// Notification, request and client id packets have no ordering to protect, so they
				// always return to the queue.
				if (LogMessagePacketSet == null)
				{
					// other types don't have any restrictions...
					return true;
				}

				LogMessagePacketKey logMessagePacketSetKey = LogMessagePacketSet.LogMessagePacketKey;
				MMTrace.TraceInformation(TraceCategory.General, "GSM. IsRetryPacketToGoBackIntoTxQueue: LogMessagePacketSet is " + logMessagePacketSetKey.ToString());

				// do the onboard keys exist in the tranpacket?
				if (m_lastReceivedAckLogMessagePacketKey == null)
				{
					MMTrace.TraceInformation(TraceCategory.General, "GSM. AddRetryPacketBackIntoTxQueue: m_lastLogMessagePacketSetKeyAddedToTxQueue is still null");
					return false;
				}
				if (m_lastLogMessagePacketSetKeyAddedToTxQueue == null)
				{
					MMTrace.TraceError(TraceCategory.General, "GSM. AddRetryPacketBackIntoTxQueue: m_lastLogMessagePacketSetKeyAddedToTxQueue is null, which was not expected!");
					return true;
				}

				// should this packet (hashcode found in the key of the packet) be dropped back into the tx queue?
				if (m_lastLogMessagePacketSetKeyAddedToTxQueue.CompareTo(logMessagePacketSetKey) <= 0)
				{
					return true;
				}
				// For older sets, resending depends on the ack watermark: keys at or before the
				// last acked key are resent.
				return logMessagePacketSetKey.CompareTo(m_lastReceivedAckLogMessagePacketKey) <= 0;
			}
			catch ( Exception ex )
			{
				MMTrace.TraceError(ex.ToString());
			}
			// Any exception while inspecting the packet makes it go back into the queue, so a
			// malformed packet is never silently dropped.
			return true;
	
		}

		/// <summary>
		/// Failed messages go back to unprocessed so the next queue fill picks them up.
		/// </summary>
		protected override void RetryFailedMessages()
		{
			MMTrace.TraceInformation(TraceCategory.General, "GeneralServicesConnectionManager - resetting any failed messages");
			m_generalServicesManager.ResetFailedMessageProcessedStateToUnProcessed();
		}

		#endregion

		#region methods that insert packets into transmit queue...

		/// <summary>
		/// Pending messages are reset before processed ones are deleted, because acks for anything
		/// in flight will not arrive across a reconnect; reset items are sent again.
		/// </summary>
		protected override void OnConnectTasks()
		{
			// set all the pending messages to unprocssed, then delete all the messages that should be deleted
			// since we cannot wait for a acknowledgement period.
			m_generalServicesManager.ResetPendingMessagesToUnProcessed();
			m_generalServicesManager.DeleteProcessedMessages();

			// update now that any further changes in a client id will be accounted 
			m_generalServicesManager.UpdateClientId();
		}

		protected override void OnDisconnectTasks()
		{
			// set any pending messages to unprocssed, then delete all the messages that should be deleted
			// since we cannot wait for a acknowledgement period.
			m_generalServicesManager.ResetPendingMessagesToUnProcessed();
			m_generalServicesManager.DeleteProcessedMessages();
		}

		#endregion

		#region methods that mark tasks as complete

        /// <summary>
        /// We want to be able to associate a key with this transport packet so that when acks come back
        /// we can reconnect them for the purposes of marking them complete. This does that.
        /// </summary>
        /// <param name="transportPacket"></param>
        /// <param name="individualTransportPackets"></param>
        /// <param name="hashcodes"></param>
		protected override void SplitOutPacketSetsForRetryList(object transportPacket, out ArrayList individualTransportPackets, out ArrayList hashcodes)
		{
			GeneralServicesTransportPacket packet = transportPacket as GeneralServicesTransportPacket;
			individualTransportPackets = new ArrayList();
			hashcodes = new ArrayList();

			// we are only looping post the message log packets, so can reduce memory needs by ignoring any other types.
			if (packet.MessageType == GeneralServicesTransportPacket.GeneralMessageType.LogMessage)
			{
				// add a ref to the transport packet...
				individualTransportPackets.Add(transportPacket);
				// now calculate the hash
				LogMessagePacketSet packetSet  = ((object[])packet.Parameters)[0] as LogMessagePacketSet;
				// Assumes the set is not empty; an empty set would throw here.
				int hash = ((LogMessagePacket)((ArrayList)packetSet)[0]).MessageKey.GetHashCode();
				// add the hash...
				hashcodes.Add(hash);
			}
			// also repeat the loop for notifications
			else if (packet.MessageType == GeneralServicesTransportPacket.GeneralMessageType.NotificationPacketSubmit)
			{
				// add a ref to the transport packet...
				individualTransportPackets.Add(transportPacket);
				// now calculate the hash
				NotificationPacketSet packetSet = ((object[])packet.Parameters)[1] as NotificationPacketSet;
				int hash = ((NotificationPacket)((ArrayList)packetSet)[0]).Key.GetHashCode();
				// add the hash...
				hashcodes.Add(hash);
			}

			return;

		}

		private void MarkAcknowledgedPacketSetAsProcessed(GeneralServicesTransportPacket generalServerTranportPacket, LogMessagePacketResult result)
		{
			// set the state of all the packets contained within the set, checking against the failed packets as we go.
			LogMessagePacketSet messageLogPackets = ((object[])generalServerTranportPacket.Parameters)[0] as LogMessagePacketSet;
			
			// First log any errors
			if ( (result.FailedLogMessageKeys != null) && (result.FailedLogMessageKeys.Count > 0) )
			{
				MMTrace.TraceWarning(TraceCategory.General, result.FailedLogMessageKeys.Count.ToString() + " Log Message messages failed to process on General Services Server!");
				// we don't know what failed so cannot distinguish anything here I'm afraid.
			}
			
			// Next change the processing state appropriately
			List<LogMessagePacketKey> processedLogMessageKeys = new List<LogMessagePacketKey>();
			bool foundFailedLMPacket = false;
			foreach (LogMessagePacket packet in messageLogPackets)
			{
				foundFailedLMPacket = false;
				if (result.FailedLogMessageKeys != null)
				{
					foreach (LogMessagePacketKey failKey in result.FailedLogMessageKeys)
					{
						// does this packet correspond to a failed key?
						if (packet.MessageKey.Equals(failKey))
						{
							foundFailedLMPacket = true;
							break;
						}
					}
				}
				if (foundFailedLMPacket == false)
				{
					processedLogMessageKeys.Add(packet.MessageKey);
				}
			}
			if (processedLogMessageKeys.Count > 0)
			{
				// 'Processed' the preceding packet by default.
				m_generalServicesManager.SetMessageProcessedState(processedLogMessageKeys, MessageProcessedStateConstants.MessageProcessedState.Processed);
			}
			// The failed keys come from the server and are marked as given, even if they were not
			// part of this set.
			if ( (result.FailedLogMessageKeys != null) && (result.FailedLogMessageKeys.Count > 0) )
			{
				// now Mark the failed packets...
				m_generalServicesManager.SetMessageProcessedState(result.FailedLogMessageKeys, MessageProcessedStateConstants.MessageProcessedState.FailedToProcessAtServer);
			}
		}

		private void MarkAcknowledgedNotifcationSetAsProcessed(GeneralServicesTransportPacket generalServerTranportPacket, NotificationPacketResult result)
		{
			// set the state of all the packets contained within the set, checking against the failed packets as we go.
			NotificationPacketSet packets = ((object[])generalServerTranportPacket.Parameters)[1] as NotificationPacketSet;

			// First log any errors
			if ( (result.FailedNotifications != null) && (result.FailedNotifications.Count > 0) )
			{
				MMTrace.TraceWarning(result.FailedNotifications.Count.ToString() + " Notification packets failed to process on General Services Server!", TraceCategory.Database);
			}
			
			// Next change the processing state appropriately
			List<NotificationPacketKey> processedNotifications = new List<NotificationPacketKey>();
			bool foundFailedPacket = false;
			foreach (NotificationPacket packet in packets)
			{
				foundFailedPacket = false;
				if (result.FailedNotifications != null)
				{
					foreach (NotificationPacketKey failKey in result.FailedNotifications)
					{
						// does this packet correspond to a failed key?
						if (packet.Key.Equals(failKey))
						{
							foundFailedPacket = true;
							break;
						}
					}
				}
				if (foundFailedPacket == false)
				{
					processedNotifications.Add(packet.Key);
				}
			}
			if (processedNotifications.Count > 0)
			{
				// 'Processed' the preceding packet by default.
				m_generalServicesManager.SetNotificationProccessState(processedNotifications, MessageProcessedStateConstants.MessageProcessedState.Processed);
			}
			if ( (result.FailedNotifications != null) && (result.FailedNotifications.Count > 0) )
			{
				// now Mark the failed packets...
				m_generalServicesManager.SetNotificationProccessState(result.FailedNotifications, MessageProcessedStateConstants.MessageProcessedState.FailedToProcessAtServer);
			}
			// FailedNotifications may be null here.
			m_generalServicesManager.HandleCommsNotificationAckRecieved(processedNotifications, result.FailedNotifications);
		}

		/// <param name="transportPacket"></param>
		/// <param name="messageProcessedState"></param>
		protected override void MarkPacketAsProcessed(object transportPacket, MessageProcessedStateConstants.MessageProcessedState messageProcessedState)
		{
			try
			{
				GeneralServicesTransportPacket packet = transportPacket as GeneralServicesTransportPacket;
				// Only message log sets can be marked through this path; any other type is logged
				// as unexpected and nothing is stored.
				switch(packet.MessageType)
				{
					case GeneralServicesTransportPacket.GeneralMessageType.LogMessage:
					{
						LogMessagePacketSet packetSet = ((object[])packet.Parameters)[0] as LogMessagePacketSet;
						// Store into memory structure all the LogMessagePacket Keys so we don't have to loop through all the structures later on.
						List<LogMessagePacketKey> keys = new List<LogMessagePacketKey>();
						foreach(LogMessagePacket messagePacket in (ArrayList)packetSet)
						{
							keys.Add(messagePacket.MessageKey);
						}
						// update the database.
						m_generalServicesManager.SetMessageProcessedState(keys, messageProcessedState);
					}
						break;
					default:
					{
						WriteErrorToLog("CCM_0003", "");
						MMTrace.TraceError("GeneralServicesConnectinoManager.MarkPacketAsProcessed received unexpected message");
					}
						break;
				}
			}
			catch (Exception ex)
			{
				WriteErrorToLog("CCM_0001", ex.ToString());
				MMTrace.TraceError(ex.Message);
			}
		}

		#endregion

		#region FillTxQueue methods...

		/// <param name="restrictQueueSizeByThisMuch">used if necessary to restrict the number of packets that are put in the queue.</param>
		protected override int FillTxQueue(int restrictQueueSizeByThisMuch)
		{
			// first figure out how many packets we can add at this time.
			int currentTxQueueSize = 0;
			lock ( this.m_txQueue.SyncRoot )
			{
				currentTxQueueSize = m_txQueue.Count;
			}
			// This can come out zero or negative when the queue is already full or the restriction
			// is large; every Add method checks for a positive size before enqueuing.
			int maxItemsToAdd = m_transmitQueueConfiguration.MaxQueueSize - currentTxQueueSize - restrictQueueSizeByThisMuch;

			// 1. Add updates first as these are the most important
			currentTxQueueSize = AddUpdatesToTxQueue(maxItemsToAdd);
			maxItemsToAdd -= currentTxQueueSize;

			// 2. Add notifications next as the are the second most important
			currentTxQueueSize = AddNotificationsToTxQueue(maxItemsToAdd);
			maxItemsToAdd -= currentTxQueueSize;

			// 3. Add requests next as the are the third.
			currentTxQueueSize = AddRequestsToTXQueue(maxItemsToAdd);
			// pass back the number of packets that were added so that the individual message services can fill in any packets left...
			int numberOfMessageLogPacketSetsAdded = 0;

			// Logged messages are only fetched while room remains, so a full queue skips the
			// database read.
			if (maxItemsToAdd > 0)
			{
				numberOfMessageLogPacketSetsAdded = AddLoggedMessagesToTxQueue(maxItemsToAdd);
			}
			else
			{
				MMTrace.TraceInformation(TraceCategory.General, "GeneralServicesCommunicationsManager: Did not fill tx queue due to retry queue size");
			}
			// Only the logged-message count is returned, not the updates, notifications or
			// requests added earlier.
			return numberOfMessageLogPacketSetsAdded;
		}

		private void OnConnectionNoClientIdHandler()
		{
			try
			{
				// Unsubscribing first means a later connection without an id does not send a
				// second request from this subscription.
				OnConnectionNoClientId -= m_OnConnectionNoClientIdHandler;

				// create client parameter object...
				ClientIdParameters clientIdParameters = new ClientIdParameters();
				clientIdParameters.MachineName = LocalMachineInformation.MachineName;
				clientIdParameters.UserName = LocalMachineInformation.UserName;
				clientIdParameters.Culture = LocalMachineInformation.CurrentCulture;
				clientIdParameters.RequestTime = DateTime.Now;
				clientIdParameters.ApplicationType = m_applictionType;
				clientIdParameters.EquipmentCodeRepresenting = this.m_generalServicesManager.EquipmentCode;
				// additional information for log status report...
				clientIdParameters.CurrentDiskSpace = LocalMachineInformation.CurrentDiskSpace;
				clientIdParameters.FreeDiskSpace = LocalMachineInformation.FreeDiskSpace;
				clientIdParameters.PercentageFreeDiskSpace = LocalMachineInformation.DiskPercentageFree;
				clientIdParameters.PercentageUsedDiskSpace = LocalMachineInformation.DiskPercentageUsed;
				clientIdParameters.ApplicationVersion = LocalMachineInformation.ApplicationVersion;
				clientIdParameters.NumberOfEventsInLocalEventStore = LocalMachineInformation.NumberOfEventsInLocalEventStore;
				
				GeneralServicesTransportPacket transportPacket = new GeneralServicesTransportPacket(GeneralServicesTransportPacket.GeneralMessageType.RequestClientId, clientIdParameters);
				// Sent immediately rather than queued, since the regular queue fill needs a client
				// id for notification sets.
				SendTransportPacketNow(transportPacket);
			}
			catch (Exception ex)
			{
				WriteErrorToLog("CCM_0001", ex.ToString());
				MMTrace.TraceError(ex.ToString());
			}
		
		}

		/// <param name="maxItemsToAllow"></param>
		private int AddLoggedMessagesToTxQueue( int maxItemsToAllow )
		{
			// dynamically build a set of messages from the Message Log Table...
			LogMessagePacketSet messageLogPackets = this.m_generalServicesManager.GetMessages(true, MessageProcessedStateConstants.MessageProcessedState.Unprocessed, maxItemsToAllow * m_transmitQueueConfiguration.MaxPacketsPerPacketSet);
			if (messageLogPackets == null)
			{
				return 0;
			}

			int currentCommandQueueSize = 0;

			// then split them into packets and put each packet into the Tx queue...
			lock ( m_txQueue.SyncRoot )
			{
				LogMessagePacketSet logMessagePacketSet = new LogMessagePacketSet();
				foreach (LogMessagePacket logMessage in messageLogPackets)
				{
					if (logMessagePacketSet.Count < m_transmitQueueConfiguration.MaxPacketsPerPacketSet)
					{
						logMessagePacketSet.Add(logMessage);
					}
					else
					{
						m_txQueue.Enqueue( new GeneralServicesTransportPacket( GeneralServicesTransportPacket.GeneralMessageType.LogMessage, logMessagePacketSet ) );
						logMessagePacketSet = new LogMessagePacketSet();

						// make sure you ADD the packet you picked up in previous loop...
						logMessagePacketSet.Add(logMessage);
					}
				}
				// insert any remaining packets into the tx queue
				if (logMessagePacketSet.Count > 0)
				{
					m_txQueue.Enqueue( new GeneralServicesTransportPacket( GeneralServicesTransportPacket.GeneralMessageType.LogMessage, logMessagePacketSet ) );

					// update last packet key so we can step back sequentially if necessary
					m_lastLogMessagePacketSetKeyAddedToTxQueue = logMessagePacketSet.LogMessagePacketKey;
				}
				
				// Check the number of elements in the tx queue...
				currentCommandQueueSize = m_txQueue.Count;
			}

			// This is the full queue length after the adds, including packets queued before this
			// call.
			return currentCommandQueueSize;
		}

		/// <param name="sizeToAllow"></param>
		private int AddRequestsToTXQueue(int sizeToAllow)
		{
			// GetMessageLogRequest() finds the MessageLogRequest and removes it from the Message Store...
			RequestMessageLogParameters messageLogParameters = this.m_generalServicesManager.GetMessageLogRequest();
			int currentTxQueueSize = 0;

			// Add messageLogRequest, if found, into the TxQueue...
			lock ( m_txQueue.SyncRoot )
			{
				if ( (sizeToAllow > 0) && (messageLogParameters != null) )
				{
					m_txQueue.Enqueue( new GeneralServicesTransportPacket( GeneralServicesTransportPacket.GeneralMessageType.RetrieveMessageLog, messageLogParameters ) );
					currentTxQueueSize += 1;
				}

				// get connect client request...
				ConnectedClientInformationRequest connectedClientsRequest = null;
				m_generalServicesManager.GetConnectClientRequest(out connectedClientsRequest);
				// Now add the connected client request to the Transmit queue...
				if ( (sizeToAllow - currentTxQueueSize > 0) && (connectedClientsRequest != null) )
				{
					m_txQueue.Enqueue( new GeneralServicesTransportPacket( GeneralServicesTransportPacket.GeneralMessageType.ConnectedClientInformationRequest, connectedClientsRequest ) );
					currentTxQueueSize += 1;
				}
			}

			return currentTxQueueSize;
		}

		/// <param name="sizeToAllow"></param>
		private int AddUpdatesToTxQueue(int sizeToAllow)
		{
			// add a client Id update if necessary, NOTE: This is urgent, so the TX queue size is not checked against.
			int numberOfPacketsAdded = 0;
			if (sizeToAllow > 0)
			{
				ClientIdParameters clientIdParameters = null;
				this.m_generalServicesManager.GetClientIdUpdate( out clientIdParameters );
				if (clientIdParameters != null)
				{
					lock (this.m_txQueue.SyncRoot)
					{
						m_txQueue.Enqueue( new GeneralServicesTransportPacket( GeneralServicesTransportPacket.GeneralMessageType.ClientUpdate, clientIdParameters ) );
					}
					numberOfPacketsAdded = 1;
				}
			}
			return numberOfPacketsAdded;
		}

		private int AddNotificationsToTxQueue(int sizeToAllow)
		{
			int numberOfPacketsAdded = 0;
			// go and get all unprocessed notifcation packets from the database (keeping within our length)
			if (sizeToAllow > 0)
			{
				NotificationPacketSet notificationPacketSet = new NotificationPacketSet();

				// Put a maximum number of items to pick up on any one transmission, note the 
				// max packets to send is two sets (we also send acked packets)
				// we are no longer handling packet sets for the notification packets, so simply get 
				// the total number of notifictaion that can fit in queue.
				if ( sizeToAllow > this.m_transmitQueueConfiguration.MaxQueueSize )
				{
					sizeToAllow = this.m_transmitQueueConfiguration.MaxQueueSize;
				}
				// you don't want to exceed the maximum queue size as this might be added to the retry queue
				int maxItemsToAllow = sizeToAllow * m_transmitQueueConfiguration.MaxPacketsPerPacketSet;
				NotificationPacketSet packetList = this.m_generalServicesManager.GetNotifications(true, MessageProcessedStateConstants.MessageProcessedState.Unprocessed, maxItemsToAllow);

				foreach (NotificationPacket notficationPacket in packetList)
				{
					// build up the packet...
					if (notificationPacketSet.Count >= this.m_transmitQueueConfiguration.MaxQueueSize)
					{
						// datagram is full, add the packet to the tx queue...
						lock (this.m_txQueue.SyncRoot)
						{
							this.m_txQueue.Enqueue( new GeneralServicesTransportPacket( GeneralServicesTransportPacket.GeneralMessageType.NotificationPacketSubmit, 
								m_generalServicesManager.GetClientId(), notificationPacketSet ) );
						}

						// create a new notification packet set  and add the notification packet (of which there was not enough room) to that.
						notificationPacketSet = new NotificationPacketSet();
						// The notification that triggered the flush starts the new set, so none
						// are lost at the boundary.
						notificationPacketSet.Add(notficationPacket);
						numberOfPacketsAdded++;
					}
					else
					{
						notificationPacketSet.Add(notficationPacket);
					}
				}
				// allow for the case where we don't reach the datagram limit. We still want to send the packets on...
				// as long as we have something in the set...
				if (notificationPacketSet.Count > 0)
				{
					lock (this.m_txQueue.SyncRoot)
					{
						this.m_txQueue.Enqueue( new GeneralServicesTransportPacket( GeneralServicesTransportPacket.GeneralMessageType.NotificationPacketSubmit, 
							m_generalServicesManager.GetClientId(), notificationPacketSet ) );
					}
					numberOfPacketsAdded++;
				}
			}
			else
			{
				MMTrace.TraceInformation(TraceCategory.General, "Failed to add any Notification Packets due to no room in the TxQueue.");
			}

			return numberOfPacketsAdded;
		
		}

		#endregion

		#region helper methods...

		private bool IsGSSConnected()
		{
			return IsConnected();
		}

        internal void RequestClientIdSync(ClientIdParameters clientIdParameters, out ClientId clientId)
        {
            RequestClientSync(clientIdParameters, out clientId);
        }
		
		#endregion

		#region fields

        public delegate void ClientIdRequestDelegate(ClientId clientID);


		private ClientIdRequestDelegate m_onClientIdRequestResult;

		// the event handler for the event used when the client is sending a client id request.
		private EventVoidDelegate m_OnConnectionNoClientIdHandler;

		// private members
		private string m_applictionType;

		// the last packet which was acked from the comms server...
		private LogMessagePacketKey m_lastReceivedAckLogMessagePacketKey;
		
		// the last packet put into the tx queue
		private LogMessagePacketKey m_lastLogMessagePacketSetKeyAddedToTxQueue;

		// the delegate associated with the method that handles what happens when notifications are handled
		private NotificationPacketRecievedDelegate m_handleNotificationReceieved;

		#endregion
	}
}
