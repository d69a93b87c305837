/*
 * Registers, finds and removes named Genuine Channels TCP channels in the process-wide remoting
 * ChannelServices table, and publishes types as SingleCall well-known services. RegisterChannel
 * first checks IsChannelRegistered, then builds the channel's property table from a
 * GenuineChannelsConfiguration returned by ConfigurationManager. Each method catches its
 * exceptions and writes them through MMTrace. It reports failure by returning false or null
 * instead of throwing.
 */
using System;
using System.Collections;
using Belikov.GenuineChannels;
using Belikov.GenuineChannels.GenuineTcp;
using Belikov.GenuineChannels.Parameters;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels;

namespace Lanbedex.Dralelix.Common.Communications
{
    public class GenuineChannelsUtils
    {
        /// <summary>
        /// Any exception from the lookup is traced and counted as not registered.
        /// </summary>
        public static bool IsChannelRegistered(string channelName)
        {
            try
            {
                return ChannelServices.GetChannel(channelName) != null;
            }
            catch (Exception ex)
            {
                MMTrace.TraceError(ex.ToString());
                return false;
            }
        }

        /// <summary>
        /// A name with no registered channel is a no-op; failures are traced, not thrown.
        /// </summary>
        public static void UnregisterChannel(string channelName)
        {
            try
            {
                IChannel chan = ChannelServices.GetChannel(channelName);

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

        /// <summary>
        /// Returns the new channel, or null both when a channel with this name already exists and
        /// when creation or registration fails.
        /// </summary>
        public static IChannel RegisterChannel(string channelName, int port)
        {
            IChannel retChannel = null;

            if (!IsChannelRegistered(channelName))
            {
                try
                {
                    // Channel's config.
                    GenuineChannelsConfiguration configuration = new GenuineChannelsConfiguration();
                    // The default-valued object is handed in and the result is cast back. If that
                    // cast gives null, the property reads below throw, and the general catch
                    // traces it, leaving null as the result.
                    configuration =
                        ConfigurationManager.GetMachineConfiguration(configuration, "")
                        as GenuineChannelsConfiguration;

                    IDictionary channelProp = new Hashtable();
                    channelProp["name"] = channelName;
                    // Usually it is not necessary for the client side.
                    if (port != RemotingConstants.InvalidPortNumber)
                    {
                        channelProp["port"] = port;
                    }
                    channelProp[GenuineParameter.ScanTillAvailablePort] = "true";

                    // Seconds become millisecond text: a ConnectTimeout of 20 gives
                    // TotalMilliseconds 20000.0, written as "20000".
                    channelProp[GenuineParameter.ConnectTimeout] =
                        TimeSpan.FromSeconds(configuration.ConnectTimeout).TotalMilliseconds.ToString();
                    channelProp[GenuineParameter.InvocationTimeout] =
                        TimeSpan.FromSeconds(configuration.InvocationTimeOut).TotalMilliseconds.ToString();
                    channelProp[GenuineParameter.PersistentConnectionSendPingAfterInactivity] =
                        TimeSpan.FromSeconds(configuration.PersistentConnectionSendPingAfterInactivity).TotalMilliseconds.
                            ToString();
                    channelProp[GenuineParameter.ReconnectionTries] = configuration.ReconnectionTries.ToString();
                    channelProp[GenuineParameter.SleepBetweenReconnections] =
                        TimeSpan.FromSeconds(configuration.SleepBetweenReconnections).TotalMilliseconds.ToString();
                    channelProp[GenuineParameter.MaxTimeSpanToReconnect] =
                        TimeSpan.FromSeconds(configuration.MaxTimeSpanToReconnect).TotalMilliseconds.ToString();
                    channelProp[GenuineParameter.ClosePersistentConnectionAfterInactivity] =
                        TimeSpan.FromSeconds(configuration.ClosePersistentConnectionAfterInactivity).TotalMilliseconds.
                            ToString();

                    retChannel = new GenuineTcpChannel(channelProp, null, null);
                    ChannelServices.RegisterChannel(retChannel, false);
                }
                catch (System.Net.Sockets.SocketException ex)
                {
                    // A socket failure is traced with the channel name and port, and the method
                    // still returns null.
                    MMTrace.TraceError(channelName + " port: " + port.ToString() +
                                       "OpenRemoteObjectGenuineChannel: Trying to open a socket which is already open." +
                                       ex.ToString());
                }
                catch (Exception ex)
                {
                    MMTrace.TraceError(ex.ToString());
                }
            }

            return retChannel;
        }

        /// <summary>
        /// Under SingleCall, each remote call is served by a fresh instance of the type. The result
        /// is true only when registration does not throw.
        /// </summary>
        public static bool RegisterRemoteObject(Type remoteObjectType, string remoteObjectUri, int port)
        {
            bool res = false;

            try
            {
                RemotingConfiguration.RegisterWellKnownServiceType(remoteObjectType, remoteObjectUri,
                                                                   WellKnownObjectMode.SingleCall);
                res = true;
            }
            catch (Exception ex)
            {
                MMTrace.TraceError(ex.ToString());
            }

            return res;
        }
    }
}
