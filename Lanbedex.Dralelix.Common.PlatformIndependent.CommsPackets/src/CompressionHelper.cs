using System;
using System.IO;
using System.IO.Compression;

namespace Lanbedex.Dralelix.Common.PlatformIndependent.CommsPackets
{
    /// <summary>
    /// Compresses and decompresses whole streams (deflate). Both methods read the given stream
    /// from its current position to the end and return a new MemoryStream positioned at 0.
    /// </summary>
    public class CompressionHelper
    {
        public static Stream GetCompressedStreamCopy(Stream inStream)
        {
            MemoryStream outStream = new MemoryStream();
            using (DeflateStream deflate = new DeflateStream(outStream, CompressionMode.Compress, true))
            {
                inStream.CopyTo(deflate);
            }
            outStream.Seek(0, SeekOrigin.Begin);
            return outStream;
        }

        public static Stream GetUncompressedStreamCopy(Stream inStream)
        {
            MemoryStream outStream = new MemoryStream();
            using (DeflateStream inflate = new DeflateStream(inStream, CompressionMode.Decompress, true))
            {
                inflate.CopyTo(outStream);
            }
            outStream.Seek(0, SeekOrigin.Begin);
            return outStream;
        }
    }
}
