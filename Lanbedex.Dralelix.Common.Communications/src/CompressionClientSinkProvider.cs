/*
 * Adds compression on the client side of a .NET Remoting channel. The provider builds the next
 * provider's sink first and wraps it in a CompressionClientSink. On a synchronous call, the sink
 * compresses the request into a new memory stream and passes it on. When the next sink returns, it
 * decompresses the response. On an asynchronous call, it compresses the request and pushes itself
 * onto the sink stack, so the response comes back through AsyncProcessResponse and is decompressed
 * there.
 */
using System.Collections;
using System.IO;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Messaging;
using Lanbedex.Dralelix.Common.PlatformIndependent.CommsPackets;

namespace Lanbedex.Dralelix.Common.Communications
{
    /// <summary>
    /// Client half of the compression chain (formatter -> compression -> transport): compresses
    /// each request stream and decompresses each response stream (CompressionHelper, deflate).
    /// </summary>
    public class CompressionClientSinkProvider : IClientChannelSinkProvider
    {
        /// <summary>
        /// Set through Next when the channel builds its provider chain; CreateSink needs it set.
        /// </summary>
        private IClientChannelSinkProvider _nextProvider;

        /// <summary>
        /// The configured properties and provider data are not used.
        /// </summary>
        public CompressionClientSinkProvider(IDictionary properties, ICollection providerData)
        {
        }

        public IClientChannelSinkProvider Next
        {
            get { return _nextProvider; }
            set { _nextProvider = value; }
        }

        public IClientChannelSink CreateSink(IChannelSender channel, string url, object remoteChannelData)
        {
            IClientChannelSink nextSink = _nextProvider.CreateSink(channel, url, remoteChannelData);
            return (new CompressionClientSink(nextSink));
        }
    }

    public class CompressionClientSink : BaseChannelSinkWithProperties, IClientChannelSink
    {
        private IClientChannelSink _nextSink;

        public CompressionClientSink(IClientChannelSink next)
        {
            _nextSink = next;
        }

        public IClientChannelSink NextChannelSink
        {
            get { return _nextSink; }
        }

        public void ProcessMessage(IMessage msg, ITransportHeaders requestHeaders, Stream requestStream,
                                   out ITransportHeaders responseHeaders, out Stream responseStream)
        {
            // The whole request is buffered, compressed, in memory before it reaches the next
            // sink.
            requestStream = CompressionHelper.GetCompressedStreamCopy(requestStream);
            _nextSink.ProcessMessage(msg, requestHeaders, requestStream, out responseHeaders, out responseStream);
            responseStream = CompressionHelper.GetUncompressedStreamCopy(responseStream);
        }

        public void AsyncProcessRequest(IClientChannelSinkStack sinkStack, IMessage msg, ITransportHeaders headers, Stream stream)
        {
            stream = CompressionHelper.GetCompressedStreamCopy(stream);
            // Pushing this sink makes the response come back through AsyncProcessResponse, and
            // this sink keeps no state for it.
            sinkStack.Push(this, null);
            _nextSink.AsyncProcessRequest(sinkStack, msg, headers, stream);
        }

        public void AsyncProcessResponse(IClientResponseChannelSinkStack sinkStack, object state, ITransportHeaders headers, Stream stream)
        {
            stream = CompressionHelper.GetUncompressedStreamCopy(stream);
            sinkStack.AsyncProcessResponse(headers, stream);
        }

        public Stream GetRequestStream(IMessage msg, ITransportHeaders headers)
        {
            // Returning null supplies no request stream, so the formatter writes to a stream of
            // its own, which ProcessMessage then compresses.
            return null;
        }
    }
}
