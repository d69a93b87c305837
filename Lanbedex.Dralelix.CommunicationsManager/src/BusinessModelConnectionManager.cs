/*
 * Carries business-model enquiries, queries and synchronisation requests out to the server and
 * feeds the server's replies back into the model. FillTxQueue pulls unprocessed enquiries and
 * queries from the model, serializes them and batches them into transport packets on the shared
 * m_txQueue. SplitOutPacketSetsForRetryList breaks such a batch into one-packet transports, each
 * paired with its request key. MarkPacketAsProcessed records each send as pending or failed, and
 * ProcessIncomingPacket passes results to the model and clears their keys from the retry list.
 * OnPollingTasks sends a sync request straight away, outside the queue, and every serialization
 * goes through the model.
 */
using System;
using System.Collections;
using Lanbedex.Dralelix.BusinessObjectModel.Interfaces;
using Lanbedex.Dralelix.Common;
using Lanbedex.Dralelix.Common.PlatformIndependent.SerialisationObjects;
using Lanbedex.Dralelix.GeneralServices.Interfaces;

namespace Lanbedex.Dralelix.CommunicationsManager
{

	/// <summary>
	/// BusinessModelConnectionManagerClass.
	/// </summary>
	internal class BusinessModelConnectionManager : CommunicationsConnectionManager
	{
		private const long SYNC_SUBSCRIBE_KEY = 0;

		/// <summary>
		/// Source of outgoing work, serializer for every packet body and target of every result. It
		/// is also cast to IBusinessModelAsyncQueryStore, so the object passed in must implement
		/// that interface as well, or the casts throw InvalidCastException.
		/// </summary>
		private IBusinessModel m_businessModel;

		public BusinessModelConnectionManager (IGeneralServicesManager generalServicesManager, 
			IBusinessModel businessModel) : 
			base("BusinessModelConnectionManager", generalServicesManager, Lanbedex.Dralelix.CommunicationsManager.Interfaces.ConnectionSubsystem.BusinessModel)
		{
			// The null check runs after the base constructor, so a null model is rejected only
			// once the base has already been set up.
			if(businessModel == null)
			{
				throw new ArgumentNullException("businessModel");
			}
			m_businessModel = businessModel;
		}

		#region CommunicationsConnectionManager interface.

		protected override void OnConnectTasks()
		{
		}

		/// <summary>
		/// Returns the transmit queue's length after filling it. The restrictQueueSizeByThisMuch
		/// value shrinks the room that may be filled on this call.
		/// </summary>
		protected override int FillTxQueue(int restrictQueueSizeByThisMuch)
		{
			int modelTxQueueCount = 0;

			// The count is read under the queue's SyncRoot so it agrees with any other code
			// locking the same object. The lock is released before the model is queried, so the
			// count can change before the second lock.
			lock(m_txQueue.SyncRoot)
			{
				modelTxQueueCount = m_txQueue.Count;
			}

			// Room left in the queue. For example, with MaxQueueSize 100,
			// restrictQueueSizeByThisMuch 10 and 30 queued, it is 60. At zero or below nothing is
			// fetched and the current count is returned.
			int maxPacketsToRemove = m_transmitQueueConfiguration.MaxQueueSize - restrictQueueSizeByThisMuch - modelTxQueueCount;
			if(maxPacketsToRemove <= 0)
			{
				return modelTxQueueCount;
			}

			// Queries and enquiries are each asked for up to maxPacketsToRemove items. With 60
			// free slots the two lists together may hold up to 120 items, and the batching below
			// adds them all without rechecking the limit.
			ArrayList queryPackets = ((IBusinessModelAsyncQueryStore)m_businessModel).GetUnprocessedQueries(maxPacketsToRemove);
			
			ArrayList enquiryPackets = m_businessModel.GetUnprocessedEnquiries(maxPacketsToRemove);

			IAsyncBusinessModelSynchronisation syncPacket = null;
			bool filledSyncPacket = false;

			// When neither list has anything, the method returns the count read earlier without
			// taking the lock again or fetching the client id.
			if(queryPackets.Count + enquiryPackets.Count == 0 && !filledSyncPacket)
			{
				return modelTxQueueCount;
			}

			// Every packet built in this call is stamped with this one client id.
			ClientId clientId = m_generalServicesManager.GetClientId();

			// All enqueuing happens inside one lock, so the final count at the end reflects this
			// call's additions. Enquiries are enqueued before queries.
			lock(m_txQueue.SyncRoot)
			{
				BusinessModelEnquiryPacket packet = null;

				byte[] data = null;

				BusinessModelEnquiryPacketSet packetSet = new BusinessModelEnquiryPacketSet();

				// Enquiries are packed into sets of at most MaxPacketsPerPacketSet. When a set is
				// full it is enqueued and the current item starts a new set. For example, with a
				// limit of 3, seven enquiries become sets of 3, 3 and 1.
				foreach (IAsyncBusinessModelEnquiry p in enquiryPackets)
				{
					if(packetSet.Count < m_transmitQueueConfiguration.MaxPacketsPerPacketSet)
					{
						data = this.m_businessModel.SerializeAsyncBusinessModelEnquiry(p);

						packet = new BusinessModelEnquiryPacket(clientId, data);

						packetSet.Add(packet);
					}
					else
					{
						m_txQueue.Enqueue(new BusinessModelServerTransportPacket(BusinessModelServerTransportPacket.MessageType.Enquiry, 
							new object[1] { packetSet }));

						packetSet = new BusinessModelEnquiryPacketSet();

						data = this.m_businessModel.SerializeAsyncBusinessModelEnquiry(p);

						packet = new BusinessModelEnquiryPacket(clientId, data);

						packetSet.Add(packet);
					}

				}

				// Flushes the last, partly filled set. An empty enquiry list leaves the set empty,
				// and nothing is enqueued for it.
				if(packetSet.Count > 0)
				{
					m_txQueue.Enqueue(new BusinessModelServerTransportPacket(BusinessModelServerTransportPacket.MessageType.Enquiry, 
						new object[1] { packetSet }));
				}

				if(filledSyncPacket)
				{
					//We have a packet transport that can be sent.
					data = m_businessModel.SerializeBusinessModelSynchronisationRequest(syncPacket);
					BusinessModelSynchronisationPacket bmSyncPacket = new BusinessModelSynchronisationPacket(clientId, data);
					BusinessModelSynchronisationPacketSet packetSetBMSync = new BusinessModelSynchronisationPacketSet();
					packetSetBMSync.Add(bmSyncPacket);
					m_txQueue.Enqueue(new BusinessModelServerTransportPacket(BusinessModelServerTransportPacket.MessageType.Sync, 
						new object[1] { packetSetBMSync }));
				}

				packet = null;
				data = null;

				// Queries are batched by the same rule as enquiries, each set is wrapped in a
				// Query transport packet and the last partial set is flushed after the loop.
				BusinessModelAsyncQueryPacketSet queryPacketSet = new BusinessModelAsyncQueryPacketSet();

				foreach (IAsyncBusinessModelQuery p in queryPackets)
				{
					if(queryPacketSet.Count < m_transmitQueueConfiguration.MaxPacketsPerPacketSet)
					{
						data = this.m_businessModel.SerializeAsyncBusinessModelQuery(p);

						BusinessModelAsyncQueryPacket asyncQueryPacket = new BusinessModelAsyncQueryPacket(clientId, data);

						queryPacketSet.Add(asyncQueryPacket);
					}
					else
					{
						m_txQueue.Enqueue(new BusinessModelServerTransportPacket(BusinessModelServerTransportPacket.MessageType.Query, 
							new object[1] { queryPacketSet }));

						queryPacketSet = new BusinessModelAsyncQueryPacketSet();

						data = this.m_businessModel.SerializeAsyncBusinessModelQuery(p);

						BusinessModelAsyncQueryPacket asyncQueryPacket = new BusinessModelAsyncQueryPacket(clientId, data);

						queryPacketSet.Add(asyncQueryPacket);
					}

				}

				if(queryPacketSet.Count > 0)
				{
					m_txQueue.Enqueue(new BusinessModelServerTransportPacket(BusinessModelServerTransportPacket.MessageType.Query, 
						new object[1] { queryPacketSet }));
				}


				// The count is re-read inside the lock, so it includes everything just enqueued
				// plus anything that was already queued.
				modelTxQueueCount = m_txQueue.Count;
			}

			return modelTxQueueCount;
		}

		/// <summary>
		/// Any exception raised while handling a packet is caught, traced and logged as CCM_0001,
		/// so one bad packet does not escape to the caller. A non-transport object is logged as
		/// CCM_0004, and an unknown message type is only traced.
		/// </summary>
		protected override void ProcessIncomingPacket(object incomingObject)
		{
			BusinessModelServerTransportPacket packet;

			string errString;

			try
			{
				packet = incomingObject as BusinessModelServerTransportPacket;

				if(packet == null)
				{
					errString = "BusinessModelConnectionManager.ProcessIncomingPacket: incoming packet not of type BusinessModelServerTransportPacket!";
					MMTrace.TraceError(TraceCategory.CommsManager, errString);
					WriteErrorToLog("CCM_0004", "");
					return;
				}

				MMTrace.TraceInformation( TraceCategory.CommsManager, 
					string.Format("BusinessModelConnectionManager.ProcessIncomingPacket: incoming packet: {0}", packet.Message));

				BusinessModelServerTransportPacket.MessageType message = packet.Message;

				switch(message)
				{
					case BusinessModelServerTransportPacket.MessageType.QueryResult:
						// For results, Parameters is expected to be an object array whose first
						// element is the packet set. The 'as' cast yields null for any other type,
						// and the loop then throws into the catch below.
						BusinessModelAsyncQueryPacketSet queryPacketSet 
							= ((object[])packet.Parameters)[0] as BusinessModelAsyncQueryPacketSet;

						// For each result: hand it to the model, clear its key from the retry list
						// so it is not resent, then record it as pending.
						foreach (BusinessModelAsyncQueryPacket p in queryPacketSet)
						{
							IAsyncBusinessModelQuery queryPacket 
								= this.m_businessModel.DeSerializeAsyncBusinessModelQuery(p.Bytes);

							this.m_businessModel.SubmitAsyncQueryResult(queryPacket);

							//Remove query key from the retry list.
							RemoveFromRetryList(p.ClientRequestId.RequestPacketKey, "QueryResult");

							((IBusinessModelAsyncQueryStore)m_businessModel).SetBusinessModelAsyncQueryProcessState(queryPacket, AsyncQueryProcessState.pending);
						}
						break;

					case BusinessModelServerTransportPacket.MessageType.EnquiryResult:
						BusinessModelEnquiryPacketSet packetSet 
							= ((object[])packet.Parameters)[0] as BusinessModelEnquiryPacketSet;

						// Mirrors the query-result path. Each enquiry is deserialized, submitted
						// to the model, removed from the retry list by its ClientRequestId key and
						// then marked pending.
						foreach (BusinessModelEnquiryPacket p in packetSet)
						{
							IAsyncBusinessModelEnquiry enquiryPacket 
								= this.m_businessModel.DeSerializeAsyncBusinessModelEnquiry(p.Bytes);

							this.m_businessModel.SumbitAsyncEnquiryResult(enquiryPacket);

							//Remove the enquiry key from the retry list.
							RemoveFromRetryList(p.ClientRequestId.RequestPacketKey, "EnquiryResult");

							((IBusinessModelAsyncQueryStore)m_businessModel).SetBusinessModelAsyncEnquiryProcessState(enquiryPacket, AsyncQueryProcessState.pending);
						}
						break;

					case BusinessModelServerTransportPacket.MessageType.SyncResult:
					{
						MMTrace.TraceInformation(TraceCategory.BMSyncCommsDetailed, 
							"BSYNC : business model sync result received. " + DateTime.Now.ToLongTimeString());
						// Unlike the outgoing Sync message, which carries a packet set, a sync
						// result carries a single BusinessModelSynchronisationPacket as its first
						// parameter.
						BusinessModelSynchronisationPacket syncResult =
							((object[])packet.Parameters)[0] as BusinessModelSynchronisationPacket;

						// The retry key comes from the deserialized sync result's client request,
						// not from the transport packet, so the packet's body must be read before
						// the retry entry can be cleared.
						IAsyncBusinessModelSynchronisation syncResultPacket = 
							m_businessModel.DeSerializeBusinessModelSynchronisationRequest(syncResult.Bytes);
						//remove
						RemoveFromRetryList(syncResultPacket.SyncResult.ClientRequest.RequestPacketKey, "SyncResult");
						if(syncResultPacket.SyncResult != null)
							this.m_businessModel.BMSyncReceived(
								syncResultPacket.SyncResult);
						break;
					}

					case BusinessModelServerTransportPacket.MessageType.SyncSubscriptionRequestAck:
					{
						MMTrace.TraceInformation(TraceCategory.BMSyncCommsDetailed, 
							"BSYNC : business model sync subscription received.");
						// A subscription acknowledgement carries the ClientRequestId itself as its
						// first parameter, and only its retry entry is cleared.
						ClientRequestId _clientRequestId = ((object[])packet.Parameters)[0] as ClientRequestId;
						RemoveFromRetryList(_clientRequestId.RequestPacketKey, "SyncSubscriptionAck");
						break;
					}

					default:
						string unknownMessageErrString = string.Format("BusinessModelConnectionManager.ProcessIncomingPacket: Unknown incoming packet: {0}", packet.Message);
						MMTrace.TraceError(TraceCategory.CommsManager, unknownMessageErrString);
						break;
				}

			}
			catch(Exception e)
			{
				errString = string.Format("BusinessModelConnectionManager.ProcessIncomingPacket: {0}", e);
				MMTrace.TraceError(TraceCategory.CommsManager, errString);
				WriteErrorToLog("CCM_0001", e.ToString());
				return;
			}

		}


		/// <summary>
		/// Turns a send outcome into a model state. Processed means pending, and any other
		/// MessageProcessedState means failed. Only the first packet in the set is read, so for a
		/// multi-packet set only that packet's enquiry or query changes state.
		/// </summary>
		protected override void MarkPacketAsProcessed(object transportPacketObject, 
			MessageProcessedStateConstants.MessageProcessedState messageProcessedState)
		{
			BusinessModelServerTransportPacket transportPacket = transportPacketObject as BusinessModelServerTransportPacket;

			BusinessModelServerTransportPacket.MessageType messageType = transportPacket.Message;

			switch(messageType)
			{
				case BusinessModelServerTransportPacket.MessageType.Enquiry:
				{
					BusinessModelEnquiryPacketSet modelPacketSet = 
						((object[])transportPacket.Parameters)[0] as BusinessModelEnquiryPacketSet;

					BusinessModelEnquiryPacket packet = ((IList)modelPacketSet)[0] as BusinessModelEnquiryPacket;

					IAsyncBusinessModelEnquiry enquiry = this.m_businessModel.DeSerializeAsyncBusinessModelEnquiry(packet.Bytes);

					((IBusinessModelAsyncQueryStore)m_businessModel).SetBusinessModelAsyncEnquiryProcessState(enquiry, 
						(messageProcessedState == MessageProcessedStateConstants.MessageProcessedState.Processed) ? AsyncQueryProcessState.pending : AsyncQueryProcessState.failed);

					break;
				}
				
				// Sync and subscription messages have no process state in the model, so their
				// outcome changes nothing here.
				case BusinessModelServerTransportPacket.MessageType.Sync:
				{
					break;
				}

				case BusinessModelServerTransportPacket.MessageType.Query:
				{
					BusinessModelAsyncQueryPacketSet modelPacketSet = 
						((object[])transportPacket.Parameters)[0] as BusinessModelAsyncQueryPacketSet;

					BusinessModelAsyncQueryPacket packet = ((IList)modelPacketSet)[0] as BusinessModelAsyncQueryPacket;

					// A processed send becomes pending, and any other outcome becomes
					// failed. This is the same rule as for enquiries.
					IAsyncBusinessModelQuery query = this.m_businessModel.DeSerializeAsyncBusinessModelQuery(packet.Bytes);
					((IBusinessModelAsyncQueryStore)m_businessModel).SetBusinessModelAsyncQueryProcessState(query, 
						(messageProcessedState == MessageProcessedStateConstants.MessageProcessedState.Processed) ? AsyncQueryProcessState.pending : AsyncQueryProcessState.failed);

					break;
				}

				case BusinessModelServerTransportPacket.MessageType.SyncSubscriptionRequestAck:
					break;

				case BusinessModelServerTransportPacket.MessageType.SyncSubscriptionRequest:
					break;

				default:
					break;

			}

		}

		/// <summary>
		/// The two output lists run in parallel, so entry i of keys is the request key for entry i
		/// of individualTransportPackets. The type of the first parameter chooses the branch,
		/// checked in the order enquiry set, sync set, query set. An input matching no branch
		/// yields two empty lists.
		/// </summary>
		protected override void SplitOutPacketSetsForRetryList(object packets, 
			out ArrayList individualTransportPackets, out ArrayList keys)
		{
			BusinessModelServerTransportPacket transportPacketToSplit = packets as BusinessModelServerTransportPacket;

			individualTransportPackets = new ArrayList();
			keys = new ArrayList();

			if(((object[])transportPacketToSplit.Parameters)[0] is BusinessModelEnquiryPacketSet)
			{
				BusinessModelEnquiryPacketSet modelPacketSet = ((object[])transportPacketToSplit.Parameters)[0] as BusinessModelEnquiryPacketSet;
				BusinessModelEnquiryPacketSet enquiryPacketSet = null;
				BusinessModelServerTransportPacket individualEnquiryPacket = null;
				// Each enquiry gets its own one-element set and Enquiry transport packet, so it
				// can be retried and acknowledged on its own. For example, a set of 3 yields 3
				// transports and 3 keys.
				foreach (BusinessModelEnquiryPacket modelEnquiryPacket in modelPacketSet)
				{
					enquiryPacketSet = new BusinessModelEnquiryPacketSet();
					enquiryPacketSet.Add(modelEnquiryPacket);
					individualEnquiryPacket = new BusinessModelServerTransportPacket(
						BusinessModelServerTransportPacket.MessageType.Enquiry, 
						new object[1] { enquiryPacketSet });
					individualTransportPackets.Add(individualEnquiryPacket);
					keys.Add(modelEnquiryPacket.ClientRequestId.RequestPacketKey);
				}
			}
			else if(((object[])transportPacketToSplit.Parameters)[0] is BusinessModelSynchronisationPacketSet)
			{
				BusinessModelSynchronisationPacketSet bmBMSyncRequestPacketSet = ((object[])transportPacketToSplit.Parameters)[0] as BusinessModelSynchronisationPacketSet;
				BusinessModelSynchronisationPacketSet bmSyncRequestPacketSet = null;
				BusinessModelServerTransportPacket individualBMSyncRequestPacket = null;
				// Sync requests are split the same way, one Sync transport per packet, keyed by
				// each packet's RequestPacketKey.
				foreach (BusinessModelSynchronisationPacket modelSyncRequestPacket in bmBMSyncRequestPacketSet)
				{
					bmSyncRequestPacketSet = new BusinessModelSynchronisationPacketSet();
					bmSyncRequestPacketSet.Add(modelSyncRequestPacket);
					individualBMSyncRequestPacket = new BusinessModelServerTransportPacket(
						BusinessModelServerTransportPacket.MessageType.Sync, 
						new object[1] { bmSyncRequestPacketSet });
					individualTransportPackets.Add(individualBMSyncRequestPacket);
					keys.Add(modelSyncRequestPacket.ClientRequestId.RequestPacketKey);
				}
			
			}
			else if(((object[])transportPacketToSplit.Parameters)[0] is BusinessModelAsyncQueryPacketSet)
			{
				BusinessModelAsyncQueryPacketSet modelPacketSet = ((object[])transportPacketToSplit.Parameters)[0] as BusinessModelAsyncQueryPacketSet;
				BusinessModelAsyncQueryPacketSet queryPacketSet = null;
				BusinessModelServerTransportPacket individualQueryPacket = null;
				// Queries follow the same one-per-transport rule and are rebuilt as Query
				// messages.
				foreach (BusinessModelAsyncQueryPacket modelQueryPacket in modelPacketSet)
				{
					queryPacketSet = new BusinessModelAsyncQueryPacketSet();
					queryPacketSet.Add(modelQueryPacket);
					individualQueryPacket = new BusinessModelServerTransportPacket(
						BusinessModelServerTransportPacket.MessageType.Query, 
						new object[1] { queryPacketSet });
					individualTransportPackets.Add(individualQueryPacket);
					keys.Add(modelQueryPacket.ClientRequestId.RequestPacketKey);
				}
			}
			else if(transportPacketToSplit.Message == BusinessModelServerTransportPacket.MessageType.SyncSubscriptionRequest)
			{
				ClientRequestId clientRequestId = ((object[])transportPacketToSplit.Parameters)[2] as ClientRequestId;
				individualTransportPackets.Add(transportPacketToSplit);
				keys.Add(clientRequestId.RequestPacketKey);
			}
		}

		/// <summary>
		/// Sends a pending business model synchronisation request on touch screen clients.
		/// </summary>
		public override void OnPollingTasks()
		{
			// If we cant connect, there is no point in doing this step
			if (this.IsConnected())
			{
				// The application type is compared with this exact string using ordinal,
				// case-sensitive equality. Any other value skips the sync request.
				bool isTouchScreen = m_generalServicesManager.ApplicationType == "MDU";
				// Only do this on the touch screen
				if (isTouchScreen)
				{
					IAsyncBusinessModelSynchronisation synchronisationPacket = null;


					//Check if sync should go ahead.
					if (m_businessModel.GetBMSyncRequest(out synchronisationPacket))
					{
						ClientId clientId = m_generalServicesManager.GetClientId();

						byte[] data = 
							m_businessModel.SerializeBusinessModelSynchronisationRequest(synchronisationPacket);

						BusinessModelSynchronisationPacket bmSyncPacket = new BusinessModelSynchronisationPacket(clientId, data);

						BusinessModelSynchronisationPacketSet packetSet = new BusinessModelSynchronisationPacketSet();

						packetSet.Add(bmSyncPacket);

						BusinessModelServerTransportPacket transportBMSyncPacket 
							= new BusinessModelServerTransportPacket(BusinessModelServerTransportPacket.MessageType.Sync, 
							new object[1] { packetSet });

						// This does not go through any queue or retry;
						// it just does an immediate send.
						this.SendTransportPacketNow(transportBMSyncPacket);
						MMTrace.TraceInformation( "BSYNC : reqesting sync " + DateTime.Now.ToLongTimeString() );
					}
				}
			}
		}
		#endregion


	}

}
