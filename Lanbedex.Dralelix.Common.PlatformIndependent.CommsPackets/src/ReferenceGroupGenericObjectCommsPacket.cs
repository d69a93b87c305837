/*
 * Converts a reference group object into a packet of four object slots for transfer and turns such
 * a packet back into a reference group object. The constructor fills the slots and
 * CreateReferenceGroupGenericObject reads them back by the same positions: 0 the data set name, 1
 * the binary-formatted DataSetSurrogate bytes, 2 the group type, 3 the parameter packets (or
 * null). The data set bytes are read back through DataSetSurrogateBinder, which limits the types
 * the formatter may create. Each parameter travels as its own packet and is converted with the
 * comms version passed in.
 */
using System;
using System.Reflection;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.IO;
using System.Data;
using Lanbedex.Dralelix.Common.PlatformIndependent.SerialisationObjects;

namespace Lanbedex.Dralelix.Common.PlatformIndependent.CommsPackets
{
    [Serializable()]
    public class ReferenceGroupGenericObjectCommsPacket
    {
        /// <summary>
        /// Slot layout shared by both directions: [0] name string, [1] byte array, [2] group type
        /// read back as a string, [3] parameter packet array or null; changing a position on one
        /// side breaks the other.
        /// </summary>
        public object[] m_data;

        /// <summary>
        /// Leaves m_data null, so CreateReferenceGroupGenericObject can only run once m_data has
        /// been filled.
        /// </summary>
        public ReferenceGroupGenericObjectCommsPacket()
        {

        }

        #region Generation from legacy classes

        /// <summary>
        /// targetCommsVersion is only handed on to the parameter packets; the data set bytes do not
        /// depend on it.
        /// </summary>
        public ReferenceGroupGenericObjectCommsPacket(
            ReferenceGroupGenericObject refObject, int targetCommsVersion)
        {
            m_data = new object[4];
            m_data[0] = refObject.ReferenceDataSet.DataSetName;
            // The data set travels as surrogate bytes, which the read side turns back with
            // ReadSchemaIntoDataSet and ReadDataIntoDataSet.
            DataSetSurrogate dataSetSurrogate = new DataSetSurrogate(refObject.ReferenceDataSet);
            using (MemoryStream ms = new MemoryStream())
            {
                BinaryFormatter bf = new BinaryFormatter();
                bf.Serialize(ms, dataSetSurrogate);
                // GetBuffer returns the stream's whole internal buffer, which can be longer than
                // what was written; the resize trims it to ms.Length, e.g. a 256-byte buffer
                // holding 200 written bytes becomes a 200-byte array.
                byte[] buffer = ms.GetBuffer();
                Array.Resize<byte>(ref buffer, (int) ms.Length);
                m_data[1] = buffer;
            }
            m_data[2] = refObject.GroupType;

            
            // With no parameters slot 3 stays null, and the read side then passes null parameters
            // on.
            if (refObject.GenericParameters!=null)
            {
                // The array is placed in slot 3 first and filled afterwards in the same order as
                // GenericParameters.
                ReferenceGroupGenericParameterCommsPacket[] referenceGroupGenericParameters = new ReferenceGroupGenericParameterCommsPacket[refObject.GenericParameters.Length];
                m_data[3] = referenceGroupGenericParameters;
                int index=0;
                foreach (ReferenceGroupGenericParameter param in  refObject.GenericParameters)
                {
                    referenceGroupGenericParameters[index] = new ReferenceGroupGenericParameterCommsPacket(param,targetCommsVersion);
                    index++;
                }
            }
        }
        #endregion

        ///    
        /// Convert to business object for use with the host/client plumbing
        ///    
        public ReferenceGroupGenericObject CreateReferenceGroupGenericObject(int sourceCommsVersion)
        {
            //get the data set
            DataSet dataSet = new DataSet((string)m_data[0]);
            // Slot 1 must hold the byte array written by the constructor; any other content fails
            // the cast.
            using (MemoryStream ms = new MemoryStream((byte[])m_data[1]))
            {
                BinaryFormatter bf = new BinaryFormatter();
                // The binder is set before Deserialize so every type name in the bytes goes
                // through BindToType.
                bf.Binder = new DataSetSurrogateBinder();
                DataSetSurrogate dss = (DataSetSurrogate)bf.Deserialize(ms);
                if (dss != null)
                {
                    // Schema first, then rows, into the data set named from slot 0.
                    dss.ReadSchemaIntoDataSet(dataSet);
                    dss.ReadDataIntoDataSet(dataSet);            
                }
            }

            //parameters
            ReferenceGroupGenericParameterCommsPacket[] paramsPackets = (ReferenceGroupGenericParameterCommsPacket[])m_data[3];
            // Stays null when slot 3 is null, mirroring the constructor.
            ReferenceGroupGenericParameter[] parameters = null;
            if (paramsPackets != null)
            {
                parameters = new ReferenceGroupGenericParameter[paramsPackets.Length];
                int index=0;
                foreach (ReferenceGroupGenericParameterCommsPacket param in paramsPackets)
                {
                    // Each packet is converted with the caller's sourceCommsVersion, in the stored
                    // order.
                    parameters[index] = param.CreateReferenceGroupGenericParameterObject(sourceCommsVersion);
                    index++;
                }
            }
             

            
            // Slot 2 is cast to string, so it must hold what GroupType stored as a string.
            ReferenceGroupGenericObject returnObject = new ReferenceGroupGenericObject(dataSet, (string)m_data[2], parameters);

            return returnObject;
        }

        /// <summary>
        /// Admits only the types that the constructor above writes into the data set bytes: the
        /// surrogate, its string and object arrays, and the column values of the reference group
        /// data sets (strings, numbers, dates, image bytes and DBNull, which travels as a
        /// UnitySerializationHolder). Any other type in the bytes stops the read.
        /// </summary>
        private sealed class DataSetSurrogateBinder : SerializationBinder
        {
            /// <summary>
            /// Matched after "[]" is stripped, so arrays of these types pass too, e.g.
            /// "System.String[]" matches "System.String".
            /// </summary>
            private static readonly string[] m_allowedCoreTypes = { "System.Object", "System.String", "System.Byte",
                "System.Int16", "System.Int32", "System.Int64", "System.Double", "System.DateTime", "System.UnitySerializationHolder" };

            public override Type BindToType(string assemblyName, string typeName)
            {
                // Only the simple assembly name is kept, so version, culture and key token in the
                // bytes do not affect the match.
                string assembly = new AssemblyName(assemblyName).Name;
                if (typeName == typeof(DataSetSurrogate).FullName && assembly == typeof(DataSetSurrogate).Assembly.GetName().Name)
                {
                    return typeof(DataSetSurrogate);
                }
                // Core types are admitted only from the assembly that holds System.Object.
                if (assembly == typeof(object).Assembly.GetName().Name && Array.IndexOf(m_allowedCoreTypes, typeName.Replace("[]", "")) >= 0)
                {
                    // throwOnError is true, so a name that passes the list but does not resolve
                    // throws instead of returning null.
                    return typeof(object).Assembly.GetType(typeName, true);
                }
                // The exception leaves Deserialize and CreateReferenceGroupGenericObject, and no
                // object is returned.
                throw new SerializationException("Type " + typeName + " is not allowed in reference group data");
            }
        }
    }
    
}
