/*
 * Sets up .NET Remoting TCP channels for both sides: one compressing client channel, and server
 * channels named after the URI of the object they host. The three-argument Create calls the
 * two-argument one before publishing a type as a SingleCall service, so a type is published only
 * when its channel came up. Lookups and removals go through ChannelServices by that same channel
 * name.
 */
using System;
using System.Net.Sockets;
using System.Reflection;
using System.Collections;
using System.IO.Compression;
using System.Runtime.Serialization.Formatters;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Tcp;
using System.Runtime.Remoting.Lifetime;

namespace Lanbedex.Dralelix.Common.Communications
{
    public class RemoteObjectCreator
    {
        public static void SetupClientRemoting()
        {
            try
            {
                // The fixed channel name makes repeat calls return here, so the client channel is
                // registered once per process.
                if (ChannelServices.GetChannel("ClientCompressProvider") != null)
                {
                    return;
                }

                // Messages are binary-formatted first and then passed to the compression sink
                // provider chained after the formatter.
                BinaryClientFormatterSinkProvider formatter = new BinaryClientFormatterSinkProvider();
                CompressionClientSinkProvider compressProvider = new CompressionClientSinkProvider(null, null);
                // Chain the client compression channel.
                formatter.Next = compressProvider;
                // pass the chained channel ot the TcpClientChannel.
                TcpClientChannel channel = new TcpClientChannel("ClientCompressProvider", formatter);
                ChannelServices.RegisterChannel(channel);
            }
            catch (Exception e)
            {
            }
        }

        public static bool IsUriRegistered(string remoteObjectUri)
        {
            try
            {
                // This works because Create names each server channel after its URI. Exceptions
                // are traced and read as not registered.
                return ChannelServices.GetChannel(remoteObjectUri) != null;
            }
            catch (Exception ex)
            {
                MMTrace.TraceError(ex.ToString());
                return false;
            }
        }

        public static void UnregisterChannel(string remoteObjectUri)
        {
            try
            {
                IChannel chan = ChannelServices.GetChannel(remoteObjectUri);

                if (chan != null)
                {
                    ChannelServices.UnregisterChannel(chan);
                }
            }
            catch (Exception ex)
            {
                MMTrace.TraceError(ex.ToString());
            }
        }

        public static bool Create(string remoteObjectUri, int port)
        {
            bool createdOk = false;

            try
            {
                string appname;

                appname = Assembly.GetExecutingAssembly().GetName().Name;

                // An application name already set is kept; only a null or empty one is replaced
                // with this assembly's name.
                if ((RemotingConfiguration.ApplicationName == null) || (RemotingConfiguration.ApplicationName == ""))
                {
                    RemotingConfiguration.ApplicationName = appname;
                }

                IDictionary channelSettings = new Hashtable();
                channelSettings["port"] = port;
                channelSettings["name"] = remoteObjectUri;

                BinaryServerFormatterSinkProvider provider = new BinaryServerFormatterSinkProvider();
                // Full lets the server formatter deserialize every type, including object
                // references passed in as arguments, such as callback objects derived from
                // MarshalByRefObject.
                provider.TypeFilterLevel = TypeFilterLevel.Full;

                TcpChannel tcpChannel = new TcpChannel(
                    channelSettings,
                    null,
                    provider);

                ChannelServices.RegisterChannel(tcpChannel, false);
                createdOk = true;
            }
            catch (SocketException se)
            {
                // A socket error, such as a port already in use, gives false; other exceptions
                // also leave createdOk false.
                return false;
            }
            catch (Exception e)
            {
            }

            return createdOk;
        }


        public static bool Create(Type remoteObjectType, string remoteObjectUri, int port)
        {
            bool createdOk = false;

            try
            {
                // If the channel could not be created, for example because a channel with this URI
                // as its name is already registered, the type is not published.
                if (Create(remoteObjectUri, port) == false)
                {
                    return false;
                }

                RemotingConfiguration.RegisterWellKnownServiceType(remoteObjectType, remoteObjectUri,
                                                                   WellKnownObjectMode.SingleCall);
                createdOk = true;
            }
            catch (SocketException se)
            {
                return false;
            }
            catch (Exception e)
            {
            }

            return createdOk;
        }
    }
}
