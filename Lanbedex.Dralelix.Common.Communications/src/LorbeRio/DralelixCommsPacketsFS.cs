/*
 * Converts comms packet objects, three LorbeRio objects and common .NET values to and from a
 * compact tagged binary stream, and back. Serialize and DeSerialize bind a BinaryWriter or
 * BinaryReader over the caller's stream in instance fields. SerializeUnknown and
 * DeSerializeUnknown then walk the object graph: each value starts with a one-byte ObjType tag,
 * the S_ and Des_ methods handle packet fields, and containers recurse back through the same two
 * dispatchers for their elements. Inside packets, nested strings and arrays carry their own marker
 * bytes, where 1 means absent. Values of types the lookup tables do not name are handed,
 * size-prefixed, to an optional generic ISerializer. Because the writer, reader, stream and a
 * tag-consumed flag live in fields, one instance serves one stream at a time, and the S_ and Des_
 * methods work only after Serialize or DeSerialize has set those fields.
 */
using System;
using System.Collections;
using System.IO;
using System.Data;
using System.Runtime.Serialization.Formatters;
using System.Runtime.Remoting.Messaging;


namespace LorbeRio
{
	/// <summary>
	/// Exposes Name, Serialize, DeSerialize and GetSerializableTypes through ISerializer. The wire
	/// format carries no field names, version or overall length, so any change to an S_ method
	/// needs the same change, in the same order, to its Des_ partner. Both ends of a connection
	/// must also run the same layout.
	/// </summary>
	public class DralelixCommsPacketsFS: LorbeRio.ISerializer
	{
		/// <summary>
		/// Writer for the current Serialize call. It is replaced on every call and never disposed,
		/// so the caller's stream stays open and stays owned by the caller. Public S_ methods
		/// called directly fail with a null reference until a Serialize call has set it.
		/// </summary>
		private BinaryWriter BW;
		/// <summary>
		/// Reader for the current DeSerialize call. Like BW, it is created per call and not
		/// disposed. Public Des_ methods depend on it having been set by DeSerialize first.
		/// </summary>
		private BinaryReader BR;
		/// <summary>
		/// Read only by ReadLength, which uses it to compare a declared count with the bytes left
		/// when the stream can seek. Serialize sets it too, but no writing code reads it.
		/// </summary>
		private Stream _stream;
		/// <summary>
		/// Fallback for every value that GetEnumFromType maps to GENERIC. While it is null, such
		/// values throw on both write and read. It must not be this same instance: its Serialize
		/// would replace BW and _stream in the middle of the outer write.
		/// </summary>
		private ISerializer _DefaultGenericSer = null;
		/// <summary>
		/// Set by DeSerializeUnknown after it has consumed an ARRAYLIST, HASHTABLE or DATATABLE
		/// tag, so the matching reader does not read a second tag byte. Each of those readers
		/// clears it straight away, so a nested container of the same kind starts from a clean
		/// state.
		/// </summary>
		private bool _typeByteRead = false;
		
		/// <summary>
		/// Leaves the generic fallback unset. Assign GenericSerializer before any value of an
		/// unlisted type reaches Serialize or DeSerialize.
		/// </summary>
		public DralelixCommsPacketsFS()
		{
		}
		
		/// <summary>
		/// Supplies the generic fallback at construction. Without it, unlisted types throw.
		/// </summary>
		public DralelixCommsPacketsFS(LorbeRio.ISerializer GenericSerializer)
		{
			_DefaultGenericSer = GenericSerializer;
		}
		
		/// <summary>
		/// Can be swapped between calls. Whichever serializer is set when a GENERIC tag is written
		/// or read is the one used, so sender and receiver must agree on it.
		/// </summary>
		public ISerializer GenericSerializer
		{
			get
			{
				return _DefaultGenericSer;
			}
			set
			{
				_DefaultGenericSer = value;
			}
		}

		/// <summary>
		/// Writes a presence byte, where 1 means null, and then m_data. A null m_data is written as
		/// 1. A present m_data is written as 16, an Int32 count and each element through
		/// SerializeUnknown. When reached through SerializeUnknown, the type tag is already
		/// written, so a present packet has two header bytes. Example: m_data holding one Int32
		/// costs 1 tag, 1 presence, 1 marker, 4 count, 1 element tag and 4 value bytes, 12 in all.
		/// </summary>
		public void S_LanbedexDralelixCommonPlatformIndependentCommsPacketsBusinessModelAsyncQueryPacketSetCommsPacket(Lanbedex.Dralelix.Common.PlatformIndependent.CommsPackets.BusinessModelAsyncQueryPacketSetCommsPacket Obj)
		{
			// Reached only by a direct call, because SerializeUnknown writes the NULL tag for null
			// before it dispatches. The lone 1 makes the Des_ partner return null before it
			// creates an object.
			if (Obj == null) {
				BW.Write((byte)1);
				return;
			}
			// The reader only tests this byte against 1, so any other value marks the packet as
			// present. It must never be 1.
			BW.Write((byte)24);

			// For a null m_data the reader skips the array and leaves m_data as the new object's
			// constructor set it.
			if (Obj.m_data == null) {
				BW.Write((byte)1);
			} else {
				// Des_ compares this marker with exactly 16, so the two constants must stay in
				// step.
				BW.Write((byte)16);
				// Written as a four-byte Int32. On read, ReadLength rejects a negative count and,
				// on seekable streams, a count larger than the bytes remaining.
				BW.Write(Obj.m_data.Length);
				for (int i=0;i<Obj.m_data.Length;i++)
				{
					// Each element carries its own type tag, so mixed element types, null slots
					// and nested packets all round-trip.
					SerializeUnknown(Obj.m_data[i]);
				}
			}

		}
		/// <summary>
		/// Same layout as the other m_data packets, read back by Des_...ClientIdCommsPacket. An
		/// empty but non-null m_data still writes 16 and a zero count, so it returns as an empty
		/// array rather than being left unset.
		/// </summary>
		public void S_LanbedexDralelixCommonPlatformIndependentCommsPacketsClientIdCommsPacket(Lanbedex.Dralelix.Common.PlatformIndependent.CommsPackets.ClientIdCommsPacket Obj)
		{
			if (Obj == null) {
				BW.Write((byte)1);
				return;
			}
			BW.Write((byte)32);

			if (Obj.m_data == null) {
				BW.Write((byte)1);
			} else {
				BW.Write((byte)16);
				BW.Write(Obj.m_data.Length);
				for (int i=0;i<Obj.m_data.Length;i++)
				{
					SerializeUnknown(Obj.m_data[i]);
				}
			}

		}
		/// <summary>
		/// Example: m_data of two strings "a" and "bc" costs 2 header bytes, 1 marker and 4 count.
		/// The strings then cost 3 bytes (tag, 7-bit length, one char) and 4 bytes (tag, length,
		/// two chars), 14 bytes in all.
		/// </summary>
		public void S_LanbedexDralelixCommonPlatformIndependentCommsPacketsEventKeySetCommsPacket(Lanbedex.Dralelix.Common.PlatformIndependent.CommsPackets.EventKeySetCommsPacket Obj)
		{
			if (Obj == null) {
				BW.Write((byte)1);
				return;
			}
			BW.Write((byte)53);

			if (Obj.m_data == null) {
				BW.Write((byte)1);
			} else {
				BW.Write((byte)16);
				BW.Write(Obj.m_data.Length);
				for (int i=0;i<Obj.m_data.Length;i++)
				{
					SerializeUnknown(Obj.m_data[i]);
				}
			}

		}
		/// <summary>
		/// An element whose type the lookup tables do not name goes through SerializeGeneric.
		/// Writing such a packet therefore throws when GenericSerializer is unset, after the bytes
		/// before that element are already in the stream.
		/// </summary>
		public void S_LanbedexDralelixCommonPlatformIndependentCommsPacketsReferenceGroupGenericObjectCommsPacket(Lanbedex.Dralelix.Common.PlatformIndependent.CommsPackets.ReferenceGroupGenericObjectCommsPacket Obj)
		{
			if (Obj == null) {
				BW.Write((byte)1);
				return;
			}
			BW.Write((byte)54);

			if (Obj.m_data == null) {
				BW.Write((byte)1);
			} else {
				BW.Write((byte)16);
				BW.Write(Obj.m_data.Length);
				for (int i=0;i<Obj.m_data.Length;i++)
				{
					SerializeUnknown(Obj.m_data[i]);
				}
			}

		}
		/// <summary>
		/// A null element inside m_data is written by SerializeUnknown as the NULL tag alone. It
		/// comes back as a null slot, so the array keeps its length.
		/// </summary>
		public void S_LanbedexDralelixCommonPlatformIndependentCommsPacketsEventPacketCommsPacket(Lanbedex.Dralelix.Common.PlatformIndependent.CommsPackets.EventPacketCommsPacket Obj)
		{
			if (Obj == null) {
				BW.Write((byte)1);
				return;
			}
			BW.Write((byte)43);

			if (Obj.m_data == null) {
				BW.Write((byte)1);
			} else {
				BW.Write((byte)16);
				BW.Write(Obj.m_data.Length);
				for (int i=0;i<Obj.m_data.Length;i++)
				{
					SerializeUnknown(Obj.m_data[i]);
				}
			}

		}
		/// <summary>
		/// A nested packet in m_data recurses through SerializeUnknown into its own S_ method. No
		/// visited objects are tracked, so the packet graph must be acyclic and its depth is
		/// bounded by the call stack.
		/// </summary>
		public void S_LanbedexDralelixCommonPlatformIndependentCommsPacketsConnectionTransportPacketCommsPacket(Lanbedex.Dralelix.Common.PlatformIndependent.CommsPackets.ConnectionTransportPacketCommsPacket Obj)
		{
			if (Obj == null) {
				BW.Write((byte)1);
				return;
			}
			BW.Write((byte)44);

			if (Obj.m_data == null) {
				BW.Write((byte)1);
			} else {
				BW.Write((byte)16);
				BW.Write(Obj.m_data.Length);
				for (int i=0;i<Obj.m_data.Length;i++)
				{
					SerializeUnknown(Obj.m_data[i]);
				}
			}

		}
		/// <summary>
		/// The write order is the contract: presence, array marker, count, elements.
		/// Des_...ClientSubscriptionCommsPacket reads in exactly that order.
		/// </summary>
		public void S_LanbedexDralelixCommonPlatformIndependentCommsPacketsClientSubscriptionCommsPacket(Lanbedex.Dralelix.Common.PlatformIndependent.CommsPackets.ClientSubscriptionCommsPacket Obj)
		{
			if (Obj == null) {
				BW.Write((byte)1);
				return;
			}
			BW.Write((byte)35);

			if (Obj.m_data == null) {
				BW.Write((byte)1);
			} else {
				BW.Write((byte)16);
				BW.Write(Obj.m_data.Length);
				for (int i=0;i<Obj.m_data.Length;i++)
				{
					SerializeUnknown(Obj.m_data[i]);
				}
			}

		}
		/// <summary>
		/// A DateTime element is stored as UTC ticks and is read back converted to the receiving
		/// machine's local time with Kind Local.
		/// </summary>
		public void S_LanbedexDralelixCommonPlatformIndependentCommsPacketsClientSubscribedItemSetCommsPacket(Lanbedex.Dralelix.Common.PlatformIndependent.CommsPackets.ClientSubscribedItemSetCommsPacket Obj)
		{
			if (Obj == null) {
				BW.Write((byte)1);
				return;
			}
			BW.Write((byte)57);

			if (Obj.m_data == null) {
				BW.Write((byte)1);
			} else {
				BW.Write((byte)16);
				BW.Write(Obj.m_data.Length);
				for (int i=0;i<Obj.m_data.Length;i++)
				{
					SerializeUnknown(Obj.m_data[i]);
				}
			}

		}
		/// <summary>
		/// Worked sizes. An empty m_data costs tag, presence, 16 and a zero Int32, 7 bytes. A null
		/// m_data costs tag, presence and 1, 3 bytes.
		/// </summary>
		public void S_LanbedexDralelixCommonPlatformIndependentCommsPacketsNotificationPacketSetCommsPacket(Lanbedex.Dralelix.Common.PlatformIndependent.CommsPackets.NotificationPacketSetCommsPacket Obj)
		{
			if (Obj == null) {
				BW.Write((byte)1);
				return;
			}
			BW.Write((byte)59);

			if (Obj.m_data == null) {
				BW.Write((byte)1);
			} else {
				BW.Write((byte)16);
				BW.Write(Obj.m_data.Length);
				for (int i=0;i<Obj.m_data.Length;i++)
				{
					SerializeUnknown(Obj.m_data[i]);
				}
			}

		}
		/// <summary>
		/// Reference identity is not kept. The same object placed twice in m_data is written twice
		/// and read back as two separate copies.
		/// </summary>
		public void S_LanbedexDralelixCommonPlatformIndependentCommsPacketsEventPacketSetCommsPacket(Lanbedex.Dralelix.Common.PlatformIndependent.CommsPackets.EventPacketSetCommsPacket Obj)
		{
			if (Obj == null) {
				BW.Write((byte)1);
				return;
			}
			BW.Write((byte)66);

			if (Obj.m_data == null) {
				BW.Write((byte)1);
			} else {
				BW.Write((byte)16);
				BW.Write(Obj.m_data.Length);
				for (int i=0;i<Obj.m_data.Length;i++)
				{
					SerializeUnknown(Obj.m_data[i]);
				}
			}

		}
		/// <summary>
		/// A decimal element costs 1 tag plus the 16 bytes from decimal.GetBits. A Guid element
		/// costs 1 tag, a 4-byte length and 16 bytes.
		/// </summary>
		public void S_LanbedexDralelixCommonPlatformIndependentCommsPacketsDataElementCommsPacket(Lanbedex.Dralelix.Common.PlatformIndependent.CommsPackets.DataElementCommsPacket Obj)
		{
			if (Obj == null) {
				BW.Write((byte)1);
				return;
			}
			BW.Write((byte)68);

			if (Obj.m_data == null) {
				BW.Write((byte)1);
			} else {
				BW.Write((byte)16);
				BW.Write(Obj.m_data.Length);
				for (int i=0;i<Obj.m_data.Length;i++)
				{
					SerializeUnknown(Obj.m_data[i]);
				}
			}

		}
		/// <summary>
		/// If SerializeUnknown throws on an unsupported element, the packet stays half written in
		/// the stream. BW is not rolled back, so the caller must discard that output.
		/// </summary>
		public void S_LanbedexDralelixCommonPlatformIndependentCommsPacketsConnectedClientInformationRequestCommsPacket(Lanbedex.Dralelix.Common.PlatformIndependent.CommsPackets.ConnectedClientInformationRequestCommsPacket Obj)
		{
			if (Obj == null) {
				BW.Write((byte)1);
				return;
			}
			BW.Write((byte)49);

			if (Obj.m_data == null) {
				BW.Write((byte)1);
			} else {
				BW.Write((byte)16);
				BW.Write(Obj.m_data.Length);
				for (int i=0;i<Obj.m_data.Length;i++)
				{
					SerializeUnknown(Obj.m_data[i]);
				}
			}

		}
		/// <summary>
		/// Fixed sizes per element: a Boolean takes 1 tag plus 1 byte, an Int64 takes 1 tag plus 8
		/// bytes.
		/// </summary>
		public void S_LanbedexDralelixCommonPlatformIndependentCommsPacketsNotificationPacketKeyCommsPacket(Lanbedex.Dralelix.Common.PlatformIndependent.CommsPackets.NotificationPacketKeyCommsPacket Obj)
		{
			if (Obj == null) {
				BW.Write((byte)1);
				return;
			}
			BW.Write((byte)65);

			if (Obj.m_data == null) {
				BW.Write((byte)1);
			} else {
				BW.Write((byte)16);
				BW.Write(Obj.m_data.Length);
				for (int i=0;i<Obj.m_data.Length;i++)
				{
					SerializeUnknown(Obj.m_data[i]);
				}
			}

		}
		/// <summary>
		/// Besides m_data, this packet writes m_messageType first, as 15 plus a length-prefixed
		/// string or as 1 for null. The reader handles the string before the array, so that order
		/// must not change.
		/// </summary>
		public void S_LanbedexDralelixCommonPlatformIndependentCommsPacketsEventServerTransportPacketCommsPacket(Lanbedex.Dralelix.Common.PlatformIndependent.CommsPackets.EventServerTransportPacketCommsPacket Obj)
		{
			if (Obj == null) {
				BW.Write((byte)1);
				return;
			}
			BW.Write((byte)60);


			// The reader only tests this marker against 1, so any value other than 1 would also
			// read as a present string.
			if (Obj.m_messageType != null) {
				BW.Write((byte)15);
				// BinaryWriter writes a 7-bit encoded byte length and then UTF-8 bytes. Example:
				// "Ping" costs 1 marker, 1 length byte and 4 bytes.
				BW.Write(Obj.m_messageType);
			} else {
				BW.Write((byte)1);
			}

			if (Obj.m_data == null) {
				BW.Write((byte)1);
			} else {
				BW.Write((byte)16);
				BW.Write(Obj.m_data.Length);
				for (int i=0;i<Obj.m_data.Length;i++)
				{
					SerializeUnknown(Obj.m_data[i]);
				}
			}

		}
		/// <summary>
		/// An array element is written with its own ARRAY tag, element-type code and count. m_data
		/// can therefore hold typed arrays such as int[], which come back with the same element
		/// type.
		/// </summary>
		public void S_LanbedexDralelixCommonPlatformIndependentCommsPacketsReferenceVersionMappingCommsPacket(Lanbedex.Dralelix.Common.PlatformIndependent.CommsPackets.ReferenceVersionMappingCommsPacket Obj)
		{
			if (Obj == null) {
				BW.Write((byte)1);
				return;
			}
			BW.Write((byte)27);

			if (Obj.m_data == null) {
				BW.Write((byte)1);
			} else {
				BW.Write((byte)16);
				BW.Write(Obj.m_data.Length);
				for (int i=0;i<Obj.m_data.Length;i++)
				{
					SerializeUnknown(Obj.m_data[i]);
				}
			}

		}
		/// <summary>
		/// An Int16 element costs a tag and 2 bytes and comes back as Int16, not widened to Int32.
		/// </summary>
		public void S_LanbedexDralelixCommonPlatformIndependentCommsPacketsReferenceGroupGenericParameterCommsPacket(Lanbedex.Dralelix.Common.PlatformIndependent.CommsPackets.ReferenceGroupGenericParameterCommsPacket Obj)
		{
			if (Obj == null) {
				BW.Write((byte)1);
				return;
			}
			BW.Write((byte)47);

			if (Obj.m_data == null) {
				BW.Write((byte)1);
			} else {
				BW.Write((byte)16);
				BW.Write(Obj.m_data.Length);
				for (int i=0;i<Obj.m_data.Length;i++)
				{
					SerializeUnknown(Obj.m_data[i]);
				}
			}

		}
		/// <summary>
		/// Same two-field layout as the other transport packets: message type string, then m_data.
		/// Des_...BusinessModelServerTransportPacketCommsPacket mirrors it.
		/// </summary>
		public void S_LanbedexDralelixCommonPlatformIndependentCommsPacketsBusinessModelServerTransportPacketCommsPacket(Lanbedex.Dralelix.Common.PlatformIndependent.CommsPackets.BusinessModelServerTransportPacketCommsPacket Obj)
		{
			if (Obj == null) {
				BW.Write((byte)1);
				return;
			}
			BW.Write((byte)64);


			// Null and empty stay distinct. A null m_messageType is stored as 1 and read back as
			// null. An empty string is stored as 15 and a zero length and read back as empty.
			if (Obj.m_messageType != null) {
				BW.Write((byte)15);
				BW.Write(Obj.m_messageType);
			} else {
				BW.Write((byte)1);
			}

			if (Obj.m_data == null) {
				BW.Write((byte)1);
			} else {
				BW.Write((byte)16);
				BW.Write(Obj.m_data.Length);
				for (int i=0;i<Obj.m_data.Length;i++)
				{
					SerializeUnknown(Obj.m_data[i]);
				}
			}

		}
		/// <summary>
		/// A Char element is written with BinaryWriter's UTF-8 encoding, so after its tag it takes
		/// 1 to 3 bytes.
		/// </summary>
		public void S_LanbedexDralelixCommonPlatformIndependentCommsPacketsShiftIdCommsPacket(Lanbedex.Dralelix.Common.PlatformIndependent.CommsPackets.ShiftIdCommsPacket Obj)
		{
			if (Obj == null) {
				BW.Write((byte)1);
				return;
			}
			BW.Write((byte)36);

			if (Obj.m_data == null) {
				BW.Write((byte)1);
			} else {
				BW.Write((byte)16);
				BW.Write(Obj.m_data.Length);
				for (int i=0;i<Obj.m_data.Length;i++)
				{
					SerializeUnknown(Obj.m_data[i]);
				}
			}

		}
		/// <summary>
		/// A null ArrayList element in m_data becomes the NULL tag in SerializeUnknown and reads
		/// back as null. It never reaches SerializeArrayList's empty-list path.
		/// </summary>
		public void S_LanbedexDralelixCommonPlatformIndependentCommsPacketsNotificationPacketResultCommsPacket(Lanbedex.Dralelix.Common.PlatformIndependent.CommsPackets.NotificationPacketResultCommsPacket Obj)
		{
			if (Obj == null) {
				BW.Write((byte)1);
				return;
			}
			BW.Write((byte)56);

			if (Obj.m_data == null) {
				BW.Write((byte)1);
			} else {
				BW.Write((byte)16);
				BW.Write(Obj.m_data.Length);
				for (int i=0;i<Obj.m_data.Length;i++)
				{
					SerializeUnknown(Obj.m_data[i]);
				}
			}

		}
		/// <summary>
		/// A Hashtable element writes its pairs in the table's enumeration order. The reader
		/// rebuilds them with Add, which throws on a duplicate key.
		/// </summary>
		public void S_LanbedexDralelixCommonPlatformIndependentCommsPacketsRequestMessageLogParametersCommsPacket(Lanbedex.Dralelix.Common.PlatformIndependent.CommsPackets.RequestMessageLogParametersCommsPacket Obj)
		{
			if (Obj == null) {
				BW.Write((byte)1);
				return;
			}
			BW.Write((byte)51);

			if (Obj.m_data == null) {
				BW.Write((byte)1);
			} else {
				BW.Write((byte)16);
				BW.Write(Obj.m_data.Length);
				for (int i=0;i<Obj.m_data.Length;i++)
				{
					SerializeUnknown(Obj.m_data[i]);
				}
			}

		}
		/// <summary>
		/// A DataTable element is written with its name, column names and tagged cell values, but
		/// no column types.
		/// </summary>
		public void S_LanbedexDralelixCommonPlatformIndependentCommsPacketsConnectedClientInformationSetCommsPacket(Lanbedex.Dralelix.Common.PlatformIndependent.CommsPackets.ConnectedClientInformationSetCommsPacket Obj)
		{
			if (Obj == null) {
				BW.Write((byte)1);
				return;
			}
			BW.Write((byte)75);

			if (Obj.m_data == null) {
				BW.Write((byte)1);
			} else {
				BW.Write((byte)16);
				BW.Write(Obj.m_data.Length);
				for (int i=0;i<Obj.m_data.Length;i++)
				{
					SerializeUnknown(Obj.m_data[i]);
				}
			}

		}
		/// <summary>
		/// m_messageType comes before m_data here as well. A reader expecting only m_data would
		/// treat the string marker as the array marker and misread every later byte.
		/// </summary>
		public void S_LanbedexDralelixCommonPlatformIndependentCommsPacketsReferenceDataServerTransportPacketCommsPacket(Lanbedex.Dralelix.Common.PlatformIndependent.CommsPackets.ReferenceDataServerTransportPacketCommsPacket Obj)
		{
			if (Obj == null) {
				BW.Write((byte)1);
				return;
			}
			BW.Write((byte)69);


			if (Obj.m_messageType != null) {
				BW.Write((byte)15);
				BW.Write(Obj.m_messageType);
			} else {
				BW.Write((byte)1);
			}

			if (Obj.m_data == null) {
				BW.Write((byte)1);
			} else {
				BW.Write((byte)16);
				BW.Write(Obj.m_data.Length);
				for (int i=0;i<Obj.m_data.Length;i++)
				{
					SerializeUnknown(Obj.m_data[i]);
				}
			}

		}
		/// <summary>
		/// A UInt32 or UInt64 element keeps its unsigned type on the wire: 1 tag plus 4 or 8 bytes.
		/// </summary>
		public void S_LanbedexDralelixCommonPlatformIndependentCommsPacketsReferenceGroupDetailsCommsPacket(Lanbedex.Dralelix.Common.PlatformIndependent.CommsPackets.ReferenceGroupDetailsCommsPacket Obj)
		{
			if (Obj == null) {
				BW.Write((byte)1);
				return;
			}
			BW.Write((byte)77);

			if (Obj.m_data == null) {
				BW.Write((byte)1);
			} else {
				BW.Write((byte)16);
				BW.Write(Obj.m_data.Length);
				for (int i=0;i<Obj.m_data.Length;i++)
				{
					SerializeUnknown(Obj.m_data[i]);
				}
			}

		}
		/// <summary>
		/// Double and Single elements are written as raw IEEE 754 bits after their tag, 8 or 4
		/// bytes, so NaN and infinities come back unchanged.
		/// </summary>
		public void S_LanbedexDralelixCommonPlatformIndependentCommsPacketsPositionReadingCommsPacket(Lanbedex.Dralelix.Common.PlatformIndependent.CommsPackets.PositionReadingCommsPacket Obj)
		{
			if (Obj == null) {
				BW.Write((byte)1);
				return;
			}
			BW.Write((byte)61);

			if (Obj.m_data == null) {
				BW.Write((byte)1);
			} else {
				BW.Write((byte)16);
				BW.Write(Obj.m_data.Length);
				for (int i=0;i<Obj.m_data.Length;i++)
				{
					SerializeUnknown(Obj.m_data[i]);
				}
			}

		}
		/// <summary>
		/// A DBNull element is stored as its tag alone and read back as DBNull.Value, which stays
		/// distinct from a null slot.
		/// </summary>
		public void S_LanbedexDralelixCommonPlatformIndependentCommsPacketsEventPacketResultCommsPacket(Lanbedex.Dralelix.Common.PlatformIndependent.CommsPackets.EventPacketResultCommsPacket Obj)
		{
			if (Obj == null) {
				BW.Write((byte)1);
				return;
			}
			BW.Write((byte)62);

			if (Obj.m_data == null) {
				BW.Write((byte)1);
			} else {
				BW.Write((byte)16);
				BW.Write(Obj.m_data.Length);
				for (int i=0;i<Obj.m_data.Length;i++)
				{
					SerializeUnknown(Obj.m_data[i]);
				}
			}

		}
		/// <summary>
		/// A Byte element takes 1 tag plus 1 byte. A byte[] element goes through SerializeArray,
		/// which tags every byte, so each byte costs 2.
		/// </summary>
		public void S_LanbedexDralelixCommonPlatformIndependentCommsPacketsClientRequestResultCommsPacket(Lanbedex.Dralelix.Common.PlatformIndependent.CommsPackets.ClientRequestResultCommsPacket Obj)
		{
			if (Obj == null) {
				BW.Write((byte)1);
				return;
			}
			BW.Write((byte)52);

			if (Obj.m_data == null) {
				BW.Write((byte)1);
			} else {
				BW.Write((byte)16);
				BW.Write(Obj.m_data.Length);
				for (int i=0;i<Obj.m_data.Length;i++)
				{
					SerializeUnknown(Obj.m_data[i]);
				}
			}

		}
		/// <summary>
		/// A packet placed in m_data is written with its own type tag from the nested
		/// SerializeUnknown call, followed by its own presence byte and fields.
		/// </summary>
		public void S_LanbedexDralelixCommonPlatformIndependentCommsPacketsLogMessageParametersCommsPacket(Lanbedex.Dralelix.Common.PlatformIndependent.CommsPackets.LogMessageParametersCommsPacket Obj)
		{
			if (Obj == null) {
				BW.Write((byte)1);
				return;
			}
			BW.Write((byte)26);

			if (Obj.m_data == null) {
				BW.Write((byte)1);
			} else {
				BW.Write((byte)16);
				BW.Write(Obj.m_data.Length);
				for (int i=0;i<Obj.m_data.Length;i++)
				{
					SerializeUnknown(Obj.m_data[i]);
				}
			}

		}
		/// <summary>
		/// An element whose exact type is System.Object maps to OBJECT, which SerializeSimple has
		/// no case for, so SerializeUnknown throws on it.
		/// </summary>
		public void S_LanbedexDralelixCommonPlatformIndependentCommsPacketsClientIdParametersCommsPacket(Lanbedex.Dralelix.Common.PlatformIndependent.CommsPackets.ClientIdParametersCommsPacket Obj)
		{
			if (Obj == null) {
				BW.Write((byte)1);
				return;
			}
			BW.Write((byte)28);

			if (Obj.m_data == null) {
				BW.Write((byte)1);
			} else {
				BW.Write((byte)16);
				BW.Write(Obj.m_data.Length);
				for (int i=0;i<Obj.m_data.Length;i++)
				{
					SerializeUnknown(Obj.m_data[i]);
				}
			}

		}
		/// <summary>
		/// An enum element is not in GetEnumFromType's table, so it maps to GENERIC and needs the
		/// generic serializer on both ends.
		/// </summary>
		public void S_LanbedexDralelixCommonPlatformIndependentCommsPacketsClientSubscribedItemCommsPacket(Lanbedex.Dralelix.Common.PlatformIndependent.CommsPackets.ClientSubscribedItemCommsPacket Obj)
		{
			if (Obj == null) {
				BW.Write((byte)1);
				return;
			}
			BW.Write((byte)70);

			if (Obj.m_data == null) {
				BW.Write((byte)1);
			} else {
				BW.Write((byte)16);
				BW.Write(Obj.m_data.Length);
				for (int i=0;i<Obj.m_data.Length;i++)
				{
					SerializeUnknown(Obj.m_data[i]);
				}
			}

		}
		/// <summary>
		/// A Guid element costs 1 tag, the Int32 length 16 and the 16 bytes of ToByteArray, 21
		/// bytes.
		/// </summary>
		public void S_LanbedexDralelixCommonPlatformIndependentCommsPacketsBusinessModelAsyncEnquiryPacketCommsPacket(Lanbedex.Dralelix.Common.PlatformIndependent.CommsPackets.BusinessModelAsyncEnquiryPacketCommsPacket Obj)
		{
			if (Obj == null) {
				BW.Write((byte)1);
				return;
			}
			BW.Write((byte)45);

			if (Obj.m_data == null) {
				BW.Write((byte)1);
			} else {
				BW.Write((byte)16);
				BW.Write(Obj.m_data.Length);
				for (int i=0;i<Obj.m_data.Length;i++)
				{
					SerializeUnknown(Obj.m_data[i]);
				}
			}

		}
		/// <summary>
		/// Same layout, but the array field is m_TransportPacketCommsPackets. Each entry is tagged
		/// separately, so one list can mix packet types.
		/// </summary>
		public void S_LanbedexDralelixCommonPlatformIndependentCommsPacketsMultiTransportPacketCommsPacket(Lanbedex.Dralelix.Common.PlatformIndependent.CommsPackets.MultiTransportPacketCommsPacket Obj)
		{
			if (Obj == null) {
				BW.Write((byte)1);
				return;
			}
			BW.Write((byte)31);

			if (Obj.m_TransportPacketCommsPackets == null) {
				BW.Write((byte)1);
			} else {
				BW.Write((byte)16);
				BW.Write(Obj.m_TransportPacketCommsPackets.Length);
				for (int i=0;i<Obj.m_TransportPacketCommsPackets.Length;i++)
				{
					SerializeUnknown(Obj.m_TransportPacketCommsPackets[i]);
				}
			}

		}
		/// <summary>
		/// Example with m_data = { 7, "x" }: 2 header, 1 marker and 4 count, then 5 bytes for the
		/// tagged Int32 and 3 for the tagged one-char string, 15 bytes in all.
		/// </summary>
		public void S_LanbedexDralelixCommonPlatformIndependentCommsPacketsEventPacketKeyCommsPacket(Lanbedex.Dralelix.Common.PlatformIndependent.CommsPackets.EventPacketKeyCommsPacket Obj)
		{
			if (Obj == null) {
				BW.Write((byte)1);
				return;
			}
			BW.Write((byte)41);

			if (Obj.m_data == null) {
				BW.Write((byte)1);
			} else {
				BW.Write((byte)16);
				BW.Write(Obj.m_data.Length);
				for (int i=0;i<Obj.m_data.Length;i++)
				{
					SerializeUnknown(Obj.m_data[i]);
				}
			}

		}
		/// <summary>
		/// Writes the fixed fields first: Command, ClientID and CommandID. Then come the
		/// CodeMessage and Message strings with markers, then Params as a marked, tagged array. The
		/// reader takes Command with ReadByte and the IDs with ReadInt32, so Command must be
		/// written as one byte and each ID as four.
		/// </summary>
		public void S_DotNetRemotingCommunicationObject(LorbeRio.CommunicationObject Obj)
		{
			if (Obj == null) {
				BW.Write((byte)1);
				return;
			}
			BW.Write((byte)74);
		// No marker comes before these value fields; they are always present. Changing their types
		// shifts every later byte.
		BW.Write(Obj.Command);
			BW.Write(Obj.ClientID);
			BW.Write(Obj.CommandID);

			if (Obj.CodeMessage != null) {
				BW.Write((byte)15);
				BW.Write(Obj.CodeMessage);
			} else {
				BW.Write((byte)1);
			}


			if (Obj.Message != null) {
				BW.Write((byte)15);
				BW.Write(Obj.Message);
			} else {
				BW.Write((byte)1);
			}

			// Params uses the same 1 or 16 marker and Int32 count as m_data in the packet types.
			if (Obj.Params == null) {
				BW.Write((byte)1);
			} else {
				BW.Write((byte)16);
				BW.Write(Obj.Params.Length);
				for (int i=0;i<Obj.Params.Length;i++)
				{
					SerializeUnknown(Obj.Params[i]);
				}
			}

		}
		/// <summary>
		/// A string element of 200 ASCII characters needs a two-byte length prefix, because the
		/// 7-bit encoding fits only up to 127 in one byte. That gives 1 + 2 + 200 bytes.
		/// </summary>
		public void S_LanbedexDralelixCommonPlatformIndependentCommsPacketsLogMessagePacketCommsPacket(Lanbedex.Dralelix.Common.PlatformIndependent.CommsPackets.LogMessagePacketCommsPacket Obj)
		{
			if (Obj == null) {
				BW.Write((byte)1);
				return;
			}
			BW.Write((byte)67);

			if (Obj.m_data == null) {
				BW.Write((byte)1);
			} else {
				BW.Write((byte)16);
				BW.Write(Obj.m_data.Length);
				for (int i=0;i<Obj.m_data.Length;i++)
				{
					SerializeUnknown(Obj.m_data[i]);
				}
			}

		}
		/// <summary>
		/// The reader has no type information of its own. If sender and receiver disagree on which
		/// tag byte means which type, an element is misread or comes back as null.
		/// </summary>
		public void S_LanbedexDralelixCommonPlatformIndependentCommsPacketsLogMessagePacketKeyCommsPacket(Lanbedex.Dralelix.Common.PlatformIndependent.CommsPackets.LogMessagePacketKeyCommsPacket Obj)
		{
			if (Obj == null) {
				BW.Write((byte)1);
				return;
			}
			BW.Write((byte)76);

			if (Obj.m_data == null) {
				BW.Write((byte)1);
			} else {
				BW.Write((byte)16);
				BW.Write(Obj.m_data.Length);
				for (int i=0;i<Obj.m_data.Length;i++)
				{
					SerializeUnknown(Obj.m_data[i]);
				}
			}

		}
		/// <summary>
		/// A DateTime element of Kind Unspecified is treated as local by ToUniversalTime before its
		/// ticks are stored.
		/// </summary>
		public void S_LanbedexDralelixCommonPlatformIndependentCommsPacketsReferenceGroupChecksumDetailsCommsPacket(Lanbedex.Dralelix.Common.PlatformIndependent.CommsPackets.ReferenceGroupChecksumDetailsCommsPacket Obj)
		{
			if (Obj == null) {
				BW.Write((byte)1);
				return;
			}
			BW.Write((byte)37);

			if (Obj.m_data == null) {
				BW.Write((byte)1);
			} else {
				BW.Write((byte)16);
				BW.Write(Obj.m_data.Length);
				for (int i=0;i<Obj.m_data.Length;i++)
				{
					SerializeUnknown(Obj.m_data[i]);
				}
			}

		}
		/// <summary>
		/// A multidimensional array element is flattened. A 2 by 3 int array is written with count
		/// 6 and read back as a one-dimensional int[6].
		/// </summary>
		public void S_LanbedexDralelixCommonPlatformIndependentCommsPacketsClientIdSetCommsPacket(Lanbedex.Dralelix.Common.PlatformIndependent.CommsPackets.ClientIdSetCommsPacket Obj)
		{
			if (Obj == null) {
				BW.Write((byte)1);
				return;
			}
			BW.Write((byte)25);

			if (Obj.m_data == null) {
				BW.Write((byte)1);
			} else {
				BW.Write((byte)16);
				BW.Write(Obj.m_data.Length);
				for (int i=0;i<Obj.m_data.Length;i++)
				{
					SerializeUnknown(Obj.m_data[i]);
				}
			}

		}
		/// <summary>
		/// For a jagged array element, each inner array is written with its own ARRAY tag. The
		/// outer array's element code is ARRAY, so the reader builds a System.Array[] to hold the
		/// typed inner arrays.
		/// </summary>
		public void S_LanbedexDralelixCommonPlatformIndependentCommsPacketsEventTypeCommsPacket(Lanbedex.Dralelix.Common.PlatformIndependent.CommsPackets.EventTypeCommsPacket Obj)
		{
			if (Obj == null) {
				BW.Write((byte)1);
				return;
			}
			BW.Write((byte)71);

			if (Obj.m_data == null) {
				BW.Write((byte)1);
			} else {
				BW.Write((byte)16);
				BW.Write(Obj.m_data.Length);
				for (int i=0;i<Obj.m_data.Length;i++)
				{
					SerializeUnknown(Obj.m_data[i]);
				}
			}

		}
		/// <summary>
		/// Each element is dispatched at run time on its actual type, not on the declared element
		/// type of m_data.
		/// </summary>
		public void S_LanbedexDralelixCommonPlatformIndependentCommsPacketsConnectedClientInformationCommsPacket(Lanbedex.Dralelix.Common.PlatformIndependent.CommsPackets.ConnectedClientInformationCommsPacket Obj)
		{
			if (Obj == null) {
				BW.Write((byte)1);
				return;
			}
			BW.Write((byte)39);

			if (Obj.m_data == null) {
				BW.Write((byte)1);
			} else {
				BW.Write((byte)16);
				BW.Write(Obj.m_data.Length);
				for (int i=0;i<Obj.m_data.Length;i++)
				{
					SerializeUnknown(Obj.m_data[i]);
				}
			}

		}
		/// <summary>
		/// The string field comes before the array, as in the other transport packets.
		/// Des_...GeneralServicesTransportPacketCommsPacket reads the marker and string first.
		/// </summary>
		public void S_LanbedexDralelixCommonPlatformIndependentCommsPacketsGeneralServicesTransportPacketCommsPacket(Lanbedex.Dralelix.Common.PlatformIndependent.CommsPackets.GeneralServicesTransportPacketCommsPacket Obj)
		{
			if (Obj == null) {
				BW.Write((byte)1);
				return;
			}
			BW.Write((byte)40);


			// Only a null reference writes 1. Empty and whitespace strings are stored in full with
			// marker 15.
			if (Obj.m_messageType != null) {
				BW.Write((byte)15);
				BW.Write(Obj.m_messageType);
			} else {
				BW.Write((byte)1);
			}

			if (Obj.m_data == null) {
				BW.Write((byte)1);
			} else {
				BW.Write((byte)16);
				BW.Write(Obj.m_data.Length);
				for (int i=0;i<Obj.m_data.Length;i++)
				{
					SerializeUnknown(Obj.m_data[i]);
				}
			}

		}
		/// <summary>
		/// This packet has no serialized fields. After SerializeUnknown's tag only the presence
		/// byte is written, 2 bytes in all, and the reader just constructs a new object.
		/// </summary>
		public void S_LanbedexDralelixCommonPlatformIndependentCommsPacketsConnectionReadyPacketCommsPacket(Lanbedex.Dralelix.Common.PlatformIndependent.CommsPackets.ConnectionReadyPacketCommsPacket Obj)
		{
			if (Obj == null) {
				BW.Write((byte)1);
				return;
			}
			BW.Write((byte)72);
		}
		/// <summary>
		/// Example: a Hashtable element with two Int32 keys costs 1 tag and 4 count, then 5 bytes
		/// per key. Each value is then costed by its own type, e.g. 1 tag, 1 length and the
		/// characters for a short string.
		/// </summary>
		public void S_LanbedexDralelixCommonPlatformIndependentCommsPacketsLogMessagePacketSetCommsPacket(Lanbedex.Dralelix.Common.PlatformIndependent.CommsPackets.LogMessagePacketSetCommsPacket Obj)
		{
			if (Obj == null) {
				BW.Write((byte)1);
				return;
			}
			BW.Write((byte)29);

			if (Obj.m_data == null) {
				BW.Write((byte)1);
			} else {
				BW.Write((byte)16);
				BW.Write(Obj.m_data.Length);
				for (int i=0;i<Obj.m_data.Length;i++)
				{
					SerializeUnknown(Obj.m_data[i]);
				}
			}

		}
		/// <summary>
		/// A null packet element is written as NULL by SerializeUnknown, so its own presence byte
		/// is never written in that case.
		/// </summary>
		public void S_LanbedexDralelixCommonPlatformIndependentCommsPacketsEventCategoryCommsPacket(Lanbedex.Dralelix.Common.PlatformIndependent.CommsPackets.EventCategoryCommsPacket Obj)
		{
			if (Obj == null) {
				BW.Write((byte)1);
				return;
			}
			BW.Write((byte)73);

			if (Obj.m_data == null) {
				BW.Write((byte)1);
			} else {
				BW.Write((byte)16);
				BW.Write(Obj.m_data.Length);
				for (int i=0;i<Obj.m_data.Length;i++)
				{
					SerializeUnknown(Obj.m_data[i]);
				}
			}

		}
		/// <summary>
		/// The first byte of every element is its tag. The payload after it depends on the type: an
		/// Int16 element takes 3 bytes, an Int32 element 5.
		/// </summary>
		public void S_LanbedexDralelixCommonPlatformIndependentCommsPacketsLogMessagePacketResultCommsPacket(Lanbedex.Dralelix.Common.PlatformIndependent.CommsPackets.LogMessagePacketResultCommsPacket Obj)
		{
			if (Obj == null) {
				BW.Write((byte)1);
				return;
			}
			BW.Write((byte)30);

			if (Obj.m_data == null) {
				BW.Write((byte)1);
			} else {
				BW.Write((byte)16);
				BW.Write(Obj.m_data.Length);
				for (int i=0;i<Obj.m_data.Length;i++)
				{
					SerializeUnknown(Obj.m_data[i]);
				}
			}

		}
		/// <summary>
		/// Elements are written in index order, 0 to Length - 1, and the reader puts them back into
		/// the same slots.
		/// </summary>
		public void S_LanbedexDralelixCommonPlatformIndependentCommsPacketsClientRequestIdCommsPacket(Lanbedex.Dralelix.Common.PlatformIndependent.CommsPackets.ClientRequestIdCommsPacket Obj)
		{
			if (Obj == null) {
				BW.Write((byte)1);
				return;
			}
			BW.Write((byte)55);

			if (Obj.m_data == null) {
				BW.Write((byte)1);
			} else {
				BW.Write((byte)16);
				BW.Write(Obj.m_data.Length);
				for (int i=0;i<Obj.m_data.Length;i++)
				{
					SerializeUnknown(Obj.m_data[i]);
				}
			}

		}
		/// <summary>
		/// A GENERIC element is size-prefixed, so the reader can pass exactly those bytes to the
		/// generic serializer without it running into the next element.
		/// </summary>
		public void S_LanbedexDralelixCommonPlatformIndependentCommsPacketsBusinessModelAsyncEnquiryPacketSetCommsPacket(Lanbedex.Dralelix.Common.PlatformIndependent.CommsPackets.BusinessModelAsyncEnquiryPacketSetCommsPacket Obj)
		{
			if (Obj == null) {
				BW.Write((byte)1);
				return;
			}
			BW.Write((byte)46);

			if (Obj.m_data == null) {
				BW.Write((byte)1);
			} else {
				BW.Write((byte)16);
				BW.Write(Obj.m_data.Length);
				for (int i=0;i<Obj.m_data.Length;i++)
				{
					SerializeUnknown(Obj.m_data[i]);
				}
			}

		}
		/// <summary>
		/// Example: an ArrayList element of three Int32 values costs 1 tag, 4 count and 3 × 5
		/// bytes, 20 in all.
		/// </summary>
		public void S_LanbedexDralelixCommonPlatformIndependentCommsPacketsNotificationPacketCommsPacket(Lanbedex.Dralelix.Common.PlatformIndependent.CommsPackets.NotificationPacketCommsPacket Obj)
		{
			if (Obj == null) {
				BW.Write((byte)1);
				return;
			}
			BW.Write((byte)50);

			if (Obj.m_data == null) {
				BW.Write((byte)1);
			} else {
				BW.Write((byte)16);
				BW.Write(Obj.m_data.Length);
				for (int i=0;i<Obj.m_data.Length;i++)
				{
					SerializeUnknown(Obj.m_data[i]);
				}
			}

		}
		/// <summary>
		/// Every counted element needs at least its tag byte. That is why ReadLength may compare
		/// this count directly with the bytes left in a seekable stream.
		/// </summary>
		public void S_LanbedexDralelixCommonPlatformIndependentCommsPacketsBusinessModelAsyncQueryPacketCommsPacket(Lanbedex.Dralelix.Common.PlatformIndependent.CommsPackets.BusinessModelAsyncQueryPacketCommsPacket Obj)
		{
			if (Obj == null) {
				BW.Write((byte)1);
				return;
			}
			BW.Write((byte)33);

			if (Obj.m_data == null) {
				BW.Write((byte)1);
			} else {
				BW.Write((byte)16);
				BW.Write(Obj.m_data.Length);
				for (int i=0;i<Obj.m_data.Length;i++)
				{
					SerializeUnknown(Obj.m_data[i]);
				}
			}

		}
		/// <summary>
		/// A DateTime element costs 1 tag and the 8 bytes of its UTC tick count.
		/// </summary>
		public void S_LanbedexDralelixCommonPlatformIndependentCommsPacketsReferenceGroupChecksumValidationPacketCommsPacket(Lanbedex.Dralelix.Common.PlatformIndependent.CommsPackets.ReferenceGroupChecksumValidationPacketCommsPacket Obj)
		{
			if (Obj == null) {
				BW.Write((byte)1);
				return;
			}
			BW.Write((byte)42);

			if (Obj.m_data == null) {
				BW.Write((byte)1);
			} else {
				BW.Write((byte)16);
				BW.Write(Obj.m_data.Length);
				for (int i=0;i<Obj.m_data.Length;i++)
				{
					SerializeUnknown(Obj.m_data[i]);
				}
			}

		}
		/// <summary>
		/// Writes four arrays in fixed order: serializer names, serializer indexes, encryptor
		/// names, encryptor indexes. Each array is 1 for null, or 16 plus a count. Names carry a
		/// per-element 15 or 1 marker. Indexes are raw bytes with no tag, which the reader stores
		/// in byte arrays.
		/// </summary>
		public void S_DotNetRemotingSerializerSetObject(LorbeRio.SerializerSetObject Obj)
		{
			if (Obj == null) {
				BW.Write((byte)1);
				return;
			}
			BW.Write((byte)63);

			if (Obj.SerializersNames == null) {
				BW.Write((byte)1);
			} else {
				BW.Write((byte)16);
				BW.Write(Obj.SerializersNames.Length);
				for (int i=0;i<Obj.SerializersNames.Length;i++)
				{
					// Each name has its own marker, so null entries keep their slot and the array
					// length survives.
					if (Obj.SerializersNames[i] != null) {
						BW.Write((byte)15);
						BW.Write(Obj.SerializersNames[i]);
					} else {
						BW.Write((byte)1);
					}
				}
			}


			if (Obj.SerializersIndexes == null) {
				BW.Write((byte)1);
			} else {
				BW.Write((byte)16);
				BW.Write(Obj.SerializersIndexes.Length);
				for (int i=0;i<Obj.SerializersIndexes.Length;i++)
				{
				   // One raw byte per index with no tag. The reader allocates a byte array of the
				   // given count and reads that many bytes.
				   BW.Write(Obj.SerializersIndexes[i]);
				}
			}

			if (Obj.EncryptorsNames == null) {
				BW.Write((byte)1);
			} else {
				BW.Write((byte)16);
				BW.Write(Obj.EncryptorsNames.Length);
				for (int i=0;i<Obj.EncryptorsNames.Length;i++)
				{
					if (Obj.EncryptorsNames[i] != null) {
						BW.Write((byte)15);
						BW.Write(Obj.EncryptorsNames[i]);
					} else {
						BW.Write((byte)1);
					}
				}
			}


			if (Obj.EncryptorsIndexes == null) {
				BW.Write((byte)1);
			} else {
				BW.Write((byte)16);
				BW.Write(Obj.EncryptorsIndexes.Length);
				for (int i=0;i<Obj.EncryptorsIndexes.Length;i++)
				{
				   BW.Write(Obj.EncryptorsIndexes[i]);
				}
			}

		}
		/// <summary>
		/// No fields are written: only the presence byte follows the tag, and the Des_ partner
		/// returns a fresh instance.
		/// </summary>
		public void S_LanbedexDralelixCommonPlatformIndependentCommsPacketsCommsPacketsUtils(Lanbedex.Dralelix.Common.PlatformIndependent.CommsPackets.CommsPacketsUtils Obj)
		{
			if (Obj == null) {
				BW.Write((byte)1);
				return;
			}
			BW.Write((byte)34);
		}
		/// <summary>
		/// Writes in this order: UserName, Password, Command, CommandString, ClientID, CommandID,
		/// Param. The reader takes Command as one byte between Password and CommandString, and the
		/// IDs as Int32, so those widths and positions are fixed.
		/// </summary>
		public void S_DotNetRemotingMobCommunicationObject(LorbeRio.MobCommunicationObject Obj)
		{
			if (Obj == null) {
				BW.Write((byte)1);
				return;
			}
			BW.Write((byte)48);


			if (Obj.UserName != null) {
				BW.Write((byte)15);
				BW.Write(Obj.UserName);
			} else {
				BW.Write((byte)1);
			}


			if (Obj.Password != null) {
				BW.Write((byte)15);
				BW.Write(Obj.Password);
			} else {
				BW.Write((byte)1);
			}

		BW.Write(Obj.Command);

			if (Obj.CommandString != null) {
				BW.Write((byte)15);
				BW.Write(Obj.CommandString);
			} else {
				BW.Write((byte)1);
			}

			BW.Write(Obj.ClientID);
			BW.Write(Obj.CommandID);
			// Param is a single value, not an array, so it goes straight through SerializeUnknown
			// with its own tag; null becomes the NULL tag.
			SerializeUnknown(Obj.Param);
		}
		/// <summary>
		/// Example: m_data = { true } costs 2 header, 1 marker, 4 count, then 1 tag and 1 byte, 9
		/// bytes in all.
		/// </summary>
		public void S_LanbedexDralelixCommonPlatformIndependentCommsPacketsRequestReferenceGroupCommsPacket(Lanbedex.Dralelix.Common.PlatformIndependent.CommsPackets.RequestReferenceGroupCommsPacket Obj)
		{
			if (Obj == null) {
				BW.Write((byte)1);
				return;
			}
			BW.Write((byte)58);

			if (Obj.m_data == null) {
				BW.Write((byte)1);
			} else {
				BW.Write((byte)16);
				BW.Write(Obj.m_data.Length);
				for (int i=0;i<Obj.m_data.Length;i++)
				{
					SerializeUnknown(Obj.m_data[i]);
				}
			}

		}
		/// <summary>
		/// Example: a ping with m_data = { 5L } costs 2 header, 1 marker and 4 count, then 1 tag
		/// and 8 bytes, 16 in all.
		/// </summary>
		public void S_LanbedexDralelixCommonPlatformIndependentCommsPacketsConnectionPingCommsPacket(Lanbedex.Dralelix.Common.PlatformIndependent.CommsPackets.ConnectionPingCommsPacket Obj)
		{
			if (Obj == null) {
				BW.Write((byte)1);
				return;
			}
			BW.Write((byte)38);

			if (Obj.m_data == null) {
				BW.Write((byte)1);
			} else {
				BW.Write((byte)16);
				BW.Write(Obj.m_data.Length);
				for (int i=0;i<Obj.m_data.Length;i++)
				{
					SerializeUnknown(Obj.m_data[i]);
				}
			}

		}
		/// <summary>
		/// Reads the presence byte and returns null on 1 before allocating anything. Otherwise it
		/// creates the packet and, only if the next byte is exactly 16, reads the count through
		/// ReadLength and fills m_data element by element. Any other marker, normally 1, leaves
		/// m_data as the constructor set it.
		/// </summary>
		public Lanbedex.Dralelix.Common.PlatformIndependent.CommsPackets.BusinessModelAsyncQueryPacketSetCommsPacket Des_LanbedexDralelixCommonPlatformIndependentCommsPacketsBusinessModelAsyncQueryPacketSetCommsPacket()
		{
			// DeSerializeUnknown has already consumed the type tag, so this byte is the presence
			// marker written by the S_ partner.
			if (BR.ReadByte() == 1) return null;
			Lanbedex.Dralelix.Common.PlatformIndependent.CommsPackets.BusinessModelAsyncQueryPacketSetCommsPacket Obj = new Lanbedex.Dralelix.Common.PlatformIndependent.CommsPackets.BusinessModelAsyncQueryPacketSetCommsPacket();


			// Only 16 starts the array. Any other value means no array, and nothing more is read
			// for this field.
			if (BR.ReadByte() == 16 ) {
				// ReadLength throws before allocation if the count is negative or, on a seekable
				// stream, larger than the bytes left.
				Obj.m_data = new Object[ReadLength()];
				for (int i = 0; i < Obj.m_data.Length; i++)
				{
					// Each element is read with the same recursive dispatcher that wrote it, so
					// nested packets and containers are rebuilt in place.
					Obj.m_data[i] = DeSerializeUnknown();
				}
			}

			return Obj;
		}
		/// <summary>
		/// Mirrors S_...ClientIdCommsPacket byte for byte. A truncated stream shows up as an
		/// EndOfStreamException from BinaryReader.
		/// </summary>
		public Lanbedex.Dralelix.Common.PlatformIndependent.CommsPackets.ClientIdCommsPacket Des_LanbedexDralelixCommonPlatformIndependentCommsPacketsClientIdCommsPacket()
		{
			if (BR.ReadByte() == 1) return null;
			Lanbedex.Dralelix.Common.PlatformIndependent.CommsPackets.ClientIdCommsPacket Obj = new Lanbedex.Dralelix.Common.PlatformIndependent.CommsPackets.ClientIdCommsPacket();


			if (BR.ReadByte() == 16 ) {
				Obj.m_data = new Object[ReadLength()];
				for (int i = 0; i < Obj.m_data.Length; i++)
				{
					Obj.m_data[i] = DeSerializeUnknown();
				}
			}

			return Obj;
		}
		/// <summary>
		/// Returns null only for the presence byte 1. A present packet with a null array comes back
		/// as a new object, not as null.
		/// </summary>
		public Lanbedex.Dralelix.Common.PlatformIndependent.CommsPackets.EventKeySetCommsPacket Des_LanbedexDralelixCommonPlatformIndependentCommsPacketsEventKeySetCommsPacket()
		{
			if (BR.ReadByte() == 1) return null;
			Lanbedex.Dralelix.Common.PlatformIndependent.CommsPackets.EventKeySetCommsPacket Obj = new Lanbedex.Dralelix.Common.PlatformIndependent.CommsPackets.EventKeySetCommsPacket();


			if (BR.ReadByte() == 16 ) {
				Obj.m_data = new Object[ReadLength()];
				for (int i = 0; i < Obj.m_data.Length; i++)
				{
					Obj.m_data[i] = DeSerializeUnknown();
				}
			}

			return Obj;
		}
		/// <summary>
		/// Elements written through the generic serializer need the same GenericSerializer set on
		/// this side; otherwise DeSerializeGeneric throws.
		/// </summary>
		public Lanbedex.Dralelix.Common.PlatformIndependent.CommsPackets.ReferenceGroupGenericObjectCommsPacket Des_LanbedexDralelixCommonPlatformIndependentCommsPacketsReferenceGroupGenericObjectCommsPacket()
		{
			if (BR.ReadByte() == 1) return null;
			Lanbedex.Dralelix.Common.PlatformIndependent.CommsPackets.ReferenceGroupGenericObjectCommsPacket Obj = new Lanbedex.Dralelix.Common.PlatformIndependent.CommsPackets.ReferenceGroupGenericObjectCommsPacket();


			if (BR.ReadByte() == 16 ) {
				Obj.m_data = new Object[ReadLength()];
				for (int i = 0; i < Obj.m_data.Length; i++)
				{
					Obj.m_data[i] = DeSerializeUnknown();
				}
			}

			return Obj;
		}
		/// <summary>
		/// An exception partway through leaves BR positioned inside the packet. The caller has to
		/// discard the stream rather than resume reading from it.
		/// </summary>
		public Lanbedex.Dralelix.Common.PlatformIndependent.CommsPackets.EventPacketCommsPacket Des_LanbedexDralelixCommonPlatformIndependentCommsPacketsEventPacketCommsPacket()
		{
			if (BR.ReadByte() == 1) return null;
			Lanbedex.Dralelix.Common.PlatformIndependent.CommsPackets.EventPacketCommsPacket Obj = new Lanbedex.Dralelix.Common.PlatformIndependent.CommsPackets.EventPacketCommsPacket();


			if (BR.ReadByte() == 16 ) {
				Obj.m_data = new Object[ReadLength()];
				for (int i = 0; i < Obj.m_data.Length; i++)
				{
					Obj.m_data[i] = DeSerializeUnknown();
				}
			}

			return Obj;
		}
		/// <summary>
		/// The array length equals the written count exactly, so an empty array written by S_ comes
		/// back as an empty array, not as null.
		/// </summary>
		public Lanbedex.Dralelix.Common.PlatformIndependent.CommsPackets.ConnectionTransportPacketCommsPacket Des_LanbedexDralelixCommonPlatformIndependentCommsPacketsConnectionTransportPacketCommsPacket()
		{
			if (BR.ReadByte() == 1) return null;
			Lanbedex.Dralelix.Common.PlatformIndependent.CommsPackets.ConnectionTransportPacketCommsPacket Obj = new Lanbedex.Dralelix.Common.PlatformIndependent.CommsPackets.ConnectionTransportPacketCommsPacket();


			if (BR.ReadByte() == 16 ) {
				Obj.m_data = new Object[ReadLength()];
				for (int i = 0; i < Obj.m_data.Length; i++)
				{
					Obj.m_data[i] = DeSerializeUnknown();
				}
			}

			return Obj;
		}
		/// <summary>
		/// Builds a fresh object on every call. Nothing is shared with earlier DeSerialize calls
		/// except the generic serializer setting.
		/// </summary>
		public Lanbedex.Dralelix.Common.PlatformIndependent.CommsPackets.ClientSubscriptionCommsPacket Des_LanbedexDralelixCommonPlatformIndependentCommsPacketsClientSubscriptionCommsPacket()
		{
			if (BR.ReadByte() == 1) return null;
			Lanbedex.Dralelix.Common.PlatformIndependent.CommsPackets.ClientSubscriptionCommsPacket Obj = new Lanbedex.Dralelix.Common.PlatformIndependent.CommsPackets.ClientSubscriptionCommsPacket();


			if (BR.ReadByte() == 16 ) {
				Obj.m_data = new Object[ReadLength()];
				for (int i = 0; i < Obj.m_data.Length; i++)
				{
					Obj.m_data[i] = DeSerializeUnknown();
				}
			}

			return Obj;
		}
		/// <summary>
		/// DateTime elements come back with Kind Local through DeSerializeDateTime.
		/// </summary>
		public Lanbedex.Dralelix.Common.PlatformIndependent.CommsPackets.ClientSubscribedItemSetCommsPacket Des_LanbedexDralelixCommonPlatformIndependentCommsPacketsClientSubscribedItemSetCommsPacket()
		{
			if (BR.ReadByte() == 1) return null;
			Lanbedex.Dralelix.Common.PlatformIndependent.CommsPackets.ClientSubscribedItemSetCommsPacket Obj = new Lanbedex.Dralelix.Common.PlatformIndependent.CommsPackets.ClientSubscribedItemSetCommsPacket();


			if (BR.ReadByte() == 16 ) {
				Obj.m_data = new Object[ReadLength()];
				for (int i = 0; i < Obj.m_data.Length; i++)
				{
					Obj.m_data[i] = DeSerializeUnknown();
				}
			}

			return Obj;
		}
		/// <summary>
		/// DBNull elements come back as DBNull.Value and null elements as null, each in its
		/// original slot.
		/// </summary>
		public Lanbedex.Dralelix.Common.PlatformIndependent.CommsPackets.NotificationPacketSetCommsPacket Des_LanbedexDralelixCommonPlatformIndependentCommsPacketsNotificationPacketSetCommsPacket()
		{
			if (BR.ReadByte() == 1) return null;
			Lanbedex.Dralelix.Common.PlatformIndependent.CommsPackets.NotificationPacketSetCommsPacket Obj = new Lanbedex.Dralelix.Common.PlatformIndependent.CommsPackets.NotificationPacketSetCommsPacket();


			if (BR.ReadByte() == 16 ) {
				Obj.m_data = new Object[ReadLength()];
				for (int i = 0; i < Obj.m_data.Length; i++)
				{
					Obj.m_data[i] = DeSerializeUnknown();
				}
			}

			return Obj;
		}
		/// <summary>
		/// References that were shared on the writing side come back here as independent copies.
		/// </summary>
		public Lanbedex.Dralelix.Common.PlatformIndependent.CommsPackets.EventPacketSetCommsPacket Des_LanbedexDralelixCommonPlatformIndependentCommsPacketsEventPacketSetCommsPacket()
		{
			if (BR.ReadByte() == 1) return null;
			Lanbedex.Dralelix.Common.PlatformIndependent.CommsPackets.EventPacketSetCommsPacket Obj = new Lanbedex.Dralelix.Common.PlatformIndependent.CommsPackets.EventPacketSetCommsPacket();


			if (BR.ReadByte() == 16 ) {
				Obj.m_data = new Object[ReadLength()];
				for (int i = 0; i < Obj.m_data.Length; i++)
				{
					Obj.m_data[i] = DeSerializeUnknown();
				}
			}

			return Obj;
		}
		/// <summary>
		/// Decimal elements are rebuilt from four Int32 parts by new decimal(int[]), which throws
		/// if the flags word is not a valid decimal.
		/// </summary>
		public Lanbedex.Dralelix.Common.PlatformIndependent.CommsPackets.DataElementCommsPacket Des_LanbedexDralelixCommonPlatformIndependentCommsPacketsDataElementCommsPacket()
		{
			if (BR.ReadByte() == 1) return null;
			Lanbedex.Dralelix.Common.PlatformIndependent.CommsPackets.DataElementCommsPacket Obj = new Lanbedex.Dralelix.Common.PlatformIndependent.CommsPackets.DataElementCommsPacket();


			if (BR.ReadByte() == 16 ) {
				Obj.m_data = new Object[ReadLength()];
				for (int i = 0; i < Obj.m_data.Length; i++)
				{
					Obj.m_data[i] = DeSerializeUnknown();
				}
			}

			return Obj;
		}
		/// <summary>
		/// Guid elements must arrive with length 16, because new Guid(byte[]) rejects any other
		/// size.
		/// </summary>
		public Lanbedex.Dralelix.Common.PlatformIndependent.CommsPackets.ConnectedClientInformationRequestCommsPacket Des_LanbedexDralelixCommonPlatformIndependentCommsPacketsConnectedClientInformationRequestCommsPacket()
		{
			if (BR.ReadByte() == 1) return null;
			Lanbedex.Dralelix.Common.PlatformIndependent.CommsPackets.ConnectedClientInformationRequestCommsPacket Obj = new Lanbedex.Dralelix.Common.PlatformIndependent.CommsPackets.ConnectedClientInformationRequestCommsPacket();


			if (BR.ReadByte() == 16 ) {
				Obj.m_data = new Object[ReadLength()];
				for (int i = 0; i < Obj.m_data.Length; i++)
				{
					Obj.m_data[i] = DeSerializeUnknown();
				}
			}

			return Obj;
		}
		/// <summary>
		/// An unrecognised element tag yields null and consumes nothing more, so the bytes after it
		/// are read out of alignment.
		/// </summary>
		public Lanbedex.Dralelix.Common.PlatformIndependent.CommsPackets.NotificationPacketKeyCommsPacket Des_LanbedexDralelixCommonPlatformIndependentCommsPacketsNotificationPacketKeyCommsPacket()
		{
			if (BR.ReadByte() == 1) return null;
			Lanbedex.Dralelix.Common.PlatformIndependent.CommsPackets.NotificationPacketKeyCommsPacket Obj = new Lanbedex.Dralelix.Common.PlatformIndependent.CommsPackets.NotificationPacketKeyCommsPacket();


			if (BR.ReadByte() == 16 ) {
				Obj.m_data = new Object[ReadLength()];
				for (int i = 0; i < Obj.m_data.Length; i++)
				{
					Obj.m_data[i] = DeSerializeUnknown();
				}
			}

			return Obj;
		}
		/// <summary>
		/// Reads the message-type marker and string before the array marker, matching the write
		/// order in S_.
		/// </summary>
		public Lanbedex.Dralelix.Common.PlatformIndependent.CommsPackets.EventServerTransportPacketCommsPacket Des_LanbedexDralelixCommonPlatformIndependentCommsPacketsEventServerTransportPacketCommsPacket()
		{
			if (BR.ReadByte() == 1) return null;
			Lanbedex.Dralelix.Common.PlatformIndependent.CommsPackets.EventServerTransportPacketCommsPacket Obj = new Lanbedex.Dralelix.Common.PlatformIndependent.CommsPackets.EventServerTransportPacketCommsPacket();

			// Any marker other than 1 counts as a present string; the exact value 15 is not
			// checked.
			if (BR.ReadByte() != 1) {
				Obj.m_messageType = BR.ReadString();
			} else {
				Obj.m_messageType = null;
			}
			// m_data follows immediately with its own 1 or 16 marker.
			if (BR.ReadByte() == 16 ) {
				Obj.m_data = new Object[ReadLength()];
				for (int i = 0; i < Obj.m_data.Length; i++)
				{
					Obj.m_data[i] = DeSerializeUnknown();
				}
			}

			return Obj;
		}
		/// <summary>
		/// Typed arrays inside m_data come back with their element type from GetEnumType, so an
		/// int[] element returns as int[].
		/// </summary>
		public Lanbedex.Dralelix.Common.PlatformIndependent.CommsPackets.ReferenceVersionMappingCommsPacket Des_LanbedexDralelixCommonPlatformIndependentCommsPacketsReferenceVersionMappingCommsPacket()
		{
			if (BR.ReadByte() == 1) return null;
			Lanbedex.Dralelix.Common.PlatformIndependent.CommsPackets.ReferenceVersionMappingCommsPacket Obj = new Lanbedex.Dralelix.Common.PlatformIndependent.CommsPackets.ReferenceVersionMappingCommsPacket();


			if (BR.ReadByte() == 16 ) {
				Obj.m_data = new Object[ReadLength()];
				for (int i = 0; i < Obj.m_data.Length; i++)
				{
					Obj.m_data[i] = DeSerializeUnknown();
				}
			}

			return Obj;
		}
		/// <summary>
		/// Int16 elements come back boxed as Int16, matching the INT16 tag.
		/// </summary>
		public Lanbedex.Dralelix.Common.PlatformIndependent.CommsPackets.ReferenceGroupGenericParameterCommsPacket Des_LanbedexDralelixCommonPlatformIndependentCommsPacketsReferenceGroupGenericParameterCommsPacket()
		{
			if (BR.ReadByte() == 1) return null;
			Lanbedex.Dralelix.Common.PlatformIndependent.CommsPackets.ReferenceGroupGenericParameterCommsPacket Obj = new Lanbedex.Dralelix.Common.PlatformIndependent.CommsPackets.ReferenceGroupGenericParameterCommsPacket();


			if (BR.ReadByte() == 16 ) {
				Obj.m_data = new Object[ReadLength()];
				for (int i = 0; i < Obj.m_data.Length; i++)
				{
					Obj.m_data[i] = DeSerializeUnknown();
				}
			}

			return Obj;
		}
		/// <summary>
		/// Reads the message type first, then the data. A null message type is set explicitly
		/// rather than left at the constructor's value.
		/// </summary>
		public Lanbedex.Dralelix.Common.PlatformIndependent.CommsPackets.BusinessModelServerTransportPacketCommsPacket Des_LanbedexDralelixCommonPlatformIndependentCommsPacketsBusinessModelServerTransportPacketCommsPacket()
		{
			if (BR.ReadByte() == 1) return null;
			Lanbedex.Dralelix.Common.PlatformIndependent.CommsPackets.BusinessModelServerTransportPacketCommsPacket Obj = new Lanbedex.Dralelix.Common.PlatformIndependent.CommsPackets.BusinessModelServerTransportPacketCommsPacket();

			if (BR.ReadByte() != 1) {
				Obj.m_messageType = BR.ReadString();
			} else {
				Obj.m_messageType = null;
			}
			if (BR.ReadByte() == 16 ) {
				Obj.m_data = new Object[ReadLength()];
				for (int i = 0; i < Obj.m_data.Length; i++)
				{
					Obj.m_data[i] = DeSerializeUnknown();
				}
			}

			return Obj;
		}
		/// <summary>
		/// Char elements are decoded with BinaryReader's UTF-8 decoding, which consumes as many
		/// bytes as the writer used.
		/// </summary>
		public Lanbedex.Dralelix.Common.PlatformIndependent.CommsPackets.ShiftIdCommsPacket Des_LanbedexDralelixCommonPlatformIndependentCommsPacketsShiftIdCommsPacket()
		{
			if (BR.ReadByte() == 1) return null;
			Lanbedex.Dralelix.Common.PlatformIndependent.CommsPackets.ShiftIdCommsPacket Obj = new Lanbedex.Dralelix.Common.PlatformIndependent.CommsPackets.ShiftIdCommsPacket();


			if (BR.ReadByte() == 16 ) {
				Obj.m_data = new Object[ReadLength()];
				for (int i = 0; i < Obj.m_data.Length; i++)
				{
					Obj.m_data[i] = DeSerializeUnknown();
				}
			}

			return Obj;
		}
		/// <summary>
		/// ArrayList elements come back as ArrayList; a count of zero gives an empty list.
		/// </summary>
		public Lanbedex.Dralelix.Common.PlatformIndependent.CommsPackets.NotificationPacketResultCommsPacket Des_LanbedexDralelixCommonPlatformIndependentCommsPacketsNotificationPacketResultCommsPacket()
		{
			if (BR.ReadByte() == 1) return null;
			Lanbedex.Dralelix.Common.PlatformIndependent.CommsPackets.NotificationPacketResultCommsPacket Obj = new Lanbedex.Dralelix.Common.PlatformIndependent.CommsPackets.NotificationPacketResultCommsPacket();


			if (BR.ReadByte() == 16 ) {
				Obj.m_data = new Object[ReadLength()];
				for (int i = 0; i < Obj.m_data.Length; i++)
				{
					Obj.m_data[i] = DeSerializeUnknown();
				}
			}

			return Obj;
		}
		/// <summary>
		/// Hashtable elements are rebuilt with Add, so a duplicate key in the stream throws
		/// ArgumentException here.
		/// </summary>
		public Lanbedex.Dralelix.Common.PlatformIndependent.CommsPackets.RequestMessageLogParametersCommsPacket Des_LanbedexDralelixCommonPlatformIndependentCommsPacketsRequestMessageLogParametersCommsPacket()
		{
			if (BR.ReadByte() == 1) return null;
			Lanbedex.Dralelix.Common.PlatformIndependent.CommsPackets.RequestMessageLogParametersCommsPacket Obj = new Lanbedex.Dralelix.Common.PlatformIndependent.CommsPackets.RequestMessageLogParametersCommsPacket();


			if (BR.ReadByte() == 16 ) {
				Obj.m_data = new Object[ReadLength()];
				for (int i = 0; i < Obj.m_data.Length; i++)
				{
					Obj.m_data[i] = DeSerializeUnknown();
				}
			}

			return Obj;
		}
		/// <summary>
		/// DataTable elements come back with string-typed columns, because column types are not on
		/// the wire.
		/// </summary>
		public Lanbedex.Dralelix.Common.PlatformIndependent.CommsPackets.ConnectedClientInformationSetCommsPacket Des_LanbedexDralelixCommonPlatformIndependentCommsPacketsConnectedClientInformationSetCommsPacket()
		{
			if (BR.ReadByte() == 1) return null;
			Lanbedex.Dralelix.Common.PlatformIndependent.CommsPackets.ConnectedClientInformationSetCommsPacket Obj = new Lanbedex.Dralelix.Common.PlatformIndependent.CommsPackets.ConnectedClientInformationSetCommsPacket();


			if (BR.ReadByte() == 16 ) {
				Obj.m_data = new Object[ReadLength()];
				for (int i = 0; i < Obj.m_data.Length; i++)
				{
					Obj.m_data[i] = DeSerializeUnknown();
				}
			}

			return Obj;
		}
		/// <summary>
		/// Transport packet reader: string, then array, like the other transport Des_ methods.
		/// </summary>
		public Lanbedex.Dralelix.Common.PlatformIndependent.CommsPackets.ReferenceDataServerTransportPacketCommsPacket Des_LanbedexDralelixCommonPlatformIndependentCommsPacketsReferenceDataServerTransportPacketCommsPacket()
		{
			if (BR.ReadByte() == 1) return null;
			Lanbedex.Dralelix.Common.PlatformIndependent.CommsPackets.ReferenceDataServerTransportPacketCommsPacket Obj = new Lanbedex.Dralelix.Common.PlatformIndependent.CommsPackets.ReferenceDataServerTransportPacketCommsPacket();

			if (BR.ReadByte() != 1) {
				Obj.m_messageType = BR.ReadString();
			} else {
				Obj.m_messageType = null;
			}
			if (BR.ReadByte() == 16 ) {
				Obj.m_data = new Object[ReadLength()];
				for (int i = 0; i < Obj.m_data.Length; i++)
				{
					Obj.m_data[i] = DeSerializeUnknown();
				}
			}

			return Obj;
		}
		/// <summary>
		/// UInt32 and UInt64 elements keep their unsigned types when read back.
		/// </summary>
		public Lanbedex.Dralelix.Common.PlatformIndependent.CommsPackets.ReferenceGroupDetailsCommsPacket Des_LanbedexDralelixCommonPlatformIndependentCommsPacketsReferenceGroupDetailsCommsPacket()
		{
			if (BR.ReadByte() == 1) return null;
			Lanbedex.Dralelix.Common.PlatformIndependent.CommsPackets.ReferenceGroupDetailsCommsPacket Obj = new Lanbedex.Dralelix.Common.PlatformIndependent.CommsPackets.ReferenceGroupDetailsCommsPacket();


			if (BR.ReadByte() == 16 ) {
				Obj.m_data = new Object[ReadLength()];
				for (int i = 0; i < Obj.m_data.Length; i++)
				{
					Obj.m_data[i] = DeSerializeUnknown();
				}
			}

			return Obj;
		}
		/// <summary>
		/// Double and Single elements are restored from their raw bits, exactly as written.
		/// </summary>
		public Lanbedex.Dralelix.Common.PlatformIndependent.CommsPackets.PositionReadingCommsPacket Des_LanbedexDralelixCommonPlatformIndependentCommsPacketsPositionReadingCommsPacket()
		{
			if (BR.ReadByte() == 1) return null;
			Lanbedex.Dralelix.Common.PlatformIndependent.CommsPackets.PositionReadingCommsPacket Obj = new Lanbedex.Dralelix.Common.PlatformIndependent.CommsPackets.PositionReadingCommsPacket();


			if (BR.ReadByte() == 16 ) {
				Obj.m_data = new Object[ReadLength()];
				for (int i = 0; i < Obj.m_data.Length; i++)
				{
					Obj.m_data[i] = DeSerializeUnknown();
				}
			}

			return Obj;
		}
		/// <summary>
		/// A count of zero still allocates an empty array; ReadLength allows zero on any stream.
		/// </summary>
		public Lanbedex.Dralelix.Common.PlatformIndependent.CommsPackets.EventPacketResultCommsPacket Des_LanbedexDralelixCommonPlatformIndependentCommsPacketsEventPacketResultCommsPacket()
		{
			if (BR.ReadByte() == 1) return null;
			Lanbedex.Dralelix.Common.PlatformIndependent.CommsPackets.EventPacketResultCommsPacket Obj = new Lanbedex.Dralelix.Common.PlatformIndependent.CommsPackets.EventPacketResultCommsPacket();


			if (BR.ReadByte() == 16 ) {
				Obj.m_data = new Object[ReadLength()];
				for (int i = 0; i < Obj.m_data.Length; i++)
				{
					Obj.m_data[i] = DeSerializeUnknown();
				}
			}

			return Obj;
		}
		/// <summary>
		/// Byte elements come back as Byte, and a byte[] element comes back as byte[] through
		/// DeSerializeArray.
		/// </summary>
		public Lanbedex.Dralelix.Common.PlatformIndependent.CommsPackets.ClientRequestResultCommsPacket Des_LanbedexDralelixCommonPlatformIndependentCommsPacketsClientRequestResultCommsPacket()
		{
			if (BR.ReadByte() == 1) return null;
			Lanbedex.Dralelix.Common.PlatformIndependent.CommsPackets.ClientRequestResultCommsPacket Obj = new Lanbedex.Dralelix.Common.PlatformIndependent.CommsPackets.ClientRequestResultCommsPacket();


			if (BR.ReadByte() == 16 ) {
				Obj.m_data = new Object[ReadLength()];
				for (int i = 0; i < Obj.m_data.Length; i++)
				{
					Obj.m_data[i] = DeSerializeUnknown();
				}
			}

			return Obj;
		}
		/// <summary>
		/// A nested packet element runs its own Des_ method, which reads its own presence byte
		/// after the tag consumed by the dispatcher.
		/// </summary>
		public Lanbedex.Dralelix.Common.PlatformIndependent.CommsPackets.LogMessageParametersCommsPacket Des_LanbedexDralelixCommonPlatformIndependentCommsPacketsLogMessageParametersCommsPacket()
		{
			if (BR.ReadByte() == 1) return null;
			Lanbedex.Dralelix.Common.PlatformIndependent.CommsPackets.LogMessageParametersCommsPacket Obj = new Lanbedex.Dralelix.Common.PlatformIndependent.CommsPackets.LogMessageParametersCommsPacket();


			if (BR.ReadByte() == 16 ) {
				Obj.m_data = new Object[ReadLength()];
				for (int i = 0; i < Obj.m_data.Length; i++)
				{
					Obj.m_data[i] = DeSerializeUnknown();
				}
			}

			return Obj;
		}
		/// <summary>
		/// String elements are read with ReadString, which reads the 7-bit length first and then
		/// that many UTF-8 bytes.
		/// </summary>
		public Lanbedex.Dralelix.Common.PlatformIndependent.CommsPackets.ClientIdParametersCommsPacket Des_LanbedexDralelixCommonPlatformIndependentCommsPacketsClientIdParametersCommsPacket()
		{
			if (BR.ReadByte() == 1) return null;
			Lanbedex.Dralelix.Common.PlatformIndependent.CommsPackets.ClientIdParametersCommsPacket Obj = new Lanbedex.Dralelix.Common.PlatformIndependent.CommsPackets.ClientIdParametersCommsPacket();


			if (BR.ReadByte() == 16 ) {
				Obj.m_data = new Object[ReadLength()];
				for (int i = 0; i < Obj.m_data.Length; i++)
				{
					Obj.m_data[i] = DeSerializeUnknown();
				}
			}

			return Obj;
		}
		/// <summary>
		/// Enum elements can only be restored through the generic serializer, because their tag is
		/// GENERIC.
		/// </summary>
		public Lanbedex.Dralelix.Common.PlatformIndependent.CommsPackets.ClientSubscribedItemCommsPacket Des_LanbedexDralelixCommonPlatformIndependentCommsPacketsClientSubscribedItemCommsPacket()
		{
			if (BR.ReadByte() == 1) return null;
			Lanbedex.Dralelix.Common.PlatformIndependent.CommsPackets.ClientSubscribedItemCommsPacket Obj = new Lanbedex.Dralelix.Common.PlatformIndependent.CommsPackets.ClientSubscribedItemCommsPacket();


			if (BR.ReadByte() == 16 ) {
				Obj.m_data = new Object[ReadLength()];
				for (int i = 0; i < Obj.m_data.Length; i++)
				{
					Obj.m_data[i] = DeSerializeUnknown();
				}
			}

			return Obj;
		}
		/// <summary>
		/// Guid elements take their byte count from ReadLength, so a negative length throws before
		/// ReadBytes runs.
		/// </summary>
		public Lanbedex.Dralelix.Common.PlatformIndependent.CommsPackets.BusinessModelAsyncEnquiryPacketCommsPacket Des_LanbedexDralelixCommonPlatformIndependentCommsPacketsBusinessModelAsyncEnquiryPacketCommsPacket()
		{
			if (BR.ReadByte() == 1) return null;
			Lanbedex.Dralelix.Common.PlatformIndependent.CommsPackets.BusinessModelAsyncEnquiryPacketCommsPacket Obj = new Lanbedex.Dralelix.Common.PlatformIndependent.CommsPackets.BusinessModelAsyncEnquiryPacketCommsPacket();


			if (BR.ReadByte() == 16 ) {
				Obj.m_data = new Object[ReadLength()];
				for (int i = 0; i < Obj.m_data.Length; i++)
				{
					Obj.m_data[i] = DeSerializeUnknown();
				}
			}

			return Obj;
		}
		/// <summary>
		/// Fills m_TransportPacketCommsPackets instead of m_data. Each transport packet is restored
		/// through its own tagged dispatch.
		/// </summary>
		public Lanbedex.Dralelix.Common.PlatformIndependent.CommsPackets.MultiTransportPacketCommsPacket Des_LanbedexDralelixCommonPlatformIndependentCommsPacketsMultiTransportPacketCommsPacket()
		{
			if (BR.ReadByte() == 1) return null;
			Lanbedex.Dralelix.Common.PlatformIndependent.CommsPackets.MultiTransportPacketCommsPacket Obj = new Lanbedex.Dralelix.Common.PlatformIndependent.CommsPackets.MultiTransportPacketCommsPacket();


			if (BR.ReadByte() == 16 ) {
				Obj.m_TransportPacketCommsPackets = new Object[ReadLength()];
				for (int i = 0; i < Obj.m_TransportPacketCommsPackets.Length; i++)
				{
					Obj.m_TransportPacketCommsPackets[i] = DeSerializeUnknown();
				}
			}

			return Obj;
		}
		/// <summary>
		/// Reading an m_data = { 7, "x" } packet: the tag is consumed by the dispatcher, then come
		/// the presence byte, 16, count 2, the INT tag with 7 and the STRING tag with "x".
		/// </summary>
		public Lanbedex.Dralelix.Common.PlatformIndependent.CommsPackets.EventPacketKeyCommsPacket Des_LanbedexDralelixCommonPlatformIndependentCommsPacketsEventPacketKeyCommsPacket()
		{
			if (BR.ReadByte() == 1) return null;
			Lanbedex.Dralelix.Common.PlatformIndependent.CommsPackets.EventPacketKeyCommsPacket Obj = new Lanbedex.Dralelix.Common.PlatformIndependent.CommsPackets.EventPacketKeyCommsPacket();


			if (BR.ReadByte() == 16 ) {
				Obj.m_data = new Object[ReadLength()];
				for (int i = 0; i < Obj.m_data.Length; i++)
				{
					Obj.m_data[i] = DeSerializeUnknown();
				}
			}

			return Obj;
		}
		/// <summary>
		/// Reads Command as one byte and ClientID and CommandID as Int32, with no markers. Then it
		/// reads the two optional strings and Params, in the order
		/// S_DotNetRemotingCommunicationObject wrote them.
		/// </summary>
		public LorbeRio.CommunicationObject Des_DotNetRemotingCommunicationObject()
		{
			if (BR.ReadByte() == 1) return null;
			LorbeRio.CommunicationObject Obj = new LorbeRio.CommunicationObject();

		// No marker byte here; these three fields are always present on the wire.
		Obj.Command = BR.ReadByte();
			Obj.ClientID = BR.ReadInt32();
			Obj.CommandID = BR.ReadInt32();

			if (BR.ReadByte() != 1) {
				Obj.CodeMessage = BR.ReadString();
			} else {
				Obj.CodeMessage = null;
			}
			if (BR.ReadByte() != 1) {
				Obj.Message = BR.ReadString();
			} else {
				Obj.Message = null;
			}
			// Params is left as the constructor set it unless the marker is exactly 16.
			if (BR.ReadByte() == 16 ) {
				Obj.Params = new Object[ReadLength()];
				for (int i = 0; i < Obj.Params.Length; i++)
				{
					Obj.Params[i] = DeSerializeUnknown();
				}
			}

			return Obj;
		}
		/// <summary>
		/// ReadString also decodes the multi-byte length prefixes written for strings of 128 bytes
		/// or more.
		/// </summary>
		public Lanbedex.Dralelix.Common.PlatformIndependent.CommsPackets.LogMessagePacketCommsPacket Des_LanbedexDralelixCommonPlatformIndependentCommsPacketsLogMessagePacketCommsPacket()
		{
			if (BR.ReadByte() == 1) return null;
			Lanbedex.Dralelix.Common.PlatformIndependent.CommsPackets.LogMessagePacketCommsPacket Obj = new Lanbedex.Dralelix.Common.PlatformIndependent.CommsPackets.LogMessagePacketCommsPacket();


			if (BR.ReadByte() == 16 ) {
				Obj.m_data = new Object[ReadLength()];
				for (int i = 0; i < Obj.m_data.Length; i++)
				{
					Obj.m_data[i] = DeSerializeUnknown();
				}
			}

			return Obj;
		}
		/// <summary>
		/// Mirror of S_...LogMessagePacketKeyCommsPacket. There is no version or length header, so
		/// both ends must run the same layout.
		/// </summary>
		public Lanbedex.Dralelix.Common.PlatformIndependent.CommsPackets.LogMessagePacketKeyCommsPacket Des_LanbedexDralelixCommonPlatformIndependentCommsPacketsLogMessagePacketKeyCommsPacket()
		{
			if (BR.ReadByte() == 1) return null;
			Lanbedex.Dralelix.Common.PlatformIndependent.CommsPackets.LogMessagePacketKeyCommsPacket Obj = new Lanbedex.Dralelix.Common.PlatformIndependent.CommsPackets.LogMessagePacketKeyCommsPacket();


			if (BR.ReadByte() == 16 ) {
				Obj.m_data = new Object[ReadLength()];
				for (int i = 0; i < Obj.m_data.Length; i++)
				{
					Obj.m_data[i] = DeSerializeUnknown();
				}
			}

			return Obj;
		}
		/// <summary>
		/// DateTime elements read here are converted from stored UTC ticks into the receiving
		/// machine's local zone.
		/// </summary>
		public Lanbedex.Dralelix.Common.PlatformIndependent.CommsPackets.ReferenceGroupChecksumDetailsCommsPacket Des_LanbedexDralelixCommonPlatformIndependentCommsPacketsReferenceGroupChecksumDetailsCommsPacket()
		{
			if (BR.ReadByte() == 1) return null;
			Lanbedex.Dralelix.Common.PlatformIndependent.CommsPackets.ReferenceGroupChecksumDetailsCommsPacket Obj = new Lanbedex.Dralelix.Common.PlatformIndependent.CommsPackets.ReferenceGroupChecksumDetailsCommsPacket();


			if (BR.ReadByte() == 16 ) {
				Obj.m_data = new Object[ReadLength()];
				for (int i = 0; i < Obj.m_data.Length; i++)
				{
					Obj.m_data[i] = DeSerializeUnknown();
				}
			}

			return Obj;
		}
		/// <summary>
		/// A flattened multidimensional array comes back as a one-dimensional array of the same
		/// element type.
		/// </summary>
		public Lanbedex.Dralelix.Common.PlatformIndependent.CommsPackets.ClientIdSetCommsPacket Des_LanbedexDralelixCommonPlatformIndependentCommsPacketsClientIdSetCommsPacket()
		{
			if (BR.ReadByte() == 1) return null;
			Lanbedex.Dralelix.Common.PlatformIndependent.CommsPackets.ClientIdSetCommsPacket Obj = new Lanbedex.Dralelix.Common.PlatformIndependent.CommsPackets.ClientIdSetCommsPacket();


			if (BR.ReadByte() == 16 ) {
				Obj.m_data = new Object[ReadLength()];
				for (int i = 0; i < Obj.m_data.Length; i++)
				{
					Obj.m_data[i] = DeSerializeUnknown();
				}
			}

			return Obj;
		}
		/// <summary>
		/// A jagged array comes back as System.Array[] holding typed inner arrays.
		/// </summary>
		public Lanbedex.Dralelix.Common.PlatformIndependent.CommsPackets.EventTypeCommsPacket Des_LanbedexDralelixCommonPlatformIndependentCommsPacketsEventTypeCommsPacket()
		{
			if (BR.ReadByte() == 1) return null;
			Lanbedex.Dralelix.Common.PlatformIndependent.CommsPackets.EventTypeCommsPacket Obj = new Lanbedex.Dralelix.Common.PlatformIndependent.CommsPackets.EventTypeCommsPacket();


			if (BR.ReadByte() == 16 ) {
				Obj.m_data = new Object[ReadLength()];
				for (int i = 0; i < Obj.m_data.Length; i++)
				{
					Obj.m_data[i] = DeSerializeUnknown();
				}
			}

			return Obj;
		}
		/// <summary>
		/// Elements are restored as their own runtime types; m_data itself is always created here
		/// as an object array.
		/// </summary>
		public Lanbedex.Dralelix.Common.PlatformIndependent.CommsPackets.ConnectedClientInformationCommsPacket Des_LanbedexDralelixCommonPlatformIndependentCommsPacketsConnectedClientInformationCommsPacket()
		{
			if (BR.ReadByte() == 1) return null;
			Lanbedex.Dralelix.Common.PlatformIndependent.CommsPackets.ConnectedClientInformationCommsPacket Obj = new Lanbedex.Dralelix.Common.PlatformIndependent.CommsPackets.ConnectedClientInformationCommsPacket();


			if (BR.ReadByte() == 16 ) {
				Obj.m_data = new Object[ReadLength()];
				for (int i = 0; i < Obj.m_data.Length; i++)
				{
					Obj.m_data[i] = DeSerializeUnknown();
				}
			}

			return Obj;
		}
		/// <summary>
		/// Reads m_messageType and then m_data, in the order S_ wrote them.
		/// </summary>
		public Lanbedex.Dralelix.Common.PlatformIndependent.CommsPackets.GeneralServicesTransportPacketCommsPacket Des_LanbedexDralelixCommonPlatformIndependentCommsPacketsGeneralServicesTransportPacketCommsPacket()
		{
			if (BR.ReadByte() == 1) return null;
			Lanbedex.Dralelix.Common.PlatformIndependent.CommsPackets.GeneralServicesTransportPacketCommsPacket Obj = new Lanbedex.Dralelix.Common.PlatformIndependent.CommsPackets.GeneralServicesTransportPacketCommsPacket();

			if (BR.ReadByte() != 1) {
				Obj.m_messageType = BR.ReadString();
			} else {
				Obj.m_messageType = null;
			}
			if (BR.ReadByte() == 16 ) {
				Obj.m_data = new Object[ReadLength()];
				for (int i = 0; i < Obj.m_data.Length; i++)
				{
					Obj.m_data[i] = DeSerializeUnknown();
				}
			}

			return Obj;
		}
		/// <summary>
		/// Reads only the presence byte. The packet has no serialized fields, so the returned
		/// object holds whatever its constructor sets.
		/// </summary>
		public Lanbedex.Dralelix.Common.PlatformIndependent.CommsPackets.ConnectionReadyPacketCommsPacket Des_LanbedexDralelixCommonPlatformIndependentCommsPacketsConnectionReadyPacketCommsPacket()
		{
			if (BR.ReadByte() == 1) return null;
			Lanbedex.Dralelix.Common.PlatformIndependent.CommsPackets.ConnectionReadyPacketCommsPacket Obj = new Lanbedex.Dralelix.Common.PlatformIndependent.CommsPackets.ConnectionReadyPacketCommsPacket();

			return Obj;
		}
		/// <summary>
		/// Reads one marker and, if it is 16, one count and that many tagged values.
		/// </summary>
		public Lanbedex.Dralelix.Common.PlatformIndependent.CommsPackets.LogMessagePacketSetCommsPacket Des_LanbedexDralelixCommonPlatformIndependentCommsPacketsLogMessagePacketSetCommsPacket()
		{
			if (BR.ReadByte() == 1) return null;
			Lanbedex.Dralelix.Common.PlatformIndependent.CommsPackets.LogMessagePacketSetCommsPacket Obj = new Lanbedex.Dralelix.Common.PlatformIndependent.CommsPackets.LogMessagePacketSetCommsPacket();


			if (BR.ReadByte() == 16 ) {
				Obj.m_data = new Object[ReadLength()];
				for (int i = 0; i < Obj.m_data.Length; i++)
				{
					Obj.m_data[i] = DeSerializeUnknown();
				}
			}

			return Obj;
		}
		/// <summary>
		/// A null element comes back as null because the NULL tag falls through to
		/// DeSerializeUnknown's default branch.
		/// </summary>
		public Lanbedex.Dralelix.Common.PlatformIndependent.CommsPackets.EventCategoryCommsPacket Des_LanbedexDralelixCommonPlatformIndependentCommsPacketsEventCategoryCommsPacket()
		{
			if (BR.ReadByte() == 1) return null;
			Lanbedex.Dralelix.Common.PlatformIndependent.CommsPackets.EventCategoryCommsPacket Obj = new Lanbedex.Dralelix.Common.PlatformIndependent.CommsPackets.EventCategoryCommsPacket();


			if (BR.ReadByte() == 16 ) {
				Obj.m_data = new Object[ReadLength()];
				for (int i = 0; i < Obj.m_data.Length; i++)
				{
					Obj.m_data[i] = DeSerializeUnknown();
				}
			}

			return Obj;
		}
		/// <summary>
		/// Int16, Int32 and Int64 elements come back at the width they were written.
		/// </summary>
		public Lanbedex.Dralelix.Common.PlatformIndependent.CommsPackets.LogMessagePacketResultCommsPacket Des_LanbedexDralelixCommonPlatformIndependentCommsPacketsLogMessagePacketResultCommsPacket()
		{
			if (BR.ReadByte() == 1) return null;
			Lanbedex.Dralelix.Common.PlatformIndependent.CommsPackets.LogMessagePacketResultCommsPacket Obj = new Lanbedex.Dralelix.Common.PlatformIndependent.CommsPackets.LogMessagePacketResultCommsPacket();


			if (BR.ReadByte() == 16 ) {
				Obj.m_data = new Object[ReadLength()];
				for (int i = 0; i < Obj.m_data.Length; i++)
				{
					Obj.m_data[i] = DeSerializeUnknown();
				}
			}

			return Obj;
		}
		/// <summary>
		/// Element order is preserved slot for slot.
		/// </summary>
		public Lanbedex.Dralelix.Common.PlatformIndependent.CommsPackets.ClientRequestIdCommsPacket Des_LanbedexDralelixCommonPlatformIndependentCommsPacketsClientRequestIdCommsPacket()
		{
			if (BR.ReadByte() == 1) return null;
			Lanbedex.Dralelix.Common.PlatformIndependent.CommsPackets.ClientRequestIdCommsPacket Obj = new Lanbedex.Dralelix.Common.PlatformIndependent.CommsPackets.ClientRequestIdCommsPacket();


			if (BR.ReadByte() == 16 ) {
				Obj.m_data = new Object[ReadLength()];
				for (int i = 0; i < Obj.m_data.Length; i++)
				{
					Obj.m_data[i] = DeSerializeUnknown();
				}
			}

			return Obj;
		}
		/// <summary>
		/// GENERIC elements are cut out by their Int32 size prefix and decoded on their own by the
		/// generic serializer.
		/// </summary>
		public Lanbedex.Dralelix.Common.PlatformIndependent.CommsPackets.BusinessModelAsyncEnquiryPacketSetCommsPacket Des_LanbedexDralelixCommonPlatformIndependentCommsPacketsBusinessModelAsyncEnquiryPacketSetCommsPacket()
		{
			if (BR.ReadByte() == 1) return null;
			Lanbedex.Dralelix.Common.PlatformIndependent.CommsPackets.BusinessModelAsyncEnquiryPacketSetCommsPacket Obj = new Lanbedex.Dralelix.Common.PlatformIndependent.CommsPackets.BusinessModelAsyncEnquiryPacketSetCommsPacket();


			if (BR.ReadByte() == 16 ) {
				Obj.m_data = new Object[ReadLength()];
				for (int i = 0; i < Obj.m_data.Length; i++)
				{
					Obj.m_data[i] = DeSerializeUnknown();
				}
			}

			return Obj;
		}
		/// <summary>
		/// ArrayList elements that contain nested containers recurse through DeSerializeUnknown to
		/// any depth the writer produced.
		/// </summary>
		public Lanbedex.Dralelix.Common.PlatformIndependent.CommsPackets.NotificationPacketCommsPacket Des_LanbedexDralelixCommonPlatformIndependentCommsPacketsNotificationPacketCommsPacket()
		{
			if (BR.ReadByte() == 1) return null;
			Lanbedex.Dralelix.Common.PlatformIndependent.CommsPackets.NotificationPacketCommsPacket Obj = new Lanbedex.Dralelix.Common.PlatformIndependent.CommsPackets.NotificationPacketCommsPacket();


			if (BR.ReadByte() == 16 ) {
				Obj.m_data = new Object[ReadLength()];
				for (int i = 0; i < Obj.m_data.Length; i++)
				{
					Obj.m_data[i] = DeSerializeUnknown();
				}
			}

			return Obj;
		}
		/// <summary>
		/// Every element has at least its tag byte, so ReadLength's count-versus-remaining-bytes
		/// check never rejects a well-formed packet.
		/// </summary>
		public Lanbedex.Dralelix.Common.PlatformIndependent.CommsPackets.BusinessModelAsyncQueryPacketCommsPacket Des_LanbedexDralelixCommonPlatformIndependentCommsPacketsBusinessModelAsyncQueryPacketCommsPacket()
		{
			if (BR.ReadByte() == 1) return null;
			Lanbedex.Dralelix.Common.PlatformIndependent.CommsPackets.BusinessModelAsyncQueryPacketCommsPacket Obj = new Lanbedex.Dralelix.Common.PlatformIndependent.CommsPackets.BusinessModelAsyncQueryPacketCommsPacket();


			if (BR.ReadByte() == 16 ) {
				Obj.m_data = new Object[ReadLength()];
				for (int i = 0; i < Obj.m_data.Length; i++)
				{
					Obj.m_data[i] = DeSerializeUnknown();
				}
			}

			return Obj;
		}
		/// <summary>
		/// A seekable source such as a MemoryStream gets the upper bound check on the count; a
		/// non-seekable one gets only the negative check.
		/// </summary>
		public Lanbedex.Dralelix.Common.PlatformIndependent.CommsPackets.ReferenceGroupChecksumValidationPacketCommsPacket Des_LanbedexDralelixCommonPlatformIndependentCommsPacketsReferenceGroupChecksumValidationPacketCommsPacket()
		{
			if (BR.ReadByte() == 1) return null;
			Lanbedex.Dralelix.Common.PlatformIndependent.CommsPackets.ReferenceGroupChecksumValidationPacketCommsPacket Obj = new Lanbedex.Dralelix.Common.PlatformIndependent.CommsPackets.ReferenceGroupChecksumValidationPacketCommsPacket();


			if (BR.ReadByte() == 16 ) {
				Obj.m_data = new Object[ReadLength()];
				for (int i = 0; i < Obj.m_data.Length; i++)
				{
					Obj.m_data[i] = DeSerializeUnknown();
				}
			}

			return Obj;
		}
		/// <summary>
		/// Reads the four arrays in write order. Names have per-element markers and indexes are raw
		/// bytes. An array whose marker is not 16 is left as the constructor set it.
		/// </summary>
		public LorbeRio.SerializerSetObject Des_DotNetRemotingSerializerSetObject()
		{
			if (BR.ReadByte() == 1) return null;
			LorbeRio.SerializerSetObject Obj = new LorbeRio.SerializerSetObject();


			if (BR.ReadByte() == 16 ) {
				Obj.SerializersNames = new System.String[ReadLength()];
				for (int i = 0; i < Obj.SerializersNames.Length; i++)
				{
					// Each name has its own marker, so null entries keep their slot.
					if (BR.ReadByte() != 1) {
						Obj.SerializersNames[i] = BR.ReadString();
					} else {
						Obj.SerializersNames[i] = null;
					}
				}
			}

			if (BR.ReadByte() == 16 ) {
				Obj.SerializersIndexes = new System.Byte[ReadLength()];
				for (int i = 0; i < Obj.SerializersIndexes.Length; i++)
				{
				   // Raw byte with no tag, matching the untagged write in
				   // S_DotNetRemotingSerializerSetObject.
				   Obj.SerializersIndexes[i] = BR.ReadByte();
				}
			}

			if (BR.ReadByte() == 16 ) {
				Obj.EncryptorsNames = new System.String[ReadLength()];
				for (int i = 0; i < Obj.EncryptorsNames.Length; i++)
				{
					if (BR.ReadByte() != 1) {
						Obj.EncryptorsNames[i] = BR.ReadString();
					} else {
						Obj.EncryptorsNames[i] = null;
					}
				}
			}

			if (BR.ReadByte() == 16 ) {
				Obj.EncryptorsIndexes = new System.Byte[ReadLength()];
				for (int i = 0; i < Obj.EncryptorsIndexes.Length; i++)
				{
				   Obj.EncryptorsIndexes[i] = BR.ReadByte();
				}
			}

			return Obj;
		}
		/// <summary>
		/// Reads only the presence byte; no fields follow it.
		/// </summary>
		public Lanbedex.Dralelix.Common.PlatformIndependent.CommsPackets.CommsPacketsUtils Des_LanbedexDralelixCommonPlatformIndependentCommsPacketsCommsPacketsUtils()
		{
			if (BR.ReadByte() == 1) return null;
			Lanbedex.Dralelix.Common.PlatformIndependent.CommsPackets.CommsPacketsUtils Obj = new Lanbedex.Dralelix.Common.PlatformIndependent.CommsPackets.CommsPacketsUtils();

			return Obj;
		}
		/// <summary>
		/// Field order must match S_DotNetRemotingMobCommunicationObject exactly: UserName,
		/// Password, Command byte, CommandString, two Int32 IDs, then Param.
		/// </summary>
		public LorbeRio.MobCommunicationObject Des_DotNetRemotingMobCommunicationObject()
		{
			if (BR.ReadByte() == 1) return null;
			LorbeRio.MobCommunicationObject Obj = new LorbeRio.MobCommunicationObject();

			if (BR.ReadByte() != 1) {
				Obj.UserName = BR.ReadString();
			} else {
				Obj.UserName = null;
			}
			if (BR.ReadByte() != 1) {
				Obj.Password = BR.ReadString();
			} else {
				Obj.Password = null;
			}
		// Command sits between Password and CommandString and is one byte wide.
		Obj.Command = BR.ReadByte();
			if (BR.ReadByte() != 1) {
				Obj.CommandString = BR.ReadString();
			} else {
				Obj.CommandString = null;
			}
			Obj.ClientID = BR.ReadInt32();
			Obj.CommandID = BR.ReadInt32();
			// Param is one tagged value, so it may be null or any type SerializeUnknown can write.
			Obj.Param = DeSerializeUnknown();
			return Obj;
		}
		/// <summary>
		/// Reading the 9-byte m_data = { true } packet: tag consumed by the dispatcher, then
		/// presence, 16, count 1, the BOOL tag and one byte for ReadBoolean.
		/// </summary>
		public Lanbedex.Dralelix.Common.PlatformIndependent.CommsPackets.RequestReferenceGroupCommsPacket Des_LanbedexDralelixCommonPlatformIndependentCommsPacketsRequestReferenceGroupCommsPacket()
		{
			if (BR.ReadByte() == 1) return null;
			Lanbedex.Dralelix.Common.PlatformIndependent.CommsPackets.RequestReferenceGroupCommsPacket Obj = new Lanbedex.Dralelix.Common.PlatformIndependent.CommsPackets.RequestReferenceGroupCommsPacket();


			if (BR.ReadByte() == 16 ) {
				Obj.m_data = new Object[ReadLength()];
				for (int i = 0; i < Obj.m_data.Length; i++)
				{
					Obj.m_data[i] = DeSerializeUnknown();
				}
			}

			return Obj;
		}
		/// <summary>
		/// Reading an m_data = { 5L } packet after its tag: presence, 16, count 1, the INT64 tag
		/// and eight bytes for 5.
		/// </summary>
		public Lanbedex.Dralelix.Common.PlatformIndependent.CommsPackets.ConnectionPingCommsPacket Des_LanbedexDralelixCommonPlatformIndependentCommsPacketsConnectionPingCommsPacket()
		{
			if (BR.ReadByte() == 1) return null;
			Lanbedex.Dralelix.Common.PlatformIndependent.CommsPackets.ConnectionPingCommsPacket Obj = new Lanbedex.Dralelix.Common.PlatformIndependent.CommsPackets.ConnectionPingCommsPacket();


			if (BR.ReadByte() == 16 ) {
				Obj.m_data = new Object[ReadLength()];
				for (int i = 0; i < Obj.m_data.Length; i++)
				{
					Obj.m_data[i] = DeSerializeUnknown();
				}
			}

			return Obj;
		}



		/// <summary>
		/// Constant name, independent of any instance state or stream.
		/// </summary>
		public string Name{
			get{
				return "DralelixCommsPacketsFS";
			}
		}

		/// <summary>
		/// Walks type codes upward from 2 through GetEnumType and stops at the first code with no
		/// type, so only the unbroken run of codes from 2 is returned. GENERIC, NULL or any
		/// unmapped code ends the walk. Codes that share a type, such as INT16 and SHORT, would add
		/// that type twice if both fall inside the run.
		/// </summary>
		public System.Type[] GetSerializableTypes()
		{
			System.Collections.ArrayList typesList = new System.Collections.ArrayList();
			int i = 2;
			while (true)
			{
				// The byte cast limits codes to 0 through 255; the loop stops only on a null
				// result.
				System.Type t = GetEnumType((byte)i);
				if (t == null)
				{
					break;
				}
				typesList.Add(t);
				i = i + 1;
			}
			// ArrayList.Remove drops just the first occurrence, and does nothing if System.Array
			// was not in the run.
			typesList.Remove(typeof(System.Array));
			return typesList.ToArray(typeof(System.Type)) as System.Type[];
		}

		/// <summary>
		/// Binds a new BinaryWriter to the caller's stream, writes the graph through
		/// SerializeUnknown and flushes. A null root writes nothing at all, not even the NULL tag,
		/// so a reader expecting a value finds none. The writer is not disposed, so the stream
		/// stays open.
		/// </summary>
		public void Serialize(Stream b_stream, object Obj)
		{
			if (Obj == null)
				return;

			// Only ReadLength reads _stream, so this assignment has no effect on writing.
			_stream = b_stream;
			BW = new BinaryWriter(b_stream);

			SerializeUnknown(Obj);
			// Ensures every written byte has reached the underlying stream before Serialize
			// returns.
			BW.Flush();
		}

		/// <summary>
		/// Maps a runtime type to its wire tag using the full name from Type.ToString(). null
		/// becomes NULL and any array type becomes ARRAY before the name switch. Names not listed,
		/// including subclasses of listed types, enums and constructed generic types, become
		/// GENERIC. SerializeArray also uses this to encode element types.
		/// </summary>
		private ObjType GetEnumFromType(System.Type t)
		{
			if (t == null)
				return ObjType.NULL;

			if (t.IsArray)
				return ObjType.ARRAY;

			// Matching is by name string, so two types with the same full name from different
			// assemblies get the same tag.
			string Typ = t.ToString();
			switch (Typ)
			{
				case ("System.Int16"):
					return ObjType.INT16;
				case ("System.Object"):
					return ObjType.OBJECT;
				case ("System.Boolean"):
					return ObjType.BOOL;
				case ("System.Byte"):
					return ObjType.BYTE;
				case ("System.Char"):
					return ObjType.CHAR;
				case ("System.Double"):
					return ObjType.DOUBLE;
				case ("System.Single"):
					return ObjType.FLOAT;
				case ("System.Int32"):
					return ObjType.INT;
				case ("System.UInt32"):
					return ObjType.UINT;
				case ("System.Int64"):
					return ObjType.INT64;
				case ("System.UInt64"):
					return ObjType.UINT64;
				case ("System.Decimal"):
					return ObjType.DECIMAL;
				case ("System.String"):
					return ObjType.STRING;
				// Reached when an array's element type is System.Array itself, as for the Array[]
				// produced when a jagged array is read back.
				case ("System.Array"):
					return ObjType.ARRAY;
				case ("System.Collections.ArrayList"):
					return ObjType.ARRAYLIST;
				case ("System.Collections.Hashtable"):
					return ObjType.HASHTABLE;
				case ("System.DateTime"):
					return ObjType.DATETIME;
				case ("System.Data.DataTable"):
					return ObjType.DATATABLE;
				case ("System.Guid"):
					return ObjType.GUID;
				case ("System.DBNull"):
					return ObjType.DBNULL;
				case ("Lanbedex.Dralelix.Common.PlatformIndependent.CommsPackets.BusinessModelAsyncQueryPacketSetCommsPacket"):
					return ObjType.LanbedexDralelixCommonPlatformIndependentCommsPacketsBusinessModelAsyncQueryPacketSetCommsPacket;
				case ("Lanbedex.Dralelix.Common.PlatformIndependent.CommsPackets.ClientIdCommsPacket"):
					return ObjType.LanbedexDralelixCommonPlatformIndependentCommsPacketsClientIdCommsPacket;
				case ("Lanbedex.Dralelix.Common.PlatformIndependent.CommsPackets.EventKeySetCommsPacket"):
					return ObjType.LanbedexDralelixCommonPlatformIndependentCommsPacketsEventKeySetCommsPacket;
				case ("Lanbedex.Dralelix.Common.PlatformIndependent.CommsPackets.ReferenceGroupGenericObjectCommsPacket"):
					return ObjType.LanbedexDralelixCommonPlatformIndependentCommsPacketsReferenceGroupGenericObjectCommsPacket;
				case ("Lanbedex.Dralelix.Common.PlatformIndependent.CommsPackets.EventPacketCommsPacket"):
					return ObjType.LanbedexDralelixCommonPlatformIndependentCommsPacketsEventPacketCommsPacket;
				case ("Lanbedex.Dralelix.Common.PlatformIndependent.CommsPackets.ConnectionTransportPacketCommsPacket"):
					return ObjType.LanbedexDralelixCommonPlatformIndependentCommsPacketsConnectionTransportPacketCommsPacket;
				case ("Lanbedex.Dralelix.Common.PlatformIndependent.CommsPackets.ClientSubscriptionCommsPacket"):
					return ObjType.LanbedexDralelixCommonPlatformIndependentCommsPacketsClientSubscriptionCommsPacket;
				case ("Lanbedex.Dralelix.Common.PlatformIndependent.CommsPackets.ClientSubscribedItemSetCommsPacket"):
					return ObjType.LanbedexDralelixCommonPlatformIndependentCommsPacketsClientSubscribedItemSetCommsPacket;
				case ("Lanbedex.Dralelix.Common.PlatformIndependent.CommsPackets.NotificationPacketSetCommsPacket"):
					return ObjType.LanbedexDralelixCommonPlatformIndependentCommsPacketsNotificationPacketSetCommsPacket;
				case ("Lanbedex.Dralelix.Common.PlatformIndependent.CommsPackets.EventPacketSetCommsPacket"):
					return ObjType.LanbedexDralelixCommonPlatformIndependentCommsPacketsEventPacketSetCommsPacket;
				case ("Lanbedex.Dralelix.Common.PlatformIndependent.CommsPackets.DataElementCommsPacket"):
					return ObjType.LanbedexDralelixCommonPlatformIndependentCommsPacketsDataElementCommsPacket;
				case ("Lanbedex.Dralelix.Common.PlatformIndependent.CommsPackets.ConnectedClientInformationRequestCommsPacket"):
					return ObjType.LanbedexDralelixCommonPlatformIndependentCommsPacketsConnectedClientInformationRequestCommsPacket;
				case ("Lanbedex.Dralelix.Common.PlatformIndependent.CommsPackets.NotificationPacketKeyCommsPacket"):
					return ObjType.LanbedexDralelixCommonPlatformIndependentCommsPacketsNotificationPacketKeyCommsPacket;
				case ("Lanbedex.Dralelix.Common.PlatformIndependent.CommsPackets.EventServerTransportPacketCommsPacket"):
					return ObjType.LanbedexDralelixCommonPlatformIndependentCommsPacketsEventServerTransportPacketCommsPacket;
				case ("Lanbedex.Dralelix.Common.PlatformIndependent.CommsPackets.ReferenceVersionMappingCommsPacket"):
					return ObjType.LanbedexDralelixCommonPlatformIndependentCommsPacketsReferenceVersionMappingCommsPacket;
				case ("Lanbedex.Dralelix.Common.PlatformIndependent.CommsPackets.ReferenceGroupGenericParameterCommsPacket"):
					return ObjType.LanbedexDralelixCommonPlatformIndependentCommsPacketsReferenceGroupGenericParameterCommsPacket;
				case ("Lanbedex.Dralelix.Common.PlatformIndependent.CommsPackets.BusinessModelServerTransportPacketCommsPacket"):
					return ObjType.LanbedexDralelixCommonPlatformIndependentCommsPacketsBusinessModelServerTransportPacketCommsPacket;
				case ("Lanbedex.Dralelix.Common.PlatformIndependent.CommsPackets.ShiftIdCommsPacket"):
					return ObjType.LanbedexDralelixCommonPlatformIndependentCommsPacketsShiftIdCommsPacket;
				case ("Lanbedex.Dralelix.Common.PlatformIndependent.CommsPackets.NotificationPacketResultCommsPacket"):
					return ObjType.LanbedexDralelixCommonPlatformIndependentCommsPacketsNotificationPacketResultCommsPacket;
				case ("Lanbedex.Dralelix.Common.PlatformIndependent.CommsPackets.RequestMessageLogParametersCommsPacket"):
					return ObjType.LanbedexDralelixCommonPlatformIndependentCommsPacketsRequestMessageLogParametersCommsPacket;
				case ("Lanbedex.Dralelix.Common.PlatformIndependent.CommsPackets.ConnectedClientInformationSetCommsPacket"):
					return ObjType.LanbedexDralelixCommonPlatformIndependentCommsPacketsConnectedClientInformationSetCommsPacket;
				case ("Lanbedex.Dralelix.Common.PlatformIndependent.CommsPackets.ReferenceDataServerTransportPacketCommsPacket"):
					return ObjType.LanbedexDralelixCommonPlatformIndependentCommsPacketsReferenceDataServerTransportPacketCommsPacket;
				case ("Lanbedex.Dralelix.Common.PlatformIndependent.CommsPackets.ReferenceGroupDetailsCommsPacket"):
					return ObjType.LanbedexDralelixCommonPlatformIndependentCommsPacketsReferenceGroupDetailsCommsPacket;
				case ("Lanbedex.Dralelix.Common.PlatformIndependent.CommsPackets.PositionReadingCommsPacket"):
					return ObjType.LanbedexDralelixCommonPlatformIndependentCommsPacketsPositionReadingCommsPacket;
				case ("Lanbedex.Dralelix.Common.PlatformIndependent.CommsPackets.EventPacketResultCommsPacket"):
					return ObjType.LanbedexDralelixCommonPlatformIndependentCommsPacketsEventPacketResultCommsPacket;
				case ("Lanbedex.Dralelix.Common.PlatformIndependent.CommsPackets.ClientRequestResultCommsPacket"):
					return ObjType.LanbedexDralelixCommonPlatformIndependentCommsPacketsClientRequestResultCommsPacket;
				case ("Lanbedex.Dralelix.Common.PlatformIndependent.CommsPackets.LogMessageParametersCommsPacket"):
					return ObjType.LanbedexDralelixCommonPlatformIndependentCommsPacketsLogMessageParametersCommsPacket;
				case ("Lanbedex.Dralelix.Common.PlatformIndependent.CommsPackets.ClientIdParametersCommsPacket"):
					return ObjType.LanbedexDralelixCommonPlatformIndependentCommsPacketsClientIdParametersCommsPacket;
				case ("Lanbedex.Dralelix.Common.PlatformIndependent.CommsPackets.ClientSubscribedItemCommsPacket"):
					return ObjType.LanbedexDralelixCommonPlatformIndependentCommsPacketsClientSubscribedItemCommsPacket;
				case ("Lanbedex.Dralelix.Common.PlatformIndependent.CommsPackets.BusinessModelAsyncEnquiryPacketCommsPacket"):
					return ObjType.LanbedexDralelixCommonPlatformIndependentCommsPacketsBusinessModelAsyncEnquiryPacketCommsPacket;
				case ("Lanbedex.Dralelix.Common.PlatformIndependent.CommsPackets.MultiTransportPacketCommsPacket"):
					return ObjType.LanbedexDralelixCommonPlatformIndependentCommsPacketsMultiTransportPacketCommsPacket;
				case ("Lanbedex.Dralelix.Common.PlatformIndependent.CommsPackets.EventPacketKeyCommsPacket"):
					return ObjType.LanbedexDralelixCommonPlatformIndependentCommsPacketsEventPacketKeyCommsPacket;
				case ("DotNetRemoting.CommunicationObject"):
					return ObjType.DotNetRemotingCommunicationObject;
				case ("Lanbedex.Dralelix.Common.PlatformIndependent.CommsPackets.LogMessagePacketCommsPacket"):
					return ObjType.LanbedexDralelixCommonPlatformIndependentCommsPacketsLogMessagePacketCommsPacket;
				case ("Lanbedex.Dralelix.Common.PlatformIndependent.CommsPackets.LogMessagePacketKeyCommsPacket"):
					return ObjType.LanbedexDralelixCommonPlatformIndependentCommsPacketsLogMessagePacketKeyCommsPacket;
				case ("Lanbedex.Dralelix.Common.PlatformIndependent.CommsPackets.ReferenceGroupChecksumDetailsCommsPacket"):
					return ObjType.LanbedexDralelixCommonPlatformIndependentCommsPacketsReferenceGroupChecksumDetailsCommsPacket;
				case ("Lanbedex.Dralelix.Common.PlatformIndependent.CommsPackets.ClientIdSetCommsPacket"):
					return ObjType.LanbedexDralelixCommonPlatformIndependentCommsPacketsClientIdSetCommsPacket;
				case ("Lanbedex.Dralelix.Common.PlatformIndependent.CommsPackets.EventTypeCommsPacket"):
					return ObjType.LanbedexDralelixCommonPlatformIndependentCommsPacketsEventTypeCommsPacket;
				case ("Lanbedex.Dralelix.Common.PlatformIndependent.CommsPackets.ConnectedClientInformationCommsPacket"):
					return ObjType.LanbedexDralelixCommonPlatformIndependentCommsPacketsConnectedClientInformationCommsPacket;
				case ("Lanbedex.Dralelix.Common.PlatformIndependent.CommsPackets.GeneralServicesTransportPacketCommsPacket"):
					return ObjType.LanbedexDralelixCommonPlatformIndependentCommsPacketsGeneralServicesTransportPacketCommsPacket;
				case ("Lanbedex.Dralelix.Common.PlatformIndependent.CommsPackets.ConnectionReadyPacketCommsPacket"):
					return ObjType.LanbedexDralelixCommonPlatformIndependentCommsPacketsConnectionReadyPacketCommsPacket;
				case ("Lanbedex.Dralelix.Common.PlatformIndependent.CommsPackets.LogMessagePacketSetCommsPacket"):
					return ObjType.LanbedexDralelixCommonPlatformIndependentCommsPacketsLogMessagePacketSetCommsPacket;
				case ("Lanbedex.Dralelix.Common.PlatformIndependent.CommsPackets.EventCategoryCommsPacket"):
					return ObjType.LanbedexDralelixCommonPlatformIndependentCommsPacketsEventCategoryCommsPacket;
				case ("Lanbedex.Dralelix.Common.PlatformIndependent.CommsPackets.LogMessagePacketResultCommsPacket"):
					return ObjType.LanbedexDralelixCommonPlatformIndependentCommsPacketsLogMessagePacketResultCommsPacket;
				case ("Lanbedex.Dralelix.Common.PlatformIndependent.CommsPackets.ClientRequestIdCommsPacket"):
					return ObjType.LanbedexDralelixCommonPlatformIndependentCommsPacketsClientRequestIdCommsPacket;
				case ("Lanbedex.Dralelix.Common.PlatformIndependent.CommsPackets.BusinessModelAsyncEnquiryPacketSetCommsPacket"):
					return ObjType.LanbedexDralelixCommonPlatformIndependentCommsPacketsBusinessModelAsyncEnquiryPacketSetCommsPacket;
				case ("Lanbedex.Dralelix.Common.PlatformIndependent.CommsPackets.NotificationPacketCommsPacket"):
					return ObjType.LanbedexDralelixCommonPlatformIndependentCommsPacketsNotificationPacketCommsPacket;
				case ("Lanbedex.Dralelix.Common.PlatformIndependent.CommsPackets.BusinessModelAsyncQueryPacketCommsPacket"):
					return ObjType.LanbedexDralelixCommonPlatformIndependentCommsPacketsBusinessModelAsyncQueryPacketCommsPacket;
				case ("Lanbedex.Dralelix.Common.PlatformIndependent.CommsPackets.ReferenceGroupChecksumValidationPacketCommsPacket"):
					return ObjType.LanbedexDralelixCommonPlatformIndependentCommsPacketsReferenceGroupChecksumValidationPacketCommsPacket;
				case ("DotNetRemoting.SerializerSetObject"):
					return ObjType.DotNetRemotingSerializerSetObject;
				case ("Lanbedex.Dralelix.Common.PlatformIndependent.CommsPackets.CommsPacketsUtils"):
					return ObjType.LanbedexDralelixCommonPlatformIndependentCommsPacketsCommsPacketsUtils;
				case ("DotNetRemoting.MobCommunicationObject"):
					return ObjType.DotNetRemotingMobCommunicationObject;
				case ("Lanbedex.Dralelix.Common.PlatformIndependent.CommsPackets.RequestReferenceGroupCommsPacket"):
					return ObjType.LanbedexDralelixCommonPlatformIndependentCommsPacketsRequestReferenceGroupCommsPacket;
				case ("Lanbedex.Dralelix.Common.PlatformIndependent.CommsPackets.ConnectionPingCommsPacket"):
					return ObjType.LanbedexDralelixCommonPlatformIndependentCommsPacketsConnectionPingCommsPacket;
				// Anything else goes to the generic fallback, including classes derived from the
				// packet types.
				default:
					return ObjType.GENERIC;
			}
		}

		/// <summary>
		/// Inverse lookup from tag byte to Type, used by DeSerializeArray for element types and by
		/// GetSerializableTypes. GENERIC, NULL and any byte with no case return null. SHORT and
		/// LONG return the same types as INT16 and INT64.
		/// </summary>
		private System.Type GetEnumType(byte Enum)
		{
			// Casting any byte to ObjType succeeds; values with no case reach the final return
			// null.
			ObjType myEnum = (ObjType)Enum;
			switch (myEnum)
			{
				case (ObjType.INT16):
					return typeof(System.Int16);
				case (ObjType.GENERIC):
					return null;
				case (ObjType.NULL):
					return null;
				case (ObjType.OBJECT):
					return typeof(System.Object);
				case (ObjType.BOOL):
					return typeof(System.Boolean);
				case (ObjType.BYTE):
					return typeof(System.Byte);
				case (ObjType.CHAR):
					return typeof(System.Char);
				case (ObjType.DOUBLE):
					return typeof(System.Double);
				case (ObjType.SHORT):
					return typeof(System.Int16);
				case (ObjType.INT):
					return typeof(System.Int32);
				case (ObjType.UINT):
					return typeof(System.UInt32);
				case (ObjType.DECIMAL):
					return typeof(System.Decimal);
				case (ObjType.LONG):
					return typeof(System.Int64);
				case (ObjType.INT64):
					return typeof(System.Int64);
				case (ObjType.UINT64):
					return typeof(System.UInt64);
				case (ObjType.FLOAT):
					return typeof(System.Single);
				case (ObjType.STRING):
					return typeof(System.String);
				// Arrays whose elements are arrays are recreated with System.Array as the element
				// type.
				case (ObjType.ARRAY):
					return typeof(System.Array);
				case (ObjType.ARRAYLIST):
					return typeof(System.Collections.ArrayList);
				case (ObjType.HASHTABLE):
					return typeof(System.Collections.Hashtable);
				case (ObjType.DATETIME):
					return typeof(System.DateTime);
				case (ObjType.DATATABLE):
					return typeof(System.Data.DataTable);
				case (ObjType.GUID):
					return typeof(System.Guid);
				case (ObjType.DBNULL):
					return typeof(System.DBNull);

				case (ObjType.LanbedexDralelixCommonPlatformIndependentCommsPacketsBusinessModelAsyncQueryPacketSetCommsPacket):
					return typeof(Lanbedex.Dralelix.Common.PlatformIndependent.CommsPackets.BusinessModelAsyncQueryPacketSetCommsPacket);
				case (ObjType.LanbedexDralelixCommonPlatformIndependentCommsPacketsClientIdCommsPacket):
					return typeof(Lanbedex.Dralelix.Common.PlatformIndependent.CommsPackets.ClientIdCommsPacket);
				case (ObjType.LanbedexDralelixCommonPlatformIndependentCommsPacketsEventKeySetCommsPacket):
					return typeof(Lanbedex.Dralelix.Common.PlatformIndependent.CommsPackets.EventKeySetCommsPacket);
				case (ObjType.LanbedexDralelixCommonPlatformIndependentCommsPacketsReferenceGroupGenericObjectCommsPacket):
					return typeof(Lanbedex.Dralelix.Common.PlatformIndependent.CommsPackets.ReferenceGroupGenericObjectCommsPacket);
				case (ObjType.LanbedexDralelixCommonPlatformIndependentCommsPacketsEventPacketCommsPacket):
					return typeof(Lanbedex.Dralelix.Common.PlatformIndependent.CommsPackets.EventPacketCommsPacket);
				case (ObjType.LanbedexDralelixCommonPlatformIndependentCommsPacketsConnectionTransportPacketCommsPacket):
					return typeof(Lanbedex.Dralelix.Common.PlatformIndependent.CommsPackets.ConnectionTransportPacketCommsPacket);
				case (ObjType.LanbedexDralelixCommonPlatformIndependentCommsPacketsClientSubscriptionCommsPacket):
					return typeof(Lanbedex.Dralelix.Common.PlatformIndependent.CommsPackets.ClientSubscriptionCommsPacket);
				case (ObjType.LanbedexDralelixCommonPlatformIndependentCommsPacketsClientSubscribedItemSetCommsPacket):
					return typeof(Lanbedex.Dralelix.Common.PlatformIndependent.CommsPackets.ClientSubscribedItemSetCommsPacket);
				case (ObjType.LanbedexDralelixCommonPlatformIndependentCommsPacketsNotificationPacketSetCommsPacket):
					return typeof(Lanbedex.Dralelix.Common.PlatformIndependent.CommsPackets.NotificationPacketSetCommsPacket);
				case (ObjType.LanbedexDralelixCommonPlatformIndependentCommsPacketsEventPacketSetCommsPacket):
					return typeof(Lanbedex.Dralelix.Common.PlatformIndependent.CommsPackets.EventPacketSetCommsPacket);
				case (ObjType.LanbedexDralelixCommonPlatformIndependentCommsPacketsDataElementCommsPacket):
					return typeof(Lanbedex.Dralelix.Common.PlatformIndependent.CommsPackets.DataElementCommsPacket);
				case (ObjType.LanbedexDralelixCommonPlatformIndependentCommsPacketsConnectedClientInformationRequestCommsPacket):
					return typeof(Lanbedex.Dralelix.Common.PlatformIndependent.CommsPackets.ConnectedClientInformationRequestCommsPacket);
				case (ObjType.LanbedexDralelixCommonPlatformIndependentCommsPacketsNotificationPacketKeyCommsPacket):
					return typeof(Lanbedex.Dralelix.Common.PlatformIndependent.CommsPackets.NotificationPacketKeyCommsPacket);
				case (ObjType.LanbedexDralelixCommonPlatformIndependentCommsPacketsEventServerTransportPacketCommsPacket):
					return typeof(Lanbedex.Dralelix.Common.PlatformIndependent.CommsPackets.EventServerTransportPacketCommsPacket);
				case (ObjType.LanbedexDralelixCommonPlatformIndependentCommsPacketsReferenceVersionMappingCommsPacket):
					return typeof(Lanbedex.Dralelix.Common.PlatformIndependent.CommsPackets.ReferenceVersionMappingCommsPacket);
				case (ObjType.LanbedexDralelixCommonPlatformIndependentCommsPacketsReferenceGroupGenericParameterCommsPacket):
					return typeof(Lanbedex.Dralelix.Common.PlatformIndependent.CommsPackets.ReferenceGroupGenericParameterCommsPacket);
				case (ObjType.LanbedexDralelixCommonPlatformIndependentCommsPacketsBusinessModelServerTransportPacketCommsPacket):
					return typeof(Lanbedex.Dralelix.Common.PlatformIndependent.CommsPackets.BusinessModelServerTransportPacketCommsPacket);
				case (ObjType.LanbedexDralelixCommonPlatformIndependentCommsPacketsShiftIdCommsPacket):
					return typeof(Lanbedex.Dralelix.Common.PlatformIndependent.CommsPackets.ShiftIdCommsPacket);
				case (ObjType.LanbedexDralelixCommonPlatformIndependentCommsPacketsNotificationPacketResultCommsPacket):
					return typeof(Lanbedex.Dralelix.Common.PlatformIndependent.CommsPackets.NotificationPacketResultCommsPacket);
				case (ObjType.LanbedexDralelixCommonPlatformIndependentCommsPacketsRequestMessageLogParametersCommsPacket):
					return typeof(Lanbedex.Dralelix.Common.PlatformIndependent.CommsPackets.RequestMessageLogParametersCommsPacket);
				case (ObjType.LanbedexDralelixCommonPlatformIndependentCommsPacketsConnectedClientInformationSetCommsPacket):
					return typeof(Lanbedex.Dralelix.Common.PlatformIndependent.CommsPackets.ConnectedClientInformationSetCommsPacket);
				case (ObjType.LanbedexDralelixCommonPlatformIndependentCommsPacketsReferenceDataServerTransportPacketCommsPacket):
					return typeof(Lanbedex.Dralelix.Common.PlatformIndependent.CommsPackets.ReferenceDataServerTransportPacketCommsPacket);
				case (ObjType.LanbedexDralelixCommonPlatformIndependentCommsPacketsReferenceGroupDetailsCommsPacket):
					return typeof(Lanbedex.Dralelix.Common.PlatformIndependent.CommsPackets.ReferenceGroupDetailsCommsPacket);
				case (ObjType.LanbedexDralelixCommonPlatformIndependentCommsPacketsPositionReadingCommsPacket):
					return typeof(Lanbedex.Dralelix.Common.PlatformIndependent.CommsPackets.PositionReadingCommsPacket);
				case (ObjType.LanbedexDralelixCommonPlatformIndependentCommsPacketsEventPacketResultCommsPacket):
					return typeof(Lanbedex.Dralelix.Common.PlatformIndependent.CommsPackets.EventPacketResultCommsPacket);
				case (ObjType.LanbedexDralelixCommonPlatformIndependentCommsPacketsClientRequestResultCommsPacket):
					return typeof(Lanbedex.Dralelix.Common.PlatformIndependent.CommsPackets.ClientRequestResultCommsPacket);
				case (ObjType.LanbedexDralelixCommonPlatformIndependentCommsPacketsLogMessageParametersCommsPacket):
					return typeof(Lanbedex.Dralelix.Common.PlatformIndependent.CommsPackets.LogMessageParametersCommsPacket);
				case (ObjType.LanbedexDralelixCommonPlatformIndependentCommsPacketsClientIdParametersCommsPacket):
					return typeof(Lanbedex.Dralelix.Common.PlatformIndependent.CommsPackets.ClientIdParametersCommsPacket);
				case (ObjType.LanbedexDralelixCommonPlatformIndependentCommsPacketsClientSubscribedItemCommsPacket):
					return typeof(Lanbedex.Dralelix.Common.PlatformIndependent.CommsPackets.ClientSubscribedItemCommsPacket);
				case (ObjType.LanbedexDralelixCommonPlatformIndependentCommsPacketsBusinessModelAsyncEnquiryPacketCommsPacket):
					return typeof(Lanbedex.Dralelix.Common.PlatformIndependent.CommsPackets.BusinessModelAsyncEnquiryPacketCommsPacket);
				case (ObjType.LanbedexDralelixCommonPlatformIndependentCommsPacketsMultiTransportPacketCommsPacket):
					return typeof(Lanbedex.Dralelix.Common.PlatformIndependent.CommsPackets.MultiTransportPacketCommsPacket);
				case (ObjType.LanbedexDralelixCommonPlatformIndependentCommsPacketsEventPacketKeyCommsPacket):
					return typeof(Lanbedex.Dralelix.Common.PlatformIndependent.CommsPackets.EventPacketKeyCommsPacket);
				case (ObjType.DotNetRemotingCommunicationObject):
					return typeof(LorbeRio.CommunicationObject);
				case (ObjType.LanbedexDralelixCommonPlatformIndependentCommsPacketsLogMessagePacketCommsPacket):
					return typeof(Lanbedex.Dralelix.Common.PlatformIndependent.CommsPackets.LogMessagePacketCommsPacket);
				case (ObjType.LanbedexDralelixCommonPlatformIndependentCommsPacketsLogMessagePacketKeyCommsPacket):
					return typeof(Lanbedex.Dralelix.Common.PlatformIndependent.CommsPackets.LogMessagePacketKeyCommsPacket);
				case (ObjType.LanbedexDralelixCommonPlatformIndependentCommsPacketsReferenceGroupChecksumDetailsCommsPacket):
					return typeof(Lanbedex.Dralelix.Common.PlatformIndependent.CommsPackets.ReferenceGroupChecksumDetailsCommsPacket);
				case (ObjType.LanbedexDralelixCommonPlatformIndependentCommsPacketsClientIdSetCommsPacket):
					return typeof(Lanbedex.Dralelix.Common.PlatformIndependent.CommsPackets.ClientIdSetCommsPacket);
				case (ObjType.LanbedexDralelixCommonPlatformIndependentCommsPacketsEventTypeCommsPacket):
					return typeof(Lanbedex.Dralelix.Common.PlatformIndependent.CommsPackets.EventTypeCommsPacket);
				case (ObjType.LanbedexDralelixCommonPlatformIndependentCommsPacketsConnectedClientInformationCommsPacket):
					return typeof(Lanbedex.Dralelix.Common.PlatformIndependent.CommsPackets.ConnectedClientInformationCommsPacket);
				case (ObjType.LanbedexDralelixCommonPlatformIndependentCommsPacketsGeneralServicesTransportPacketCommsPacket):
					return typeof(Lanbedex.Dralelix.Common.PlatformIndependent.CommsPackets.GeneralServicesTransportPacketCommsPacket);
				case (ObjType.LanbedexDralelixCommonPlatformIndependentCommsPacketsConnectionReadyPacketCommsPacket):
					return typeof(Lanbedex.Dralelix.Common.PlatformIndependent.CommsPackets.ConnectionReadyPacketCommsPacket);
				case (ObjType.LanbedexDralelixCommonPlatformIndependentCommsPacketsLogMessagePacketSetCommsPacket):
					return typeof(Lanbedex.Dralelix.Common.PlatformIndependent.CommsPackets.LogMessagePacketSetCommsPacket);
				case (ObjType.LanbedexDralelixCommonPlatformIndependentCommsPacketsEventCategoryCommsPacket):
					return typeof(Lanbedex.Dralelix.Common.PlatformIndependent.CommsPackets.EventCategoryCommsPacket);
				case (ObjType.LanbedexDralelixCommonPlatformIndependentCommsPacketsLogMessagePacketResultCommsPacket):
					return typeof(Lanbedex.Dralelix.Common.PlatformIndependent.CommsPackets.LogMessagePacketResultCommsPacket);
				case (ObjType.LanbedexDralelixCommonPlatformIndependentCommsPacketsClientRequestIdCommsPacket):
					return typeof(Lanbedex.Dralelix.Common.PlatformIndependent.CommsPackets.ClientRequestIdCommsPacket);
				case (ObjType.LanbedexDralelixCommonPlatformIndependentCommsPacketsBusinessModelAsyncEnquiryPacketSetCommsPacket):
					return typeof(Lanbedex.Dralelix.Common.PlatformIndependent.CommsPackets.BusinessModelAsyncEnquiryPacketSetCommsPacket);
				case (ObjType.LanbedexDralelixCommonPlatformIndependentCommsPacketsNotificationPacketCommsPacket):
					return typeof(Lanbedex.Dralelix.Common.PlatformIndependent.CommsPackets.NotificationPacketCommsPacket);
				case (ObjType.LanbedexDralelixCommonPlatformIndependentCommsPacketsBusinessModelAsyncQueryPacketCommsPacket):
					return typeof(Lanbedex.Dralelix.Common.PlatformIndependent.CommsPackets.BusinessModelAsyncQueryPacketCommsPacket);
				case (ObjType.LanbedexDralelixCommonPlatformIndependentCommsPacketsReferenceGroupChecksumValidationPacketCommsPacket):
					return typeof(Lanbedex.Dralelix.Common.PlatformIndependent.CommsPackets.ReferenceGroupChecksumValidationPacketCommsPacket);
				case (ObjType.DotNetRemotingSerializerSetObject):
					return typeof(LorbeRio.SerializerSetObject);
				case (ObjType.LanbedexDralelixCommonPlatformIndependentCommsPacketsCommsPacketsUtils):
					return typeof(Lanbedex.Dralelix.Common.PlatformIndependent.CommsPackets.CommsPacketsUtils);
				case (ObjType.DotNetRemotingMobCommunicationObject):
					return typeof(LorbeRio.MobCommunicationObject);
				case (ObjType.LanbedexDralelixCommonPlatformIndependentCommsPacketsRequestReferenceGroupCommsPacket):
					return typeof(Lanbedex.Dralelix.Common.PlatformIndependent.CommsPackets.RequestReferenceGroupCommsPacket);
				case (ObjType.LanbedexDralelixCommonPlatformIndependentCommsPacketsConnectionPingCommsPacket):
					return typeof(Lanbedex.Dralelix.Common.PlatformIndependent.CommsPackets.ConnectionPingCommsPacket);
			}
			return null;
		}

		/// <summary>
		/// Binds a new BinaryReader to the stream and reads exactly one tagged value. Bytes after
		/// that value are left unread for the caller. An unknown or NULL first tag returns null,
		/// and the reader is not disposed.
		/// </summary>
		public object DeSerialize(Stream b_stream)
		{
			// Needed by ReadLength for its remaining-bytes check on seekable streams.
			_stream = b_stream;
			BR = new BinaryReader(b_stream);

			object Obj = DeSerializeUnknown();
			return Obj;
		}

		/// <summary>
		/// Reads the tag itself unless DeSerializeUnknown has already consumed it and set
		/// _typeByteRead. It then reads an Int32 count and that many tagged values. The count comes
		/// from ReadInt32 rather than ReadLength, so a negative count just yields an empty list.
		/// </summary>
		private ArrayList DeSerializeArrayList()
		{
			ArrayList al = new ArrayList();

			// The tag value is not checked. It only has to be consumed so that the count is read
			// from the right offset.
			byte b = _typeByteRead ? (byte)ObjType.ARRAYLIST : BR.ReadByte();
			// Cleared before the elements are read, because a nested container element sets the
			// flag again for itself.
			_typeByteRead = false;
			int elements = BR.ReadInt32();
			for (int i = 0; i < elements; i++)
			{
				object Obj = DeSerializeUnknown();
				al.Add(Obj);
			}
			return al;
		}

		/// <summary>
		/// Writes the literal 17 as the tag, which DeSerializeUnknown must recognise as
		/// ObjType.ARRAYLIST for a round trip. Then it writes an Int32 count and each item through
		/// SerializeUnknown. A null list is written as the tag with count 0 and reads back as an
		/// empty ArrayList.
		/// </summary>
		private void SerializeArrayList(ArrayList al)
		{
			BW.Write((byte)17);

			if (al != null)
			{
				BW.Write(al.Count);
			}
			else
			{
				BW.Write((int)0);
				return;
			}

			for (int i = 0; i < al.Count; i++)
			{
				SerializeUnknown(al[i]);
			}
		}

		/// <summary>
		/// Writes the literal 18, which must equal ObjType.HASHTABLE on the reading side. Then it
		/// writes the Int32 count and key-value pairs in enumeration order. A null table writes a
		/// zero count and reads back as an empty Hashtable.
		/// </summary>
		private void SerializeHashtable(Hashtable ht)
		{
			BW.Write((byte)18);

			if (ht != null)
			{
				BW.Write(ht.Count);
			}
			else
			{
				BW.Write((int)0);
				return;
			}

			// Each key is followed directly by its value; the reader depends on this alternation.
			foreach (object k in ht.Keys)
			{
				object v = ht[k];
				SerializeUnknown(k);
				SerializeUnknown(v);
			}
		}

		/// <summary>
		/// Mirror of SerializeHashtable: optional tag, Int32 count, then alternating key and value.
		/// Hashtable.Add throws on a duplicate key and on a null key, so a stream holding either
		/// fails here.
		/// </summary>
		private Hashtable DeSerializeHashtable()
		{
			Hashtable ht = new Hashtable();
			byte b = _typeByteRead ? (byte)ObjType.HASHTABLE : BR.ReadByte();
			_typeByteRead = false;
			int elements = BR.ReadInt32();
			for (int i = 0; i < elements; i++)
			{
				object key = DeSerializeUnknown();
				object val = DeSerializeUnknown();
				ht.Add(key, val);
			}
			return ht;
		}

		/// <summary>
		/// Stores the instant as UTC ticks, in 100-nanosecond units from DateTime's epoch. Local
		/// and Unspecified values are converted to UTC first, and Kind itself is not stored.
		/// </summary>
		private void SerializeDateTime(DateTime dt)
		{

			BW.Write(((DateTime)dt).ToUniversalTime().Ticks);
		}

		/// <summary>
		/// Builds a DateTime of Kind Unspecified from the ticks and calls ToLocalTime, which treats
		/// Unspecified as UTC. The result is the same instant in the reader's zone with Kind Local.
		/// Example: 10:00 local at UTC+2 is stored as 08:00 UTC and read as 09:00 on a machine at
		/// UTC+1.
		/// </summary>
		private DateTime DeSerializeDateTime()
		{
			long s = BR.ReadInt64();
			return new DateTime((long)s).ToLocalTime();
		}

		/// <summary>
		/// Reads the element-type code, maps it with GetEnumType, reads the count through
		/// ReadLength and creates a one-dimensional array of that type. A code with no type gives
		/// null, and Array.CreateInstance throws for it. Each slot is filled from its own tagged
		/// value, so SetValue must be able to store it: object[] accepts anything, int[] only
		/// Int32.
		/// </summary>
		private object DeSerializeArray()
		{
			byte elType = BR.ReadByte();
			System.Type el = GetEnumType(elType);
			int Len = ReadLength();
			Array Ar = Array.CreateInstance(el, Len);
			for (int i = 0; i < Len; i++)
			{
				object Obj = DeSerializeUnknown();
				Ar.SetValue(Obj, i);
			}
			return Ar;
		}

		/// <summary>
		/// Writes the ARRAY tag, the element type's code, the total element count and every element
		/// with its own tag. ICollection.Count and foreach cover all dimensions, so a 2 by 3 int
		/// array becomes count 6 and reads back as int[6]. Example: new int[] { 1, 2, 3 } costs 1 +
		/// 1 + 4 + 3 × 5 = 21 bytes.
		/// </summary>
		private void SerializeArray(object ArrayObj)
		{
			ICollection ar = (ICollection)ArrayObj;
			System.Type elType = ArrayObj.GetType().GetElementType();
			ObjType et = GetEnumFromType(elType);
			BW.Write((byte)ObjType.ARRAY);
			BW.Write((byte)et);
			BW.Write(ar.Count);
			foreach (object o in ar)
			{
				SerializeUnknown(o);
			}
		}

		/// <summary>
		/// Writes the DATATABLE tag, row count, table name, column count and column names, then
		/// every cell row by row through SerializeUnknown. Column data types, constraints and row
		/// states are not written.
		/// </summary>
		public void SerializeDataTable(DataTable dt)
		{
			BW.Write((byte)ObjType.DATATABLE);
			if (dt != null)
			{
				// The row count comes before the name; DeSerializeDataTable reads them in this
				// order.
				BW.Write(dt.Rows.Count);
				BW.Write(dt.TableName);
			}
			else
			{
				BW.Write((int)0);
				return;
			}
			BW.Write(dt.Columns.Count);
			for (int c = 0; c < dt.Columns.Count; c++)
			{
				DataColumn col = dt.Columns[c];
				BW.Write(col.ColumnName);
			}

			// Cells are written row-major in column order; the reader assigns them back by column
			// index.
			foreach (DataRow dr in dt.Rows)
			{
				foreach (DataColumn dc in dt.Columns)
				{
					SerializeUnknown(dr[dc]);
				}
			}
		}

		/// <summary>
		/// Rebuilds a table from the layout SerializeDataTable writes: optional tag, row count,
		/// name, column count, names, then rowC × colC tagged cells. New columns take DataColumn's
		/// default string type, so non-null cell values are converted to strings when assigned.
		/// </summary>
		public object DeSerializeDataTable()
		{
			DataTable dt = new DataTable();
			byte B = _typeByteRead ? (byte)ObjType.DATATABLE : BR.ReadByte();
			_typeByteRead = false;
			int rowC = BR.ReadInt32();
			dt.TableName = BR.ReadString();
			int colC = BR.ReadInt32();
			for (int c = 0; c < colC; c++)
			{
				string colname = BR.ReadString();
				DataColumn dc = new DataColumn(colname);
				dt.Columns.Add(dc);
			}
			// With no rows, the table is returned with its columns and no cells are read.
			if (rowC == 0)
				return dt;

			for (int r = 0; r < rowC; r++)
			{
				DataRow dr = dt.NewRow();

				for (int rc = 0; rc < colC; rc++)
				{
					DataColumn dcol = dt.Columns[rc];
					// Cell order must match the writer's row-major, column-order loop.
					dr[dcol] = DeSerializeUnknown();
				}
				dt.Rows.Add(dr);
			}
			return dt;
		}

		/// <summary>
		/// Central write dispatch. Null becomes the NULL tag, and unlisted types get the GENERIC
		/// tag plus the generic payload. Listed packet and LorbeRio types get their tag plus their
		/// S_ method. Everything else goes to SerializeSimple, which writes its own tags; if it
		/// declines, as for a plain System.Object instance, an exception names the value.
		/// </summary>
		private void SerializeUnknown(object Obj)
		{
			if (Obj == null)
			{
				BW.Write((byte)ObjType.NULL);
				return;
			}

			System.Type t = Obj.GetType();
			ObjType enumType = GetEnumFromType(t);
			// Checked before the packet chain, so the fallback serializer receives every type not
			// in GetEnumFromType's table.
			if (enumType == ObjType.GENERIC)
			{
				BW.Write((byte)enumType);
				SerializeGeneric(Obj);
				return;
			}

			// Each branch writes the tag before calling the S_ method, which then writes the
			// presence byte. The tag is what DeSerializeUnknown dispatches on.
			if (Obj is Lanbedex.Dralelix.Common.PlatformIndependent.CommsPackets.ReferenceGroupGenericParameterCommsPacket)
			{
				BW.Write((byte)enumType);
				S_LanbedexDralelixCommonPlatformIndependentCommsPacketsReferenceGroupGenericParameterCommsPacket((Lanbedex.Dralelix.Common.PlatformIndependent.CommsPackets.ReferenceGroupGenericParameterCommsPacket)Obj);
				return;
			}
			if (Obj is Lanbedex.Dralelix.Common.PlatformIndependent.CommsPackets.LogMessagePacketCommsPacket)
			{
				BW.Write((byte)enumType);
				S_LanbedexDralelixCommonPlatformIndependentCommsPacketsLogMessagePacketCommsPacket((Lanbedex.Dralelix.Common.PlatformIndependent.CommsPackets.LogMessagePacketCommsPacket)Obj);
				return;
			}
			if (Obj is Lanbedex.Dralelix.Common.PlatformIndependent.CommsPackets.ClientIdCommsPacket)
			{
				BW.Write((byte)enumType);
				S_LanbedexDralelixCommonPlatformIndependentCommsPacketsClientIdCommsPacket((Lanbedex.Dralelix.Common.PlatformIndependent.CommsPackets.ClientIdCommsPacket)Obj);
				return;
			}
			if (Obj is Lanbedex.Dralelix.Common.PlatformIndependent.CommsPackets.RequestMessageLogParametersCommsPacket)
			{
				BW.Write((byte)enumType);
				S_LanbedexDralelixCommonPlatformIndependentCommsPacketsRequestMessageLogParametersCommsPacket((Lanbedex.Dralelix.Common.PlatformIndependent.CommsPackets.RequestMessageLogParametersCommsPacket)Obj);
				return;
			}
			if (Obj is Lanbedex.Dralelix.Common.PlatformIndependent.CommsPackets.EventTypeCommsPacket)
			{
				BW.Write((byte)enumType);
				S_LanbedexDralelixCommonPlatformIndependentCommsPacketsEventTypeCommsPacket((Lanbedex.Dralelix.Common.PlatformIndependent.CommsPackets.EventTypeCommsPacket)Obj);
				return;
			}
			if (Obj is Lanbedex.Dralelix.Common.PlatformIndependent.CommsPackets.ClientSubscriptionCommsPacket)
			{
				BW.Write((byte)enumType);
				S_LanbedexDralelixCommonPlatformIndependentCommsPacketsClientSubscriptionCommsPacket((Lanbedex.Dralelix.Common.PlatformIndependent.CommsPackets.ClientSubscriptionCommsPacket)Obj);
				return;
			}
			if (Obj is Lanbedex.Dralelix.Common.PlatformIndependent.CommsPackets.ClientRequestResultCommsPacket)
			{
				BW.Write((byte)enumType);
				S_LanbedexDralelixCommonPlatformIndependentCommsPacketsClientRequestResultCommsPacket((Lanbedex.Dralelix.Common.PlatformIndependent.CommsPackets.ClientRequestResultCommsPacket)Obj);
				return;
			}
			if (Obj is Lanbedex.Dralelix.Common.PlatformIndependent.CommsPackets.EventCategoryCommsPacket)
			{
				BW.Write((byte)enumType);
				S_LanbedexDralelixCommonPlatformIndependentCommsPacketsEventCategoryCommsPacket((Lanbedex.Dralelix.Common.PlatformIndependent.CommsPackets.EventCategoryCommsPacket)Obj);
				return;
			}
			if (Obj is Lanbedex.Dralelix.Common.PlatformIndependent.CommsPackets.DataElementCommsPacket)
			{
				BW.Write((byte)enumType);
				S_LanbedexDralelixCommonPlatformIndependentCommsPacketsDataElementCommsPacket((Lanbedex.Dralelix.Common.PlatformIndependent.CommsPackets.DataElementCommsPacket)Obj);
				return;
			}
			if (Obj is Lanbedex.Dralelix.Common.PlatformIndependent.CommsPackets.ConnectionReadyPacketCommsPacket)
			{
				BW.Write((byte)enumType);
				S_LanbedexDralelixCommonPlatformIndependentCommsPacketsConnectionReadyPacketCommsPacket((Lanbedex.Dralelix.Common.PlatformIndependent.CommsPackets.ConnectionReadyPacketCommsPacket)Obj);
				return;
			}
			if (Obj is Lanbedex.Dralelix.Common.PlatformIndependent.CommsPackets.ConnectionPingCommsPacket)
			{
				BW.Write((byte)enumType);
				S_LanbedexDralelixCommonPlatformIndependentCommsPacketsConnectionPingCommsPacket((Lanbedex.Dralelix.Common.PlatformIndependent.CommsPackets.ConnectionPingCommsPacket)Obj);
				return;
			}
			if (Obj is Lanbedex.Dralelix.Common.PlatformIndependent.CommsPackets.ClientRequestIdCommsPacket)
			{
				BW.Write((byte)enumType);
				S_LanbedexDralelixCommonPlatformIndependentCommsPacketsClientRequestIdCommsPacket((Lanbedex.Dralelix.Common.PlatformIndependent.CommsPackets.ClientRequestIdCommsPacket)Obj);
				return;
			}
			if (Obj is Lanbedex.Dralelix.Common.PlatformIndependent.CommsPackets.ShiftIdCommsPacket)
			{
				BW.Write((byte)enumType);
				S_LanbedexDralelixCommonPlatformIndependentCommsPacketsShiftIdCommsPacket((Lanbedex.Dralelix.Common.PlatformIndependent.CommsPackets.ShiftIdCommsPacket)Obj);
				return;
			}
			if (Obj is Lanbedex.Dralelix.Common.PlatformIndependent.CommsPackets.ReferenceGroupChecksumDetailsCommsPacket)
			{
				BW.Write((byte)enumType);
				S_LanbedexDralelixCommonPlatformIndependentCommsPacketsReferenceGroupChecksumDetailsCommsPacket((Lanbedex.Dralelix.Common.PlatformIndependent.CommsPackets.ReferenceGroupChecksumDetailsCommsPacket)Obj);
				return;
			}
			if (Obj is Lanbedex.Dralelix.Common.PlatformIndependent.CommsPackets.ReferenceGroupGenericObjectCommsPacket)
			{
				BW.Write((byte)enumType);
				S_LanbedexDralelixCommonPlatformIndependentCommsPacketsReferenceGroupGenericObjectCommsPacket((Lanbedex.Dralelix.Common.PlatformIndependent.CommsPackets.ReferenceGroupGenericObjectCommsPacket)Obj);
				return;
			}
			if (Obj is Lanbedex.Dralelix.Common.PlatformIndependent.CommsPackets.ReferenceGroupDetailsCommsPacket)
			{
				BW.Write((byte)enumType);
				S_LanbedexDralelixCommonPlatformIndependentCommsPacketsReferenceGroupDetailsCommsPacket((Lanbedex.Dralelix.Common.PlatformIndependent.CommsPackets.ReferenceGroupDetailsCommsPacket)Obj);
				return;
			}
			if (Obj is Lanbedex.Dralelix.Common.PlatformIndependent.CommsPackets.ReferenceGroupChecksumValidationPacketCommsPacket)
			{
				BW.Write((byte)enumType);
				S_LanbedexDralelixCommonPlatformIndependentCommsPacketsReferenceGroupChecksumValidationPacketCommsPacket((Lanbedex.Dralelix.Common.PlatformIndependent.CommsPackets.ReferenceGroupChecksumValidationPacketCommsPacket)Obj);
				return;
			}
			if (Obj is Lanbedex.Dralelix.Common.PlatformIndependent.CommsPackets.NotificationPacketSetCommsPacket)
			{
				BW.Write((byte)enumType);
				S_LanbedexDralelixCommonPlatformIndependentCommsPacketsNotificationPacketSetCommsPacket((Lanbedex.Dralelix.Common.PlatformIndependent.CommsPackets.NotificationPacketSetCommsPacket)Obj);
				return;
			}
			if (Obj is Lanbedex.Dralelix.Common.PlatformIndependent.CommsPackets.ClientIdParametersCommsPacket)
			{
				BW.Write((byte)enumType);
				S_LanbedexDralelixCommonPlatformIndependentCommsPacketsClientIdParametersCommsPacket((Lanbedex.Dralelix.Common.PlatformIndependent.CommsPackets.ClientIdParametersCommsPacket)Obj);
				return;
			}
			if (Obj is Lanbedex.Dralelix.Common.PlatformIndependent.CommsPackets.BusinessModelAsyncEnquiryPacketSetCommsPacket)
			{
				BW.Write((byte)enumType);
				S_LanbedexDralelixCommonPlatformIndependentCommsPacketsBusinessModelAsyncEnquiryPacketSetCommsPacket((Lanbedex.Dralelix.Common.PlatformIndependent.CommsPackets.BusinessModelAsyncEnquiryPacketSetCommsPacket)Obj);
				return;
			}
			if (Obj is Lanbedex.Dralelix.Common.PlatformIndependent.CommsPackets.NotificationPacketKeyCommsPacket)
			{
				BW.Write((byte)enumType);
				S_LanbedexDralelixCommonPlatformIndependentCommsPacketsNotificationPacketKeyCommsPacket((Lanbedex.Dralelix.Common.PlatformIndependent.CommsPackets.NotificationPacketKeyCommsPacket)Obj);
				return;
			}
			if (Obj is Lanbedex.Dralelix.Common.PlatformIndependent.CommsPackets.MultiTransportPacketCommsPacket)
			{
				BW.Write((byte)enumType);
				S_LanbedexDralelixCommonPlatformIndependentCommsPacketsMultiTransportPacketCommsPacket((Lanbedex.Dralelix.Common.PlatformIndependent.CommsPackets.MultiTransportPacketCommsPacket)Obj);
				return;
			}
			if (Obj is Lanbedex.Dralelix.Common.PlatformIndependent.CommsPackets.GeneralServicesTransportPacketCommsPacket)
			{
				BW.Write((byte)enumType);
				S_LanbedexDralelixCommonPlatformIndependentCommsPacketsGeneralServicesTransportPacketCommsPacket((Lanbedex.Dralelix.Common.PlatformIndependent.CommsPackets.GeneralServicesTransportPacketCommsPacket)Obj);
				return;
			}
			if (Obj is Lanbedex.Dralelix.Common.PlatformIndependent.CommsPackets.EventKeySetCommsPacket)
			{
				BW.Write((byte)enumType);
				S_LanbedexDralelixCommonPlatformIndependentCommsPacketsEventKeySetCommsPacket((Lanbedex.Dralelix.Common.PlatformIndependent.CommsPackets.EventKeySetCommsPacket)Obj);
				return;
			}
			if (Obj is Lanbedex.Dralelix.Common.PlatformIndependent.CommsPackets.ConnectedClientInformationSetCommsPacket)
			{
				BW.Write((byte)enumType);
				S_LanbedexDralelixCommonPlatformIndependentCommsPacketsConnectedClientInformationSetCommsPacket((Lanbedex.Dralelix.Common.PlatformIndependent.CommsPackets.ConnectedClientInformationSetCommsPacket)Obj);
				return;
			}
			if (Obj is Lanbedex.Dralelix.Common.PlatformIndependent.CommsPackets.ConnectedClientInformationCommsPacket)
			{
				BW.Write((byte)enumType);
				S_LanbedexDralelixCommonPlatformIndependentCommsPacketsConnectedClientInformationCommsPacket((Lanbedex.Dralelix.Common.PlatformIndependent.CommsPackets.ConnectedClientInformationCommsPacket)Obj);
				return;
			}
			if (Obj is Lanbedex.Dralelix.Common.PlatformIndependent.CommsPackets.ClientSubscribedItemSetCommsPacket)
			{
				BW.Write((byte)enumType);
				S_LanbedexDralelixCommonPlatformIndependentCommsPacketsClientSubscribedItemSetCommsPacket((Lanbedex.Dralelix.Common.PlatformIndependent.CommsPackets.ClientSubscribedItemSetCommsPacket)Obj);
				return;
			}
			if (Obj is Lanbedex.Dralelix.Common.PlatformIndependent.CommsPackets.LogMessageParametersCommsPacket)
			{
				BW.Write((byte)enumType);
				S_LanbedexDralelixCommonPlatformIndependentCommsPacketsLogMessageParametersCommsPacket((Lanbedex.Dralelix.Common.PlatformIndependent.CommsPackets.LogMessageParametersCommsPacket)Obj);
				return;
			}
			if (Obj is Lanbedex.Dralelix.Common.PlatformIndependent.CommsPackets.ConnectionTransportPacketCommsPacket)
			{
				BW.Write((byte)enumType);
				S_LanbedexDralelixCommonPlatformIndependentCommsPacketsConnectionTransportPacketCommsPacket((Lanbedex.Dralelix.Common.PlatformIndependent.CommsPackets.ConnectionTransportPacketCommsPacket)Obj);
				return;
			}
			if (Obj is Lanbedex.Dralelix.Common.PlatformIndependent.CommsPackets.EventPacketResultCommsPacket)
			{
				BW.Write((byte)enumType);
				S_LanbedexDralelixCommonPlatformIndependentCommsPacketsEventPacketResultCommsPacket((Lanbedex.Dralelix.Common.PlatformIndependent.CommsPackets.EventPacketResultCommsPacket)Obj);
				return;
			}
			if (Obj is Lanbedex.Dralelix.Common.PlatformIndependent.CommsPackets.CommsPacketsUtils)
			{
				BW.Write((byte)enumType);
				S_LanbedexDralelixCommonPlatformIndependentCommsPacketsCommsPacketsUtils((Lanbedex.Dralelix.Common.PlatformIndependent.CommsPackets.CommsPacketsUtils)Obj);
				return;
			}
			if (Obj is Lanbedex.Dralelix.Common.PlatformIndependent.CommsPackets.EventPacketCommsPacket)
			{
				BW.Write((byte)enumType);
				S_LanbedexDralelixCommonPlatformIndependentCommsPacketsEventPacketCommsPacket((Lanbedex.Dralelix.Common.PlatformIndependent.CommsPackets.EventPacketCommsPacket)Obj);
				return;
			}
			if (Obj is Lanbedex.Dralelix.Common.PlatformIndependent.CommsPackets.PositionReadingCommsPacket)
			{
				BW.Write((byte)enumType);
				S_LanbedexDralelixCommonPlatformIndependentCommsPacketsPositionReadingCommsPacket((Lanbedex.Dralelix.Common.PlatformIndependent.CommsPackets.PositionReadingCommsPacket)Obj);
				return;
			}
			if (Obj is Lanbedex.Dralelix.Common.PlatformIndependent.CommsPackets.LogMessagePacketSetCommsPacket)
			{
				BW.Write((byte)enumType);
				S_LanbedexDralelixCommonPlatformIndependentCommsPacketsLogMessagePacketSetCommsPacket((Lanbedex.Dralelix.Common.PlatformIndependent.CommsPackets.LogMessagePacketSetCommsPacket)Obj);
				return;
			}
			if (Obj is Lanbedex.Dralelix.Common.PlatformIndependent.CommsPackets.EventPacketSetCommsPacket)
			{
				BW.Write((byte)enumType);
				S_LanbedexDralelixCommonPlatformIndependentCommsPacketsEventPacketSetCommsPacket((Lanbedex.Dralelix.Common.PlatformIndependent.CommsPackets.EventPacketSetCommsPacket)Obj);
				return;
			}
			if (Obj is Lanbedex.Dralelix.Common.PlatformIndependent.CommsPackets.BusinessModelServerTransportPacketCommsPacket)
			{
				BW.Write((byte)enumType);
				S_LanbedexDralelixCommonPlatformIndependentCommsPacketsBusinessModelServerTransportPacketCommsPacket((Lanbedex.Dralelix.Common.PlatformIndependent.CommsPackets.BusinessModelServerTransportPacketCommsPacket)Obj);
				return;
			}
			if (Obj is Lanbedex.Dralelix.Common.PlatformIndependent.CommsPackets.ReferenceDataServerTransportPacketCommsPacket)
			{
				BW.Write((byte)enumType);
				S_LanbedexDralelixCommonPlatformIndependentCommsPacketsReferenceDataServerTransportPacketCommsPacket((Lanbedex.Dralelix.Common.PlatformIndependent.CommsPackets.ReferenceDataServerTransportPacketCommsPacket)Obj);
				return;
			}
			if (Obj is Lanbedex.Dralelix.Common.PlatformIndependent.CommsPackets.LogMessagePacketKeyCommsPacket)
			{
				BW.Write((byte)enumType);
				S_LanbedexDralelixCommonPlatformIndependentCommsPacketsLogMessagePacketKeyCommsPacket((Lanbedex.Dralelix.Common.PlatformIndependent.CommsPackets.LogMessagePacketKeyCommsPacket)Obj);
				return;
			}
			if (Obj is Lanbedex.Dralelix.Common.PlatformIndependent.CommsPackets.EventPacketKeyCommsPacket)
			{
				BW.Write((byte)enumType);
				S_LanbedexDralelixCommonPlatformIndependentCommsPacketsEventPacketKeyCommsPacket((Lanbedex.Dralelix.Common.PlatformIndependent.CommsPackets.EventPacketKeyCommsPacket)Obj);
				return;
			}
			if (Obj is Lanbedex.Dralelix.Common.PlatformIndependent.CommsPackets.RequestReferenceGroupCommsPacket)
			{
				BW.Write((byte)enumType);
				S_LanbedexDralelixCommonPlatformIndependentCommsPacketsRequestReferenceGroupCommsPacket((Lanbedex.Dralelix.Common.PlatformIndependent.CommsPackets.RequestReferenceGroupCommsPacket)Obj);
				return;
			}
			if (Obj is Lanbedex.Dralelix.Common.PlatformIndependent.CommsPackets.ReferenceVersionMappingCommsPacket)
			{
				BW.Write((byte)enumType);
				S_LanbedexDralelixCommonPlatformIndependentCommsPacketsReferenceVersionMappingCommsPacket((Lanbedex.Dralelix.Common.PlatformIndependent.CommsPackets.ReferenceVersionMappingCommsPacket)Obj);
				return;
			}
			if (Obj is Lanbedex.Dralelix.Common.PlatformIndependent.CommsPackets.BusinessModelAsyncEnquiryPacketCommsPacket)
			{
				BW.Write((byte)enumType);
				S_LanbedexDralelixCommonPlatformIndependentCommsPacketsBusinessModelAsyncEnquiryPacketCommsPacket((Lanbedex.Dralelix.Common.PlatformIndependent.CommsPackets.BusinessModelAsyncEnquiryPacketCommsPacket)Obj);
				return;
			}
			if (Obj is Lanbedex.Dralelix.Common.PlatformIndependent.CommsPackets.NotificationPacketCommsPacket)
			{
				BW.Write((byte)enumType);
				S_LanbedexDralelixCommonPlatformIndependentCommsPacketsNotificationPacketCommsPacket((Lanbedex.Dralelix.Common.PlatformIndependent.CommsPackets.NotificationPacketCommsPacket)Obj);
				return;
			}
			if (Obj is Lanbedex.Dralelix.Common.PlatformIndependent.CommsPackets.LogMessagePacketResultCommsPacket)
			{
				BW.Write((byte)enumType);
				S_LanbedexDralelixCommonPlatformIndependentCommsPacketsLogMessagePacketResultCommsPacket((Lanbedex.Dralelix.Common.PlatformIndependent.CommsPackets.LogMessagePacketResultCommsPacket)Obj);
				return;
			}
			if (Obj is Lanbedex.Dralelix.Common.PlatformIndependent.CommsPackets.ConnectedClientInformationRequestCommsPacket)
			{
				BW.Write((byte)enumType);
				S_LanbedexDralelixCommonPlatformIndependentCommsPacketsConnectedClientInformationRequestCommsPacket((Lanbedex.Dralelix.Common.PlatformIndependent.CommsPackets.ConnectedClientInformationRequestCommsPacket)Obj);
				return;
			}
			if (Obj is Lanbedex.Dralelix.Common.PlatformIndependent.CommsPackets.ClientSubscribedItemCommsPacket)
			{
				BW.Write((byte)enumType);
				S_LanbedexDralelixCommonPlatformIndependentCommsPacketsClientSubscribedItemCommsPacket((Lanbedex.Dralelix.Common.PlatformIndependent.CommsPackets.ClientSubscribedItemCommsPacket)Obj);
				return;
			}
			if (Obj is Lanbedex.Dralelix.Common.PlatformIndependent.CommsPackets.BusinessModelAsyncQueryPacketCommsPacket)
			{
				BW.Write((byte)enumType);
				S_LanbedexDralelixCommonPlatformIndependentCommsPacketsBusinessModelAsyncQueryPacketCommsPacket((Lanbedex.Dralelix.Common.PlatformIndependent.CommsPackets.BusinessModelAsyncQueryPacketCommsPacket)Obj);
				return;
			}
			if (Obj is Lanbedex.Dralelix.Common.PlatformIndependent.CommsPackets.EventServerTransportPacketCommsPacket)
			{
				BW.Write((byte)enumType);
				S_LanbedexDralelixCommonPlatformIndependentCommsPacketsEventServerTransportPacketCommsPacket((Lanbedex.Dralelix.Common.PlatformIndependent.CommsPackets.EventServerTransportPacketCommsPacket)Obj);
				return;
			}
			if (Obj is Lanbedex.Dralelix.Common.PlatformIndependent.CommsPackets.NotificationPacketResultCommsPacket)
			{
				BW.Write((byte)enumType);
				S_LanbedexDralelixCommonPlatformIndependentCommsPacketsNotificationPacketResultCommsPacket((Lanbedex.Dralelix.Common.PlatformIndependent.CommsPackets.NotificationPacketResultCommsPacket)Obj);
				return;
			}
			if (Obj is Lanbedex.Dralelix.Common.PlatformIndependent.CommsPackets.ClientIdSetCommsPacket)
			{
				BW.Write((byte)enumType);
				S_LanbedexDralelixCommonPlatformIndependentCommsPacketsClientIdSetCommsPacket((Lanbedex.Dralelix.Common.PlatformIndependent.CommsPackets.ClientIdSetCommsPacket)Obj);
				return;
			}
			if (Obj is Lanbedex.Dralelix.Common.PlatformIndependent.CommsPackets.BusinessModelAsyncQueryPacketSetCommsPacket)
			{
				BW.Write((byte)enumType);
				S_LanbedexDralelixCommonPlatformIndependentCommsPacketsBusinessModelAsyncQueryPacketSetCommsPacket((Lanbedex.Dralelix.Common.PlatformIndependent.CommsPackets.BusinessModelAsyncQueryPacketSetCommsPacket)Obj);
				return;
			}
			if (Obj is LorbeRio.SerializerSetObject)
			{
				BW.Write((byte)enumType);
				S_DotNetRemotingSerializerSetObject((LorbeRio.SerializerSetObject)Obj);
				return;
			}
			if (Obj is LorbeRio.CommunicationObject)
			{
				BW.Write((byte)enumType);
				S_DotNetRemotingCommunicationObject((LorbeRio.CommunicationObject)Obj);
				return;
			}
			if (Obj is LorbeRio.MobCommunicationObject)
			{
				BW.Write((byte)enumType);
				S_DotNetRemotingMobCommunicationObject((LorbeRio.MobCommunicationObject)Obj);
				return;
			}
			// Values whose tag SerializeSimple does not handle make it return false, which leads
			// to this exception after nothing has been written for the value.
			if (!SerializeSimple(Obj))
				throw new Exception("Can't serialize type " + Obj.ToString());
		}

		/// <summary>
		/// Central read dispatch: reads one tag byte and passes the rest of the value to the
		/// matching reader. Container tags set _typeByteRead first, because their readers would
		/// otherwise read a second tag byte. Tags with no case, NULL among them, return null
		/// without reading further.
		/// </summary>
		private object DeSerializeUnknown()
		{
			ObjType enumType = (ObjType)BR.ReadByte();
			switch (enumType)
			{
				case (ObjType.INT16):
					return BR.ReadInt16();
				case (ObjType.ARRAY):
					return DeSerializeArray();
				case (ObjType.BOOL):
					return BR.ReadBoolean();
				case (ObjType.BYTE):
					return BR.ReadByte();
				case (ObjType.CHAR):
					return BR.ReadChar();
				case (ObjType.DOUBLE):
					return BR.ReadDouble();
				case (ObjType.FLOAT):
					return BR.ReadSingle();
				case (ObjType.INT):
					return BR.ReadInt32();
				case (ObjType.UINT):
					return BR.ReadUInt32();
				case (ObjType.UINT64):
					return BR.ReadUInt64();
				case (ObjType.INT64):
					return BR.ReadInt64();
				case (ObjType.DECIMAL):
					return DeSerialDecimal();
				case (ObjType.STRING):
					return BR.ReadString();
				case (ObjType.DATETIME):
					return DeSerializeDateTime();
				// The tag is already consumed, so the flag tells DeSerializeArrayList not to read
				// another byte.
				case (ObjType.ARRAYLIST):
					_typeByteRead = true;
					return DeSerializeArrayList();
				case (ObjType.HASHTABLE):
					_typeByteRead = true;
					return DeSerializeHashtable();
				case (ObjType.GUID):
					return DeSerialGuid();
				// DBNull has no payload; only the tag is on the wire.
				case (ObjType.DBNULL):
					return DBNull.Value;
				case (ObjType.DATATABLE):
					_typeByteRead = true;
					return DeSerializeDataTable();
				// The payload is an Int32 size followed by that many bytes for the generic
				// serializer.
				case (ObjType.GENERIC):
					return DeSerializeGeneric();
				case (ObjType.LanbedexDralelixCommonPlatformIndependentCommsPacketsBusinessModelAsyncQueryPacketSetCommsPacket):
					return Des_LanbedexDralelixCommonPlatformIndependentCommsPacketsBusinessModelAsyncQueryPacketSetCommsPacket();
				case (ObjType.LanbedexDralelixCommonPlatformIndependentCommsPacketsClientIdCommsPacket):
					return Des_LanbedexDralelixCommonPlatformIndependentCommsPacketsClientIdCommsPacket();
				case (ObjType.LanbedexDralelixCommonPlatformIndependentCommsPacketsEventKeySetCommsPacket):
					return Des_LanbedexDralelixCommonPlatformIndependentCommsPacketsEventKeySetCommsPacket();
				case (ObjType.LanbedexDralelixCommonPlatformIndependentCommsPacketsReferenceGroupGenericObjectCommsPacket):
					return Des_LanbedexDralelixCommonPlatformIndependentCommsPacketsReferenceGroupGenericObjectCommsPacket();
				case (ObjType.LanbedexDralelixCommonPlatformIndependentCommsPacketsEventPacketCommsPacket):
					return Des_LanbedexDralelixCommonPlatformIndependentCommsPacketsEventPacketCommsPacket();
				case (ObjType.LanbedexDralelixCommonPlatformIndependentCommsPacketsConnectionTransportPacketCommsPacket):
					return Des_LanbedexDralelixCommonPlatformIndependentCommsPacketsConnectionTransportPacketCommsPacket();
				case (ObjType.LanbedexDralelixCommonPlatformIndependentCommsPacketsClientSubscriptionCommsPacket):
					return Des_LanbedexDralelixCommonPlatformIndependentCommsPacketsClientSubscriptionCommsPacket();
				case (ObjType.LanbedexDralelixCommonPlatformIndependentCommsPacketsClientSubscribedItemSetCommsPacket):
					return Des_LanbedexDralelixCommonPlatformIndependentCommsPacketsClientSubscribedItemSetCommsPacket();
				case (ObjType.LanbedexDralelixCommonPlatformIndependentCommsPacketsNotificationPacketSetCommsPacket):
					return Des_LanbedexDralelixCommonPlatformIndependentCommsPacketsNotificationPacketSetCommsPacket();
				case (ObjType.LanbedexDralelixCommonPlatformIndependentCommsPacketsEventPacketSetCommsPacket):
					return Des_LanbedexDralelixCommonPlatformIndependentCommsPacketsEventPacketSetCommsPacket();
				case (ObjType.LanbedexDralelixCommonPlatformIndependentCommsPacketsDataElementCommsPacket):
					return Des_LanbedexDralelixCommonPlatformIndependentCommsPacketsDataElementCommsPacket();
				case (ObjType.LanbedexDralelixCommonPlatformIndependentCommsPacketsConnectedClientInformationRequestCommsPacket):
					return Des_LanbedexDralelixCommonPlatformIndependentCommsPacketsConnectedClientInformationRequestCommsPacket();
				case (ObjType.LanbedexDralelixCommonPlatformIndependentCommsPacketsNotificationPacketKeyCommsPacket):
					return Des_LanbedexDralelixCommonPlatformIndependentCommsPacketsNotificationPacketKeyCommsPacket();
				case (ObjType.LanbedexDralelixCommonPlatformIndependentCommsPacketsEventServerTransportPacketCommsPacket):
					return Des_LanbedexDralelixCommonPlatformIndependentCommsPacketsEventServerTransportPacketCommsPacket();
				case (ObjType.LanbedexDralelixCommonPlatformIndependentCommsPacketsReferenceVersionMappingCommsPacket):
					return Des_LanbedexDralelixCommonPlatformIndependentCommsPacketsReferenceVersionMappingCommsPacket();
				case (ObjType.LanbedexDralelixCommonPlatformIndependentCommsPacketsReferenceGroupGenericParameterCommsPacket):
					return Des_LanbedexDralelixCommonPlatformIndependentCommsPacketsReferenceGroupGenericParameterCommsPacket();
				case (ObjType.LanbedexDralelixCommonPlatformIndependentCommsPacketsBusinessModelServerTransportPacketCommsPacket):
					return Des_LanbedexDralelixCommonPlatformIndependentCommsPacketsBusinessModelServerTransportPacketCommsPacket();
				case (ObjType.LanbedexDralelixCommonPlatformIndependentCommsPacketsShiftIdCommsPacket):
					return Des_LanbedexDralelixCommonPlatformIndependentCommsPacketsShiftIdCommsPacket();
				case (ObjType.LanbedexDralelixCommonPlatformIndependentCommsPacketsNotificationPacketResultCommsPacket):
					return Des_LanbedexDralelixCommonPlatformIndependentCommsPacketsNotificationPacketResultCommsPacket();
				case (ObjType.LanbedexDralelixCommonPlatformIndependentCommsPacketsRequestMessageLogParametersCommsPacket):
					return Des_LanbedexDralelixCommonPlatformIndependentCommsPacketsRequestMessageLogParametersCommsPacket();
				case (ObjType.LanbedexDralelixCommonPlatformIndependentCommsPacketsConnectedClientInformationSetCommsPacket):
					return Des_LanbedexDralelixCommonPlatformIndependentCommsPacketsConnectedClientInformationSetCommsPacket();
				case (ObjType.LanbedexDralelixCommonPlatformIndependentCommsPacketsReferenceDataServerTransportPacketCommsPacket):
					return Des_LanbedexDralelixCommonPlatformIndependentCommsPacketsReferenceDataServerTransportPacketCommsPacket();
				case (ObjType.LanbedexDralelixCommonPlatformIndependentCommsPacketsReferenceGroupDetailsCommsPacket):
					return Des_LanbedexDralelixCommonPlatformIndependentCommsPacketsReferenceGroupDetailsCommsPacket();
				case (ObjType.LanbedexDralelixCommonPlatformIndependentCommsPacketsPositionReadingCommsPacket):
					return Des_LanbedexDralelixCommonPlatformIndependentCommsPacketsPositionReadingCommsPacket();
				case (ObjType.LanbedexDralelixCommonPlatformIndependentCommsPacketsEventPacketResultCommsPacket):
					return Des_LanbedexDralelixCommonPlatformIndependentCommsPacketsEventPacketResultCommsPacket();
				case (ObjType.LanbedexDralelixCommonPlatformIndependentCommsPacketsClientRequestResultCommsPacket):
					return Des_LanbedexDralelixCommonPlatformIndependentCommsPacketsClientRequestResultCommsPacket();
				case (ObjType.LanbedexDralelixCommonPlatformIndependentCommsPacketsLogMessageParametersCommsPacket):
					return Des_LanbedexDralelixCommonPlatformIndependentCommsPacketsLogMessageParametersCommsPacket();
				case (ObjType.LanbedexDralelixCommonPlatformIndependentCommsPacketsClientIdParametersCommsPacket):
					return Des_LanbedexDralelixCommonPlatformIndependentCommsPacketsClientIdParametersCommsPacket();
				case (ObjType.LanbedexDralelixCommonPlatformIndependentCommsPacketsClientSubscribedItemCommsPacket):
					return Des_LanbedexDralelixCommonPlatformIndependentCommsPacketsClientSubscribedItemCommsPacket();
				case (ObjType.LanbedexDralelixCommonPlatformIndependentCommsPacketsBusinessModelAsyncEnquiryPacketCommsPacket):
					return Des_LanbedexDralelixCommonPlatformIndependentCommsPacketsBusinessModelAsyncEnquiryPacketCommsPacket();
				case (ObjType.LanbedexDralelixCommonPlatformIndependentCommsPacketsMultiTransportPacketCommsPacket):
					return Des_LanbedexDralelixCommonPlatformIndependentCommsPacketsMultiTransportPacketCommsPacket();
				case (ObjType.LanbedexDralelixCommonPlatformIndependentCommsPacketsEventPacketKeyCommsPacket):
					return Des_LanbedexDralelixCommonPlatformIndependentCommsPacketsEventPacketKeyCommsPacket();
				case (ObjType.DotNetRemotingCommunicationObject):
					return Des_DotNetRemotingCommunicationObject();
				case (ObjType.LanbedexDralelixCommonPlatformIndependentCommsPacketsLogMessagePacketCommsPacket):
					return Des_LanbedexDralelixCommonPlatformIndependentCommsPacketsLogMessagePacketCommsPacket();
				case (ObjType.LanbedexDralelixCommonPlatformIndependentCommsPacketsLogMessagePacketKeyCommsPacket):
					return Des_LanbedexDralelixCommonPlatformIndependentCommsPacketsLogMessagePacketKeyCommsPacket();
				case (ObjType.LanbedexDralelixCommonPlatformIndependentCommsPacketsReferenceGroupChecksumDetailsCommsPacket):
					return Des_LanbedexDralelixCommonPlatformIndependentCommsPacketsReferenceGroupChecksumDetailsCommsPacket();
				case (ObjType.LanbedexDralelixCommonPlatformIndependentCommsPacketsClientIdSetCommsPacket):
					return Des_LanbedexDralelixCommonPlatformIndependentCommsPacketsClientIdSetCommsPacket();
				case (ObjType.LanbedexDralelixCommonPlatformIndependentCommsPacketsEventTypeCommsPacket):
					return Des_LanbedexDralelixCommonPlatformIndependentCommsPacketsEventTypeCommsPacket();
				case (ObjType.LanbedexDralelixCommonPlatformIndependentCommsPacketsConnectedClientInformationCommsPacket):
					return Des_LanbedexDralelixCommonPlatformIndependentCommsPacketsConnectedClientInformationCommsPacket();
				case (ObjType.LanbedexDralelixCommonPlatformIndependentCommsPacketsGeneralServicesTransportPacketCommsPacket):
					return Des_LanbedexDralelixCommonPlatformIndependentCommsPacketsGeneralServicesTransportPacketCommsPacket();
				case (ObjType.LanbedexDralelixCommonPlatformIndependentCommsPacketsConnectionReadyPacketCommsPacket):
					return Des_LanbedexDralelixCommonPlatformIndependentCommsPacketsConnectionReadyPacketCommsPacket();
				case (ObjType.LanbedexDralelixCommonPlatformIndependentCommsPacketsLogMessagePacketSetCommsPacket):
					return Des_LanbedexDralelixCommonPlatformIndependentCommsPacketsLogMessagePacketSetCommsPacket();
				case (ObjType.LanbedexDralelixCommonPlatformIndependentCommsPacketsEventCategoryCommsPacket):
					return Des_LanbedexDralelixCommonPlatformIndependentCommsPacketsEventCategoryCommsPacket();
				case (ObjType.LanbedexDralelixCommonPlatformIndependentCommsPacketsLogMessagePacketResultCommsPacket):
					return Des_LanbedexDralelixCommonPlatformIndependentCommsPacketsLogMessagePacketResultCommsPacket();
				case (ObjType.LanbedexDralelixCommonPlatformIndependentCommsPacketsClientRequestIdCommsPacket):
					return Des_LanbedexDralelixCommonPlatformIndependentCommsPacketsClientRequestIdCommsPacket();
				case (ObjType.LanbedexDralelixCommonPlatformIndependentCommsPacketsBusinessModelAsyncEnquiryPacketSetCommsPacket):
					return Des_LanbedexDralelixCommonPlatformIndependentCommsPacketsBusinessModelAsyncEnquiryPacketSetCommsPacket();
				case (ObjType.LanbedexDralelixCommonPlatformIndependentCommsPacketsNotificationPacketCommsPacket):
					return Des_LanbedexDralelixCommonPlatformIndependentCommsPacketsNotificationPacketCommsPacket();
				case (ObjType.LanbedexDralelixCommonPlatformIndependentCommsPacketsBusinessModelAsyncQueryPacketCommsPacket):
					return Des_LanbedexDralelixCommonPlatformIndependentCommsPacketsBusinessModelAsyncQueryPacketCommsPacket();
				case (ObjType.LanbedexDralelixCommonPlatformIndependentCommsPacketsReferenceGroupChecksumValidationPacketCommsPacket):
					return Des_LanbedexDralelixCommonPlatformIndependentCommsPacketsReferenceGroupChecksumValidationPacketCommsPacket();
				case (ObjType.DotNetRemotingSerializerSetObject):
					return Des_DotNetRemotingSerializerSetObject();
				case (ObjType.LanbedexDralelixCommonPlatformIndependentCommsPacketsCommsPacketsUtils):
					return Des_LanbedexDralelixCommonPlatformIndependentCommsPacketsCommsPacketsUtils();
				case (ObjType.DotNetRemotingMobCommunicationObject):
					return Des_DotNetRemotingMobCommunicationObject();
				case (ObjType.LanbedexDralelixCommonPlatformIndependentCommsPacketsRequestReferenceGroupCommsPacket):
					return Des_LanbedexDralelixCommonPlatformIndependentCommsPacketsRequestReferenceGroupCommsPacket();
				case (ObjType.LanbedexDralelixCommonPlatformIndependentCommsPacketsConnectionPingCommsPacket):
					return Des_LanbedexDralelixCommonPlatformIndependentCommsPacketsConnectionPingCommsPacket();
				// NULL lands here and yields null; so does any unknown byte, without consuming
				// more.
				default:
					return null;
			}
		}

		/// <summary>
		/// Serializes the value into a separate MemoryStream with the generic serializer and copies
		/// it out behind an Int32 size prefix, so the reader can limit the inner serializer to
		/// exactly those bytes. The size is the inner stream's position after writing, which
		/// assumes the inner serializer leaves it at the end of its output.
		/// </summary>
		private void SerializeGeneric(object Obj)
		{
			// Throws before any payload is written, but the GENERIC tag written by
			// SerializeUnknown is already in the stream.
			if (_DefaultGenericSer == null)
				throw new Exception("SerializeGeneric:Generic serializer not set");
			if (Obj == null)
			{
				BW.Write((byte)ObjType.NULL);
				return;
			}
			MemoryStream mm = new MemoryStream();
			_DefaultGenericSer.Serialize(mm, Obj);
			int size = (int)mm.Position;
			BW.Write(size);
			// ToArray copies the whole buffer; only the first size bytes are written.
			BW.Write(mm.ToArray(), 0, size);
		}

		/// <summary>
		/// Reads an Int32 count and rejects negatives. On a seekable stream it also rejects counts
		/// above the bytes left, which is a valid bound because every counted unit takes at least
		/// one byte: a tag, a marker or a raw byte. Example: with 10 bytes left, a count of 11
		/// throws and a count of 10 passes.
		/// </summary>
		private int ReadLength()
		{
			int length = BR.ReadInt32();
			if (length < 0 || (_stream.CanSeek && length > _stream.Length - _stream.Position))
				throw new Exception("ReadLength:Invalid length " + length);
			return length;
		}

		/// <summary>
		/// Cuts the size-prefixed block out into its own MemoryStream and lets the generic
		/// serializer decode it in isolation, so the inner serializer cannot read past the block.
		/// BinaryReader.ReadBytes returns fewer bytes at end of stream rather than throwing, so the
		/// inner serializer then sees a short block.
		/// </summary>
		private object DeSerializeGeneric()
		{
			if (_DefaultGenericSer == null)
				throw new Exception("DeSerializeGeneric:Generic serializer not set");

			int size = ReadLength();
			byte[] B = BR.ReadBytes(size);
			MemoryStream mm = new MemoryStream(B);
			return _DefaultGenericSer.DeSerialize(mm);
		}

		/// <summary>
		/// Writes the four Int32 parts of decimal.GetBits as 16 bytes in memory order: low, mid and
		/// high words of the 96-bit integer, then the flags word holding scale and sign. Example:
		/// 1.5m is 15 with scale 1, so the parts are 15, 0, 0 and 65536, with the scale in bits 16
		/// to 23. Buffer.BlockCopy keeps the machine's byte order.
		/// </summary>
		private void SerialDecimal(object Obj)
		{
			decimal C = (decimal)Obj;
			int[] parts = decimal.GetBits(C);
			byte[] bytes = new byte[16];
			Buffer.BlockCopy(parts, 0, bytes, 0, 16);
			BW.Write(bytes, 0, 16);
		}

		/// <summary>
		/// Reverses SerialDecimal. new decimal(int[]) throws ArgumentException if the flags word
		/// holds bits a decimal cannot have.
		/// </summary>
		private object DeSerialDecimal()
		{
			int[] parts = new int[4];
			byte[] bytes = BR.ReadBytes(16);

			Buffer.BlockCopy(bytes, 0, parts, 0, 16);
			decimal Data = new decimal(parts);
			return Data;
		}

		/// <summary>
		/// Writes the byte count, 16 for any Guid, then the bytes of ToByteArray, whose first three
		/// fields are little-endian.
		/// </summary>
		private void SerialGuid(object Obj)
		{
			Guid G = (Guid)Obj;
			byte[] B = G.ToByteArray();
			BW.Write(B.Length);
			BW.Write(B, 0, B.Length);
		}

		/// <summary>
		/// Reads the count through ReadLength and passes the bytes to new Guid(byte[]), which
		/// throws unless there are exactly 16.
		/// </summary>
		private object DeSerialGuid()
		{
			int t = ReadLength();
			byte[] b = BR.ReadBytes(t);
			return new Guid(b);
		}

		/// <summary>
		/// Writes tag and value for built-in types, checking IsArray first and then matching the
		/// full type name. The ArrayList, Hashtable and DataTable helpers write their own tags.
		/// Returns false for any type it does not list, and SerializeUnknown then throws.
		/// </summary>
		private bool SerializeSimple(object Obj)
		{
			// Writes NULL only on a direct call, since SerializeUnknown handles null before it
			// gets here.
			if (Obj == null)
			{
				BW.Write((byte)ObjType.NULL);
				return true;
			}

			System.Type t = Obj.GetType();
			if (t.IsArray)
			{
				SerializeArray(Obj);
				return true;
			}

			switch (t.ToString())
			{
				case ("System.Int16"):
					{
						BW.Write((byte)ObjType.INT16);
						BW.Write((Int16)Obj);
						break;
					}
				case ("System.Boolean"):
					{
						BW.Write((byte)ObjType.BOOL);
						BW.Write((Boolean)Obj);
						break;
					}
				case ("System.Int32"):
					{
						BW.Write((byte)ObjType.INT);
						BW.Write((Int32)Obj);
						break;
					}
				case ("System.UInt32"):
					{
						BW.Write((byte)ObjType.UINT);
						BW.Write((UInt32)Obj);
						break;
					}
				case ("System.Decimal"):
					{
						BW.Write((byte)ObjType.DECIMAL);
						SerialDecimal(Obj);
						break;
					}
				case ("System.Int64"):
					{
						BW.Write((byte)ObjType.INT64);
						BW.Write((Int64)Obj);
						break;
					}
				case ("System.UInt64"):
					{
						BW.Write((byte)ObjType.UINT64);
						BW.Write((UInt64)Obj);
						break;
					}
				case ("System.String"):
					{
						BW.Write((byte)ObjType.STRING);
						// Length-prefixed UTF-8 from BinaryWriter. Example: "héllo" has 5 chars
						// but 6 bytes, so it costs 1 tag, 1 length byte and 6 bytes.
						BW.Write((string)Obj);
						break;
					}
				case ("System.Single"):
					{
						BW.Write((byte)ObjType.FLOAT);
						BW.Write((Single)Obj);
						break;
					}
				case ("System.Double"):
					{
						BW.Write((byte)ObjType.DOUBLE);
						BW.Write((double)Obj);
						break;
					}
				case ("System.Char"):
					{
						BW.Write((byte)ObjType.CHAR);
						// BinaryWriter encodes the char as UTF-8 in 1 to 3 bytes and throws for a
						// lone surrogate.
						BW.Write((Char)Obj);
						break;
					}
				case ("System.Byte"):
					{
						BW.Write((byte)ObjType.BYTE);
						BW.Write((Byte)Obj);
						break;
					}
				case ("System.DateTime"):
					{
						BW.Write((byte)ObjType.DATETIME);
						SerializeDateTime((DateTime)Obj);
						break;
					}
				// No tag written here; SerializeArrayList writes its own.
				case ("System.Collections.ArrayList"):
					{
						SerializeArrayList((ArrayList)Obj);
						break;
					}
				case ("System.Collections.Hashtable"):
					{
						SerializeHashtable((Hashtable)Obj);
						break;
					}
				case ("System.Guid"):
					{
						BW.Write((byte)ObjType.GUID);
						SerialGuid((Guid)Obj);
						break;
					}
				case ("System.DBNull"):
					{
						BW.Write((byte)ObjType.DBNULL);
						break;
					}
				case ("System.Data.DataTable"):
					{
						SerializeDataTable((DataTable)Obj);
						break;
					}
				default:
					{
						// Unlisted types, including OBJECT, end up here and make the caller throw.
						return false;
					}
			}
			return true;
		}
	}
}
