// Stand-in for Belikov.GenuineChannels.GenuineTcp.GenuineTcpChannel of the outside Genuine Channels
// library: a channel for the gtcp:// scheme that hands every call on to the framework's
// System.Runtime.Remoting TcpChannel (binary formatter, full type filter level).
using System;
using System.Collections;
using System.Net.Sockets;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Tcp;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Serialization.Formatters;
using Belikov.GenuineChannels.Connection;
using Belikov.GenuineChannels.Parameters;

namespace Belikov.GenuineChannels.GenuineTcp
{
    public class GenuineTcpChannel : IChannelSender, IChannelReceiver
    {
        private readonly string m_name = "gtcp";
        private readonly TcpChannel m_tcpChannel;

        /// <summary>
        /// Keys are read case-insensitively by name ("name", "port" or a GenuineParameter); times are
        /// in milliseconds; other string keys go to the TcpChannel. Without "port" the channel only
        /// sends. With ScanTillAvailablePort a port in use makes it try the next one up.
        /// </summary>
        public GenuineTcpChannel(IDictionary properties, IClientChannelSinkProvider clientSinkProvider, IServerChannelSinkProvider serverSinkProvider)
        {
            Hashtable tcpProperties = new Hashtable();
            bool scanTillAvailablePort = false;
            int port = -1;
            foreach (DictionaryEntry entry in properties)
            {
                string key = entry.Key.ToString().ToUpper();
                if (key == "NAME")
                {
                    m_name = entry.Value.ToString();
                }
                else if (key == "PORT")
                {
                    port = Convert.ToInt32(entry.Value);
                }
                else if (key == GenuineParameter.ScanTillAvailablePort.ToString().ToUpper())
                {
                    scanTillAvailablePort = Convert.ToBoolean(entry.Value);
                }
                else if (key == GenuineParameter.InvocationTimeout.ToString().ToUpper())
                {
                    tcpProperties["timeout"] = Convert.ToInt32(Convert.ToDouble(entry.Value));
                }
                else if (entry.Key is string)
                {
                    // Other named TcpChannel settings (e.g. "bindTo") are handed on as they are.
                    tcpProperties[entry.Key] = entry.Value;
                }
            }
            tcpProperties["name"] = m_name;

            if (serverSinkProvider == null)
            {
                BinaryServerFormatterSinkProvider binaryProvider = new BinaryServerFormatterSinkProvider();
                binaryProvider.TypeFilterLevel = TypeFilterLevel.Full;
                serverSinkProvider = binaryProvider;
            }
            if (clientSinkProvider == null)
            {
                clientSinkProvider = new BinaryClientFormatterSinkProvider();
            }

            while (true)
            {
                if (port >= 0)
                {
                    tcpProperties["port"] = port;
                }
                try
                {
                    // The channel opens a framework TcpChannel, which speaks .NET Remoting's own
                    // TCP protocol rather than the library's gtcp one. It can only talk to peers
                    // that use this stub or a plain TcpChannel.
                    m_tcpChannel = new TcpChannel(tcpProperties, clientSinkProvider, serverSinkProvider);
                    break;
                }
                catch (SocketException)
                {
                    if (!scanTillAvailablePort || port <= 0 || port >= 65535)
                    {
                        throw;
                    }
                    port++;
                }
            }
        }

        public string ChannelName
        {
            get { return m_name; }
        }

        public int ChannelPriority
        {
            get { return m_tcpChannel.ChannelPriority; }
        }

        public string Parse(string url, out string objectURI)
        {
            objectURI = null;
            if (!GtcpUrl.IsGtcp(url))
            {
                return null;
            }
            return GtcpUrl.ToGtcp(m_tcpChannel.Parse(GtcpUrl.ToTcp(url), out objectURI));
        }

        public IMessageSink CreateMessageSink(string url, object remoteChannelData, out string objectURI)
        {
            objectURI = null;
            if (url == null)
            {
                // A proxy from an object reference: take the gtcp:// address the server published.
                IChannelDataStore dataStore = remoteChannelData as IChannelDataStore;
                if (dataStore == null || dataStore.ChannelUris == null)
                {
                    return null;
                }
                foreach (string channelUri in dataStore.ChannelUris)
                {
                    if (GtcpUrl.IsGtcp(channelUri))
                    {
                        url = channelUri;
                        break;
                    }
                }
            }
            if (!GtcpUrl.IsGtcp(url))
            {
                return null;
            }
            IMessageSink tcpSink = m_tcpChannel.CreateMessageSink(GtcpUrl.ToTcp(url), null, out objectURI);
            return tcpSink == null ? null : new GtcpMessageSink(tcpSink);
        }

        /// <summary>
        /// Gives each call the tcp:// form of its gtcp:// address, which the receiving TcpChannel
        /// resolves to the published object.
        /// </summary>
        private class GtcpMessageSink : IMessageSink
        {
            private readonly IMessageSink m_nextSink;

            public GtcpMessageSink(IMessageSink nextSink)
            {
                m_nextSink = nextSink;
            }

            public IMessageSink NextSink
            {
                get { return m_nextSink; }
            }

            public IMessage SyncProcessMessage(IMessage msg)
            {
                return m_nextSink.SyncProcessMessage(ToTcp(msg));
            }

            public IMessageCtrl AsyncProcessMessage(IMessage msg, IMessageSink replySink)
            {
                return m_nextSink.AsyncProcessMessage(ToTcp(msg), replySink);
            }

            private static IMessage ToTcp(IMessage msg)
            {
                string uri = msg.Properties["__Uri"] as string;
                if (GtcpUrl.IsGtcp(uri))
                {
                    msg.Properties["__Uri"] = GtcpUrl.ToTcp(uri);
                }
                return msg;
            }
        }

        public object ChannelData
        {
            get
            {
                ChannelDataStore tcpData = m_tcpChannel.ChannelData as ChannelDataStore;
                if (tcpData == null || tcpData.ChannelUris == null)
                {
                    return null;
                }
                string[] uris = new string[tcpData.ChannelUris.Length];
                for (int i = 0; i < uris.Length; i++)
                {
                    uris[i] = GtcpUrl.ToGtcp(tcpData.ChannelUris[i]);
                }
                return new ChannelDataStore(uris);
            }
        }

        public string[] GetUrlsForUri(string objectURI)
        {
            string[] urls = m_tcpChannel.GetUrlsForUri(objectURI);
            for (int i = 0; urls != null && i < urls.Length; i++)
            {
                urls[i] = GtcpUrl.ToGtcp(urls[i]);
            }
            return urls;
        }

        public void StartListening(object data)
        {
            m_tcpChannel.StartListening(data);
        }

        public void StopListening(object data)
        {
            m_tcpChannel.StopListening(data);
        }
    }
}
