/*
 * Pairs an identifier with an untyped value and a separate type-name string. Nothing here checks
 * that Type matches the runtime type of Parameter, and all three start null.
 */
using System;

namespace Lanbedex.Dralelix.Common.PlatformIndependent.SerialisationObjects
{
	/// <summary>
	/// Summary description for ReferenceGroupGenericParameter.
	/// </summary>
	[Serializable]
	public class ReferenceGroupGenericParameter
	{
		private string m_idenifier;
		private object m_parameter;
		private string m_type; 

		public string Identifier
		{
			get
			{
				return m_idenifier;
			}
			set
			{
				m_idenifier = value;
			}
		}
		
		public object Parameter
		{
			get
			{
				return m_parameter;
			}
			set
			{
				m_parameter = value;
			}
		}
		public string Type
		{
			get
			{
				return m_type;
			}
			set
			{
				m_type = value;
			}
		}
		
		public ReferenceGroupGenericParameter() 
		{
		}
	}
}
