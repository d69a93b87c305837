/*
 * Holds the settings a client needs to reach a server over a remoting connection: the server
 * address, the main and callback ports, ping and connection timings, and how messages are polled.
 * Every property is a plain get/set with no validation. The only logic is in the constructor,
 * which picks polling defaults from the ID of the running application. The class is marked
 * serializable, so a whole instance can be serialized.
 */
using System;

namespace Lanbedex.Dralelix.Common
{
  [Serializable()]
  public class ClientConnectionConfigurationRemoting : IClientConnectionConfiguration
  {
    #region Member Variables

    private string m_serverAddress;

    private int m_portNumber;

    private int m_portNumberCallback;

    /// <summary>
    /// The four timing fields get fixed values from their initialisers. The constructor does not
    /// change them, so only their setters do.
    /// </summary>
    private int m_pingFrequency = 10000;

    private int m_pingReplyTimeout = 20000;

    private int m_connectionAttemptsFrequency = 2000;

    private int m_connectionReplyTimeout = 10000;

    private int m_pollInterval;

    private int m_messageBatchSize;
    #endregion

    #region Constructors

    public ClientConnectionConfigurationRemoting()
    {
      // An empty address and zero ports mean nothing is configured until the caller sets them.
      this.m_serverAddress = "";

      this.m_portNumber = 0;

      this.m_portNumberCallback = 0;

      // The five listed application IDs get a poll interval of 1 with a batch of 20. Any other ID
      // gets 5 with 10. The string comparison is ordinal and case-sensitive, so "vizex" would take
      // the else branch.
      if (LocalMachineInformation.ApplicationID == "BUSINESSMODELSERVER" ||
          LocalMachineInformation.ApplicationID == "DATAACQUISITION" ||
          LocalMachineInformation.ApplicationID == "DOME" ||
          LocalMachineInformation.ApplicationID == "EVENTEDITOR" ||
          LocalMachineInformation.ApplicationID == "VIZEX")
      {
        m_pollInterval = 1;
        m_messageBatchSize = 20;
      }
      else
      {
        m_pollInterval = 5;
        m_messageBatchSize = 10;
      }
    }
    #endregion

    #region Properties

    public string ServerAddress
    {
      get
      {
        return m_serverAddress;
      }
      set
      {
        m_serverAddress = value;
      }
    }

    public int PortNumber
    {
      get
      {
        return m_portNumber;
      }
      set
      {
        m_portNumber = value;
      }
    }

    public int PortNumberCallBack
    {
      get
      {
        return m_portNumberCallback;
      }
      set
      {
        m_portNumberCallback = value;
      }
    }

    public int PingFrequency
    {
      get
      {
        return m_pingFrequency;
      }
      set
      {
        m_pingFrequency = value;
      }
    }

    public int PingReplyTimeout
    {
      get
      {
        return m_pingReplyTimeout;
      }
      set
      {
        m_pingReplyTimeout = value;
      }
    }

    public int ConnectionAttemptsFrequency
    {
      get
      {
        return m_connectionAttemptsFrequency;
      }
      set
      {
        m_connectionAttemptsFrequency = value;
      }
    }

    public int ConnectionReplyTimeout
    {
      get
      {
        return m_connectionReplyTimeout;
      }
      set
      {
        m_connectionReplyTimeout = value;
      }
    }

    /// <summary>
    /// How often to request messages from server
    /// </summary>
    public int PollInterval
    {
      set
      {
        m_pollInterval = value;
      }
      get
      {
        return m_pollInterval;
      }
    }

    /// <summary>
    /// How many messages to request from server in each request
    /// </summary>
    public int MessageBatchSize
    {
      set
      {
        m_messageBatchSize = value;
      }
      get
      {
        return m_messageBatchSize;
      }
    }
    #endregion
  }
}
