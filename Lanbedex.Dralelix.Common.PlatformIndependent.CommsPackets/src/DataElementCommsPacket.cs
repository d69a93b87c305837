/*
 * Packs a data element into four slots: data type, name, numeric value and text value. From comms
 * version 6 the name travels as a single byte made by DataElement.ByteFromDataElement and is
 * turned back by DataElementFromByte; earlier versions send the name string.
 */
using System;

using Lanbedex.Dralelix.Common.PlatformIndependent.SerialisationObjects;

namespace Lanbedex.Dralelix.Common.PlatformIndependent.CommsPackets
{
	[ System.Serializable ]
	public class DataElementCommsPacket
	{
		public object[] m_data;

		public DataElementCommsPacket()
		{

		}

		public DataElementCommsPacket(DataElement dataElement, int targetCommsVersion)
		{
			m_data = new object[4];

			
			m_data[ 0 ] = dataElement.ElementDataTypeDbDataType;
            
            if (targetCommsVersion >= 6)
            {
                m_data[1] = DataElement.ByteFromDataElement(dataElement.Name);
            }
            else
            {
                m_data[ 1 ] = dataElement.Name;
            }
			
			m_data[ 2 ] = dataElement.ValueNumeric;
			m_data[ 3 ] = dataElement.ValueText;
		}

		public DataElement CreateDataElement(int targetCommsVersion)
		{
			DataElement returnValue = new DataElement();

			returnValue.ElementDataTypeDbDataType = (int)m_data[ 0 ];
            
            // Both ends must pass the same version, otherwise the (byte) or (string) unboxing of
            // slot 1 throws.
            if (targetCommsVersion >= 6)
            {
                returnValue.Name = DataElement.DataElementFromByte((byte)m_data[1]);
            }
            else
            {
                returnValue.Name = (string)m_data[ 1 ];
            }
			
			returnValue.ValueNumeric = Convert.ToDouble(m_data[ 2 ]);
			returnValue.ValueText = (string)m_data[ 3 ];

			return returnValue;
		}

	}
}
