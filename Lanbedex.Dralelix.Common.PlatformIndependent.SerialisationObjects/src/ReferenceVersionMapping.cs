/*
 * Holds one serialisable record for a major version: its number, activation and publish
 * timestamps, and the publishing user and machine. It also holds a list of per-group entries. The
 * nested ReferenceGroupDetails type gives each entry a name, a type and a version. The list is
 * private, so callers reach it only through the wrapper members, which pass each call on to the
 * ArrayList unchanged. These wrappers take and return plain object, so nothing here checks an
 * item's type.
 */
using System;
using System.Collections;

namespace Lanbedex.Dralelix.Common.PlatformIndependent.SerialisationObjects
{
	[Serializable()]
	public class ReferenceVersionMapping
	{
		#region Member Variables
		/// <summary>
		/// Created in the constructor, so it is never null for a constructed instance. Every
		/// wrapper below reads or changes this one list.
		/// </summary>
		private ArrayList m_referenceGroupDetails;

		/// <summary>
		/// The constructor always overwrites -1 with its argument.
		/// </summary>
		private long	m_majorVersion			= -1;
		/// <summary>
		/// DateTime.MinValue stands for "not yet set" in both timestamps. The constructor assigns
		/// it again.
		/// </summary>
		private DateTime m_activationDateTime	= DateTime.MinValue;
		private DateTime m_publishDate			= DateTime.MinValue;
		/// <summary>
		/// Starts as an empty string, so the getter returns null only if a caller sets null.
		/// </summary>
		private string m_publishUser			= "";
		private string m_publishMachine			= "";

		#endregion

		#region ReferenceGroupDetails Class

		/// <summary>
		/// Holds details for individual reference groups that 
		/// are stored against a Major Version (6/1/2007)
		/// </summary>
		[Serializable()]
		public class ReferenceGroupDetails
		{
			#region Private member variables

			/// <summary>
			/// Left at null, null and 0 until the setters are called, because the nested type has
			/// no constructor logic.
			/// </summary>
			private string m_referenceGroupName;
			private string m_referenceGroupType;
			private long   m_referenceGroupVersion;

			#endregion

			#region Public Properties

			public string ReferenceGroupName
			{
				get
				{
					return m_referenceGroupName;
				}
				set
				{
					m_referenceGroupName = value;
				}
			}

			public string ReferenceGroupType
			{
				get
				{
					return m_referenceGroupType;
				}
				set
				{
					m_referenceGroupType = value;
				}
			}

			public long ReferenceGroupVersion
			{
				get
				{
					return m_referenceGroupVersion;
				}
				set
				{
					m_referenceGroupVersion = value;
				}
			}

			#endregion
		}
		#endregion

		#region Constructors
		public ReferenceVersionMapping(long majorVersion)
		{
			m_majorVersion = majorVersion;
			m_referenceGroupDetails = new ArrayList();
			m_activationDateTime = DateTime.MinValue;
		}
		#endregion

		#region Public Properties
		public long MajorVersion
		{
			get
			{
				return m_majorVersion;
			}
			set
			{
				m_majorVersion = value;
			}
		}

		public DateTime ActivationDateTime
		{
			get
			{
				return m_activationDateTime;
			}
			set
			{
				m_activationDateTime = value;
			}
		}

		public DateTime PublishDateTime
		{
			get
			{
				return m_publishDate;
			}
			set
			{
				m_publishDate = value;
			}
		}

		public string PublishUser
		{
			get
			{
				return m_publishUser;
			}
			set
			{
				m_publishUser = value;
			}
		}

		public string PublishMachine
		{
			get
			{
				return m_publishMachine;
			}
			set
			{
				m_publishMachine = value;
			}
		}

		#endregion

		#region Arraylist wrappers

		/// <summary>
		/// Returns the zero-based index that the new item took in the list.
		/// </summary>
		public int Add(object value)
		{
			return m_referenceGroupDetails.Add(value);
		}

		public void Clear()
		{
			m_referenceGroupDetails.Clear();
		}

		public bool Contains(object value)
		{
			return m_referenceGroupDetails.Contains(value);
		}

		public int IndexOf(object value)
		{
			return m_referenceGroupDetails.IndexOf(value);
		}

		/// <summary>
		/// ArrayList throws ArgumentOutOfRangeException when index is negative or greater than
		/// Count.
		/// </summary>
		public void Insert(int index, object value)
		{
			m_referenceGroupDetails.Insert(index, value);
		}

		public bool IsFixedSize
		{
			get	
			{
				return m_referenceGroupDetails.IsFixedSize;
			}
		}

		public bool IsReadOnly
		{
			get	
			{
				return m_referenceGroupDetails.IsReadOnly;
			}
		}

		/// <summary>
		/// Removes only the first equal item, and does nothing if no item matches.
		/// </summary>
		public void Remove(object value)
		{
			m_referenceGroupDetails.Remove(value);
		}

		public void RemoveAt(int index)
		{
			m_referenceGroupDetails.RemoveAt(index);
		}

		/// <summary>
		/// Out-of-range indexes throw, as they do on ArrayList.
		/// </summary>
		public object this[int index]
		{
			get
			{
				return m_referenceGroupDetails[index];
			}
			set
			{
				m_referenceGroupDetails[index] = value;
			}
		}

		public void CopyTo(Array array, int index)
		{
			m_referenceGroupDetails.CopyTo(array, index);
		}

		public int Count
		{
			get
			{
				return m_referenceGroupDetails.Count;
			}
		}

		public bool IsSynchronized
		{
			get
			{
				return m_referenceGroupDetails.IsSynchronized;
			}
		}

		/// <summary>
		/// Lock on this object when several threads share the list, because a plain ArrayList is
		/// not synchronised.
		/// </summary>
		public object SyncRoot
		{
			get	
			{
				return m_referenceGroupDetails.SyncRoot;
			}
		}

		/// <summary>
		/// Changing the list while enumerating makes the enumerator throw on its next move.
		/// </summary>
		public IEnumerator GetEnumerator()
		{
			return m_referenceGroupDetails.GetEnumerator();
		}
		#endregion
	}

}
