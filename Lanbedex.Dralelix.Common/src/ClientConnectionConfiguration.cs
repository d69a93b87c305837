using System;

namespace Lanbedex.Dralelix.Common
{
  /// <summary>
  /// Connection settings of a client link to a Dralelix server, read per connection manager name
  /// through ConfigurationManager. The remoting transport takes only ServerAddress from it (when
  /// its own ClientConnectionConfigurationRemoting has none); the socket transport uses the rest.
  /// Times are in milliseconds.
  /// </summary>
  [Serializable()]
  public class ClientConnectionConfiguration : IClientConnectionConfiguration
  {
    private string m_serverAddress = "";

    private int m_portNumber = 0;

    private bool m_enablePolling = true;

    private int m_pollTimeMilliseconds = 1000;

    private int m_receiveDataTimoutMilliseconds = 10000;

    private int m_connectionPingFrequency = 10000;

    private int m_connectionPingTimeout = 20000;

    private int m_connectionPacketReplyTimeout = 10000;

    public string ServerAddress
    {
      get { return m_serverAddress; }
      set { m_serverAddress = value; }
    }

    public int PortNumber
    {
      get { return m_portNumber; }
      set { m_portNumber = value; }
    }

    public bool EnablePolling
    {
      get { return m_enablePolling; }
      set { m_enablePolling = value; }
    }

    public int PollTimeMilliseconds
    {
      get { return m_pollTimeMilliseconds; }
      set { m_pollTimeMilliseconds = value; }
    }

    public int ReceiveDataTimoutMilliseconds
    {
      get { return m_receiveDataTimoutMilliseconds; }
      set { m_receiveDataTimoutMilliseconds = value; }
    }

    public int ConnectionPingFrequency
    {
      get { return m_connectionPingFrequency; }
      set { m_connectionPingFrequency = value; }
    }

    public int ConnectionPingTimeout
    {
      get { return m_connectionPingTimeout; }
      set { m_connectionPingTimeout = value; }
    }

    public int ConnectionPacketReplyTimeout
    {
      get { return m_connectionPacketReplyTimeout; }
      set { m_connectionPacketReplyTimeout = value; }
    }
  }
}
