// Stand-in for Belikov.GenuineChannels.Parameters.GenuineParameter of the outside Genuine Channels
// library: the channel-property keys Common.Communications GenuineChannelsUtils sets.
namespace Belikov.GenuineChannels.Parameters
{
    public enum GenuineParameter
    {
        ScanTillAvailablePort,
        ConnectTimeout,
        InvocationTimeout,
        PersistentConnectionSendPingAfterInactivity,
        ReconnectionTries,
        SleepBetweenReconnections,
        MaxTimeSpanToReconnect,
        ClosePersistentConnectionAfterInactivity
    }
}
