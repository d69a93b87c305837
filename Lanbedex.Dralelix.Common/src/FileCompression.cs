using System;
using System.Collections.Generic;
using System.IO.Compression;
using System.IO;

namespace Lanbedex.Dralelix.Common
{
    /// <summary>
    /// Gzip helpers that use whole-buffer copies in memory. Each method returns false on failure
    /// after tracing the error.
    /// </summary>
    public class FileCompression
    {
      /// <summary>
      /// Reads the whole file into memory, then gunzips it into a new stream. A missing or corrupt
      /// file gives false and leaves decompressedStream null.
      /// </summary>
      public static bool DecompressFileToStream(string compressedFilePath, out MemoryStream decompressedStream)
      {
        decompressedStream = null;

        try
        {
          Console.WriteLine("################> Deccompression Start: {0}", GC.GetTotalMemory(false));

          // open the compressed file
          FileStream compressedFile = new FileStream(compressedFilePath, FileMode.Open, FileAccess.Read, FileShare.Read);

          // read all bytes from the file
          byte[] compressedBuffer = new byte[compressedFile.Length];
          // A single Read can return fewer bytes than asked for. That case is treated as a failure
          // here rather than being retried.
          int bytesReadFromFile = compressedFile.Read(compressedBuffer, 0, compressedBuffer.Length);

          if (bytesReadFromFile != compressedBuffer.Length)
          {
            compressedFile.Close();
            throw new Exception("Unable to read file");
          }
          compressedFile.Close();

          // open a stream around the compressed bytes we just read
          MemoryStream compressedStream = new MemoryStream(compressedBuffer);

          // open a decompression stream around the compressed stream
          GZipStream decompressionStream = new GZipStream(compressedStream, CompressionMode.Decompress);

          // This buffer is replaced by the out argument of ReadAllBytesFromStream below, so its
          // size has no effect.
          byte[] decompressedBuffer = new byte[compressedStream.Length];

          compressedStream.Position = 0;

          // Grows the buffer in 1,000,000-byte steps, larger than the 10,000-byte steps in
          // DecompressBuffer, to cut down on reallocation for files.
          int totalBytesRead = ReadAllBytesFromStream(1000000, decompressionStream, out decompressedBuffer);

          decompressedStream = new MemoryStream(decompressedBuffer);
          // The buffer is rounded up to a whole number of steps, so the stream length must be
          // trimmed to the bytes actually read.
          decompressedStream.SetLength(totalBytesRead);

          Console.WriteLine("################> Deccompression Before Reclaim: {0}", GC.GetTotalMemory(false));
          // Only a generation 0 collection is requested. The large buffers used here are outside
          // generation 0, so little of that memory is reclaimed by it.
          GC.Collect(0); // reclaim memory as we are now leaving the sub
          Console.WriteLine("################> Deccompression After Reclaim: {0}", GC.GetTotalMemory(false));
        }
        catch (Exception ex)
        {
          MMTrace.TraceError(TraceCategory.General, "Error decompressing file: " + ex.ToString());
          return false;
        }
        return true;
      }

      /// <summary>
      /// The same as DecompressFileToStream, but for a buffer already in memory, with a smaller
      /// growth step.
      /// </summary>
      public static bool DecompressBuffer(byte[] compressedBuffer, out MemoryStream decompressedStream)
      {
        decompressedStream = null;
        try
        {
          // open a stream around the compressed bytes we just read
          MemoryStream compressedStream = new MemoryStream(compressedBuffer);

          // open a decompression stream around the compressed stream
          GZipStream decompressionStream = new GZipStream(compressedStream, CompressionMode.Decompress);

          byte[] decompressedBuffer = new byte[compressedStream.Length];
          compressedStream.Position = 0;

          int totalBytesRead = ReadAllBytesFromStream(10000, decompressionStream, out decompressedBuffer);

          decompressedStream = new MemoryStream(decompressedBuffer);
          // MemoryStream disassociates the length of the byte array length with the stream length
          // so even if you read all 9,000,000 bytes the stream thinks its length is 10,000,000
          // set the stream length to tell the stream what the actual length is.
          decompressedStream.SetLength(totalBytesRead);

        }
        catch (Exception ex)
        {
          MMTrace.TraceError(TraceCategory.General, "Error decompressing file: " + ex.ToString());
          return false;
        }
        return true;
      }


      /// <summary>
      /// Gzips the whole of decompressedStream into a file, replacing any existing file. The source
      /// position is left at its end.
      /// </summary>
      public static bool CompressStreamToFile(MemoryStream decompressedStream, string compressedFilePath)
      {
        try
        {
          Console.WriteLine("################> Ccompression Start: {0}", GC.GetTotalMemory(false));

          // read data from the source stream
          byte[] workspaceBuffer = new byte[decompressedStream.Length];
          decompressedStream.Position = 0;
          // The return value is ignored. For a MemoryStream one Read copies everything that
          // remains.
          decompressedStream.Read(workspaceBuffer, 0, workspaceBuffer.Length);
          
          // Need to use an intermediate stream, 
          // I have spent ages trying to write directly to the filestream
          // but kept getting error about invalid characters in my path.
          MemoryStream compressedStream = new MemoryStream();
          compressedStream.Position = 0;

          // leaveOpen is true so that compressedStream can still be read after the gzip stream is
          // closed.
          GZipStream compressStream = new GZipStream(compressedStream, CompressionMode.Compress,true);
          compressStream.Write(workspaceBuffer, 0, workspaceBuffer.Length);
          compressStream.Flush();
          // Close writes the gzip footer. Reading compressedStream before this would give an
          // incomplete archive.
          compressStream.Close();

          byte[] compressBuffer = new byte[compressedStream.Length];
          compressedStream.Position = 0;
          compressedStream.Read(compressBuffer, 0, compressBuffer.Length);
          compressedStream.Close();

          FileStream compressedFile = new FileStream(compressedFilePath, FileMode.Create, FileAccess.Write);
          compressedFile.Write(compressBuffer, 0, compressBuffer.Length);
          compressedFile.Close();

          Console.WriteLine("################> Compression Before Reclaim: {0}", GC.GetTotalMemory(false));
          GC.Collect(0); // reclaim memory as we are now leaving the sub
          Console.WriteLine("################> Compression After Reclaim: {0}", GC.GetTotalMemory(false));
        }
        catch (Exception ex)
        {
          MMTrace.TraceError(TraceCategory.General, "Error compressing file: " + ex.ToString());
          return false;
        }
        return true;
      }

      /// <summary>
      /// Same as CompressStreamToFile but returns the bytes. On failure the output is an empty
      /// array, not null.
      /// </summary>
      public static bool CompressStream(MemoryStream decompressedStream, out byte[] compressedBuffer)
      {
        compressedBuffer = new byte[0];
        try
        {
          // read data from the source stream
          byte[] workspaceBuffer = new byte[decompressedStream.Length];
          decompressedStream.Position = 0;
          decompressedStream.Read(workspaceBuffer, 0, workspaceBuffer.Length);
          
          // Need to use an intermediate stream, 
          // I have spent ages trying to write directly to the filestream
          // but kept getting error about invalid characters in my path.
          MemoryStream compressedStream = new MemoryStream();
          compressedStream.Position = 0;

          GZipStream compressStream = new GZipStream(compressedStream, CompressionMode.Compress,true);
          compressStream.Write(workspaceBuffer, 0, workspaceBuffer.Length);
          compressStream.Flush();
          compressStream.Close();

          compressedBuffer = new byte[compressedStream.Length];
          compressedStream.Position = 0;
          compressedStream.Read(compressedBuffer, 0, compressedBuffer.Length);
          compressedStream.Close();
        }
        catch (Exception ex)
        {
          MMTrace.TraceError(TraceCategory.General, "Error compressing file: " + ex.ToString());
          return false;
        }
        return true;
      }

	  // Cycles through the specified stream reading the specifed bufferSizeStep, 
	  // bufferSizeStep is incremented each time and then the data read from 
	  // thestream is appended to the end of a buffer. Returns the total 
	  // number of bytes read.
      private static int ReadAllBytesFromStream(int bufferSizeStep, Stream stream, out byte[] buffer )
      {
        // Each pass adds bufferSizeStep to the buffer size and copies what has been read so far.
        // With a step of 10,000 and 25,000 bytes of data, the reads are 10,000, 10,000, then
        // 5,000, and the final buffer is 30,000 bytes.
        int bufferSize = 0;
        byte[] bufferPrevious = null;
        int totalBytesRead = 0;
        try
        {
          while (true)
          {
            bufferSize += bufferSizeStep;
            buffer = new byte[bufferSize];

            // copy in the bytes from the old buffer
            if (null != bufferPrevious)
              bufferPrevious.CopyTo(buffer, 0);

            // read in the new bytes from the  stream
            int bytesRead = 0;
            int n;
            while (bytesRead < bufferSizeStep &&
                   (n = stream.Read(buffer, bufferSize - bufferSizeStep + bytesRead, bufferSizeStep - bytesRead)) > 0)
              bytesRead += n;

            totalBytesRead += bytesRead;

            // create the newbuffer to append from the old buffer
            bufferPrevious = new byte[bufferSize];
            buffer.CopyTo(bufferPrevious, 0);

            // A short read ends the loop. Each step is read until it is full or the stream ends,
            // so a short count means the end was reached. Data that is an exact multiple of the
            // step needs one more pass that reads 0 bytes.
            if (bytesRead < bufferSizeStep)
            {
              break;
            }
          }

          buffer = new byte[bufferSize];

          bufferPrevious.CopyTo(buffer, 0);
        }
        catch (Exception)
        {
          throw;
        }
        return totalBytesRead;
      }
    }
}
