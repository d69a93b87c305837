/*
 * Wraps a CompactFormatter instance as an ISerializer named "Compact" and passes Serialize and
 * DeSerialize straight through to it. GenericSerializer and GetSerializableTypes both return null,
 * and setting GenericSerializer has no effect.
 */
using System;
using System.IO;
using System.Windows.Forms;
using System.Runtime.Serialization.Formatters;
using System.Runtime.Serialization.Formatters.Binary;

namespace LorbeRio {
    public class CSerial : ISerializer
    {

        CompactFormatter.CompactFormatter ccf;
        public CSerial() {
            ccf = new CompactFormatter.CompactFormatter(default(CompactFormatter.CFormatterMode));
        }

        public string Name
        {
            get { return "Compact"; }
        }
        public ISerializer GenericSerializer{ 
            get { return null; }
            set { } 
        }

        public void Serialize(Stream s, object obj) {
            ccf.Serialize(s, obj);
		}
		public object DeSerialize(Stream s){
			return ccf.Deserialize(s);
		}

        public Type[] GetSerializableTypes() {
            return null;
        }
    }
}
