using System;
using System.Runtime.Serialization.Formatters.Binary;
using System.IO;
using System.Data;
using Lanbedex.Dralelix.Common.PlatformIndependent.SerialisationObjects;

namespace Lanbedex.Dralelix.Common.PlatformIndependent.CommsPackets
{
    [Serializable()]
    public class ReferenceGroupGenericObjectCommsPacket
    {
        public object[] m_data;

        public ReferenceGroupGenericObjectCommsPacket()
        {

        }

        #region Generation from legacy classes

        /// <summary>
        /// Slots: 0 data set name, 1 binary-serialised surrogate of the data set, 2 group type, 3
        /// parameter packets or null.
        /// </summary>
        public ReferenceGroupGenericObjectCommsPacket(
            ReferenceGroupGenericObject refObject, int targetCommsVersion)
        {
            m_data = new object[4];
            // The name travels separately because the reader creates the DataSet with it before
            // loading schema and data.
            m_data[0] = refObject.ReferenceDataSet.DataSetName;
            DataSetSurrogate dataSetSurrogate = new DataSetSurrogate(refObject.ReferenceDataSet);
            using (MemoryStream ms = new MemoryStream())
            {
                BinaryFormatter bf = new BinaryFormatter();
                bf.Serialize(ms, dataSetSurrogate);
                // GetBuffer returns the stream's whole internal buffer, which can be longer than
                // what was written. The resize trims it to the written length; for example, 300
                // bytes written into a 512-byte buffer leaves 300.
                byte[] buffer = ms.GetBuffer();
                Array.Resize<byte>(ref buffer, (int) ms.Length);
                m_data[1] = buffer;
            }
            m_data[2] = refObject.GroupType;

            
            // Slot 3 stays null when there are no parameters, and the reader turns that back into
            // null.
            if (refObject.GenericParameters!=null)
            {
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
            using (MemoryStream ms = new MemoryStream((byte[])m_data[1]))
            {
                BinaryFormatter bf = new BinaryFormatter();
                DataSetSurrogate dss = (DataSetSurrogate)bf.Deserialize(ms);
                // With a null surrogate the DataSet keeps only its name.
                if (dss != null)
                {
                    // Schema is read first so the tables and columns exist before rows are loaded.
                    dss.ReadSchemaIntoDataSet(dataSet);
                    dss.ReadDataIntoDataSet(dataSet);            
                }
            }

            //parameters
            ReferenceGroupGenericParameterCommsPacket[] paramsPackets = (ReferenceGroupGenericParameterCommsPacket[])m_data[3];
            ReferenceGroupGenericParameter[] parameters = null;
            // A null slot 3 gives null parameters, matching a null source on send.
            if (paramsPackets != null)
            {
                parameters = new ReferenceGroupGenericParameter[paramsPackets.Length];
                int index=0;
                foreach (ReferenceGroupGenericParameterCommsPacket param in paramsPackets)
                {
                    parameters[index] = param.CreateReferenceGroupGenericParameterObject(sourceCommsVersion);
                    index++;
                }
            }
             

            
            ReferenceGroupGenericObject returnObject = new ReferenceGroupGenericObject(dataSet, (string)m_data[2], parameters);

            return returnObject;
        }
    }
    
}
