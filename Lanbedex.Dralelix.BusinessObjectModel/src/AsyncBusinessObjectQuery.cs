/*
 * A business object query meant for async submission, which adds an object type and a token code
 * to the submission time, query id and query object that the base class keeps. The public
 * constructor sets the two fields once, and read-only overrides expose them. The serialization
 * constructor and GetObjectData carry them under the keys "m_objectType" and "m_objectTokenCode",
 * which must match on both sides.
 */
using System;
using System.Runtime.Serialization;
using System.Security.Permissions;
using Lanbedex.Dralelix.BusinessObjectModel.Interfaces;
using Lanbedex.Dralelix.Common;


namespace Lanbedex.Dralelix.BusinessObjectModel
{
    [Serializable()]
    class AsyncBusinessObjectQuery : AsyncBusinessModelQuery
    {
        BusinessObjectType m_objectType;
        string m_objectTokenCode;

        protected AsyncBusinessObjectQuery(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {

            // If a field cannot be read, the error is traced and swallowed, the field keeps its
            // default, and deserialization goes on.
            try
            {
                m_objectType = (BusinessObjectType)info.GetValue("m_objectType", typeof(BusinessObjectType));
                m_objectTokenCode = info.GetString("m_objectTokenCode");
            }
            catch (Exception e)
            {
                MMTrace.TraceError(e.ToString(), TraceCategory.BusinessModel);
            }
        }


        /// <summary>
        /// Overriden method that serialises the members of the object.
        /// </summary>
        [SecurityPermissionAttribute(SecurityAction.Demand, SerializationFormatter = true)]
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {

            // The base data is written first. If any step throws, the error is traced and not
            // rethrown, so info holds only the values added before the failure.
            try
            {
                base.GetObjectData(info, context);

                info.AddValue("m_objectType", m_objectType);
                info.AddValue("m_objectTokenCode", m_objectTokenCode);
            }
            catch (Exception e)
            {
                MMTrace.TraceError(e.ToString(), TraceCategory.BusinessModel);
            }
        }
        
        
        
        
        public AsyncBusinessObjectQuery(BusinessObjectType objectType, 
			string objectTokenCode,
			DateTime submissionTime, 
			object queryId, 
			BusinessObjectQuery queryObject) 
			: base(submissionTime, queryId, queryObject)
	    {
		    m_objectType = objectType;
		    m_objectTokenCode = objectTokenCode;
	    }




		#region "Properties"

		/// <summary>
		/// This value is the same for every instance, whatever arguments the constructor received.
		/// </summary>
		public override AsyncQueryType AsyncQueryType
		{ 
			get
			{
				return AsyncQueryType.businessObjectQuery;
			}
		}


		public override Lanbedex.Dralelix.Common.BusinessObjectType ObjectType
		{ 
			get
			{
				return m_objectType;
			
			}
		}


		public override string ObjectTokenCode
		{ 
			get
			{
				return m_objectTokenCode;
			}
		}

		#endregion
    
    }
}
