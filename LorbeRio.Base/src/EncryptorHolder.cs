/*
 * Builds one instance of each encryptor type and indexes it by name and by a numeric wire index,
 * which is the byte written as the packet's encryption type. Without a name filter the index is
 * the type's position in the list; with one, only named encryptors are kept and each takes the
 * index paired with its name, so both ends can agree on the same mapping. The transmit and receive
 * getters hand out the shared instances after setting the holder's password on them.
 */
using System;
using System.Collections;
namespace LorbeRio
{
	
	public class EncryptorHolder
	{
		/// <summary>
		/// Null when the password-less constructor is used, and that null is then assigned to every
		/// encryptor handed out.
		/// </summary>
		public string _Password;
		private Hashtable _EncryptorsByNameHT=new Hashtable();
		private Hashtable _EncryptorsByIndexHT=new Hashtable();
		private Hashtable _IndexesByNameHT=new Hashtable();
		private Hashtable _NamesByIndexsHT=new Hashtable();

		public EncryptorHolder(ArrayList All_EncryptorTypes,string [] EncryptorNames,byte [] EncryptorIndexes,string Password)
		{
			_Password=Password;
			this.CreateEncryptors(All_EncryptorTypes,EncryptorNames,EncryptorIndexes);
		}
		public EncryptorHolder(ArrayList EncryptorTypes,string Password)
		{
			_Password=Password;
			this.CreateEncryptors(EncryptorTypes);
		}

		public EncryptorHolder(ArrayList EncryptorTypes)
		{
			this.CreateEncryptors(EncryptorTypes);
		}

		public int Count
		{
			get {return this._EncryptorsByNameHT.Count;}
		}
		public IEncryptor GetEncryptorByName(string Name)
		{
			return (IEncryptor)_EncryptorsByNameHT[Name];			
		}
		public IEncryptor GetEncryptorByIndex(byte index)
		{
			// Keys were stored as boxed ints, so the byte is widened first; a boxed byte would
			// never match them.
			return (IEncryptor)_EncryptorsByIndexHT[(int)index];			
		}
		
		public string [] GetEncryptorsNames()
		{
			ArrayList AList=new ArrayList(this._EncryptorsByNameHT.Keys);
			return (string [])AList.ToArray(typeof(string));
		}
		
		public byte GetIndexByName(string Name)
		{
			return (byte)_IndexesByNameHT[Name];
		}
		/// <summary>
		/// Indexes line up position by position with the names fetched just above, giving arrays in
		/// the form the filtering constructor accepts.
		/// </summary>
		public byte [] GetEncryptorsIndexes()
		{
			string [] EncryptorsNames=GetEncryptorsNames();
			byte []EncryptorsIndexes=new byte[EncryptorsNames.Length];
			for(int i=0;i<EncryptorsNames.Length;i++)
			{
				string szName=EncryptorsNames[i];
				EncryptorsIndexes[i]=(byte)_IndexesByNameHT[szName];
			}
			return EncryptorsIndexes;
		}

		private void CreateEncryptors(ArrayList EncryptorTypes)
		{
			this.CreateEncryptors(EncryptorTypes,null,null);
		}
		
		/// <summary>
		/// Clears all tables, so each call rebuilds them from scratch. Every type is instantiated
		/// through its parameterless constructor, even those the filter then skips. Duplicate names
		/// or indexes make Hashtable.Add throw. An index above 255 is truncated when stored as a
		/// byte, so position 300 is recorded as 44.
		/// </summary>
		private void CreateEncryptors(ArrayList EncryptorTypes,string [] NamesOfEncryptorsToCreate,byte []  Indexes)
		{
			this._EncryptorsByNameHT=new Hashtable();
			this._EncryptorsByIndexHT=new Hashtable();

			this._IndexesByNameHT=new Hashtable();
			this._NamesByIndexsHT=new Hashtable();
			ArrayList NamesOfEncryptorsToCreateAL=null;
			//Names filter
			if(NamesOfEncryptorsToCreate!=null && NamesOfEncryptorsToCreate.Length!=0)
			{
				NamesOfEncryptorsToCreateAL=new ArrayList(NamesOfEncryptorsToCreate);
			}
			
			//All encryptor types 
			for(int i=0;i<EncryptorTypes.Count ;i++)
			{
				Type t=(Type)EncryptorTypes[i];
				IEncryptor enc=(IEncryptor)Activator.CreateInstance(t);
				if(enc==null)
				{
					throw new Exception("Can not create " +t.ToString()+" Encryptor");
				}
				int nEncryptorIndex=i;
				if(NamesOfEncryptorsToCreateAL!=null)
				{
					if(NamesOfEncryptorsToCreateAL.Contains(enc.Name)==false)
						continue;
					int Index=NamesOfEncryptorsToCreateAL.IndexOf(enc.Name);
					// Names and Indexes are read as parallel arrays: the name found at position k
					// takes Indexes[k].
					nEncryptorIndex=Indexes[Index];
				}
				this._EncryptorsByNameHT.Add(enc.Name,enc);
				this._EncryptorsByIndexHT.Add(nEncryptorIndex,enc);
				_IndexesByNameHT.Add(enc.Name,(byte)nEncryptorIndex);
				_NamesByIndexsHT.Add(i,enc.Name);

			}
		}
		
		/// <summary>
		/// Picks whichever entry the hashtable enumerates first; with no encryptors it returns null
		/// and reports -1.
		/// </summary>
		public IEncryptor GetTxEncryptor(out int nType)
		{
			nType=-1;
			//Get first In hashtable
			foreach(int  Index in this._EncryptorsByIndexHT.Keys)
			{
				nType=Index;
				IEncryptor enc=(IEncryptor)_EncryptorsByIndexHT[Index];
				enc.Password=this._Password;
				return enc;
			}
			return null;
		}
		public IEncryptor GetRxEncryptor(int Index)
		{
			IEncryptor enc=(IEncryptor)_EncryptorsByIndexHT[Index];
			enc.Password=this._Password;
			return enc;
		}
		
		
	}
}
