/*
 * Bundles a DataSet of reference-group tables with a group type string and an array of generic
 * parameters. The constructors and the GenericParameters setter copy the incoming array into a new
 * one, so replacing elements in the caller's array later does not show here. The parameter objects
 * themselves are still shared. Parameters start as an empty array, but the setter stores null when
 * given null.
 */
using System;
using System.Data;

namespace Lanbedex.Dralelix.Common.PlatformIndependent.SerialisationObjects
{
	/// <summary>
	/// Summary description for ReferenceGroupGenericObject.
	/// </summary>
	[Serializable]
	public class ReferenceGroupGenericObject
	{
		private DataSet m_referenceGroupTables;
		private string m_referenceGroupType;
		private ReferenceGroupGenericParameter[] m_genericParameters;

		public ReferenceGroupGenericObject()
		{
			// The parameterless constructor creates an empty DataSet but leaves GroupType null.
			m_referenceGroupTables = new DataSet();
			m_genericParameters = new ReferenceGroupGenericParameter[0];
		}
		public ReferenceGroupGenericObject( DataSet objectSet, string groupType )
		{
			// The DataSet is stored by reference, so changes made through the caller's copy are
			// visible here.
			m_referenceGroupTables = objectSet;
			m_referenceGroupType = groupType;
			m_genericParameters = new ReferenceGroupGenericParameter[0];
		}
		
		public ReferenceGroupGenericObject( DataSet objectSet, string groupType, ReferenceGroupGenericParameter[] genericParameters )
		{
			m_referenceGroupTables = objectSet;
			m_referenceGroupType = groupType;
			if ( genericParameters != null )
			{
				m_genericParameters= new ReferenceGroupGenericParameter[genericParameters.Length];
				genericParameters.CopyTo(m_genericParameters, 0);
			}
			else
			{
				m_genericParameters = new ReferenceGroupGenericParameter[0];
			}
		}

		public DataSet ReferenceDataSet
		{
			get
			{
				return m_referenceGroupTables;
			}
			set
			{
				m_referenceGroupTables = value;
			}
		}

		public string GroupType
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

		public ReferenceGroupGenericParameter[] GenericParameters
		{
			get
			{	
				return m_genericParameters;
			}	
			set
			{	
				if ( value != null )
				{	
					m_genericParameters = null;
					m_genericParameters = new ReferenceGroupGenericParameter[value.Length];
					value.CopyTo( m_genericParameters, 0 );
				}	
				else	
				{	
					m_genericParameters = null;
				}	
			}	
		}
	}
}
