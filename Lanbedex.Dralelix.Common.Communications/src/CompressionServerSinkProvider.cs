/*
 * Plugs a compression step into a .NET Remoting server sink chain. The provider holds the next
 * provider in the chain. When the channel builds its sinks, it wraps the sink created further down
 * in a CompressionServerSink.
 */
using System.Runtime.Remoting.Channels;
using System.Collections;

namespace Lanbedex.Dralelix.Common.Communications
{
    public class CompressionServerSinkProvider : IServerChannelSinkProvider
    {
        private IServerChannelSinkProvider _nextProvider;

        public CompressionServerSinkProvider(IDictionary properties, ICollection providerData)
        {
        }

        #region IServerChannelSinkProvider Members

        public IServerChannelSinkProvider Next
        {
            get { return _nextProvider; }
            set { _nextProvider = value; }
        }

        /// <summary>
        /// Next must be set before this runs, because a null next provider throws here.
        /// </summary>
        public IServerChannelSink CreateSink(IChannelReceiver channel)
        {
            IServerChannelSink nextSink;

            nextSink = _nextProvider.CreateSink(channel);
            return (new CompressionServerSink(nextSink));
        }

        public void GetChannelData(IChannelDataStore channelData)
        {
        }

        #endregion
    }
}
