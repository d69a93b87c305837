/*
 * The contract for a named encryptor with a settable password that maps memory streams in both
 * directions.
 */
using System.IO;
namespace LorbeRio
{
	public interface IEncryptor
	{
		string Name{get;}
		MemoryStream Encrypt(MemoryStream s);
		MemoryStream Decrypt(MemoryStream s);
		string Password {get; set;}
	}
}
