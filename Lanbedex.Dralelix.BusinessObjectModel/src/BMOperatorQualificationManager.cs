/*
 * Decides whether a person acting in a role may operate an equipment model, using qualification
 * reference data held in three dictionaries. SetReferenceData rebuilds them under
 * m_updateRefDataLock. It loads qualifications by code first, keeping only those not terminated at
 * load time, then the equipment-model mappings and per-person grants, which keep only codes found
 * in that first map and share its Qualification instances. CheckQualification collects the live
 * qualifications a model and role require. It returns qualified when none are required or the
 * person holds any one of them valid now; otherwise it derives an override outcome from the
 * required qualifications' flags. Both public methods catch and trace every exception.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using Lanbedex.Dralelix.Common;
using Lanbedex.Dralelix.BusinessObjectModel;
using Lanbedex.Dralelix.Common.ReferenceGroup.Interfaces;

namespace Lanbedex.Dralelix.BusinessObjectModel
{
	#region BMOperatorQualificationManager

	public class BMOperatorQualificationManager
	{
		#region Inner Class Definitions

		/// <summary>
		/// Settings of one qualification. One instance per code is created at load and shared by
		/// mappings and person grants; Equals is not overridden here, so List.Contains in
		/// HelperCheckDirectQualification matches by that shared reference.
		/// </summary>
		class Qualification
		{
			private string m_qualificationCode;
			private string m_qualificationDescription;
			private bool   m_canBeOverridden;
			private bool   m_raiseAlarmOnOverride;	
			private DateTime m_qualificationTerminationDate;
			private int    m_slidingExpiryDays;

			public string QualificationCode
			{
				get
				{
					return m_qualificationCode;
				}
				set
				{
					m_qualificationCode=value;
				}
			}

			public string QualificationDescription
			{
				get
				{
					return m_qualificationDescription;
				}
				set	
				{
					m_qualificationDescription=value;
				}
			}

			public bool CanBeOverridden
			{
				get
				{
					return m_canBeOverridden;
				}
				set
				{
					m_canBeOverridden=value;
				}
			}

			public bool RaiseAlarmOnOverride
			{
				get
				{
					return m_raiseAlarmOnOverride;
				}
				set
				{
					m_raiseAlarmOnOverride=value;
				}
			}

			public DateTime QualificationTerminationDate
			{
				get
				{
					return m_qualificationTerminationDate;
				}
				set
				{
					m_qualificationTerminationDate=value;
				}
			}

			public int SlidingExpiryDays
			{
				get
				{
					return m_slidingExpiryDays;
				}
				set
				{
					// Non-positive days mean no sliding expiry and are stored as int.MaxValue, the
					// value IsValidForDate treats as unlimited; for example 0 and -5 both become
					// int.MaxValue.
					if(value<=0)
						m_slidingExpiryDays=int.MaxValue;
					else
						m_slidingExpiryDays=value;
				}
			}
		}

		/// <summary>
		/// Mappings for one equipment model; each may name a different qualification and role set.
		/// </summary>
		class EquipmentQualificationCollection : List<EquipmentRoleQualificationMapping>
		{
		}

		class EquipmentRoleQualificationMapping
		{
			string m_equipmentModelCode;		
			/// <summary>
			/// Null means the mapping applies to every role; an empty list means it applies to
			/// none.
			/// </summary>
			List<string> m_applicableRoleCodes;
			Qualification m_qualification;

			public EquipmentRoleQualificationMapping(string modelCode,
				List<string> applicableRoleCodes, Qualification qualification)
			{
				m_equipmentModelCode=modelCode;
				m_applicableRoleCodes=applicableRoleCodes;
				m_qualification=qualification;
			}

			public Qualification Qualification
			{
				get
				{
					return m_qualification;
				}
			}

			/// <summary>
			/// True when the model matches and the role is allowed; with a null role list any role,
			/// even a null one, matches.
			/// </summary>
			public bool DoesApply(string equipmentModelCode, string roleCode)
			{
				if(equipmentModelCode!=m_equipmentModelCode)
					return false;

				if(m_applicableRoleCodes==null)
					return true;

				return m_applicableRoleCodes.Contains(roleCode);
			}
		}

		class PersonQualificationCollection  : List<PersonQualification>
		{
		}

		class PersonQualification
		{
			string m_personCode;
			Qualification m_qualification;
			private DateTime m_activationDate;
			private DateTime m_expiryDate;
			DateTime m_dateLastUsed;

			public PersonQualification(string personCode, Qualification qualification, DateTime activationDate, DateTime expiryDate)
			{
				m_personCode=personCode;
				m_qualification=qualification;
				m_activationDate=activationDate;
				m_expiryDate=expiryDate;
			}

			public Qualification Qualification
			{
				get
				{
					return m_qualification;
				}
				set
				{
					m_qualification=value;
				}
			}

			public DateTime ActivationDate
			{
				get
				{
					return m_activationDate;
				}
				set
				{
					m_activationDate=value;
				}
			}

			public DateTime ExpiryDate
			{
				get
				{
					return m_expiryDate;
				}
				set
				{
					m_expiryDate=value;
				}
			}

			public DateTime DateLastUsed
			{
				get
				{
					// The sliding window never starts before activation: an unset last-used date
					// (DateTime.MinValue) or any earlier one is replaced by the activation date.
					if(m_dateLastUsed<m_activationDate)
						return m_activationDate;
					else
						return m_dateLastUsed;
				}
				set
				{
					m_dateLastUsed=value;
				}
			}

			/// <summary>
			/// Both date bounds are inclusive, and after them the sliding window applies. For
			/// example, activation on day D, no last-used date and SlidingExpiryDays 30 give true
			/// up to D+30 and false at any moment after it.
			/// </summary>
			public bool IsValidForDate(DateTime dt)
			{
				if(dt<m_activationDate)
					return false;

				if(dt>m_expiryDate)
					return false;

				// Returning here also keeps AddDays from being called with int.MaxValue, which
				// would throw ArgumentOutOfRangeException.
				if(this.Qualification.SlidingExpiryDays==int.MaxValue)
					return true;

				if(DateLastUsed.AddDays(this.Qualification.SlidingExpiryDays)<dt)
					return false;

				return true;
			}
		}

		#endregion

		#region Member Data

		Dictionary<string, EquipmentQualificationCollection> m_qualificationsByEquipment;	 // equipment model to applicable qualification codes
		Dictionary<string, PersonQualificationCollection> m_qualificationsForPerson;		 // person to qualification codes		
		Dictionary<string, Qualification> m_qualificationByQualificationCode;		 // code to qualification

		/// <summary>
		/// Guards all three dictionaries; SetReferenceData holds it for the whole rebuild, so
		/// CheckQualification never reads a map while it is being filled.
		/// </summary>
		private object m_updateRefDataLock=new object();
#region Constructors
		
		/// <summary>
		/// Starting with empty maps means a check made before SetReferenceData finds no
		/// requirements and returns qualified.
		/// </summary>
		public BMOperatorQualificationManager()
		{
			m_qualificationsForPerson = new Dictionary<string, PersonQualificationCollection>();
			m_qualificationsByEquipment = new Dictionary<string, EquipmentQualificationCollection>();
			m_qualificationByQualificationCode = new Dictionary<string, Qualification>();
		}

#endregion
		#endregion

		#region Public Interface

		public enum QualificationResult
		{
			qualified=0,
			unqualifiedAllowOverrideWithAlarm=1,
			unqualifiedAllowOverrideWithNoAlarm=2,
			unqualified=3,
		}

		/// <summary>
		/// Checks the qualification conditions based upon the mapping criteria.
		/// </summary>
		/// <param name="equipmentModel">Equipment the person is attempting to operate.</param>
		/// <param name="personCode">Person attempting to operate the equipment.</param>
		/// <param name="roleCode">The role of the person.</param>
		/// <returns></returns>
		public QualificationResult CheckQualification(string equipmentModel, string personCode, string roleCode)
		{
			try
			{
				// Stays qualified when the model has no mapping for this role, or when all its
				// mapped qualifications have terminated.
				QualificationResult qualificationResult=QualificationResult.qualified;

				/*
				 * Create a valid list of qualifications that we require for this
				 * equipment model/role code pairing.
				 */
				List<Qualification> equipmentQualifications=new List<Qualification>();
				lock(m_updateRefDataLock)
				{
					if(m_qualificationsByEquipment.ContainsKey(equipmentModel))
					{
						foreach(EquipmentRoleQualificationMapping equipmentQualificationMapping in m_qualificationsByEquipment[equipmentModel])
						{
							if(equipmentQualificationMapping.DoesApply(equipmentModel, roleCode))
							{
								// Termination is checked again against the current time because
								// loading only drops qualifications already terminated then; one
								// that terminates later stops counting here.
								if(equipmentQualificationMapping.Qualification.QualificationTerminationDate>DateTime.Now)
									equipmentQualifications.Add(equipmentQualificationMapping.Qualification);
							}
						}
					}
				}

				/*
				 * See if there are any criteria to qualify the person.
				 */
				if(equipmentQualifications.Count>0)
				{
					/*
					 * Set up the default operator qualification result such that they are unqualified
					 * until found otherwise.
					 */
					qualificationResult=QualificationResult.unqualified;

					PersonQualificationCollection personQualifications;
					lock(m_updateRefDataLock)
					{
						/*
						* Retrieve the person's qualification under a protected locking mechanism.
						*/
						personQualifications=null;
						// An unknown person gets an empty collection, so the direct check fails
						// and only the override checks can decide.
						if(m_qualificationsForPerson.ContainsKey(personCode))
						{
							personQualifications=m_qualificationsForPerson[personCode];
						}
						else
						{
							personQualifications=new PersonQualificationCollection();
						}

						/*
						 * Check the direct qualification of the operator.
						 */
						if(HelperCheckDirectQualification(equipmentQualifications, personQualifications))
						{
							qualificationResult=QualificationResult.qualified;
						} 
						/*
						 * Allow them to operate without raising an alarm.
						 */
						else if(HelperCheckDirectQualificationOverrideWithNoAlarms(equipmentQualifications))
						{
							// Direct qualification is tested first, then override without alarm
							// before override with alarm. If the required set holds one
							// overridable qualification of each kind, the result is
							// unqualifiedAllowOverrideWithNoAlarm.
							qualificationResult=QualificationResult.unqualifiedAllowOverrideWithNoAlarm;
						}
						/*
						 * Allow them to operate and raise an alarm.
						 */
						else if(HelperCheckDirectQualificationOverrideWithAlarms(equipmentQualifications))
						{
							qualificationResult=QualificationResult.unqualifiedAllowOverrideWithAlarm;
						}
						else
						{
							qualificationResult=QualificationResult.unqualified;
						}
					}
				}			


				
				return qualificationResult;	
			}
			catch(Exception x)
			{
				MMDebug.Assert(false, "Error checking operator qualification: "+x.ToString());
				MMTrace.TraceError(TraceCategory.System, "Error checking operator qualification: "+x.ToString());
			}
			// Reached only after an exception, so failures deny operation.
			return QualificationResult.unqualified;
		}

		/// <summary>
		/// Holding any single required qualification that is valid now is enough; the person need
		/// not hold all of them.
		/// </summary>
		private bool HelperCheckDirectQualification(List<Qualification> equipmentQualifications, PersonQualificationCollection personQualifications)
		{
			bool personQualified=false;
			foreach(PersonQualification pq in personQualifications)
			{
				if(pq.IsValidForDate(DateTime.Now)) // check date validity
				{
					/*
					 * This condition is invalid if the person has the qualification, but 
					 * it the person record is not active for todays date.
					 */
					if(equipmentQualifications.Contains(pq.Qualification))
					{
						personQualified=true;
						break;
					}
				}
			}
			return personQualified;
		}

		/// <summary>
		/// True when any required qualification can be overridden without an alarm; qualifications
		/// that cannot be overridden are passed over rather than blocking the override.
		/// </summary>
		private bool HelperCheckDirectQualificationOverrideWithNoAlarms(List<Qualification> equipmentQualifications)
		{
			bool canOverrideWithNoAlarms = false;
			foreach(Qualification q in equipmentQualifications)
			{
				if (q.CanBeOverridden)
				{
					if (!q.RaiseAlarmOnOverride)
					{
						canOverrideWithNoAlarms=true;
						break;
					}
				}
			}
			return canOverrideWithNoAlarms;
		}

		/// <summary>
		/// Same scan as the no-alarm check, but for overridable qualifications that raise an alarm.
		/// </summary>
		private bool HelperCheckDirectQualificationOverrideWithAlarms(List<Qualification> equipmentQualifications)
		{
			bool canOverrideWithAlarms = false;
			foreach(Qualification q in equipmentQualifications)
			{
				if (q.CanBeOverridden)
				{
					if (q.RaiseAlarmOnOverride)
					{
						canOverrideWithAlarms=true;
						break;
					}
				}
			}
			return canOverrideWithAlarms;
		}

		/// <summary>
		/// Reads the required reference group for the
		/// operator role mechanism and populates the internal
		/// structures in this class.
		/// </summary>
		/// <param name="businessModel"></param>
		public void SetReferenceData(BusinessModel businessModel)
		{
			/*
			 * Refer to:
			 * OperatorQualification Reference Group
			 * OperatorRole Reference Group
			 * Qualification Reference Group
			 * EquipmentQualification Reference Group
			 */
			try
			{
				lock(m_updateRefDataLock)
				{		
					// clear current state
					m_qualificationsByEquipment= new Dictionary<string, EquipmentQualificationCollection>(); // equipment model to applicable qualification codes
					m_qualificationsForPerson= new Dictionary<string, PersonQualificationCollection>();  // person to qualification codes		
					m_qualificationByQualificationCode=new Dictionary<string, Qualification>(); // code to qualification

					IDataTokenReferenceGroup refQualification=businessModel.GetCachedDataTokenGroup("QUALIFICATION");
					IDataTokenReferenceGroup refOperatorQualification=businessModel.GetCachedDataTokenGroup("OPERATORQUALIFICATION");
					IDataTokenReferenceGroup refEquipmentQualification=businessModel.GetCachedDataTokenGroup("EQUIPMENTQUALIFICATION");
					IDataTokenReferenceGroup refOperatorRole=businessModel.GetCachedDataTokenGroup("OPERATORROLE");

					// A missing group returns with the maps already cleared, so until a successful
					// reload every check returns qualified.
					if(refOperatorRole==null)
					{
						MMTrace.TraceWarning(TraceCategory.System, "Unable to read OPERATORROLE reference group");
						return;
					}

					if(refQualification==null)
					{
						MMTrace.TraceWarning(TraceCategory.System, "Unable to read QUALIFICATION reference group");
						return;
					}

					if(refOperatorQualification==null)
					{
						MMTrace.TraceWarning(TraceCategory.System, "Unable to read OPERATORQUALIFICATION reference group");
						return;
					}

					if(refEquipmentQualification==null)
					{
						MMTrace.TraceWarning(TraceCategory.System, "Unable to read EQUIPMENTQUALIFICATION reference group");
						return;
					}

					// Qualifications must load first, because the equipment and person steps skip
					// any code absent from m_qualificationByQualificationCode.
					PopulateQualificationStructure(refQualification);

					PopulateEquipmentQualificationStructure(refEquipmentQualification, refOperatorRole);

					PopulatePersonQualificationStructure(refOperatorQualification);
				}		
			}
			catch(Exception x)
			{
				// An exception thrown partway leaves in the maps whatever was filled before it.
				MMDebug.Assert(false, "Error loading operator qualification reference data: "+x.ToString());
				MMTrace.TraceError(TraceCategory.System, "Error loading operator qualification reference data: "+x.ToString());
			}
		}

		private void PopulateQualificationStructure(IDataTokenReferenceGroup refQualification)
		{
			ArrayList alQualification=new ArrayList();
			refQualification.GetAllTokenObjects(ref alQualification);
			Qualification qual=null;
			string culture=LocalMachineInformation.CurrentCulture;
			string desc="";
			double doubleVal=0;
			DateTime dateTimeVal=DateTime.MinValue;
			foreach(IDataToken token in alQualification)
			{
				qual=new Qualification();	

				// code
				qual.QualificationCode=token.TokenCode;

				// description
				token.GetTokenDescription(culture, out desc);
				qual.QualificationDescription=desc;

				// can override
				if(token.GetAttributeValue("CanOverride", out doubleVal))
				{
					// Only an attribute of exactly 1 enables override; any other number, such as
					// 2, disables it.
					qual.CanBeOverridden=doubleVal==1;
				}
				else
				{
					qual.CanBeOverridden=false;
				}

				// raise alarm on override. Note if the can be overriden value is 0, the raise
				// raise alarm value has no meaning.
				if(token.GetAttributeValue("AlarmOnOverride", out doubleVal))
				{
					qual.RaiseAlarmOnOverride=doubleVal==1;
				}
				else
				{
					// Without the attribute, an overridable qualification raises an alarm on
					// override.
					qual.RaiseAlarmOnOverride=true;
				}

				// Sliding expiry
				if(token.GetAttributeValue("SlidingExpiryDays", out doubleVal))
				{
					// Convert.ToInt32 rounds halves to the nearest even number, so 2.5 becomes 2
					// and 3.5 becomes 4; a result of 0 or less becomes unlimited through the
					// setter.
					qual.SlidingExpiryDays=Convert.ToInt32(doubleVal);					
				}
				else
				{
					qual.SlidingExpiryDays=int.MaxValue; 
				}

				// Qualification hard expiry date
				if(token.GetAttributeValue("AbsoluteExpiry", out dateTimeVal))
				{
					qual.QualificationTerminationDate=dateTimeVal;
				}
				else
				{					
					qual.QualificationTerminationDate=DateTime.MaxValue;
				}

				// Qualifications already terminated at load are left out, and with duplicate codes
				// the first token wins.
				if(qual.QualificationTerminationDate>=DateTime.Now)
				{
					if(!m_qualificationByQualificationCode.ContainsKey(qual.QualificationCode))
						m_qualificationByQualificationCode.Add(qual.QualificationCode, qual);
				}
			}
		}

		private void PopulateEquipmentQualificationStructure(IDataTokenReferenceGroup refEquipmentQualification, IDataTokenReferenceGroup refOperatorRole)
		{
			string equipmentModelCode="";
			EquipmentRoleQualificationMapping erqm=null;
			Qualification qual=null;
			string qualCode="";
			List<string> operatorRoleCodes=null;
			string activeListCode="";
			ArrayList alEQ = new ArrayList();
			refEquipmentQualification.GetAllTokenObjects(ref alEQ);

			foreach(IDataToken token in alEQ)
			{				
				// get the model code
				if(!token.GetAttributeValue("EquipmentModel", out equipmentModelCode))
				{
					// A token without an equipment model is flagged through MMDebug.Assert and
					// skipped.
					MMDebug.Assert(false);
					continue;
				}

				// get the qualification
				if(token.GetAttributeValue("Qualification", out qualCode))
				{
					// Unknown codes and codes dropped as terminated both skip the token, as does a
					// token with no Qualification attribute.
					if(!m_qualificationByQualificationCode.ContainsKey(qualCode))
						continue; // ignore expired qualifications

					qual=m_qualificationByQualificationCode[qualCode];
				}
				else
					continue;

				// get the active list
				operatorRoleCodes=null;
				// operatorRoleCodes is reset to null for each token, so a missing or empty
				// RoleActiveList leaves the mapping open to every role.
				if(token.GetAttributeValue("RoleActiveList", out activeListCode))
				{
					if(activeListCode!="")
					{
						if(!refOperatorRole.GetActiveListContents(activeListCode, out operatorRoleCodes))
						{
							// A role list that cannot be read becomes an empty list, so the
							// mapping exists but matches no role.
							operatorRoleCodes=new List<string>(); // create an empty list as if this 
							                                      // exists, but nor active list people
							                                      // will be able to operate the vehicle.
						}
					}
				}

				erqm=new EquipmentRoleQualificationMapping(equipmentModelCode, operatorRoleCodes, qual);
			
				// Several tokens for one model accumulate as separate mappings in the same
				// collection.
				if(!m_qualificationsByEquipment.ContainsKey(equipmentModelCode))
					m_qualificationsByEquipment.Add(equipmentModelCode, new EquipmentQualificationCollection());

				m_qualificationsByEquipment[equipmentModelCode].Add(erqm);
			}
		}

		private void PopulatePersonQualificationStructure(IDataTokenReferenceGroup refPersonQualification)
		{
			string personCode="";
			PersonQualification personQualification=null;
			Qualification qual=null;
			string qualCode="";
			DateTime activationDate=DateTime.MinValue;
			DateTime expiryDate=DateTime.MaxValue;
			ArrayList alOQ = new ArrayList();
			refPersonQualification.GetAllTokenObjects(ref alOQ);

			foreach(IDataToken token in alOQ)
			{				
				// get the person code
				if(!token.GetAttributeValue("Operator", out personCode))
				{
					MMDebug.Assert(false);
					continue;
				}

				// get the qualification
				if(token.GetAttributeValue("Qualification", out qualCode))
				{
					if(!m_qualificationByQualificationCode.ContainsKey(qualCode))
						continue; // ignore expired qualifications

					qual=m_qualificationByQualificationCode[qualCode];
				}
				else
					continue;

				// get activation date
				if(!token.GetAttributeValue("ActivationDate", out activationDate))
				{
					// A missing activation date leaves the grant valid from DateTime.MinValue.
					activationDate=DateTime.MinValue;
				}

				// get expiry date
				if(!token.GetAttributeValue("ExpiryDate", out expiryDate))
				{
					// A missing expiry date leaves the grant with no fixed end, though sliding
					// expiry can still lapse it.
					expiryDate=DateTime.MaxValue;
				}

				personQualification=new PersonQualification(personCode, qual, activationDate, expiryDate);
			
				// A person can hold several grants, including repeats of one qualification; the
				// direct check accepts any one that is valid.
				if(!m_qualificationsForPerson.ContainsKey(personCode))
					m_qualificationsForPerson.Add(personCode, new PersonQualificationCollection());

				m_qualificationsForPerson[personCode].Add(personQualification);
			}
		}

		#endregion
	}

	#endregion
}
