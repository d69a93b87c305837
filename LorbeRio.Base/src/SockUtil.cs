/*
 * Builds and parses the fixed 17-byte packet header: two fixed marker bytes, then the payload
 * length, packet number and sender id as 4-byte integers at offsets 2, 6 and 10, then single bytes
 * for serialization type, encryption type and command. BitConverter uses the machine's byte order,
 * so both ends need the same endianness. A 100-byte payload gives a 117-byte array.
 */
using System;
namespace LorbeRio
{
	public class SockUtil
	{
		public const int HEADER_SIZE=17;
		public static byte [] PrepareArrayBeforeSend(byte [] bArray,int SenderId,int PacketNumber,byte SerialzationType,byte EncryptionType,byte Command)
		{
			int KnownLen=bArray.Length;
			byte [] bLength=BitConverter.GetBytes(KnownLen);
			byte [] bPacketNumber=BitConverter.GetBytes(PacketNumber);
			byte [] bSenderId=BitConverter.GetBytes(SenderId);
			byte [] AllArray=new byte[KnownLen +HEADER_SIZE]; //17 bytes header
			
			
			AllArray[0]=0xe7;
			AllArray[1]=0x43;

			Array.Copy(bLength,0,AllArray,2,4);
			Array.Copy(bPacketNumber,0,AllArray,6,4);
			Array.Copy(bSenderId,0,AllArray,10,4);
			AllArray[14]=SerialzationType;
			AllArray[15]=EncryptionType;
			AllArray[16]=Command;

			Array.Copy(bArray,0,AllArray,HEADER_SIZE,KnownLen);
			return AllArray;
		}
		
		/// <summary>
		/// Reads only the header fields, not the marker bytes; bArray needs at least 17 bytes or
		/// BitConverter throws.
		/// </summary>
		public static void GetPacketParams(byte [] bArray,out int SenderId,out int PacketNumber,out int ExpectedLen,out byte SerialzationType,out byte EncryptionType,out byte Command,out int HeaderLength)
		{
			ExpectedLen=BitConverter.ToInt32(bArray,2);
			PacketNumber=BitConverter.ToInt32(bArray,6);
			SenderId=BitConverter.ToInt32(bArray,10);
			
			SerialzationType=bArray[14];
			EncryptionType=bArray[15];
			Command=bArray[16];
			
			HeaderLength=HEADER_SIZE;
		}
		

	}
}
