/*
 * A serializable record of serializer names and encryptor names, each kept alongside its own byte
 * index array.
 */
using System;

namespace LorbeRio
{
	[Serializable]
	public class SerializerSetObject
	{
		public string[] SerializersNames;
		public byte[] SerializersIndexes;
		public string[] EncryptorsNames;
		public byte[] EncryptorsIndexes;
	}
}
