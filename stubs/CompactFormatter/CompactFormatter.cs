// Stand-in for the outside CompactFormatter library (CompactFormatter.dll, not served by NuGet):
// CompactFormatter(CFormatterMode), Serialize(Stream, object), Deserialize(Stream), CompactSerializer
// as called by LorbeRio CSerial and BusinessObjectModel (the attribute is in Attributes/SerializableAttribute.cs).
// The stream is self-describing (a type tag before each value, no field labels), so Deserialize needs no type.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.Text;

namespace CompactFormatter
{
    /// <summary>Formatter options; NONE (0) writes no field labels, so both ends need the same types.</summary>
    public enum CFormatterMode
    {
        NONE = 0
    }

    public class CompactFormatter
    {
        private readonly CFormatterMode m_mode;

        public CompactFormatter(CFormatterMode mode)
        {
            m_mode = mode;
        }

        public void Serialize(Stream stream, object graph)
        {
            using (BinaryWriter writer = new BinaryWriter(stream, Encoding.UTF8, true))
            {
                new CompactSerializer(writer).Write(graph);
                writer.Flush();
            }
        }

        public object Deserialize(Stream stream)
        {
            using (BinaryReader reader = new BinaryReader(stream, Encoding.UTF8, true))
            {
                return new CompactSerializer(reader).Read();
            }
        }
    }

    /// <summary>
    /// Writes or reads one object graph: primitives by TypeCode, enums, one-dimensional arrays,
    /// objects marked serializable (System or CompactFormatter attribute) field by field, and
    /// ISerializable objects (DataTable, Hashtable, ...) as a length-prefixed BinaryFormatter block.
    /// Objects met twice are written once and referred to by number.
    /// </summary>
    public class CompactSerializer
    {
        private const byte NULL = 0, REF = 1, DBNULL = 2, ENUM = 20, ARRAY = 21, BLOCK = 22, FIELDS = 23;

        private readonly BinaryWriter m_writer;
        private readonly BinaryReader m_reader;
        private readonly ObjectIDGenerator m_written = new ObjectIDGenerator();
        private readonly List<object> m_read = new List<object>();

        public CompactSerializer(BinaryWriter writer)
        {
            m_writer = writer;
        }

        public CompactSerializer(BinaryReader reader)
        {
            m_reader = reader;
        }

        public void Write(object obj)
        {
            if (obj == null)
            {
                m_writer.Write(NULL);
                return;
            }
            Type type = obj.GetType();
            if (type.IsEnum)
            {
                m_writer.Write(ENUM);
                m_writer.Write(type.AssemblyQualifiedName);
                Write(Convert.ChangeType(obj, Enum.GetUnderlyingType(type)));
                return;
            }
            TypeCode code = Type.GetTypeCode(type);
            if (code == TypeCode.DBNull)
            {
                m_writer.Write(DBNULL);
                return;
            }
            if (code != TypeCode.Object)
            {
                m_writer.Write((byte)code);
                WritePrimitive(code, obj);
                return;
            }
            if (!type.IsValueType)
            {
                bool firstTime;
                long id = m_written.GetId(obj, out firstTime);
                if (!firstTime)
                {
                    m_writer.Write(REF);
                    m_writer.Write((int)id);
                    return;
                }
            }
            if (type.IsArray && type.GetArrayRank() == 1)
            {
                Array array = (Array)obj;
                m_writer.Write(ARRAY);
                m_writer.Write(type.GetElementType().AssemblyQualifiedName);
                m_writer.Write(array.Length);
                foreach (object item in array)
                {
                    Write(item);
                }
            }
            else if (typeof(ISerializable).IsAssignableFrom(type) || type.IsArray)
            {
                MemoryStream block = new MemoryStream();
                new BinaryFormatter().Serialize(block, obj);
                m_writer.Write(BLOCK);
                m_writer.Write((int)block.Length);
                m_writer.Write(block.GetBuffer(), 0, (int)block.Length);
            }
            else
            {
                if (!type.IsSerializable && type.GetCustomAttributes(typeof(Attributes.SerializableAttribute), true).Length == 0)
                {
                    throw new SerializationException("Type " + type.FullName + " is not marked as serializable.");
                }
                m_writer.Write(FIELDS);
                m_writer.Write(type.AssemblyQualifiedName);
                foreach (FieldInfo field in GetFields(type))
                {
                    Write(field.GetValue(obj));
                }
            }
        }

        public object Read()
        {
            byte tag = m_reader.ReadByte();
            switch (tag)
            {
                case NULL:
                    return null;
                case REF:
                    return m_read[m_reader.ReadInt32() - 1];
                case DBNULL:
                    return DBNull.Value;
                case ENUM:
                    Type enumType = ReadType();
                    return Enum.ToObject(enumType, Read());
                case ARRAY:
                {
                    Type elementType = ReadType();
                    Array array = Array.CreateInstance(elementType, m_reader.ReadInt32());
                    m_read.Add(array);
                    for (int i = 0; i < array.Length; i++)
                    {
                        array.SetValue(Read(), i);
                    }
                    return array;
                }
                case BLOCK:
                {
                    byte[] block = m_reader.ReadBytes(m_reader.ReadInt32());
                    object obj = new BinaryFormatter().Deserialize(new MemoryStream(block));
                    if (!obj.GetType().IsValueType)
                    {
                        m_read.Add(obj);
                    }
                    return obj;
                }
                case FIELDS:
                {
                    Type type = ReadType();
                    object obj = FormatterServices.GetUninitializedObject(type);
                    if (!type.IsValueType)
                    {
                        m_read.Add(obj);
                    }
                    foreach (FieldInfo field in GetFields(type))
                    {
                        field.SetValue(obj, Read());
                    }
                    return obj;
                }
                default:
                    if (tag > (byte)TypeCode.String)
                    {
                        throw new SerializationException("Unknown CompactFormatter tag " + tag + ".");
                    }
                    return ReadPrimitive((TypeCode)tag);
            }
        }

        private static IEnumerable<FieldInfo> GetFields(Type type)
        {
            for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
            {
                foreach (FieldInfo field in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (!field.IsNotSerialized)
                    {
                        yield return field;
                    }
                }
            }
        }

        private Type ReadType()
        {
            // Assemblies already loaded (also those loaded from a plug-in folder) are matched by name.
            return Type.GetType(m_reader.ReadString(), delegate(AssemblyName name)
            {
                foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
                {
                    if (assembly.GetName().Name == name.Name)
                    {
                        return assembly;
                    }
                }
                return Assembly.Load(name);
            }, null, true);
        }

        private void WritePrimitive(TypeCode code, object obj)
        {
            switch (code)
            {
                case TypeCode.Boolean: m_writer.Write((bool)obj); break;
                case TypeCode.Char: m_writer.Write((ushort)(char)obj); break;
                case TypeCode.SByte: m_writer.Write((sbyte)obj); break;
                case TypeCode.Byte: m_writer.Write((byte)obj); break;
                case TypeCode.Int16: m_writer.Write((short)obj); break;
                case TypeCode.UInt16: m_writer.Write((ushort)obj); break;
                case TypeCode.Int32: m_writer.Write((int)obj); break;
                case TypeCode.UInt32: m_writer.Write((uint)obj); break;
                case TypeCode.Int64: m_writer.Write((long)obj); break;
                case TypeCode.UInt64: m_writer.Write((ulong)obj); break;
                case TypeCode.Single: m_writer.Write((float)obj); break;
                case TypeCode.Double: m_writer.Write((double)obj); break;
                case TypeCode.Decimal: m_writer.Write((decimal)obj); break;
                case TypeCode.DateTime: m_writer.Write(((DateTime)obj).ToBinary()); break;
                case TypeCode.String: m_writer.Write((string)obj); break;
            }
        }

        private object ReadPrimitive(TypeCode code)
        {
            switch (code)
            {
                case TypeCode.Boolean: return m_reader.ReadBoolean();
                case TypeCode.Char: return (char)m_reader.ReadUInt16();
                case TypeCode.SByte: return m_reader.ReadSByte();
                case TypeCode.Byte: return m_reader.ReadByte();
                case TypeCode.Int16: return m_reader.ReadInt16();
                case TypeCode.UInt16: return m_reader.ReadUInt16();
                case TypeCode.Int32: return m_reader.ReadInt32();
                case TypeCode.UInt32: return m_reader.ReadUInt32();
                case TypeCode.Int64: return m_reader.ReadInt64();
                case TypeCode.UInt64: return m_reader.ReadUInt64();
                case TypeCode.Single: return m_reader.ReadSingle();
                case TypeCode.Double: return m_reader.ReadDouble();
                case TypeCode.Decimal: return m_reader.ReadDecimal();
                case TypeCode.DateTime: return DateTime.FromBinary(m_reader.ReadInt64());
                case TypeCode.String: return m_reader.ReadString();
                default: throw new SerializationException("Unknown CompactFormatter tag " + (int)code + ".");
            }
        }
    }
}
