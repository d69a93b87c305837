/*
 * Accumulates the latest known real-time state of one business object from incoming events. For
 * each status class, each attribute and each single-valued slot (primary and destination
 * allocation, operator role, start and end of continuous loading), it keeps only the newest event
 * by EventDateTime. Measures, calibrations and dumped movements are appended without duplicates,
 * and deleted event hash codes are collected separately. Each accepted change stamps
 * DateLastUpdated with the local time. Only the status and attribute dictionaries are locked; the
 * other Add methods and the properties do no synchronization.
 */
using System;
using System.Collections.Generic;
using Lanbedex.Dralelix.Common;
using Lanbedex.Dralelix.Common.PlatformIndependent.SerialisationObjects;

namespace Lanbedex.Dralelix.BusinessObjectModel.Interfaces
{
    [Serializable]
    public class BusinessObjectRealTimeState
    {
        /// <summary>
        /// Stays null until SetBusinessObjectId is called; while it is null, ToString falls back to
        /// the default type name.
        /// </summary>
        private             BusinessObjectId                        m_businessObjectId;
        private Dictionary<string, StatusChangeEvent> m_statusEvents;
        private Dictionary<string, AttributeValueEvent>     m_attributeEvents;
        private             Allocation                              m_primaryAllocation;
        private             Allocation                              m_destinationAllocation;
        private             OperatorRoleEvent                       m_operatorRole;
        private             StartContinuousLoadEvent                m_startLoadEvent;
        private             EndContinuousLoadEvent                  m_endLoadEvent;
        /// <summary>
        /// No Add method touches this flag; it changes only through RealMobileStateIsDirty.
        /// </summary>
        private             bool                                    m_realMobileStateIsDirty;
        private             BusinessObjectType                      m_objectType;
        /// <summary>
        /// Stays DateTime.MinValue until the first change is accepted; rejected older events and
        /// AddDeletedEvent leave it unchanged.
        /// </summary>
        private             DateTime                                m_dateLastUpdated;
        private             List<MeasureReading>                    m_measureReadings;
        private             List<MeasureCalibration>                m_measureCalibrations;
        private             List<MovementDumped>                    m_movementsDumped;
        private             List<long>                              m_deletedHashcodes;
        /// <summary>
        /// Exposed only through TotalLoadedMovementsThisShift; no method in this type adds to it.
        /// </summary>
        private             Dictionary<string, double>              m_totalLoadedMovementsThisShift;

        /// <summary>
        /// Returns the live internal list, and the setter replaces it outright, so a null assigned
        /// here makes AddDeletedEvent throw.
        /// </summary>
        public List<long> DeletedHashCodes
        {
            get
            {
                return m_deletedHashcodes;
            }
            set
            {
                m_deletedHashcodes = value;
            }
        }

        /// <summary>
        /// Returns the internal list itself; anything added through it bypasses the duplicate check
        /// and the DateLastUpdated stamp.
        /// </summary>
        public List<MovementDumped> MovementsDumped
        {
            get
            {
                return m_movementsDumped;
            }
        }

        public List<MeasureCalibration> MeasureCalibrations
        {
            get
            {
                return m_measureCalibrations;
            }
        }

        public List<MeasureReading> MeasureReadings
        {
            get
            {
                return m_measureReadings;
            }
        }

        /// <summary>
        /// Read-only from outside; only accepted changes advance it.
        /// </summary>
        public DateTime DateLastUpdated
        {
            get
            {
                return m_dateLastUpdated;
            }
        }
        
        public BusinessObjectType ObjectType
        {
            get
            {
                return m_objectType;
            }
            set
            {
                m_objectType = value;
            }
        }

        /// <summary>
        /// Returns the live dictionary that AddStatusChangeEvent locks on, so a reader that wants a
        /// consistent view must take the same lock.
        /// </summary>
        public Dictionary<string, StatusChangeEvent> StatusChangeEvents
        {
            get
            {
                return m_statusEvents;
            }
        }

        public Dictionary<string, AttributeValueEvent> AttributeEvents
        {
            get
            {
                return m_attributeEvents;
            }
        }

        public Allocation PrimaryAllocation
        {
            get
            {
                return m_primaryAllocation;
            }
        }

        public Allocation DestnAllocation
        {
            get
            {
                return m_destinationAllocation;
            }
        }

        public OperatorRoleEvent OperatorRoleEvent
        {
            get
            {
                return m_operatorRole;
            }
        }

        public StartContinuousLoadEvent StartLoadEvent
        {
            get
            {
                return m_startLoadEvent;
            }
        }

        public EndContinuousLoadEvent EndLoadEvent
        {
            get
            {
                return m_endLoadEvent;
            }
        }


        /// <summary>
        /// Creates every collection empty so the Add methods can use them at once; the id,
        /// allocations, role and load events stay null.
        /// </summary>
        public BusinessObjectRealTimeState()
        {
            m_statusEvents = new Dictionary<string, StatusChangeEvent>();
            m_attributeEvents = new Dictionary<string, AttributeValueEvent>();
            m_dateLastUpdated = DateTime.MinValue;
            m_measureReadings = new List<MeasureReading>();
            m_measureCalibrations = new List<MeasureCalibration>();
            m_movementsDumped = new List<MovementDumped>();
            m_deletedHashcodes = new List<long>();
            m_totalLoadedMovementsThisShift = new Dictionary<string, double>();
        }

        /// <summary>
        /// Sets ObjectType and the id together so that they agree; assigning ObjectType afterwards
        /// changes only the type, not the id.
        /// </summary>
        public void SetBusinessObjectId(string tokenCode, BusinessObjectType objectType)
        {
            m_objectType = objectType;
            m_businessObjectId = new BusinessObjectId(tokenCode, objectType);
        }

        public BusinessObjectId GetBusinessObjectId()
        {
            return m_businessObjectId;
        }
        
        /// <summary>
        /// Adds a hash code once and ignores a repeat; Contains scans the list, so the cost grows
        /// with the number of deletions.
        /// </summary>
        public void AddDeletedEvent( long hashcode)
        {
            if( !m_deletedHashcodes.Contains( hashcode))
            {
                m_deletedHashcodes.Add( hashcode);
            }
        }

        /// <summary>
        /// Keeps one event per status class and replaces it only when the incoming event is not
        /// older. Example: with 10:00 stored, an incoming 09:59 is dropped and an incoming 10:00
        /// replaces it, so among equal times the last call wins.
        /// </summary>
        public void AddStatusChangeEvent(string statusClass, StatusChangeEvent changeEvent)
        {
            try
            {
                // The lock keeps concurrent callers from interleaving between the ContainsKey
                // check and the write.
                lock (m_statusEvents)
	            {
		    	    if( m_statusEvents.ContainsKey( statusClass))
				    {
					    if( m_statusEvents[ statusClass].EventDateTime <= changeEvent.EventDateTime)
					    {                            
						    m_statusEvents[ statusClass] = changeEvent;
						    m_dateLastUpdated = DateTime.Now;
					    }                        
				    }
				    else
				    {
					    m_statusEvents.Add( statusClass, changeEvent );
					    m_dateLastUpdated = DateTime.Now;
				    }                        
	            }                
            }
	        catch(Exception error)
	        {
                // A failure, such as a null status class or a null event compared against a stored
                // one, is asserted in debug builds, traced and then swallowed. The caller gets no
                // signal, and the dictionary is left as it was.
                MMDebug.Assert( false, error.ToString());
                MMTrace.TraceError( TraceCategory.Error, "Error Adding status change event to BO Real Time state: " + error.ToString());
 	        }
            
        }

        /// <summary>
        /// Applies the same newest-wins rule as AddStatusChangeEvent, keyed by attribute name: an
        /// event replaces the stored one only if its EventDateTime is equal or later.
        /// </summary>
        public void AddAttributeValueChange(string attributeName, AttributeValueEvent attributeEvent)
        {
            try
            {
                // Locked on the returned dictionary for the same reason as the status dictionary.
                lock (m_attributeEvents)
	            {
			        if( m_attributeEvents.ContainsKey( attributeName))
			        {
                        if ( m_attributeEvents[attributeName].EventDateTime <= attributeEvent.EventDateTime)
				        {						        
                            m_attributeEvents[attributeName] = attributeEvent;
                            m_dateLastUpdated = DateTime.Now;
				        }
			        }
			        else
			        {
				        m_attributeEvents.Add(attributeName, attributeEvent);
                        m_dateLastUpdated = DateTime.Now;
			        }                    
	            }                
            }
	        catch(Exception error)
	        {
                MMDebug.Assert( false, error.ToString());
                MMTrace.TraceError( TraceCategory.Error, "Error Adding attribute change event to BO Real Time state: " + error.ToString());
 	        }
            			
        }

        /// <summary>
        /// A null allocation is ignored. The first allocation is kept unconditionally, and later
        /// ones replace it only when not older, so an out-of-order arrival cannot roll the state
        /// back. No lock is taken.
        /// </summary>
        public void AddPrimaryAllocationEvent( Allocation allocation)
        {
            try
            {
                if (allocation != null)
		        {
			        if( m_primaryAllocation == null)
			        {
				        m_primaryAllocation = allocation;
                        m_dateLastUpdated = DateTime.Now;
			        }
			        else 
				        if ( m_primaryAllocation.EventDateTime <= allocation.EventDateTime)
				        {							
					        m_primaryAllocation = allocation;
                            m_dateLastUpdated = DateTime.Now;
                        }
                }                
            }
	        catch(Exception error)
	        {
                MMDebug.Assert( false, error.ToString());
                MMTrace.TraceError( TraceCategory.Error, "Error Adding primary allocation event to BO Real Time state: " + error.ToString());
 	        }
            
        }

        /// <summary>
        /// Applies the same null, first-kept and not-older rules as AddPrimaryAllocationEvent to
        /// the destination slot.
        /// </summary>
        public void AddDestinationAllocationEvent( Allocation destnAlloc)
        {
            try
            {
                if (destnAlloc != null)
		        {
                    if (m_destinationAllocation == null)
			        {
				        m_destinationAllocation = destnAlloc;
                        m_dateLastUpdated = DateTime.Now;
			        }
			        else 
				        if ( m_destinationAllocation.EventDateTime <= destnAlloc.EventDateTime)
				        {							
					        m_destinationAllocation = destnAlloc;
                            m_dateLastUpdated = DateTime.Now;
				        }
                }
            }
	        catch(Exception error)
	        {
                MMDebug.Assert( false, error.ToString());
                MMTrace.TraceError( TraceCategory.Error, "Error Adding destination allocation event to BO Real Time state: " + error.ToString());
 	        }            
        }

        /// <summary>
        /// Keeps the newest operator role event by the same null, first-kept and not-older rules.
        /// </summary>
        public void AddOperatorRoleEvent( OperatorRoleEvent roleEvent)
        {
            try
            {
                if (roleEvent != null)
		        {                    
			        if( m_operatorRole == null)
			        {
				        m_operatorRole = roleEvent;
                        m_dateLastUpdated = DateTime.Now;
			        }
			        else 
				        if ( m_operatorRole.EventDateTime <= roleEvent.EventDateTime)
				        {							
					        m_operatorRole = roleEvent;
                            m_dateLastUpdated = DateTime.Now;
				        }
                }                
            }
	        catch(Exception error)
	        {
                MMDebug.Assert( false, error.ToString());
                MMTrace.TraceError( TraceCategory.Error, "Error Adding operator role event to BO Real Time state: " + error.ToString());
 	        }                      
        }
                   
        /// <summary>
        /// The start and end of continuous loading are tracked in separate slots, and each keeps
        /// its newest event on its own, so the stored start may be newer than the stored end or the
        /// reverse.
        /// </summary>
        public void AddStartContinuousLoadingEvent( StartContinuousLoadEvent loadEvent)
        {
            try
            {
                if (loadEvent != null)
		        {                    
			        if( m_startLoadEvent == null)
			        {
				        m_startLoadEvent = loadEvent;
                        m_dateLastUpdated = DateTime.Now;
			        }
			        else 
				        if ( m_startLoadEvent.EventDateTime <= loadEvent.EventDateTime)
				        {							
					        m_startLoadEvent = loadEvent;
                            m_dateLastUpdated = DateTime.Now;
				        }
			        
                }                
            }
	        catch(Exception error)
	        {
                MMDebug.Assert( false, error.ToString());
                MMTrace.TraceError( TraceCategory.Error, "Error Adding start continuous load event to BO Real Time state: " + error.ToString());
 	        }
            
        
        }


        public void AddEndContinuousLoadingEvent( EndContinuousLoadEvent loadEvent)
        {
            try
            {
                if (loadEvent != null)
		        {                    
			        if( m_endLoadEvent == null)
			        {
				        m_endLoadEvent = loadEvent;
                        m_dateLastUpdated = DateTime.Now;
			        }
			        else 
				        if ( m_endLoadEvent.EventDateTime <= loadEvent.EventDateTime)
				        {							
					        m_endLoadEvent = loadEvent;
                            m_dateLastUpdated = DateTime.Now;
                        }			        
                }                
            }
	        catch(Exception error)
	        {
                MMDebug.Assert( false, error.ToString());
                MMTrace.TraceError( TraceCategory.Error, "Error Adding end continuous load event to BO Real Time state: " + error.ToString());
 	        }            
        }

        public void AddPositionReading( PositionReading positionReading)
        {
        }

        public void AddAllPositionReadings( Dictionary<string, List<PositionReading>> allsystemsPositionReadings)
        {
        }


        /// <summary>
        /// Duplicates are found with List.Contains, which uses MeasureReading's Equals. There is no
        /// null check, so a single null reading can be stored.
        /// </summary>
        public void AddMeasure( MeasureReading measureReading)
        {
            if ( !m_measureReadings.Contains( measureReading))
            {
                m_measureReadings.Add( measureReading);                                  
                m_dateLastUpdated = DateTime.Now;
            }
        }

        /// <summary>
        /// Uses the same duplicate rule as AddMeasure, based on MeasureCalibration's Equals.
        /// </summary>
        public void AddMeasureCalibration( MeasureCalibration measureCalibration)
        {
            if ( !m_measureCalibrations.Contains( measureCalibration))
            {
                m_measureCalibrations.Add( measureCalibration);
                m_dateLastUpdated = DateTime.Now;
            }
        }

        /// <summary>
        /// Unlike AddMeasure, this rejects a null movement before the duplicate check.
        /// </summary>
        public void AddMovementDumped( MovementDumped movementDumped)
        {
            if ( movementDumped !=null && !m_movementsDumped.Contains( movementDumped))
            {
                m_movementsDumped.Add( movementDumped);
                m_dateLastUpdated = DateTime.Now;
            }
        }
        
        /// <summary>
        /// Returns the business object's code once an id is set; otherwise returns the default type
        /// name.
        /// </summary>
        public override string ToString()
        {
            if ( m_businessObjectId != null)
            {
                return m_businessObjectId.Code;
            }
            return base.ToString();
        }

        /// <summary>
        /// The setter swaps in the caller's dictionary by reference, and nothing checks it for
        /// null.
        /// </summary>
        public Dictionary<string, double> TotalLoadedMovementsThisShift
        {
            get
            {
                return m_totalLoadedMovementsThisShift;
            }
            set
            {
                m_totalLoadedMovementsThisShift = value;
            }
        }

        public bool RealMobileStateIsDirty
        {
            get
            {
                return m_realMobileStateIsDirty;
            }
            set
            {
                m_realMobileStateIsDirty = value;
            }
        }

    }
    
}
