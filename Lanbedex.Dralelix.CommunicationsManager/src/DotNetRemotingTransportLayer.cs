/*
 * Connects a client to a server over an AsyncSockClient socket, runs a connection handshake, and
 * passes incoming packets on through events. A connection is started by Connect or by the polling
 * timer. StatusHandler reacts to socket status changes. DataReceivedHandler moves the handshake
 * through ConnectionReadyPacket and then ConnectionTransportPacket, and at the end adopts the
 * server's comms version, starts pinging and raises OnConnect. Three threading timers share
 * m_connectionState: one reconnects while disconnected, one disconnects when a handshake reply is
 * late, and one sends keep-alive pings. The disconnect paths all funnel into
 * CheckForDisconnectionTasks, which stops timers, raises OnDisconnected and re-arms polling once
 * Start has been called.
 */
#region Using directives

using System;
using System.Runtime.CompilerServices;
using System.Windows.Forms;

using System.Threading;
using Lanbedex.Dralelix.Common;
using Lanbedex.Dralelix.Common.PlatformIndependent.CommsPackets;
using Lanbedex.Dralelix.Common.PlatformIndependent.SerialisationObjects;

using LorbeRio;

#endregion

namespace Lanbedex.Dralelix.CommunicationsManager
{
	/// <summary>
	/// Connect and Disconnect block on ManualResetEvents that the socket callbacks set from other
	/// threads, so a blocked call learns how the attempt ended.
	/// </summary>
	internal class DotNetRemotingTransportLayer : ICommunicationTranportLayer, IDisposable
	{
		#region Fields		


		/// <summary>
		/// Starts as the local CommsVersion.Version and is replaced by the version in the server's
		/// ConnectionTransportPacket. It is used for every packet conversion in both directions and
		/// decides which ping form is sent.
		/// </summary>
		private int m_commsVersionToUse = Lanbedex.Dralelix.Common.PlatformIndependent.SerialisationObjects.CommsVersion.Version;		
		private string m_name;
		/// <summary>
		/// Stops OnConnect or OnDisconnected from being raised twice in a row. For example, when
		/// both the status callback and Disconnect reach CheckForDisconnectionTasks, OnDisconnected
		/// is raised only once.
		/// </summary>
		private ConnectEventRaised m_lastConnectEventRaised = ConnectEventRaised.None ;
	
		#region Enums...
		private enum ConnectEventRaised
		{
			None,
			OnConnect,
			OnConnectNoClientId,
			OnDisconnect
		}

		/// <summary>
		/// Handshake order: AttemptingToConnect or PollingConnection, then
		/// ConnectedPendingConnectionReadyPacket on socket connect, then
		/// ConnectedPendingConnectPacket after ConnectionReadyPacket, then ConnectedAndReady after
		/// ConnectionTransportPacket. Only the last state counts as connected in IsConnected.
		/// </summary>
		private enum ConnectionState
		{
			AttemptingToDisconnect,
			Disconnected,
			PollingConnection,
			AttemptingToConnect,
			ConnectedPendingConnectionReadyPacket,			
			ConnectedPendingConnectPacket,
			ConnectedAndReady			
		}
		#endregion


		private AsyncSockClient m_Client ;
		private bool m_isDisposed = false;
        /// <summary>
        /// Set at the very start of Dispose, before m_isDisposed. The handlers return early while
        /// it is set, and CheckForDisconnectionTasks skips stopping the ping timer and raising
        /// OnDisconnected.
        /// </summary>
        private bool m_isDisposing = false;
		private ConnectionState m_connectionState = ConnectionState.Disconnected;
        /// <summary>
        /// Shared by StatusHandler and the polling callback, so a status change is not processed
        /// while a poll is setting state and starting a connect.
        /// </summary>
        private object m_statusHandlerSynchObject = new object();		
        private object m_DataInHandlerSynchObject = new object();
		
		
		private ClientConnectionConfiguration m_configInfo;
		private ClientId m_clientId = null ;

		/// <summary>
		/// All three timers are created stopped. Polling is armed by Start and
		/// CheckForDisconnectionTasks, the reply timer by socket connect and ConnectionReadyPacket,
		/// and the ping timer by handshake completion.
		/// </summary>
		private System.Threading.Timer m_ConnectionPollingTimer;
		private System.Threading.Timer m_connectionPingTimer ;
		private System.Threading.Timer m_ConnectionPacketReplyTimer;
		private bool m_started = false;

		private System.EventHandler m_DataReceivedEventHandler;
		private System.EventHandler m_StatusEventHandler ;
		/// <summary>
		/// Connect waits on this for up to ten seconds. It is set on handshake completion, on a
		/// missing client id, on disconnect, and on errors while connecting or disconnecting.
		/// </summary>
		private System.Threading.ManualResetEvent m_connectWaitEvent;
		private System.Threading.ManualResetEvent m_disconnectWaitEvent;
		/// <summary>
		/// Set at the end of each handled status change. The polling callback waits on it to learn
		/// whether its connect attempt produced any status.
		/// </summary>
		private System.Threading.ManualResetEvent m_pollingWaitEvent;
		private System.Threading.ManualResetEvent m_connectionWatchdogWait;
		
		private MessageMonitor m_messageMonitor = new MessageMonitor();
		#endregion		

		#region Events
		public event OnNetworkAckDelgate OnNetworkAck ;
		public event EventVoidDelegate OnConnect ;
		public event EventVoidDelegate OnConnectionNoClientId ;		
		public event EventVoidDelegate OnDisconnected ;
		public event ObjectArgDelegate OnIncomingTransportPacket ;		
		public event OnErrorLogDelegate OnWriteErrorToLog ;
		#endregion

		#region Properties
        /// <summary>
        /// Changes after the handshake, when the server's version is adopted.
        /// </summary>
        public int CommsVersion
        {
            get { return this.m_commsVersionToUse; }
        }

		/// <summary>
		/// Worst-case time before a missing ping reply is noticed. For example, a frequency of 5000
		/// ms plus a reply timeout of 3000 ms gives 8000 ms.
		/// </summary>
		public int TotalPingTimeout
		{
			get
			{
				return this.m_configInfo.ConnectionPingFrequency + this.m_configInfo.ConnectionPacketReplyTimeout;
			}
		}
		#endregion

		#region Implementation of ICommunicationTranportLayer
		public ClientId RequestClientId(ClientIdParameters clientIdParameters)
		{
			return null;
		}

		/// <summary>
		/// Blocking connect. Returns false when disposed or on an exception, after logging and
		/// resetting the state to Disconnected. Otherwise returns the socket's own connected flag
		/// once the wait ends, which can be true before the handshake reaches ConnectedAndReady.
		/// </summary>
		public bool Connect()
		{
			try
			{
				if(m_isDisposed)
				{
					return false ;
				}
		
				// Stops polling so the poll callback cannot start a second connection alongside
				// this one.
				m_ConnectionPollingTimer.Change(-1, -1);

				if(this.m_connectionState !=  ConnectionState.Disconnected)
				{
					// Gives an attempt that is still in progress up to a second to signal, then
					// carries on regardless.
					this.m_connectWaitEvent.WaitOne(1000, false) ;
				}
	
				this.m_connectionState = ConnectionState.AttemptingToConnect;
				// Reset after the state change so that only signals from this attempt release the
				// wait below.
				this.m_connectWaitEvent.Reset();
                // Host names are not supported - need to resolve to IP address
                string ipAddress = GetIPAddress();
				m_Client.Connect(ipAddress, this.m_configInfo.PortNumber);
	
				// Returns after ten seconds even if nothing signalled. The result then comes from
				// the socket state alone.
				this.m_connectWaitEvent.WaitOne(10000, false);

				return m_Client.IsConnected ; 			
			}
			catch(System.Exception exception)
			{
				this.WriteErrorToLog("CCM_0001", exception.ToString());
				this.m_connectionState = ConnectionState.Disconnected ;
				return false ;
			}
		}

		/// <summary>
		/// Returns true when disposed or when the socket no longer reports connected. The ping
		/// timer is stopped first so a ping tick cannot start a nested disconnect.
		/// </summary>
		public bool Disconnect()
		{
			try
			{
				if(this.m_isDisposed)
				{
					return true ;
				}

				this.m_connectionPingTimer.Change(-1,-1);
			
				if(m_Client.IsConnected ==true)
				{
					// AttemptingToDisconnect makes the later teardown raise OnDisconnected. The
					// code then waits up to five seconds for the status.disconnect callback and
					// runs the teardown itself if that callback has not set Disconnected.
					this.m_connectionState = ConnectionState.AttemptingToDisconnect;
					m_Client.Disconnect();					
					this.m_disconnectWaitEvent.WaitOne(5000, false);
						
					if(this.m_connectionState != ConnectionState.Disconnected)
					{
						this.CheckForDisconnectionTasks();
					}
				}
				else if(this.m_connectionState != ConnectionState.Disconnected)
				{
					this.CheckForDisconnectionTasks();
				}
				return !m_Client.IsConnected  ;
			}
			catch(System.Exception exception)
			{
				this.WriteErrorToLog("CCM_0001", exception.ToString());
				MMTrace.TraceError(this.m_name+" "+exception.ToString());
				return false ;
			}
		}
				
		/// <summary>
		/// Exceptions from the client are logged and reported as not connected.
		/// </summary>
		public bool IsConnected()
		{
			// If the client reports being connected : must check connection mode
			// as well.  Client can report being connected when it hasn't actually completed 
			// connection to the server.

			try
			{
				return m_Client.IsConnected && (this.m_connectionState == ConnectionState.ConnectedAndReady);
			}
			catch(System.Exception e)
			{
				this.WriteErrorToLog("CCM_0001", e.ToString());
				MMTrace.TraceError(this.m_name+" "+e.ToString());
				return false;
			}
		}

		/// <summary>
		/// Delegates to SendTransportPacket; there is no separate immediate path.
		/// </summary>
		public void SendTransportPacketNow(object transportPacket)
		{
			this.SendTransportPacket(transportPacket);
		}

		/// <summary>
		/// Drops the packet when disposed, or when the socket is down, in which case it calls
		/// Disconnect if the state has not yet caught up. It sends whenever the socket reports
		/// connected, even before the handshake completes. Exceptions are logged and not rethrown.
		/// </summary>
		public void SendTransportPacket(object packet)
		{
			try
			{
				if(m_isDisposed == true)
				{
					return ;
				}
		
				if(m_Client.IsConnected ==false)
				{
					if(this.m_connectionState != ConnectionState.Disconnected)
					{
						this.Disconnect();
						return ;
					}	
				}

				if(m_Client.IsConnected == true )
				{
					MMTrace.TraceInformation(TraceCategory.FrameWork,"DotNetRemotingTransportLayer.SendTranportPacket: Sending Transport Packet " +DateTime.Now.ToLongTimeString());
					// Encoded with the negotiated version, so packets sent before the handshake
					// use the local version.
					object commsPacket = CommsPacketsUtils.CreateCommsPacketFromTransportPacket(packet, m_commsVersionToUse) ;
					m_Client.Send(commsPacket);
				}
			}
			catch(System.Exception exception)
			{
				this.WriteErrorToLog("CCM_0001", exception.ToString());
				MMTrace.TraceError("DotNetRemotingTransportLayer.SendTranportPacket had the follwoing exception :"+exception.ToString());
			}
		}

		/// <summary>
		/// m_started is also what allows CheckForDisconnectionTasks to re-arm polling. With polling
		/// enabled, the first poll fires at once (due time 0) and then every PollTimeMilliseconds.
		/// </summary>
		public void Start()
		{
			try
			{
				m_started = true;

				if(this.m_configInfo.EnablePolling == true)
				{
					this.m_ConnectionPollingTimer.Change(0, this.m_configInfo.PollTimeMilliseconds);
				}
			}
			catch(System.Exception except)
			{
				this.WriteErrorToLog("CCM_0001", except.ToString());
				MMTrace.TraceError(this.m_name+" "+except.ToString());
			}
		}

		public void Stop()
		{
			try
			{
				if(m_isDisposed == false)
				{
					// Cleared before Disconnect so the teardown that Disconnect triggers does not
					// re-arm polling.
					m_started = false;
					this.m_ConnectionPacketReplyTimer.Change(-1,-1);
					this.m_ConnectionPollingTimer.Change(-1,-1);
					this.m_connectionPingTimer.Change(-1,-1);
					this.Disconnect();
				}
			}			
			catch(System.Exception exception)
			{
				this.WriteErrorToLog("CCM_0001", exception.ToString());
				MMTrace.TraceError(TraceCategory.FrameWork, m_name+" "+exception.ToString());
			}
		}		
		#endregion				

		#region Construction and Initialisation		
		public DotNetRemotingTransportLayer(string name)
		{
			Construct(name);			
		}

		/// <summary>
		/// The id is sent during the handshake. Without one, the handshake raises
		/// OnConnectionNoClientId instead, and SetClientId can supply an id for later handshakes.
		/// </summary>
		public DotNetRemotingTransportLayer(string name, ClientId clientId)
		{
			this.m_clientId = clientId;
			Construct(name);			
		}

		public void SetClientId(ClientId clientId)
		{
			this.m_clientId = clientId ;
		}
		
		/// <summary>
		/// Loads the configuration named by name, using a default ClientConnectionConfiguration as
		/// the template, and subscribes to later changes. It creates the timers stopped and the
		/// wait events unsignalled before the socket client is built.
		/// </summary>
		private void Construct(string name)
		{
			m_name = name;
			m_configInfo = new ClientConnectionConfiguration();
			ClientConnectionConfiguration ccc = ConfigurationManager.GetMachineConfiguration(m_configInfo, name) as ClientConnectionConfiguration;
			m_configInfo = ccc;
			ConfigurationManager.OnMachineConfigurationChange += new ConfigurationManager.ConfigurationChangedDelegate(this.OnConfigurationChanged);
						
			m_ConnectionPollingTimer = new System.Threading.Timer(new TimerCallback(OnConnectionPollingTimedEvent), null, Timeout.Infinite, Timeout.Infinite);
			m_ConnectionPacketReplyTimer = new System.Threading.Timer(new TimerCallback(OnConnectionPacketReplyTimeOut), null, Timeout.Infinite, Timeout.Infinite); 
			m_connectionPingTimer = new System.Threading.Timer(new TimerCallback(OnConnectPingTimer), null, Timeout.Infinite, Timeout.Infinite);
			m_connectWaitEvent = new ManualResetEvent(false);
			m_disconnectWaitEvent = new ManualResetEvent(false);			
			m_pollingWaitEvent = new ManualResetEvent(false);
	
			// Kept in fields so that each recreated AsyncSockClient gets the same delegate
			// instances attached.
			m_DataReceivedEventHandler = new System.EventHandler(this.DataReceivedHandler);
			m_StatusEventHandler = new System.EventHandler(this.StatusHandler);
			
			CreateAndAttachedDotNetRemotingObject();

			m_isDisposed=false;
			MMTrace.TraceInformation("DotNetRemotingTransportLayer: modified 3 July 06");

		}

		/// <summary>
		/// Replaces the socket client. An existing one is disconnected, torn down and disposed
		/// first; failures there are logged and do not stop the new client from being built. This
		/// runs at construction, after status errors whose code is not "Disconnect", and after
		/// exceptions in the polling callback.
		/// </summary>
		private void CreateAndAttachedDotNetRemotingObject()
		{
			try
			{
				if (m_Client != null)
				{
					MMTrace.TraceError((this.m_name + ": Re-creating AsyncSockClient!"));
				
					try
					{
						this.Disconnect();
						this.CheckForDisconnectionTasks();	
						this.m_Client.Dispose();		
					}
					catch(Exception exception)
					{
						if(this.OnWriteErrorToLog != null)
						{
							this.OnWriteErrorToLog("CCM_0001", exception.ToString(), exception.Message);
						}
						MMTrace.TraceError(exception.ToString());
					}
				}
				else
				{
					MMTrace.TraceInformation("Creating AsyncSockClient for the 1st time");
				}
			
				m_Client = new AsyncSockClient(null);
				m_Client.RegisterSerializer(typeof(DralelixCommsPacketsFS));
				m_Client.RegisterSerializer(typeof(BinSerial));
				m_Client.RegisterSerializer(typeof(CSerial));
				// The receive timeout is read only here, so a configuration change takes effect
				// only when a client is recreated.
				m_Client.Timeout = m_configInfo.ReceiveDataTimoutMilliseconds;
				m_Client.DataReceivedHandler +=m_DataReceivedEventHandler;
				m_Client.StatsHandler += m_StatusEventHandler;
			}
			catch(System.Exception exception)
			{
				this.WriteErrorToLog("CCM_0001", exception.ToString());				
				MMTrace.TraceError(exception.ToString());			
			}
		}
	

		~DotNetRemotingTransportLayer()
		{
			this.Dispose();
		}

		/// <summary>
		/// Returns at once on a second call. Stop runs before the timers are disposed so that no
		/// callback is left armed on a disposed timer.
		/// </summary>
		public void Dispose()
		{
			if(m_isDisposed == true)
			{
				return ;
			}
			this.m_isDisposing = true;

			try
			{
				this.Stop();
				if(m_Client.IsConnected==true)
				{
					this.Disconnect();
				}

				Monitor.TryEnter(this.m_statusHandlerSynchObject);
				Monitor.TryEnter(this.m_DataInHandlerSynchObject);	
					
				this.m_ConnectionPacketReplyTimer.Dispose();
				this.m_ConnectionPollingTimer.Dispose();
				this.m_connectionPingTimer.Dispose();
				this.m_isDisposed = true ;				
				GC.SuppressFinalize(this);
				MMTrace.TraceInformation(TraceCategory.FrameWork,m_name+" Diposed.");
			}
			catch(Exception e)
			{
				WriteErrorToLog("CCM_0001", ""+e.ToString());
			}
		}
		#endregion
		
		#region Event Handlers

		/// <summary>
		/// Runs on the socket's receive callback. Handshake packets are handled under
		/// m_DataInHandlerSynchObject and are not forwarded. Everything else is forwarded to
		/// OnIncomingTransportPacket. Any exception runs the teardown.
		/// </summary>
		private void DataReceivedHandler(object sender, System.EventArgs e)
		{
			if(this.m_isDisposing)
			{
				return ;
			}
			try
			{
				if(m_isDisposed == true)
				{
					return ;
				}
									
				
				object outgoingPacket = null ;
				object receivedObject = this.m_Client.GetReceivedObject();				

				// RT 30619 : VC6Client uses hardcoded try catches.  If received object is null or not of type TransportPakcet
				// it will cause the client to crash.  
				// Solution : ignore the client requests.
				if(receivedObject is ConnectionPingCommsPacket)
				{
					// Pings are only traced, never converted or forwarded.
					MMTrace.TraceInformation(this.m_name+" Received Ping");
					return ;
				}	

				lock(m_DataInHandlerSynchObject)
				{
					outgoingPacket = CommsPacketsUtils.CreateTransportPacketFromCommsPacket(receivedObject, m_commsVersionToUse);

					// Returns null if it can't create the packet!
					if(outgoingPacket == null)
					{
						MMTrace.TraceError(m_name+": CreateTransportPacketFromCommsPacket returned null!Incoming object is "+((receivedObject==null)?"null" : receivedObject.GetType().ToString()));
						return ;
					}
		
					// Accepted only in ConnectedPendingConnectionReadyPacket. The reply timer is
					// stopped either way and then re-armed on the accepted path, so the server's
					// ConnectionTransportPacket must arrive within ConnectionPacketReplyTimeout.
					if(outgoingPacket is ConnectionReadyPacket)
					{
						this.m_ConnectionPacketReplyTimer.Change(Timeout.Infinite, Timeout.Infinite);
						if(m_connectionState != ConnectionState.ConnectedPendingConnectionReadyPacket)
						{
							MMTrace.TraceInformation(this.m_name +" Client recieved a ConnectionReadyPacket from the server..."+
								"\nbut connection mode is "+this.m_connectionState.ToString()+". Taking no action!" );

							return ;
						}
						MMTrace.TraceInformation(this.m_name +" Client recieved a ConnectionReadyPacket from the server..."+
							"\nNow sending a ConnectionTransportPacket to the server" );
						this.m_connectionState = ConnectionState.ConnectedPendingConnectPacket;							
						this.m_ConnectionPacketReplyTimer.Change(m_configInfo.ConnectionPacketReplyTimeout, m_configInfo.ConnectionPacketReplyTimeout);
						SendConnectionRegistrationToServer();					
						return ;
					}
					else if(outgoingPacket is ConnectionTransportPacket)
					{
						// The version is adopted before the state check, so even an out-of-order
						// reply changes the version used by later conversions and pings.
						this.m_commsVersionToUse = ((ConnectionTransportPacket)outgoingPacket).Version ;              
						this.m_ConnectionPacketReplyTimer.Change(Timeout.Infinite, Timeout.Infinite);											
						if(this.m_connectionState != ConnectionState.ConnectedPendingConnectPacket)
						{
							MMTrace.TraceInformation(this.m_name+" Client recieved a ConnectionTransportPacket from the server..."+
								"\nbut connection mode is "+this.m_connectionState.ToString()+". Taking no action!" );
						
							return ;
						}
						MMTrace.TraceInformation(this.m_name+" received incoming ConnectionTransportPacket from server");
						// The state becomes ConnectedAndReady before the wait event is set, so a
						// caller woken in Connect that then calls IsConnected sees the connection
						// as ready.
						this.m_connectionState = ConnectionState.ConnectedAndReady;
						this.m_connectWaitEvent.Set();					
						this.StartConnectionPing();				
						if(this.OnConnect!=null)
						{
							MMTrace.TraceInformation(this.m_name+" Raising OnConnect event");
							// Raised again after an OnDisconnected or an OnConnectNoClientId, but
							// not twice in a row.
							if(m_lastConnectEventRaised != ConnectEventRaised.OnConnect)
							{
								this.OnConnect();
								m_lastConnectEventRaised = ConnectEventRaised.OnConnect;
							}
						}	
						return ;
					}
				}

				// The packets inside a MultiTransportPacket are delivered one by one, in array
				// order, on the receive thread. Single packets are delivered through BeginInvoke
				// on a pool thread, so their order relative to each other is not kept.
				if(outgoingPacket is MultiTransportPacket)
				{							
					MultiTransportPacket mtPacket = outgoingPacket as MultiTransportPacket ;						
					int size = mtPacket.TransportPackets.GetLength(0) ;
					if(this.OnIncomingTransportPacket == null)
					{
						return ;
					}
					for(int index = 0 ; index < size ; index++)
					{						
						this.OnIncomingTransportPacket(mtPacket.TransportPackets[index]);
					}
				}
				else
				{                      
					if(this.OnIncomingTransportPacket!=null)
					{
						this.OnIncomingTransportPacket.BeginInvoke(outgoingPacket, null, null);				
					}
				}
			}			
			catch(System.Exception exception)
			{
				this.WriteErrorToLog("CCM_0001", exception.ToString());
				MMTrace.TraceError(this.m_name+"DataReceivedHandler: "+exception.ToString());
				this.CheckForDisconnectionTasks();
			}
		}

		/// <summary>
		/// Both frequency and timeout must be positive, otherwise CCM_0005 is logged and no pings
		/// are sent. Only the frequency sets the timer's due time and period.
		/// </summary>
		private void StartConnectionPing()
		{		
			int pingFreq = this.m_configInfo.ConnectionPingFrequency ;
			int pingTimeout = this.m_configInfo.ConnectionPingTimeout;
			
			if((pingFreq <= 0)|| (pingTimeout <= 0))
			{
				this.WriteErrorToLog("CCM_0005", "");
				return ;
			}

			this.m_connectionPingTimer.Change(m_configInfo.ConnectionPingFrequency, m_configInfo.ConnectionPingFrequency);			
		}

		

		// Called when any change to the  status..										
		private void StatusHandler(object sender, System.EventArgs e)
		{	
			// Handles each socket status change under m_statusHandlerSynchObject. On connect it
			// waits for a ready packet with the reply timer armed. On disconnect it releases
			// waiters and tears down. On error it releases the connect waiter, tears down if the
			// socket is down, and recreates the client unless the code is "Disconnect".
			if(this.m_isDisposing)
			{
				return ;
			}
			if(m_isDisposed == true)
			{
				return ;
			}
			string mess="";
												
			lock(m_statusHandlerSynchObject)
			{
				// Checked again inside the lock because Dispose may have finished while this
				// thread was waiting.
				if(m_isDisposed == true)
				{
					return ;
				}
				try
				{							
					StatusMessage statMess = this.m_Client._CurrStatMess ;
					if(statMess == null)
					{
						return ;
					}
					switch(statMess.Status)
					{
						// The event informs us a state has changed.
						case status.connect:
							// The socket is up but the handshake is not. If no
							// ConnectionReadyPacket arrives within ConnectionPacketReplyTimeout
							// ms, OnConnectionPacketReplyTimeOut disconnects.
							this.m_connectionState = ConnectionState.ConnectedPendingConnectionReadyPacket ;	
							MMTrace.TraceInformation(m_name+" initial connection to server (waiting for synch objects)"+this.m_configInfo.ServerAddress+":"+this.m_configInfo.PortNumber);
							MMTrace.TraceInformation("m_connectionState is " + this.m_connectionState.ToString());
							this.m_ConnectionPacketReplyTimer.Change(m_configInfo.ConnectionPacketReplyTimeout, m_configInfo.ConnectionPacketReplyTimeout);
							break ;	
						

						// The event informs us that the socket was disconnected.						
						case status.disconnect:							
							MMTrace.TraceInformation(this.m_name+": status.disconnect");
							m_disconnectWaitEvent.Set();					
							this.m_ConnectionPacketReplyTimer.Change(Timeout.Infinite, Timeout.Infinite);						
							this.m_connectWaitEvent.Set();					
							CheckForDisconnectionTasks();				
							// Set after the teardown so that CheckForDisconnectionTasks still sees
							// the earlier state, for example ConnectedAndReady, and raises
							// OnDisconnected.
							this.m_connectionState = ConnectionState.Disconnected;
							break ;
						
				
						
						// In the event of an error
						case status.error:
							mess = m_name+": StatusHandler.error: (Connectionstate is "+this.m_connectionState.ToString()+") Error: " + statMess.Mess + " " + statMess.CodeMessage ;
							MMTrace.TraceError(TraceCategory.FrameWork,mess);

							// Lets a blocked Connect return now instead of after its full
							// ten-second wait.
							if(this.m_connectionState == ConnectionState.AttemptingToConnect)
							{
								this.m_connectWaitEvent.Set();
							}
							else if(m_connectionState == ConnectionState.AttemptingToDisconnect)
							{
								this.m_connectWaitEvent.Set();
							}
							
							// A failed poll goes back to Disconnected so the next polling tick is
							// not skipped.
							if((m_Client.IsConnected == false)&&(this.m_connectionState == ConnectionState.PollingConnection))
							{
								this.m_connectionState = ConnectionState.Disconnected ;
							}
							
							if(m_Client.IsConnected == false)
							{
								CheckForDisconnectionTasks();
							}

							// RT 34026 : only re-create the client when the error is not a disconnect command
							if(statMess.CodeMessage!="Disconnect")
							{
								this.CreateAndAttachedDotNetRemotingObject();
							}
							break;
						
						// In the event that a status update did not match any of the three above, trace it
						default:							
							MMTrace.TraceInformation(TraceCategory.FrameWork, m_name+": (Connection State is "+this.m_connectionState.ToString()+") "+statMess.Mess + " " + statMess.CodeMessage);
							break ;
					}
		
					// Also reached by the default case, so any handled status wakes a waiting
					// poll.
					m_pollingWaitEvent.Set();
					
				}
				catch(System.Exception except)
				{	
					// Releases every waiter and tears down so that no blocked caller waits out its
					// full timeout.
					m_connectWaitEvent.Set();
					m_disconnectWaitEvent.Set();
					this.CheckForDisconnectionTasks();
					MMTrace.TraceError(m_name+" "+except.ToString());
				}
			}			
		}
		#endregion

		#region Utilitly and Helper Methods
		/// <summary>
		/// Shared teardown. It changes nothing when the state is ConnectedAndReady and the socket
		/// is still connected. Otherwise it stops the ping and reply timers, raises OnDisconnected
		/// only when coming from ConnectedAndReady or AttemptingToDisconnect, and sets
		/// Disconnected.
		/// </summary>
		private void CheckForDisconnectionTasks()
		{					
			bool stillConnected = false;
			try
			{
				MMTrace.TraceInformation(m_name+" CheckForDisconnectionTasks called");
					
				if(this.m_connectionState == ConnectionState.ConnectedAndReady && this.m_Client.IsConnected==true)
				{
					MMTrace.TraceInformation(m_name+" CheckForDisconnectionTasks called while still connected", TraceCategory.FrameWork);
					stillConnected = true;
					return ;
				}

				if(this.m_isDisposing == false)
				{											
					this.m_connectionPingTimer.Change(Timeout.Infinite, Timeout.Infinite);		
					// Raise the disconnected event when we were connected and ready or in the middle of disconnecting.
					if(this.m_connectionState == ConnectionState.ConnectedAndReady || this.m_connectionState == ConnectionState.AttemptingToDisconnect)
					{
						if(this.OnDisconnected != null)
						{
							MMTrace.TraceInformation(this.m_name+" Raising the OnDisconnected event");
							if(m_lastConnectEventRaised != ConnectEventRaised.OnDisconnect)
							{
								OnDisconnected();
								m_lastConnectEventRaised = ConnectEventRaised.OnDisconnect ;
							}
						}	
					}		
				}
		
				this.m_ConnectionPacketReplyTimer.Change(Timeout.Infinite, Timeout.Infinite);				
				this.m_connectionState = ConnectionState.Disconnected;	
			}
			catch(System.Exception exception)
			{
				MMTrace.TraceError(TraceCategory.FrameWork,m_name+": "+exception.ToString());
				this.WriteErrorToLog("CCM_0001", m_name+": "+exception.ToString());
			}
			finally
			{			
				// Runs even after an exception. The due time is a full PollTimeMilliseconds rather
				// than 0, so a reconnect waits one period after a drop.
				if((stillConnected == false)&&(this.m_configInfo.EnablePolling == true)&&(m_started==true))
				{
					MMTrace.TraceInformation(TraceCategory.FrameWork,m_name+" Starting the ConnectionPollingTimer");
					this.m_ConnectionPollingTimer.Change(m_configInfo.PollTimeMilliseconds, m_configInfo.PollTimeMilliseconds);		
					this.m_connectionState = ConnectionState.Disconnected;	
				}
			}
		}

		/// <summary>
		/// Without a client id this releases the Connect waiter and raises OnConnectionNoClientId.
		/// The state stays ConnectedPendingConnectPacket with the reply timer running, so the
		/// timeout disconnects unless a ConnectionTransportPacket arrives.
		/// </summary>
		private void SendConnectionRegistrationToServer()
		{						
			if(this.m_clientId == null)
			{
				this.m_connectWaitEvent.Set();
				if(this.OnConnectionNoClientId != null)
				{
					OnConnectionNoClientId();
					m_lastConnectEventRaised = ConnectEventRaised.OnConnectNoClientId;
				}
			}	
			else
			{			
				SendConnectionTransportPacketToServer(this.m_clientId);
			}
		}

		private void SendConnectionTransportPacketToServer(ClientId clientId)
		{						
			this.m_clientId = clientId ;
			MMTrace.TraceInformation(this.m_name+" Sending ConnectionTransportPacket to server");
			// Advertises the local CommsVersion.Version inside the packet but encodes it with the
			// current m_commsVersionToUse.
			ConnectionTransportPacket cTransportPacket = new ConnectionTransportPacket(this.m_clientId, Lanbedex.Dralelix.Common.PlatformIndependent.SerialisationObjects.CommsVersion.Version);			
			object cPacket = Lanbedex.Dralelix.Common.PlatformIndependent.CommsPackets.CommsPacketsUtils.CreateCommsPacketFromTransportPacket(cTransportPacket, this.m_commsVersionToUse );
			this.m_Client.Send(cPacket);
		}

		/// <summary>
		/// Acts only while Disconnected. If StatusHandler holds the lock, the tick is skipped. The
		/// timer stops itself here and is re-armed only by CheckForDisconnectionTasks. An exception
		/// recreates the socket client.
		/// </summary>
		private void OnConnectionPollingTimedEvent(object obj)
		{	
			if(m_isDisposing || m_isDisposed)
            {
				return ;
            }
			if(this.m_connectionState != ConnectionState.Disconnected)
			{
				MMTrace.TraceInformation(this.m_name+"OnConnectionPollingTimedEvent: m_connectionState = "+this.m_connectionState.ToString()+" returning." );
				return ;
			}
			bool hasLockedMonitor = false ;
			try
			{
				if(Monitor.TryEnter(this.m_statusHandlerSynchObject)==false)
				{
					MMTrace.TraceInformation(this.m_name+"OnConnectionPollingTimedEvent: Could not get Monitor" );
					return;
				}
				hasLockedMonitor = true ;
			
				this.m_connectionState = ConnectionState .PollingConnection ;
				this.m_pollingWaitEvent.Reset();

				this.m_ConnectionPollingTimer.Change(Timeout.Infinite,Timeout.Infinite);
				
				MMTrace.TraceInformation(DateTime.Now.ToLongTimeString()+" "+this.m_name+": OnConnectionPollingTimedEvent calling m_Client.Connect.");			

				// Host names are not supported - need to resolve to IP address
                string ipAddress = GetIPAddress();
                m_Client.Connect(ipAddress, this.m_configInfo.PortNumber);
				
				// The flag is cleared before Exit so the finally block does not exit the lock a
				// second time.
				hasLockedMonitor = false ;
				// Released before waiting so StatusHandler can process the result of the connect
				// and set m_pollingWaitEvent.
				Monitor.Exit(this.m_statusHandlerSynchObject);
				
				bool timedOut = !this.m_pollingWaitEvent.WaitOne(10000, true);
				if(timedOut ==true)
				{
					// Still PollingConnection after ten seconds means no status arrived. The
					// teardown resets the state and re-arms polling.
					if(this.m_connectionState == ConnectionState.PollingConnection)
					{
						MMTrace.TraceWarning(TraceCategory.FrameWork, "OnConnectionPollingTimedEvent timed out, setting back to disconnected");
						this.CheckForDisconnectionTasks();	
					}
				}				
			}
			catch(System.Exception exception)
			{
				WriteErrorToLog("CCM_0001", exception.ToString());
				MMTrace.TraceError(this.m_name+" "+exception.ToString());				
				this.CreateAndAttachedDotNetRemotingObject();
			}
			finally
			{
				if(hasLockedMonitor ==true)
				{
					Monitor.Exit(this.m_statusHandlerSynchObject);
				}
			}
		}

        // Host names are not supported - need to resolve to IP address
        private string GetIPAddress()
        {
            // Uses the first address DNS returns; a literal IP resolves to itself. Lookup failures
            // throw to the caller, whose catch handles them.
            string ipAddress = this.m_configInfo.ServerAddress;
            System.Net.IPAddress[] ipAddresses = System.Net.Dns.GetHostAddresses(ipAddress);
            if (ipAddresses != null && ipAddresses.Length > 0 && ipAddresses[0] != null)
                ipAddress = ipAddresses[0].ToString();
            return ipAddress;
        }

		private void OnConnectionPacketReplyTimeOut(object obj)
		{
			if(m_isDisposed == true)
			{
				return ;
			}

			// A late tick after the handshake completed is ignored.
			if(this.m_connectionState == ConnectionState.ConnectedAndReady)
			{
				MMTrace.TraceInformation(this.m_name+": OnConnectionPacketReplyTimeOut fired, but we are now connected. Time out is gnored!");
				return ;			
			}
			// A thread's name can be set only once, so it is set only when the pool thread has
			// none.
			if(Thread.CurrentThread.Name == null)
			{
				Thread.CurrentThread.Name = this.m_name+ "- OnConnectionPacketReplyTimeOut";
			}
			// The timer is periodic, so it is stopped here to avoid repeated disconnects.
			this.m_ConnectionPacketReplyTimer.Change(Timeout.Infinite, Timeout.Infinite);
			MMTrace.TraceInformation(this.m_name+" OnConnectionPacketReplyTimeOut executed");
			if(m_Client.IsConnected ==true)
			{
				Disconnect();
			}
		}

		/// <summary>
		/// Sends a keep-alive ping and checks the socket afterwards. Exceptions are only traced.
		/// </summary>
		private void OnConnectPingTimer(object obj)
		{
			bool hasObtainedLock = false;
			try
			{
				if(m_isDisposed == true)
				{
					return ;
				}

				// Locks on the timer object so an overlapping tick returns instead of sending a
				// second ping.
				if(Monitor.TryEnter(this.m_connectionPingTimer) == false)
				{
					return ;
				}
				hasObtainedLock = true;

				// RT 27477 : Ignore connection pings if client version is lower than 3 
				// (backward compatibility)
				if(m_commsVersionToUse >= 3)
				{
					this.m_Client.Send(new ConnectionPingCommsPacket(m_commsVersionToUse, this.m_clientId));
				}
				else
				{
					this.m_Client.Send(new ConnectionPingCommsPacket());
				}

				// Sometimes the client set's is-connected false.  At this point we should 
				// disconnect etc, otherwise the client will ignore requests until it is restarted, which is 
				// obviously unacceptable.
				if(this.m_Client.IsConnected == false)
				{
					if(m_connectionState != ConnectionState.Disconnected)
					{
						MMTrace.TraceInformation(this.m_name+" OnConnectPingTimer: Pinging Socket, reports being disconnected, disconnecting");		
						this.Disconnect();
					}	
				}
			}
			catch(System.Exception exception)
			{
				MMTrace.TraceError(this.m_name+": Exception in OnConnectPingTimer! : "+exception.ToString());
			}
			finally
			{
				if( hasObtainedLock == true)
				{
					Monitor.Exit(this.m_connectionPingTimer);
				}
			}
		}

		// Handles an event to alert the component config has changed...
		private void OnConfigurationChanged(object configurationObject, string tag)
		{
			try
			{
				if(tag == this.m_name)
				{
					ClientConnectionConfiguration cccLog = configurationObject as ClientConnectionConfiguration ;
					if(cccLog != null)
					{											
						this.m_configInfo = ConfigurationManager.GetMachineConfiguration(m_configInfo, tag) as ClientConnectionConfiguration; ;
					}				
				}
			}				
			catch(System.Exception exception)
			{
				this.WriteErrorToLog("CCM_0001", exception.ToString());
				MMTrace.TraceError(this.m_name+" "+exception.ToString());
			}
		}
		#endregion		

		#region Error Handling
		/// <summary>
		/// Prefixes the instance name. Exceptions thrown by a log handler are traced and swallowed,
		/// so logging never throws to the caller.
		/// </summary>
		private void WriteErrorToLog(string messageCode, string messageDetails)
		{		
			try
			{
				if(this.OnWriteErrorToLog != null)
				{
					OnWriteErrorToLog(messageCode, this.m_name+": "+messageDetails);
				}	    		
			}
			catch(System.Exception exception)
			{
				MMTrace.TraceError(exception.ToString());
			}
		}
		#endregion
	}
}
