using System;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;

namespace LorbeRio {
    /// <summary>
    /// Generic serializer (GetSerializableTypes() is null) over the framework BinaryFormatter:
    /// takes any [Serializable] object that no type-specific serializer claims.
    /// </summary>
    public class BinSerial : ISerializer
    {
        private ISerializer _GenericSerializer;

        public virtual string Name
        {
            get { return "Binary"; }
        }
        public ISerializer GenericSerializer {
            get { return _GenericSerializer; }
            set { _GenericSerializer = value; }
        }

        public void Serialize(Stream s, object obj) {
            new BinaryFormatter().Serialize(s, obj);
        }
        public object DeSerialize(Stream s) {
            return new BinaryFormatter().Deserialize(s);
        }

        public virtual Type[] GetSerializableTypes() {
            return null;
        }
    }
}
