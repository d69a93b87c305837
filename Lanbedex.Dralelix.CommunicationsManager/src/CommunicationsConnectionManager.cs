/*
 * Manages one connection to a remote endpoint. The constructor picks a transport layer by
 * subsystem, subscribes to its connect, disconnect, incoming-packet and acknowledgement events,
 * and builds a retry queue and an executor that draws from the transmit queue. When the transport
 * connects, OnConnect is raised, sending starts and a periodic retry timer is armed. On disconnect
 * the executor stops, the timer is disarmed and both queues are cleared. Outgoing sets come from
 * the subclass's FillTxQueue into m_txQueue and leave through Dequeue, which hands each set's keys
 * to the retry queue; incoming packets reach ProcessIncomingPacket only while m_acceptIncomingData
 * is set.
 */
using System;
using System.Collections;
using System.Runtime.CompilerServices;
using System.Threading;
using Lanbedex.Dralelix.Common;
using Lanbedex.Dralelix.Common.PlatformIndependent;
using Lanbedex.Dralelix.Common.PlatformIndependent.SerialisationObjects;
using Lanbedex.Dralelix.CommunicationsManager.Interfaces;
using Lanbedex.Dralelix.GeneralServices.Interfaces;

namespace Lanbedex.Dralelix.CommunicationsManager
{	
	/// <summary>
	/// This is the base class for comms in a connection to a single remote object
	/// </summary>
	internal abstract class CommunicationsConnectionManager : ICommunicationsConnectionManager, IDisposable
	{
		#region Private members

	    /// <summary>
	    /// 60 * 1000 * 10 = 600,000 ms, so once connected the retry timer first fires after ten
	    /// minutes and then every ten minutes, since the value is used as both due time and period.
	    /// </summary>
	    private const int RETRY_FAILEDPACKETS_TIMER_TIMEOUT = 60 * 1000 * 10;
		
		#region Event Handlers

		private EventVoidDelegate				m_onConnectEvent;
		private EventVoidDelegate				m_onConnectionNoClientIdEvent;
		private BatchEventUpdateProgressDelegate m_onBatchEventProcessingProgressUpdateEvent;
		private EventVoidDelegate				m_onDisconnectedEvent;
		private OnErrorLogDelegate				m_onWriteErrorToLogEvent;

		#endregion

		/// <summary>
		/// Records the last connection notification, so a repeated connect or disconnect
		/// notification can be held back.
		/// </summary>
		private enum ConnectionEventRaised
		{
			NONE = 0,
			CONNECTED = 1,
			DISCONNECT = 2,
		};

		/// <summary>
		/// Compared before raising notifications: OnConnect is skipped while this holds CONNECTED,
		/// and OnDisconnected is skipped while it holds DISCONNECT.
		/// </summary>
		private ConnectionEventRaised			m_lastConectionEventRaised = ConnectionEventRaised.NONE;

		private ConnectionSubsystem				m_connectionSubsystem;

		/// <summary>
		/// Gate read by OnIncomingTransportPacket. It is set by StartSendReceive and the Start...
		/// request helpers, and cleared by StopSendReceive and the End... helpers.
		/// </summary>
		private bool							m_acceptIncomingData;
		/// <summary>
		/// While true, a transport disconnect still clears the queues but skips OnDisconnectTasks
		/// and the OnDisconnected event.
		/// </summary>
		private bool							m_isRequestingClientId;

		/// <summary>
		/// Starts true, so Dispose, StopSendReceive, Dequeue and AreMessagesInQueue do nothing
		/// until the constructor's last step clears it.
		/// </summary>
		private bool							m_isDisplosed = true;

		/// <summary>
		/// Shared by the executor, the retry timer and the retry queue callbacks; every access in
		/// this class locks its SyncRoot.
		/// </summary>
		protected Queue							m_txQueue;
		protected TransmitQueueConfiguration	m_transmitQueueConfiguration;

		/// <summary>
		/// Set while a timer callback runs, so an overlapping tick returns at once instead of
		/// retrying twice.
		/// </summary>
		private bool							m_retryFailedPacketsTimerBusy;
		private Timer							m_retryFailedPacketsTimer;

		private ICommunicationTranportLayer		m_transportLayer;
		private Executor						m_executor;
		/// <summary>
		/// Serialises FillTxQueue calls, so Dequeue, AreMessagesInQueue and StartSendReceive never
		/// fill the queue at the same time.
		/// </summary>
		private object							m_txFillQueueSynch = new object();
        
	    private object m_connectLock = new object();
		
		#endregion

		#region Protected members

		protected IGeneralServicesManager		m_generalServicesManager;
		protected RetryQueueManager				m_retryQueue;
		
		#endregion

		private string m_name = "";

		#region Event Definitions
        
		/// <summary>
		/// Add and remove are marked MethodImplOptions.Synchronized, which locks on the instance,
		/// so subscribers can change from any thread; the four events below follow the same
		/// pattern.
		/// </summary>
		public event EventVoidDelegate			OnConnect
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add { m_onConnectEvent += value; }
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove { m_onConnectEvent -= value; }
		}

		public event EventVoidDelegate			OnConnectionNoClientId
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add { m_onConnectionNoClientIdEvent += value; }
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove { m_onConnectionNoClientIdEvent -= value; }
		}

		public event BatchEventUpdateProgressDelegate OnBatchEventProcessingProgressUpdate
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add { m_onBatchEventProcessingProgressUpdateEvent += value; }
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove { m_onBatchEventProcessingProgressUpdateEvent -= value; }
		}

		public event EventVoidDelegate			OnDisconnected
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add { m_onDisconnectedEvent += value; }
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove { m_onDisconnectedEvent -= value; }
		}

		public event OnErrorLogDelegate			OnWriteErrorToLog
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add { m_onWriteErrorToLogEvent += value; }
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove { m_onWriteErrorToLogEvent -= value; }
		}

		#endregion

		#region Constructor and Dispose Synchronized

		public CommunicationsConnectionManager(string name,
											IGeneralServicesManager generalServicesManager,
											ConnectionSubsystem subsystem)
		{
			m_connectionSubsystem = subsystem;
			m_generalServicesManager = generalServicesManager;
			m_name = name;

			// Each named subsystem gets a remoting transport with its own server URI, callback URI
			// and number. Any other subsystem falls back to GetInterface by name.
			switch(subsystem)
			{
				case ConnectionSubsystem.Events:
					m_transportLayer = CommunicationTranportLayerFactory.GetRemotingInterface(
						name,"EventServerRemoteInterface.rem",
						"EventServerToClientRemoteCallbackUri.rem",809);
					break;
				case ConnectionSubsystem.GeneralServices:
					m_transportLayer = CommunicationTranportLayerFactory.GetRemotingInterface(
						name,"GeneralServicesRemoteInterface.rem",
						"GeneralServicesToClientRemoteCallbackUri.rem", 810);
					break;
				case ConnectionSubsystem.BusinessModel:
                    m_transportLayer = CommunicationTranportLayerFactory.GetRemotingInterface(
                        name, "BusinessModelServerRemoteInterface.rem",
                        "BusinessModelServerToClientRemoteCallbackUri.rem",812);
					break;
				case ConnectionSubsystem.ReferenceData:
					m_transportLayer = CommunicationTranportLayerFactory.GetRemotingInterface(
						name, "ReferenceDataRemoteInterface.rem",
						"ReferenceDataToClientRemoteCallbackUri.rem", 811);
					break;
				default:
					m_transportLayer = CommunicationTranportLayerFactory.GetInterface(m_name);
					break;
			}
			// These subscriptions are made before anything can connect, so the first transport
			// event already reaches this class.
			m_transportLayer.OnConnect += new EventVoidDelegate(OnTranportConnectEvent );
			m_transportLayer.OnDisconnected += new EventVoidDelegate( OnTransportDisconnectedEvent );
			m_transportLayer.OnIncomingTransportPacket += new ObjectArgDelegate(OnIncomingTransportPacket);
			m_transportLayer.OnConnectionNoClientId += new EventVoidDelegate(OnTranportConnectionNoClientId );
			m_transportLayer.OnWriteErrorToLog += new OnErrorLogDelegate(WriteErrorToLog);
			
			m_txQueue = new Queue();
			m_transmitQueueConfiguration = new TransmitQueueConfiguration();
			// Reads the machine-wide transmit settings; the as cast yields null if the stored
			// object is not a TransmitQueueConfiguration.
			m_transmitQueueConfiguration = 
				ConfigurationManager.GetMachineConfiguration(m_transmitQueueConfiguration,"") as TransmitQueueConfiguration;
			ConfigurationManager.OnMachineConfigurationChange+=new ConfigurationManager.ConfigurationChangedDelegate(OnMachineConfigurationChanged);

			// Built after the transport because it needs the transport's TotalPingTimeout and
			// CommsVersion. It asks IsRetryPacketToGoBackIntoTxQueue about each packet and calls
			// back with packets to resend or to mark as failed.
			m_retryQueue = new RetryQueueManager(new ObjectArgBoolReturnDelegate(IsRetryPacketToGoBackIntoTxQueueHandler), 
				 m_name,
				 m_transportLayer.TotalPingTimeout, 
				 CommsVersion);
			m_retryQueue.OnFailedTransportPackets += new TransportPacketsDelegate(OnFailedTransportPacketsHandler);
			m_retryQueue.OnResendTransportPackets += new TransportPacketsDelegate(OnResendTransportPackets);
			m_retryQueue.OnError += new WriteErrorToLogDelegate(WriteErrorToLog);
			
			m_transportLayer.OnNetworkAck += new OnNetworkAckDelgate(m_transportLayer_OnNetworkAck);
			// The executor gets Dequeue as its source of packet sets, the transport's
			// SendTransportPacket as its sender, and AreMessagesInQueue as its check for pending
			// work.
			m_executor = new Executor(new ObjectReturnDelegate(Dequeue), 
									  new ObjectArgDelegate( m_transportLayer.SendTransportPacket ),
									  new BoolDelegate(AreMessagesInQueue) );
            
			// Created disarmed with Infinite due time and period; OnTranportConnectEvent arms it
			// and OnTransportDisconnectedEvent disarms it.
			m_retryFailedPacketsTimer = new Timer(new TimerCallback(OnRetryFailedPacketsTimer), null, Timeout.Infinite, Timeout.Infinite);
            
			m_isDisplosed = false;
		}
        
		~CommunicationsConnectionManager() 
		{
			Dispose();
		}

		/// <summary>
		/// Disconnects first if the transport is still connected, then disposes the executor, the
		/// retry queue and the transport in that order. The flag makes later calls do nothing. If a
		/// step throws, the error is logged, the flag stays false and finalization is not
		/// suppressed.
		/// </summary>
		public void Dispose()
		{
			try
			{
				// Check to see if Dispose has already been called.
				if(!m_isDisplosed)
				{
					if ( m_transportLayer.IsConnected() )
					{
						Disconnect();
					}

					m_executor.Dispose();

					m_retryQueue.Dispose();

					m_transportLayer.Dispose();
		
					m_isDisplosed = true;
					GC.SuppressFinalize(this);
				}
			}
			catch (Exception ex)
			{
				WriteErrorToLog("CCM_0001", ex.ToString(), null);
				MMTrace.TraceError(ex.Message);
			}
		}
		#endregion
		
		/// <summary>
		/// Runs on a thread-pool thread. It only retries when connected and when neither queue is
		/// already more than half full.
		/// </summary>
		private void OnRetryFailedPacketsTimer(object obj)
		{
			try
			{
				if (m_retryFailedPacketsTimerBusy)
				{
					return;
				}
				m_retryFailedPacketsTimerBusy = true;
				
				if (!IsConnected())
				{
					return;
				}
				lock(m_txQueue.SyncRoot)
				{
					// For example, with MaxPacketsPerPacketSet at 100, the retry is skipped while
					// more than 50 sets wait to be sent.
					if (m_txQueue.Count > m_transmitQueueConfiguration.MaxPacketsPerPacketSet / 2)
					{
						return; // plenty there already
					}
				}
				// Likewise, with MaxQueueSize at 1000, no retry happens while more than 500
				// packets await acknowledgement.
				if (m_retryQueue.Count > m_transmitQueueConfiguration.MaxQueueSize / 2)
				{
					return; // plenty there already
				}
                
				RetryFailedMessages();
			}
			catch(Exception ex)
			{
				MMTrace.TraceError(ex.ToString());
			}
			finally
			{
				m_retryFailedPacketsTimerBusy = false;
			}
		}
		
		/// <summary>
		/// Called by the retry queue. It appends the given packets behind whatever sets are already
		/// waiting, so they go out after them.
		/// </summary>
		private void OnResendTransportPackets(ArrayList transportPackets)
		{
			try
			{
				lock(m_txQueue.SyncRoot)
				{
					for(int i = 0; i < transportPackets.Count; i++)
					{
						MMTrace.TraceInformation("CheckRetryQueue: re-adding the packet " + transportPackets[i].ToString()+ " to transmit queue! " + DateTime.Now.ToLongTimeString());
						m_txQueue.Enqueue(transportPackets[i]);
					}
				}
			}
			catch (Exception ex)
			{				
				MMTrace.TraceError(m_name + " OnResendTransportPackets: " + ex.ToString());
			}
		}

		/// <summary>
		/// Called by the retry queue for packets that got no acknowledgement. An exception thrown
		/// by one MarkPacketAsProcessed call stops the loop, and the remaining packets stay
		/// unmarked.
		/// </summary>
		private void OnFailedTransportPacketsHandler(ArrayList  transportPackets)
		{
			try
			{
				MMTrace.TraceInformation("CheckRetryQueue Marking failed! " + transportPackets.Count + " packets. " + DateTime.Now.ToLongTimeString());
				for(int i = 0; i < transportPackets.Count; i++)
				{
					MarkPacketAsProcessed(transportPackets[i], MessageProcessedStateConstants.MessageProcessedState.FailedToBeAcknowledged);
				}	
			}
			catch (Exception ex)
			{				
				MMTrace.TraceError(m_name + " OnFailedTransportPacketsHandler: " + ex.ToString());
			}
		}
		
		/// <summary>
		/// Adapter that lets the retry queue's delegate reach the virtual override.
		/// </summary>
		private bool IsRetryPacketToGoBackIntoTxQueueHandler(object transportPacket)
		{
			return IsRetryPacketToGoBackIntoTxQueue(transportPacket);
		}
		
		#region Public methods

		public void Start()
		{
			m_transportLayer.Start();			
		}

		/// <summary>
		/// Stops the executor and retry scanning before the transport, so nothing is dequeued for a
		/// stopped transport.
		/// </summary>
		public void Stop()
		{
			StopSendReceive();

			m_transportLayer.Stop();			
		}

		public void SendTransportPacketNow(object packet)
		{
			m_transportLayer.SendTransportPacketNow(packet);
		}
					
		public void SetClientId(ClientId clientId)
		{
			m_transportLayer.SetClientId(clientId);
		}
	   
		/// <summary>
		/// Only asks the transport to connect; sending starts later, in OnTranportConnectEvent. An
		/// exception is logged and reported as false.
		/// </summary>
		public  bool Connect(  )
		{
			try
			{ 
                
				return m_transportLayer.Connect();
			}
			catch (Exception ex)
			{
				WriteErrorToLog("CCM_0001", ex.ToString(), null);
				MMTrace.TraceError(ex.Message);
				return false;
			}
		}

		/// <summary>
		/// Halts sending and scanning before the transport disconnects. The transport's own
		/// disconnect event then clears the queues.
		/// </summary>
		public bool Disconnect(  )
		{
			try
			{
				StopSendReceive();

				return m_transportLayer.Disconnect();
			}
			catch (Exception ex)
			{
				WriteErrorToLog("CCM_0001", ex.ToString());
				MMTrace.TraceError(ex.Message);
				return false;
			}
		}
        
		public bool IsConnected()
		{
			return m_transportLayer.IsConnected();
		}
	   
		#endregion

		#region Protected methods

		protected int CommsVersion
		{
			get { return m_transportLayer.CommsVersion; }

		}
		/// <summary>
		/// Opens the incoming gate so the client id reply is processed, and marks the request so
		/// that a disconnect during it is not reported.
		/// </summary>
		protected void StartRequestClientId()
		{
			m_isRequestingClientId = true;
			m_acceptIncomingData = true;
		}
        
		protected void EndRequestClientId()
		{
			m_isRequestingClientId = false;
			m_acceptIncomingData = false;
		}
        
		/// <summary>
		/// This pair and the two methods below only open and close the incoming gate around a
		/// request.
		/// </summary>
		protected void StartMajorReferenceGroupVersionRequest()
		{
			m_acceptIncomingData = true;
		}
        
		protected void EndMajorReferenceGroupVersionRequest()
		{
			m_acceptIncomingData = false;
		}
        
		protected void StartReferenceGroupRequest()
		{
			m_acceptIncomingData = true;
		}
        
		protected void ReferenceGroupRequest()
		{
			m_acceptIncomingData = false;
		}
        		
		/// <summary>
		/// Runs on each transport connect, before OnConnect is raised and before sending starts.
		/// </summary>
		protected virtual void OnConnectTasks()
		{
		}
        
		/// <summary>
		/// Called repeatedly  every few seconds. Override to do whatever needs 
		/// to be done on a regular cycle.
		/// </summary>
		public virtual void OnPollingTasks()
		{
		}
                
		/// <summary>
		/// Re-evaluate whether to retry sending the messages in the failed list
		/// </summary>
		protected virtual void RetryFailedMessages()
		{

		}
        
		/// <summary>
		/// Check whether this transportPacket hsn't been through a router or is otherwise marked so
		/// that it may be transmitted again.
		/// </summary>
		/// <param name="transportPacket"></param>
		/// <returns></returns>
		protected virtual bool IsRetryPacketToGoBackIntoTxQueue(object transportPacket)
		{
			// By default, every packet handed back by the retry queue is re-sent.
			return true;
		}
        
		/// <summary>
		/// Object packet may be an EventPacket or a EventPacketPacket
		/// </summary>
		/// <param name="incomingObject"></param>
		protected abstract void ProcessIncomingPacket( object incomingObject );
		
		/// <summary>
		/// Parameter transportPacket refers to an EventPacket in the context of the 
		/// Publishing CCM, and to an EventPacketPacket in the case of the 
		/// subscribing CCM.
		/// </summary>
		/// <param name="transportPacket"></param>
		protected abstract void MarkPacketAsProcessed(object transportPacket, MessageProcessedStateConstants.MessageProcessedState messageProcessState);
		
		/// <summary>
		/// Fill the Tx queue with messages. Obtain details of messages yet to be processed from 
		/// the current store state and add these messages to this queue to be sent
		/// asynchronously
		/// </summary>
		/// <returns></returns>
		protected abstract int FillTxQueue(int restrictQueueSizeByThisMuch);
        
		/// <summary>
		/// Used both on dequeue and on acknowledgement to turn a dequeued or acknowledged object
		/// into its packets and their keys; the key list must be returned even when empty, because
		/// its Count is read.
		/// </summary>
		protected abstract void SplitOutPacketSetsForRetryList(object packets, 
			out ArrayList individualTransportPackets, 
			out ArrayList packetKeys);

		/// <summary>
		/// Called on transport disconnect, but only when no client id request is in progress.
		/// </summary>
		protected virtual void OnDisconnectTasks()
		{
		}
        
		/// <summary>
		/// The fill reads the retry count before the retry queue is cleared, then the executor and
		/// retry scanning start. Failures are logged, and the steps after the failing one are
		/// skipped.
		/// </summary>
		private void StartSendReceive()
		{
			try
			{
				m_acceptIncomingData = true;

				SynchFillTxQueue();

				m_retryQueue.Clear();

				m_executor.Start();

				m_retryQueue.StartScanning();
			}
			catch (Exception ex)
			{
				WriteErrorToLog("CCM_0001", ex.ToString());
				MMTrace.TraceError(ex.ToString());
			}
		}
		#endregion
        
        #region Public methods

		/// <summary>
		/// Public, and safe to call before construction completes or after Dispose, because the
		/// flag check turns it into a no-op.
		/// </summary>
		public void StopSendReceive()
		{
			try
			{
				// Check to see if Dispose has already been called.
				if(!m_isDisplosed)
				{
					m_acceptIncomingData = false;

					m_retryQueue.StopScanning();

					m_executor.Stop();
				}
			}
			catch (Exception ex)
			{
				WriteErrorToLog("CCM_0001", ex.ToString());
				MMTrace.TraceError(ex.ToString());
			}
		}
        
		/// <summary>
		/// Remove a sequence number from the list of packets currently being retried
		/// </summary>
		/// <param name="packetKey"></param>
		/// <returns></returns>
		protected object RemoveFromRetryList(Int64 packetKey, string eventType)
		{
			object retryPacket = null;
			try
			{
				retryPacket = m_retryQueue.Remove( packetKey , eventType);

				MMTrace.TraceError("Retry queue size: " + m_retryQueue.Count.ToString());
			}
			catch (Exception ex)
			{			
				WriteErrorToLog("CCM_0001", ex.ToString());
				MMTrace.TraceError(ex.ToString());
			}

			return retryPacket;
		}
        
		protected Int64 GetRetryListCount()
		{
			return m_retryQueue.Count;
		}
        
		#endregion
        
		#region Private methods

		/// <summary>
		/// Called by the executor. If the transmit queue is empty it refills first and trusts the
		/// count returned by FillTxQueue. For example, an empty queue refilled to 3 sets yields one
		/// set, whose keys and packets go on the retry list before the set is returned. A refill of
		/// 0, disposal or an exception returns null.
		/// </summary>
		private object Dequeue()
		{
			if ( m_isDisplosed ) 
			{
				return null;
			}
            
			object tansportPackets = null;
			try
			{
				MMTrace.TraceInformation(m_name + " Dequeue " + DateTime.Now.ToLongTimeString() );

				int txQueueSize = 0;
				lock(m_txQueue.SyncRoot)
				{
					txQueueSize = m_txQueue.Count;
				}
				if ( txQueueSize == 0 )
				{
					MMTrace.TraceInformation(m_name + " Refilling Queue " + DateTime.Now.ToLongTimeString());

					txQueueSize = SynchFillTxQueue();
				}
                
				if ( txQueueSize > 0)
				{
					object dequeuedPackets = null;
					// take the packets off the queue
					lock(m_txQueue.SyncRoot)
					{
						dequeuedPackets = m_txQueue.Dequeue();
					}

					// Grab the packkey from the message that was written to the Store
					ArrayList individualPackets;
					ArrayList packetKeys;
					SplitOutPacketSetsForRetryList(dequeuedPackets, out individualPackets, out packetKeys);
                    
					// Put it on the retry list
					m_retryQueue.Add( packetKeys, individualPackets );

					tansportPackets = dequeuedPackets;
				}
			}
			catch (Exception ex)
			{
				WriteErrorToLog("CCM_0001", ex.ToString());
				MMTrace.TraceError(ex.Message);
			}

			return tansportPackets;
		}
        
		/// <summary>
		/// Checks the queue, refills once if it is empty, then checks again, so the executor sees
		/// work that the refill produced.
		/// </summary>
		bool AreMessagesInQueue()
		{
			try
			{
				if ( m_isDisplosed ) 
				{
					return false;
				}
                
				bool mapkeysInQueue = false;
				lock(m_txQueue.SyncRoot)
				{
					if ( m_txQueue.Count > 0 )
					{
						mapkeysInQueue = true;
					}
				}
                
				if ( !mapkeysInQueue)
				{
					SynchFillTxQueue();
				}
                
				lock(m_txQueue.SyncRoot)
				{
					if ( m_txQueue.Count > 0 )
					{
						mapkeysInQueue = true;
					}
				}
                
				return mapkeysInQueue;
			}
			catch (Exception ex)
			{
				WriteErrorToLog("CCM_0001", ex.ToString());
				MMTrace.TraceError(ex.Message);
				return false;
			}
		}
        
		/// <summary>
		/// Order matters: subclass connect tasks, then OnConnect (so the login is sent), then
		/// sending starts and the retry timer is armed.
		/// </summary>
		private void OnTranportConnectEvent()
		{
			try
			{
				OnConnectTasks();

				// we raise an event to say "send the login"
				if ( m_onConnectEvent != null 
					 && m_lastConectionEventRaised != ConnectionEventRaised.CONNECTED)
				{
					m_onConnectEvent();
				}

				StartSendReceive();
				m_retryFailedPacketsTimer.Change(RETRY_FAILEDPACKETS_TIMER_TIMEOUT, RETRY_FAILEDPACKETS_TIMER_TIMEOUT);
			}
			catch (Exception ex)
			{
				WriteErrorToLog("CCM_0001", ex.ToString());
				MMTrace.TraceError(ex.Message);
			}
		}
        
		private void OnTranportConnectionNoClientId()
		{
			try
			{
				// we raise an event to say "no clientId found"
				if ( m_onConnectionNoClientIdEvent != null )
				{
					m_onConnectionNoClientIdEvent();
				}
			}
			catch (Exception ex)
			{
				WriteErrorToLog("CCM_0001", ex.ToString());
				MMTrace.TraceError(ex.Message);
			}
		}
        
		/// <summary>
		/// Stops sending and the retry timer first, so no set is dequeued while both queues are
		/// being cleared.
		/// </summary>
		private void OnTransportDisconnectedEvent()
		{			
			try
			{
				m_executor.Stop();

				m_retryFailedPacketsTimer.Change(-1, -1);

				// clear the queues
				lock(m_txQueue.SyncRoot)
				{
					m_txQueue.Clear();
				}
				m_retryQueue.Clear();

				// when we are doing the initial login we don't want to raise the disconnect event as there was no prior login.
				// if we raise the event here - the CCMM had barfed and everything carries on irrespective.
				if (!m_isRequestingClientId)
				{
					OnDisconnectTasks();
	                
					// we raise an event to say "call Disconnect()"
					if ( m_onDisconnectedEvent != null
						&& m_lastConectionEventRaised != ConnectionEventRaised.DISCONNECT)
					{
						m_onDisconnectedEvent();
					}
				}
			}
			catch (Exception ex)
			{
				WriteErrorToLog("CCM_0001", ex.ToString());
				MMTrace.TraceError(ex.Message);
			}
		}
                				
		/// <summary>
		/// Packets that arrive while the gate is closed are dropped without being processed.
		/// </summary>
		private void OnIncomingTransportPacket(object incomingPacket)
		{
			try
			{
				if (m_acceptIncomingData)
				{
					ProcessIncomingPacket( incomingPacket );
				}
			}
			catch (Exception ex)
			{
				WriteErrorToLog("CCM_0001", ex.ToString());
				MMTrace.TraceError(ex.ToString());
			}
		}
        
		
	    /// <summary>
	    /// Reports success or failure for the keys in the acknowledged object; an object that
	    /// yields no keys is ignored.
	    /// </summary>
	    private void m_transportLayer_OnNetworkAck(bool success, object objectAcked)
		{
			ArrayList		reportingPackets;
			ArrayList		reportingPacketKeys;
			SplitOutPacketSetsForRetryList(objectAcked, out reportingPackets, out reportingPacketKeys);

			if ( reportingPacketKeys.Count > 0 )
			{
				m_retryQueue.NetworkAck( success, reportingPacketKeys );
			}
		}
        

		/// <summary>
		/// The retry count is read outside the lock and cast to int, then passed to FillTxQueue as
		/// the amount to shrink the fill by. For example, with 20 packets awaiting acknowledgement
		/// the subclass is asked to restrict the fill by 20. Returns the subclass's count.
		/// </summary>
		private int SynchFillTxQueue()
		{
			int retryListSize = (int) GetRetryListCount();
			int newtxQueueCount = 0;
			lock(m_txFillQueueSynch)
			{
				newtxQueueCount = FillTxQueue( retryListSize ); 
			}
            
			return newtxQueueCount;
		}        		
        
		
		/// <summary>
		/// Configuration objects of other types are ignored, so the current transmit settings stay
		/// in place.
		/// </summary>
		private void OnMachineConfigurationChanged(object configObject, string tag)
		{
			TransmitQueueConfiguration txQconfig = configObject as TransmitQueueConfiguration;
			if ( txQconfig != null )
			{
				m_transmitQueueConfiguration = txQconfig;
			}
		}

		/// <summary>
		/// Raise the error log event for this message, prefixed with the connection subsystem.
		/// </summary>
		/// <param name="messageCode"></param>
		/// <param name="messageDetails"></param>
		/// <param name="parms"></param>
		protected void WriteErrorToLog(string messageCode, string messageDetails, params object[] parms)
		{
			if ( m_onWriteErrorToLogEvent != null )
			{
				// The subsystem name is prefixed, e.g. "timeout" on the Events connection
				// becomes "Events: timeout". With no subscriber the message is dropped.
				m_onWriteErrorToLogEvent(messageCode, m_connectionSubsystem.ToString() + ": " + messageDetails, parms);
			}
		}

		#endregion

		#region Remoting methods
		
		/// <summary>
		/// Blocks until the transport returns the client id, which is passed back through the out
		/// parameter.
		/// </summary>
		protected void RequestClientSync(ClientIdParameters clientIdParameters, out ClientId clientId)
		{
			clientId = m_transportLayer.RequestClientId(clientIdParameters);
		}
			
		#endregion
	}
}
