/*
 * Handles the server side of the compression chain. Each request stream is decompressed into
 * memory before the next sink sees it. A response produced synchronously is compressed on the way
 * back. The sink pushes itself onto the stack first, so an asynchronous response comes back
 * through AsyncProcessResponse and is compressed there instead.
 */
using System.IO;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Messaging;
using Lanbedex.Dralelix.Common.PlatformIndependent.CommsPackets;

namespace Lanbedex.Dralelix.Common.Communications
{
    /// <summary>
    /// Server half of the compression chain (transport -> compression -> formatter): decompresses
    /// each request stream and compresses each response stream (CompressionHelper, deflate).
    /// </summary>
    public class CompressionServerSink : BaseChannelSinkWithProperties, IServerChannelSink
    {
        private IServerChannelSink _nextSink;

        public CompressionServerSink(IServerChannelSink next)
        {
            _nextSink = next;
        }

        public IServerChannelSink NextChannelSink
        {
            get { return _nextSink; }
        }

        public ServerProcessing ProcessMessage(IServerChannelSinkStack sinkStack, IMessage requestMsg,
                                               ITransportHeaders requestHeaders, Stream requestStream,
                                               out IMessage responseMsg, out ITransportHeaders responseHeaders,
                                               out Stream responseStream)
        {
            requestStream = CompressionHelper.GetUncompressedStreamCopy(requestStream);
            // Pushed before the call on, so a response finished later is routed back to this sink.
            sinkStack.Push(this, null);
            ServerProcessing processing = _nextSink.ProcessMessage(sinkStack, requestMsg, requestHeaders, requestStream,
                                                                   out responseMsg, out responseHeaders, out responseStream);
            // Only a completed call with a stream is compressed here. One-way calls have no
            // response, and asynchronous ones are compressed in AsyncProcessResponse.
            if (processing == ServerProcessing.Complete && responseStream != null)
            {
                responseStream = CompressionHelper.GetCompressedStreamCopy(responseStream);
            }
            return processing;
        }

        public void AsyncProcessResponse(IServerResponseChannelSinkStack sinkStack, object state, IMessage msg,
                                         ITransportHeaders headers, Stream stream)
        {
            stream = CompressionHelper.GetCompressedStreamCopy(stream);
            sinkStack.AsyncProcessResponse(msg, headers, stream);
        }

        public Stream GetResponseStream(IServerResponseChannelSinkStack sinkStack, object state, IMessage msg,
                                        ITransportHeaders headers)
        {
            // Supplies no response stream, so the formatter writes to its own, which this sink
            // then compresses.
            return null;
        }
    }
}
