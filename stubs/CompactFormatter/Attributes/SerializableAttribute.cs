// Stands in for CompactFormatter.Attributes.SerializableAttribute of the outside CompactFormatter
// library: marks a type the CompactFormatter may serialise; Custom = true means the type writes
// its own fields.
using System;

namespace CompactFormatter.Attributes
{
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct | AttributeTargets.Enum, Inherited = false)]
    public class SerializableAttribute : Attribute
    {
        private bool m_custom;

        public SerializableAttribute()
        {
        }

        /// <summary>
        /// True when the type serialises its own data instead of having its fields written.
        /// </summary>
        public bool Custom
        {
            get { return m_custom; }
            set { m_custom = value; }
        }
    }
}
