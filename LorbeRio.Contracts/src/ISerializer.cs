/*
 * The contract for a named serializer that writes objects to streams and reads them back, lists
 * the types it handles, and holds a settable reference to another serializer.
 */
using System;
using System.IO;
namespace LorbeRio
{
	public interface ISerializer
	{
		string Name{get;}
		ISerializer GenericSerializer {get; set;}
		void Serialize(Stream s, object obj);
		object DeSerialize(Stream s);
		Type[] GetSerializableTypes();
	}
}
