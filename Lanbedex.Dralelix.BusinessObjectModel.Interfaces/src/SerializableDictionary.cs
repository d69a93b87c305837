/*
 * Lets a Dictionary be written and read both by the binary formatter and by XmlSerializer. Binary
 * serialisation goes through Dictionary's own serialisation constructor. XML goes through ReadXml
 * and WriteXml, which use one XmlSerializer for the key type and one for the value type. Each
 * entry is an item element holding a key element and a value element.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;

namespace Lanbedex.Dralelix.Common
{
    /// <summary>
    /// A dictionary that the binary formatter and the XML serialiser can both write and read.
    /// In XML each entry is an item element holding a key and a value element.
    /// </summary>
    [Serializable]
    [XmlRoot("dictionary")]
    public class SerializableDictionary<TKey, TValue> : Dictionary<TKey, TValue>, IXmlSerializable
    {
        private const string ITEM_ELEMENT = "item";
        private const string KEY_ELEMENT = "key";
        private const string VALUE_ELEMENT = "value";

        public SerializableDictionary()
        {
        }

        public SerializableDictionary(IDictionary<TKey, TValue> dictionary)
            : base(dictionary)
        {
        }

        /// <summary>
        /// Needed so the binary formatter can rebuild the entries that Dictionary's own
        /// serialisation wrote; without it, deserialising this subclass fails.
        /// </summary>
        protected SerializableDictionary(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        public XmlSchema GetSchema()
        {
            return null;
        }

        public void ReadXml(XmlReader reader)
        {
            XmlSerializer keySerializer = new XmlSerializer(typeof(TKey));
            XmlSerializer valueSerializer = new XmlSerializer(typeof(TValue));

            // XmlSerializer leaves the reader on the wrapper element. An empty wrapper such as
            // <dictionary/> has no end tag, so after stepping past it there is nothing more to
            // read.
            bool wasEmpty = reader.IsEmptyElement;
            reader.Read();
            if (wasEmpty)
            {
                return;
            }

            reader.MoveToContent();
            // Reads items until the wrapper's end tag. MoveToContent skips whitespace between
            // items. Add throws on a duplicate key, so XML repeating a key fails the read. For
            // TKey string and TValue int an item reads as
            // <item><key><string>a</string></key><value><int>1</int></value></item>.
            while (reader.NodeType != XmlNodeType.EndElement)
            {
                reader.ReadStartElement(ITEM_ELEMENT);

                reader.ReadStartElement(KEY_ELEMENT);
                TKey key = (TKey)keySerializer.Deserialize(reader);
                reader.ReadEndElement();

                reader.ReadStartElement(VALUE_ELEMENT);
                TValue value = (TValue)valueSerializer.Deserialize(reader);
                reader.ReadEndElement();

                reader.ReadEndElement();
                this.Add(key, value);
                reader.MoveToContent();
            }
            reader.ReadEndElement();
        }

        public void WriteXml(XmlWriter writer)
        {
            XmlSerializer keySerializer = new XmlSerializer(typeof(TKey));
            XmlSerializer valueSerializer = new XmlSerializer(typeof(TValue));

            // Only the items are written, because XmlSerializer writes the wrapper element around
            // them itself.
            foreach (KeyValuePair<TKey, TValue> entry in this)
            {
                writer.WriteStartElement(ITEM_ELEMENT);

                writer.WriteStartElement(KEY_ELEMENT);
                keySerializer.Serialize(writer, entry.Key);
                writer.WriteEndElement();

                writer.WriteStartElement(VALUE_ELEMENT);
                valueSerializer.Serialize(writer, entry.Value);
                writer.WriteEndElement();

                writer.WriteEndElement();
            }
        }
    }
}
