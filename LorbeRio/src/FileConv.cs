/*
 * Copies whole files to and from byte arrays with static helpers. FileToArray sizes the array from
 * the file length and issues one Read. ArrayToFile creates or truncates the target file and writes
 * the first len bytes of buf.
 */
using System.Runtime.Remoting.Activation;
using System.Runtime.Remoting.Services;
using System.Runtime.Serialization.Formatters.Binary;
using System.Net.Sockets;
using System.Windows.Forms;
using System.IO;

namespace LorbeRio {
    public class FileConv {

        public static byte[] FileToArray(string FileName)
        {
            FileStream fs = new FileStream(FileName, FileMode.Open, FileAccess.Read);
            long filesize = fs.Length;
            byte[] trgtArray = new byte[filesize];
            fs.Read(trgtArray, 0, (int)filesize);
            fs.Close();
            return trgtArray;
        }
        public static void ArrayToFile(byte[] buf, int len, string FileName)
        {
            FileStream fs = new FileStream(FileName, FileMode.Create, FileAccess.Write);
            fs.Write(buf, 0, len);
            fs.Close();
        }
    }
}
