/*
 * Maps serializer instances to names, to wire indexes (the packet's serialization-type byte) and
 * to the object types they declare. A serializer whose GetSerializableTypes returns null counts as
 * generic: it catches any object type that no specific serializer claims, and every specific
 * serializer gets a generic instance assigned to it. On transmit the holder picks a serializer
 * from the exact runtime type of the object, caching the last match; on receive, the index from
 * the header selects it directly. Index assignment and name filtering work the same way as in
 * EncryptorHolder.
 */
using System;
using System.Collections;

namespace LorbeRio
{
	public class SerializerHolder
	{
		
		//Help members for optimization
		private Type _LastObjectType=null;
		private ISerializer _LastSerializer=null;
		private int _LastSerializerIndex;
		
		private Hashtable _SerializersByNameHT=new Hashtable();
		private Hashtable _SerializersByIndexHT=new Hashtable();
		private Hashtable _SerializerByObjTypeHT=new Hashtable();
		
		private Hashtable _IndexesByNameHT=new Hashtable();
		private Hashtable _NamesByIndexsHT=new Hashtable();

		private ArrayList _GenericSerializersArList=new ArrayList();

		public SerializerHolder(ArrayList All_types,string [] SerializersNames,byte [] SerializersIndexes)
		{
			this.CreateSerializers(All_types,SerializersNames,SerializersIndexes);
		}
		
		public SerializerHolder(ArrayList SerializerTypes)
		{
			this.CreateSerializers(SerializerTypes);
		}
		public int Count
		{
			get {return this._SerializersByNameHT.Count;}
		}
		public ISerializer GetSerializerByName(string Name)
		{
			return (ISerializer)_SerializersByNameHT[Name];			
		}
		public ISerializer GetSerializerByIndex(byte index)
		{
			return (ISerializer)_SerializersByIndexHT[(int)index];			
		}
		
		public string [] GetSerializersNames()
		{
			ArrayList AList=new ArrayList(this._SerializersByNameHT.Keys);
			return (string [])AList.ToArray(typeof(string));
		}
		
		public byte GetIndexByName(string Name)
		{
			return (byte)_IndexesByNameHT[Name];
		}
		public byte [] GetSerializersIndexes()
		{
			string [] SerializersNames=GetSerializersNames();
			byte []SerializersIndexes=new byte[SerializersNames.Length];
			for(int i=0;i<SerializersNames.Length;i++)
			{
				string szName=SerializersNames[i];
				SerializersIndexes[i]=(byte)_IndexesByNameHT[szName];
			}
			return SerializersIndexes;
		}
		/// <summary>
		/// Creates its own instance of the first type whose serializable-type list is null,
		/// separate from the instance later stored in the tables, and returns null when no generic
		/// type exists.
		/// </summary>
		private ISerializer GetGenericSerializerFromSerializerTypes(ArrayList SerializerTypes)
		{
			//First find the generic serializer 
			//and set the static field inside the serializer instance with it
			
			for(int i=0;i<SerializerTypes.Count ;i++)
			{
				Type t=(Type)SerializerTypes[i];
				ISerializer ser=(ISerializer)Activator.CreateInstance(t);
				if(ser!=null && ser.GetSerializableTypes()==null)
				{
					//This is the generic serializer
					return ser;
				}
			}
			return null;

		}
		
		private void CreateSerializers(ArrayList SerializerTypes)
		{
			this.CreateSerializers(SerializerTypes,null,null);
		}
		
		private void CreateSerializers(ArrayList SerializerTypes,string [] NamesOfSerializersToCreate,byte []  Indexes)
		{
			// Found before filtering, so the generic assigned to specific serializers may belong
			// to a type the name filter then leaves out.
			ISerializer GenericSerializer=GetGenericSerializerFromSerializerTypes(SerializerTypes);
			
			ArrayList NamesOfSerializersToCreateAL=null;
			//Names filter
			if(NamesOfSerializersToCreate!=null && NamesOfSerializersToCreate.Length!=0)
			{
				NamesOfSerializersToCreateAL=new ArrayList(NamesOfSerializersToCreate);
			}
			
			//All serializer types 
			for(int i=0;i<SerializerTypes.Count ;i++)
			{
				Type t=(Type)SerializerTypes[i];
				ISerializer ser=(ISerializer)Activator.CreateInstance(t);
				if(ser==null)
				{
					throw new Exception("CreateSerializers:Can not create " +t.ToString()+" serializer");
				}
				if(ser.GetSerializableTypes()!=null)
				{
					//This is not generic serializer and it should 
					// get GenericSerializer reference
					ser.GenericSerializer=GenericSerializer;
				}
				
				int nSerializerIndex=i;
				if(NamesOfSerializersToCreateAL!=null)
				{
					if(NamesOfSerializersToCreateAL.Contains(ser.Name)==false)
						continue;
					int Index=NamesOfSerializersToCreateAL.IndexOf(ser.Name);
					// As in EncryptorHolder, Indexes is parallel to the names array.
					nSerializerIndex=Indexes[Index];
				}
				_SerializersByNameHT.Add(ser.Name,ser);
				_SerializersByIndexHT.Add(nSerializerIndex,ser);
				_IndexesByNameHT.Add(ser.Name,(byte)nSerializerIndex);
				_NamesByIndexsHT.Add(i,ser.Name);
				
				Type [] Ts=ser.GetSerializableTypes();
				if(Ts!=null)
				{
					//Will be used only for transmit serializer
					//For specific type
					foreach(Type t2 in Ts)
					{
						// The first serializer to claim a type keeps it: if the types at positions
						// 0 and 1 both list Foo, Foo maps to position 0.
						if(_SerializerByObjTypeHT.ContainsKey(t2)==false)
						{
							_SerializerByObjTypeHT.Add(t2,ser);
						}
					}
				}
				else
				{
					//It could be more then one generic serializer 
					_GenericSerializersArList.Add(ser);
				}

				
			}

		}
		
		/// <summary>
		/// Lookup uses the exact runtime type, so a subclass of a registered type falls through to
		/// the generic serializer. A generic match does not update the cache. A null Obj throws at
		/// GetType.
		/// </summary>
		public ISerializer GetTxSerializer(object Obj,out int nType)
		{
			nType=-1;
			Type ObjType=Obj.GetType();
			//This is optimization for very long sequence of the same type
			if(ObjType==_LastObjectType)
			{
				nType=_LastSerializerIndex;
				return _LastSerializer;
			}
			
			if(_SerializerByObjTypeHT.ContainsKey(ObjType)==true)
			{
				this._LastObjectType=ObjType;
				this._LastSerializer=(ISerializer)_SerializerByObjTypeHT[ObjType];
				// Reports the wire index, not the list position, since filtering can make them
				// differ.
				_LastSerializerIndex=(byte)_IndexesByNameHT[_LastSerializer.Name];
				nType=_LastSerializerIndex;
				return this._LastSerializer;
			}
			if(this._GenericSerializersArList.Count >0)
			{
				ISerializer s=(ISerializer)_GenericSerializersArList[0];
				nType=this.GetIndexByName(s.Name);
				return (ISerializer)_GenericSerializersArList[0];
			}
			return null;
		}
		
		/// <summary>
		/// Index comes from the received header; an index with no entry yields null.
		/// </summary>
		public ISerializer GetRxSerializer(int Index)
		{
			return (ISerializer)_SerializersByIndexHT[Index];
		}
		
	}
}
