using System;
using System.Collections.Generic;
using System.Threading;

using Lanbedex.Dralelix.Common;
using Lanbedex.Dralelix.BusinessObjectModel.Interfaces;
using Lanbedex.Dralelix.Common.PlatformIndependent.SerialisationObjects;
using Lanbedex.Dralelix.Common.ReferenceGroup.Interfaces;

namespace Lanbedex.Dralelix.BusinessObjectModel 
{
	/// <summary>
	/// Actual business object type - implements all the basic methods required to
	/// make things tick over - documentation is generally self explanatory - read the
	/// IBusinessObject interface definition for more clarification.
	/// </summary>
    public abstract partial class BusinessObject : IBusinessObject, IBusinessObjectReader, IComparable
	{
        #region IBusinessObjectReader Members
        public void GetLastDumpLocation(
            BusinessObjectQueryLastDumpLocation queryObject)
        {
            IBusinessObjectLocation location = null;
            GetLastDumpLocation(queryObject.QueryDateTime,out location);

            queryObject.SetResult(location);
        }
        public void GetLastDumpLocation(
            DateTime queryTime, 
            out  IBusinessObjectLocation destination)
        {
            MovementDumped dumpEvent;

            destination = null;
            try
            {
                dumpEvent = m_movementData.GetLastDumpEvent(queryTime);
                if (dumpEvent != null)
                {
                    if (!m_parentBusinessModel.GetBusinessObject(dumpEvent.DestinationObject.Code, ref destination))
                        destination = null;
                }
            }
            catch (Exception ex)
            {
                MMDebug.Assert(false, "Error getting the last dump location: " + ex.ToString());
            }
        }
        protected virtual void GetQueuedTrucks(BusinessObjectQueryQueuedTrucks queryObject)
        {
        }
        public void GetPrimaryOperator(
           BusinessObjectQueryPrimaryOperator queryObject)
        {
            IBusinessObjectPerson primaryOperator = null;

            if(!GetPrimaryOperator(queryObject.QueryDateTime,ref primaryOperator))
                primaryOperator = null;

            queryObject.SetResult(primaryOperator);
        }
        public bool GetPrimaryOperator(
            DateTime queryTime, 
            ref IBusinessObjectPerson primaryOperator)
        {
            DateTime startTime = DateTime.MinValue;
            return GetPrimaryOperator(queryTime, ref primaryOperator, out startTime); 
        }
        public void GetPrimaryAllocationObject(
             DateTime queryTime, 
             out Allocation alloc)
        {

            alloc = null;
            try
            {
                //Attempting to solve reference error caused by garbage collection through "created variable crash".
                alloc = new Allocation();
                m_primaryAllocations.GetAllocationObject(queryTime, ref alloc);
            }
            catch (Exception ex1)
            {
            }

        }       
        public bool GetPrimaryOperator(
             DateTime queryTime, 
             ref IBusinessObjectPerson primaryOperator,
             out DateTime actualEventTime)
        {
            primaryOperator = null;
            actualEventTime = DateTime.MinValue;

            try
            {
                CodeDescriptionPair aRole = null;
                bool roleIsPrimary;
                IBusinessObjectPerson busObjPerson = null;

                List<Allocation> allocs;
                List<BusinessObject> busObjAllocated;
                GetRegisteredAllocatedObjects(out busObjAllocated);
                m_parentBusinessModel.GetPrimaryAllocationObjects(busObjAllocated, DateTime.MinValue, queryTime, Code, this.Type, out allocs);

                //This might need to be optimised down the track as the list could be getting quite long for
                //some business oeuvres.

                // 
                // Perform out linear search for an operator that is allocated and hasn't been de-allocated
                // at the specific point in time. NOTE: There is a possibility here of being "wrong". If 
                // an operator is allocated to something earlier and has not been deallocated then we wouldn't
                // return him as an operator, but may want to. As, we walk backwards - the latest should be the correct one.
                //

                if (allocs == null)
                {
                    return false;
                }
                allocs.Sort();

                Allocation thisAlloc = null;
                for (int i = allocs.Count - 1; i >= 0; i--)
                {
                    thisAlloc = allocs[i];
                    if (thisAlloc.AllocType == BusinessObjectType.person)
                    {
                        if (!m_parentBusinessModel.GetBusinessObject(thisAlloc.AllocCode, ref busObjPerson))
                            break;
                        busObjPerson.GetRole(queryTime, out aRole, out roleIsPrimary);
                        if (thisAlloc.IsDeallocation)
                            roleIsPrimary = false;

                        if (roleIsPrimary)
                        {
                            // confirm that the operator is the primiary allocation of the this object1
                            IBusinessObject busObj = null;
                            if (!((IBusinessObjectReader)busObjPerson).GetPrimaryAllocation(queryTime, ref busObj))
                                break;
                            if (busObj != this)
                                break; // not primary allocation
                            else
                            {
                                actualEventTime = ((IBusinessEvent)thisAlloc).EventDateTime;
                                primaryOperator = busObjPerson;
                                break;
                            }
                        }
                    }
                }                
            }
            catch (Exception ex)
            {
                MMDebug.Assert(false, "Error obtaining primary operator: " + ex.ToString());
                throw;
            }
            return primaryOperator != null ? true : false;
        }
        /// <summary>
        /// Return all of the secondary operators registered as allocated to me at the queryTime.
        /// </summary>
        /// <param name="queryTime">Time to query operators for</param>
        /// <param name="secondaryOperators">List of (secondary) operators found to be allocated at that time</param>
        /// <returns>true if there are secondary operators - otherwise false</returns>
        public virtual bool GetSecondaryOperators(DateTime queryTime, out List<IBusinessObjectPerson> secondaryOperators)
        {
            secondaryOperators = new List<IBusinessObjectPerson>();
            return secondaryOperators.Count > 0;
        }
        /// <summary>
        /// Return all of the operators registered as allocated to me - primary / secondary at the queryTime. 
        /// </summary>
        /// <param name="queryTime">Time to query operators for</param>
        /// <param name="operators">List of operators found to be allocated at that time</param>
        /// <returns>true if there are operators - otherwise false</returns>
        public virtual bool GetOperators(DateTime queryTime, out List<IBusinessObjectPerson> operators)
        {
            operators = new List<IBusinessObjectPerson>();
            IBusinessObjectPerson primaryOperator = null;

            //Add primary operator
            if (GetPrimaryOperator(queryTime, ref primaryOperator))
            {
                operators.Add(primaryOperator);
            }
            //Add secondary operators
            List<IBusinessObjectPerson> secondaryOperators;
            if (GetSecondaryOperators(queryTime, out secondaryOperators))
            {
                operators.AddRange(secondaryOperators);
            }

            return operators.Count > 0;
        }
        /// <summary>
        /// Return all equipment that is presently allocated to me.
        /// </summary>
        /// <param name="queryTime">Time to query equipment for</param>
        /// <param name="equipment">List of equipment found to be allocated at that time</param>
        /// <returns>true if there is allocated equipment - otherwise false</returns>
        public bool GetAllocatedEquipment(DateTime queryTime, out List<IBusinessObjectEquipment> equipment)
        {
            equipment = new List<IBusinessObjectEquipment>();

            //Get all allocated objects
            List<IBusinessObject> allocatedObjects;
            GetAllocatedObjects(queryTime, out allocatedObjects);

            //Filter equipment out
            IBusinessObjectEquipment anEquipment = null;
            foreach (IBusinessObject anAllocatedObject in allocatedObjects)
            {
                if (anAllocatedObject is IBusinessObjectEquipment)
                {
                    anEquipment = (IBusinessObjectEquipment)anAllocatedObject;
                    equipment.Add(anEquipment);
                }
            }

            return equipment.Count > 0;
        }
        /// <summary>
        /// Return all equipment that is presently allocated to me.
        /// </summary>
        /// <param name="equipment">List of equipment found to be allocated at that time</param>
        /// <returns>true if there is allocated equipment - otherwise false</returns>
        public bool GetAllocatedEquipment(out List<IBusinessObjectEquipment> equipment)
        {
            return GetAllocatedEquipment(DateTime.MaxValue, out equipment);
        }
        /// <summary>
        /// Return all of the operators registered as allocated to me 
        /// as a collection of Person IBOs linked to its role in this object.
        /// </summary>
        /// <param name="operators">Dictionary of operators with their associated roles</param>
        /// <returns>true if there are primary or secondary operators - otherwise false</returns>
        public bool GetOperators(out Dictionary<IBusinessObjectPerson, CodeDescriptionPair> operators)
        {
            operators = new Dictionary<IBusinessObjectPerson, CodeDescriptionPair>();

            //Get allocated objects
            List<IBusinessObject> allocatedObjects;
            GetAllocatedObjects(DateTime.MaxValue, out allocatedObjects);

            CodeDescriptionPair role = null;
            IBusinessObjectPerson person = null;
            foreach (IBusinessObject anAllocatedObject in allocatedObjects)
            {
                if (anAllocatedObject is IBusinessObjectPerson)
                {
                    person = (IBusinessObjectPerson)anAllocatedObject;
                    person.GetRole(out role);
                    operators.Add(person, role);
                }
            }

            return operators.Count > 0;
        }

        public bool GetAttributeValue(DateTime queryTime,string attributeName,out object attributeValue)
        {
            return m_attributeData.GetAttributeValue(queryTime, attributeName, out attributeValue);
        }
        public bool GetAttributeValue(DateTime queryTime,string attributeName,out string attributeValue)
        {
            object value = null;
            bool success = m_attributeData.GetAttributeValue(queryTime,attributeName,out value);
            if (value == null)
                attributeValue = "";
            else
                attributeValue = value.ToString();
            return success;
        }
        public bool GetAttributeValue(DateTime queryTime, string attributeName, out CodeDescriptionPair attributeValue)
        {
            object value = null;
            bool success = m_attributeData.GetAttributeValue(queryTime, attributeName, out value);
            if (value == null)
                attributeValue = new CodeDescriptionPair("--?--", "","");
            else
            {
                String actualValue = value.ToString();

                String associatedDataGroupToken = "";
                if (m_attributeData.GetAssociatedDataTokenGroupName(attributeName, out associatedDataGroupToken))
                {
                    ConvertCodeToDescriptionAbbreviation(associatedDataGroupToken, actualValue, out attributeValue);
                }
                else
                    attributeValue = new CodeDescriptionPair(actualValue, actualValue, actualValue);
            }
            return success;
        }
        public bool GetAttributeValue(DateTime queryTime,string attributeName,out double attributeValue)
        {
            object objValue = null;
            bool success = m_attributeData.GetAttributeValue(queryTime,attributeName,out objValue);
            try
            {
                if (success)
                    attributeValue = Convert.ToDouble(objValue);
                else
                    success = m_parentBusinessModel.GetAttributeValue(queryTime, attributeName, out attributeValue);
               
            }
            catch
            {
                attributeValue = 0.0;
                success = false;
            }
            return success;
        }
        public bool GetAttributeValue(
            DateTime queryTime,
            string attributeName,
            out DateTime timeAttributeSet,
            out string attributeValue)
        {
            object value = null;
            bool success = m_attributeData.GetAttributeValue(queryTime, attributeName, out timeAttributeSet, out value);
            if (value == null)
                attributeValue = "";
            else
                attributeValue = value.ToString();
            return success;
        }
        protected virtual void GetOperatorRole(
            DateTime queryTime, 
            ref string roleName)
        {
            roleName = "";
        }
        public virtual void GetPropertySheet(BusinessObjectQueryPropertySheet queryObject)
        {
        }
        public void GetPrimaryAllocation(
            BusinessObjectQueryPrimaryAllocation queryObject)
        {
            IBusinessObject primaryObject = null;

            if(!GetPrimaryAllocation(queryObject.QueryDateTime,ref primaryObject))
                primaryObject = null;

            queryObject.SetResult(primaryObject);
        }
        public virtual bool GetPrimaryAllocation(
            DateTime queryTime,
            ref IBusinessObject allocationObject)
        {
            bool success = false;
            BusinessObject primaryBusinessObject = null;

            m_primaryAllocations.GetAllocationBusinessObject(queryTime,ref primaryBusinessObject);
            if (primaryBusinessObject == null)
            {
                allocationObject = null;
                success = false;
            }
            else
            {
                allocationObject = primaryBusinessObject;
                success = true;
            }

            return success;
        }
        protected void GetRegisteredAllocatedObjects(
            out List<BusinessObject> allocatedObjects)
        {
            lock (m_businessObjectsAllocatedToMe)
            {
                allocatedObjects =
                    new List<BusinessObject>(m_businessObjectsAllocatedToMe);
            }
        }

        public void GetAllocatedObjects(
            DateTime queryTime,
            out List<IBusinessObjectReader> allocatedObjects)
        {
            try
            {
                allocatedObjects = null;
                List<BusinessObject> businessObjectsAllocatedToMe = null;
                GetRegisteredAllocatedObjects(out businessObjectsAllocatedToMe);

                // Linear search through the parent business model for all those 
                // who are currently allocated to me - object will vanish if
                // not found objects change too quickly in the mobile 

                m_parentBusinessModel.GetAllocatedObjects(
                    businessObjectsAllocatedToMe,
                    queryTime,
                    Code, this.Type,
                    out allocatedObjects);

                if (allocatedObjects == null)
                    allocatedObjects = new List<IBusinessObjectReader>();
            }
            catch (Exception ex)
            {
                MMDebug.Assert(false, "Error obtaining allocated objects: " + ex.ToString());
                MMTrace.TraceError(TraceCategory.Game, "Error obtaining allocated objects: " + ex.ToString());
                throw;
            }
        }
        private void GetAllocatedObjects(
            DateTime startTime,
            DateTime endTime,
            out List<KeyValuePair<IBusinessObject, DateTime>> allocatedBusinessObjects)
        {
            try
            {
                List<BusinessObject> businessObjectsAllocatedToMe = null;
                GetRegisteredAllocatedObjects(out businessObjectsAllocatedToMe);

                m_parentBusinessModel.GetPrimaryAllocationObjects(
                    businessObjectsAllocatedToMe, startTime, endTime,
                    Code, this.Type,
                    out allocatedBusinessObjects);
            }
            catch (Exception ex)
            {
                MMDebug.Assert(false, "Error obtaining allocated objects: " + ex.ToString());
                MMTrace.TraceError(TraceCategory.Game, "Error obtaining allocated objects: " + ex.ToString());
                throw;
            }
        }
        protected void GetAllocatedObjects(DateTime queryTime, out List<IBusinessObject> allocatedObjects)
        {
            allocatedObjects = null;
            List<BusinessObject> businessObjectsAllocatedToMe = null;
            GetRegisteredAllocatedObjects(out businessObjectsAllocatedToMe);
            GetAllocatedObjects(businessObjectsAllocatedToMe, queryTime, out allocatedObjects);
        }
        protected void GetAllocatedObjects(List<BusinessObject> potentialAllocatedObjects, DateTime queryTime, out List<IBusinessObject> allocatedObjects)
        {
            try
            {
                List<IBusinessObjectReader> busObjAllocated = null;

                // Linear search through the parent business model for all those 
                // who are currently allocated to me - object will vanish if
                // not found objects change too quickly in the mobile 
                m_parentBusinessModel.GetAllocatedObjects(
                    potentialAllocatedObjects,
                    queryTime,
                    Code, this.Type,
                    out busObjAllocated);
                allocatedObjects = new List<IBusinessObject>();
                foreach (BusinessObject busObj in busObjAllocated)
                    allocatedObjects.Add(busObj);
            }
            catch (Exception ex)
            {
                MMDebug.Assert(false, "Error obtaining allocated objects: " + ex.ToString());
                MMTrace.TraceError(TraceCategory.Game, "Error obtaining allocated objects: " + ex.ToString());
                throw;
            }
        }
        #endregion

		#region " -= IBusinessObjectWriter Members =- "
		/// <summary>
		/// Clears all pending notifications
		/// </summary>
		public void ClearNotificationQueue()
		{
            lock (m_batchChangeNotifications)
            {
                lock (m_pendingChangeNotifications)
                {
                    lock (m_notificationLock)
                    {
                        try
                        {
                            m_pendingChangeNotifications.Clear();
                        }
                        catch (Exception)
                        {
                        }
                    }

                    m_batchChangeNotifications.Clear();
                }
            }
		}

        /// <summary>
        /// Clears all change notifications within the specified time window.
        /// Used during replay snapping, to avoid sending legacy change notifications when we earlier
        /// reset them. The old change notifications are no longer valid.
        /// </summary>
        /// <param name="startTime"></param>
        /// <param name="endTime"></param>
        public void ClearNotificationQueue(
            DateTime startTime,
            DateTime endTime)
        {
            lock (m_batchChangeNotifications)
            {
                lock (m_pendingChangeNotifications)
                {
                    List<BusinessModelChangeNotification> toRemove;
                    lock (m_notificationLock)
                    {
                        try
                        {
                            toRemove = new List<BusinessModelChangeNotification>();
                            foreach (BusinessModelChangeNotification notification in m_pendingChangeNotifications)
                            {
                                if (notification.ChangedEventDateTime >= startTime && notification.ChangedEventDateTime <= endTime)
                                {
                                    toRemove.Add(notification);
                                }
                            }
                            foreach (BusinessModelChangeNotification notification in toRemove)
                            {
                                m_pendingChangeNotifications.Remove(notification);
                            }
                        }
                        catch (Exception)
                        {
                        }
                    }

                    toRemove = new List<BusinessModelChangeNotification>();
                    foreach (BusinessModelChangeNotification notification in m_batchChangeNotifications)
                    {
                        if (notification.ChangedEventDateTime >= startTime && notification.ChangedEventDateTime <= endTime)
                        {
                            toRemove.Add(notification);
                        }
                    }
                    foreach (BusinessModelChangeNotification notification in toRemove)
                    {
                        m_batchChangeNotifications.Remove(notification);
                    }
                }
            }
        }
		/// <summary>
		/// Raises all queued change notifications
		/// </summary>
		public void RaiseQueuedNotifications()
		{

            lock (m_batchChangeNotifications)
            {
                lock (m_pendingChangeNotifications)
                {
                    lock (m_notificationLock)
                    {
                        try
                        {
                            m_pendingChangeNotifications.AddRange(m_batchChangeNotifications);
                        }
                        catch (Exception)
                        {
                        }
                    }

                    m_batchChangeNotifications.Clear();
                }
            }
		}
		/// <summary>
		/// Raises a dynamic change event to all listeners.  It is important
		/// that all listeners return in short order else we risk slowing the
		/// game down.  
		/// </summary>
		/// <param name="change">Contains information describing the /// changes.</param>
		public void RaiseNotification(BusinessModelChangeNotification change)
		{
            if (OnBusinessObjectChanged == null)
            {
                string msg = String.Format("Warning: in business object {0}: RaiseNotification() called but no-one is subscribed to the OnBusinessObjectChanged event.", m_tokenCode);
                MMTrace.TraceWarning(msg, TraceCategory.Game);
                MMDebug.Assert(false, msg);
                return;
            }

			try
			{
                //Append global time window
                AppendAffectedTimeRangeToNotification(change);

				// Raise event to all listeners (listner registers to build event
				// listener chain by Delegate += )
                change.AddDataElement(BusinessModelDataElement.unknown);
                foreach (Delegate dlgt in OnBusinessObjectChanged.GetInvocationList())
				{
					OnBusinessObjectChangedDelegate dlgtOut =
						(OnBusinessObjectChangedDelegate)dlgt;

                    dlgtOut(this, change);
				}
			}
            catch (Exception ex)
            {
                string msg = String.Format("BusinessObject: error raising notification: {0}: {1}", ex.GetType(), ex);
                MMDebug.Assert(false, msg);
                MMTrace.TraceError(msg, TraceCategory.Game);
            }
		}
		/// <summary>
		/// Sends a change notification to all parties interested in bulk changes (where we just update everything) 
        /// (with respect to this coded element).
		/// </summary>
		/// <param name="change">Contains information describing the /// changes.</param>
		public void RaiseBulkNotification(BusinessModelBulkChangeNotification change)
		{
            if (OnBusinessObjectChangedBulk == null)
                return;

			try
			{
				// Raise event to all listeners (listner registers to build event
				// listener chain by Delegate += )
                foreach (Delegate dlgt in OnBusinessObjectChangedBulk.GetInvocationList())
				{
					OnBusinessObjectChangedBulkDelegate dlgtOut =
						(OnBusinessObjectChangedBulkDelegate)dlgt;

                    dlgtOut(this, change);
				}
			}
			catch (Exception ex)
			{
				MMDebug.Assert(false, ex.ToString());
				MMTrace.TraceError("Error raising bulk notification: " + ex.ToString());
			}
        }
		#endregion

		#region " -= IBusinessObjectReadMiddleware Members =- "
		/// <summary>
		/// These aren't changes that are part of the queue;
		/// </summary>
		/// <param name="changes">A list of YET TO BE SENT change notifications</param>
		/// <returns>True if there are any changes.</returns>
		public bool GetPendingNotificationEvents(out List<BusinessModelChangeNotification> changes)
		{

            changes = null;
            if (!Monitor.TryEnter(m_notificationLock))
            {
                //Unable to obtain lock
                MMTrace.TraceInformation("GetPendingNotifications - unable to obtain Monitor lock for : " + Code);
                return false;
            }
            try
            {
                if (m_pendingChangeNotifications.Count > 100)
                {
                    //Cap at 100 items
                    changes = new List<BusinessModelChangeNotification>(m_pendingChangeNotifications.GetRange(0, 100));
                    m_pendingChangeNotifications.RemoveRange(0, 100);
                }
                else if (m_pendingChangeNotifications.Count > 0)
                {
                    //return all
                    changes = new List<BusinessModelChangeNotification>(m_pendingChangeNotifications);
                    m_pendingChangeNotifications.Clear();
                }
                else
                {
                    changes = null;
                }
            }
            catch (Exception ex)
            {
                MMDebug.Assert(false, ex.ToString());
                MMTrace.TraceError("Error in GetPendingNotifications: " + ex.ToString());
            }
            finally
            {
                Monitor.Exit(m_notificationLock);
            }

            return changes != null;
		}
		#endregion

        #region Public Methods

        /// <summary>
        /// Convenience routine to make life easier.
        /// </summary>
        /// <param name="changeNotification"></param>
        protected void RaiseBusinessObjectChangedEvent(BusinessModelChangeNotification changeNotification)
        {
            CheckRealTimeStateDirtyFlag(changeNotification);
            
            if (m_parentBusinessModel != null && m_parentBusinessModel.ApplicationID == "VIZEX" && OnBusinessObjectChangedBulk != null)
            {
                //The visualisation application only takes recent changes, and only while more than one
                //bulk listener is subscribed.
                if (OnBusinessObjectChangedBulk.GetInvocationList().Length <= 1 ||
                    changeNotification.ChangedEventDateTime.AddMinutes(30) < DateTime.Now)
                {
                    return;
                }
            }

            Boolean raiseNotifications = true;
            Dictionary<Shift,ShiftRegistrationDetails> registeredShifts = m_parentBusinessModel.RegisteredShifts;

            foreach (Shift aShift in registeredShifts.Keys)
            {
                if ((changeNotification.ChangedEventDateTime >= aShift.ShiftStartDateTime) && (changeNotification.ChangedEventDateTime <= aShift.ScheduledEndTime))
                {
                    raiseNotifications = registeredShifts[aShift].RaiseNotifications;
                    break;
                }
            }

            if (m_raiseNotificationsOutOfBusinessModel && raiseNotifications)
            {
                //If the change was locally generated it is a change that
                //can either dictate a snap back; finished dump rec. is
                //a simple example. For these we want to raise it to all
                //listeners (throught the queue) but 
                //no processing will be done if its not in the current
                //time window.
                //
                //Remote parties can also elect to raise there changes to all 
                //listeners if its an important change.
                BusinessModelState state = m_parentBusinessModel.GetCurrentBusinessModelState();

                bool queueChangeNotification = false;
                if (m_parentBusinessModel.ApplicationID == "VIZEX" || m_parentBusinessModel.ApplicationID.Contains("STRESSTEST"))
                {
		            //No queueing for VIZEX- we need all changes straight away OR for the stress test application.
                    queueChangeNotification = true;
                }
                if (changeNotification.IsLocallyGeneratedEvent)
                {
                    //Locally generated changes are always queued immneditately as they require iunstantaneous
                    //feedback to the operator.
                    queueChangeNotification = true;
                }
                else if (m_parentBusinessModel.BatchUpdateMode)
                {
                    //The change notifications will only raise up and be filtered when the BusinessModel is in
                    //it's current state, so batch updates are queued since we don't know what state the BusinessModel
                    //could be in
                    queueChangeNotification = false;
                }
                else if (state == BusinessModelState.processingRealTime)
                {
                    //No queueing when we are time passing in replay
                    queueChangeNotification = true;
                }
				else
                {
                    //Otherwise the current decision stands.
                }

                if (queueChangeNotification)
                {
                    //A monitor on the notification lock is used here rather than locking the list itself.
                    Monitor.Enter(m_notificationLock);
                    try
                    {
                        Boolean appended = false;

                        foreach (BusinessModelChangeNotification notification in m_pendingChangeNotifications)
                        {
                            if (notification.Append(changeNotification))
                            {
                                appended = true;
                                break;
                            }
                        }

                        if (!appended)
                            m_pendingChangeNotifications.Add(changeNotification);

                        if (m_pendingChangeNotifications.Count > 10 && changeNotification.ChangedDataElements != BusinessModelDataElement.userDefinedBusinessObjectDataElement)
                            MMTrace.TraceInformation("Pending notification queue size for " + this.Code + ": " + m_pendingChangeNotifications.Count);

                    }
                    catch (Exception)
                    {
                    }
                    finally
                    {
                        Monitor.Exit(m_notificationLock);
                    }
                }
                else
                {
                    lock (m_batchChangeNotifications)
                    {
                        Boolean appended = false;
                        foreach (BusinessModelChangeNotification notification in m_batchChangeNotifications)
                        {
                            if (notification.Append(changeNotification))
                            {
                                appended = true;
                                break;
                            }
                        }

                        if (!appended)
                            m_batchChangeNotifications.Add(changeNotification);
                    }
                }
            }
        }

        public void SetRealMobileStateDirtyFlag(Boolean dirty)
        {
            try
            {
                if (m_realTimeServerState != null)
                {
                    //May be null if the object hasn't been serialised yet
                    m_realTimeServerState.RealMobileStateIsDirty = dirty;
                }
            }
            catch (Exception ex)
            {
                MMDebug.Assert(false, ex.ToString());
            }
        }

        private void CheckRealTimeStateDirtyFlag(BusinessModelChangeNotification notification)
        {
            if (m_isLightweight)
                return;

            Boolean dirtyInformationChange = false;

            try
            {
                // Don't process dirty flag if this change is not part of real time
                if (notification.ChangedEventDateTime.AddMinutes(15) < DateTime.Now)
                    return;
                    
                dirtyInformationChange = (notification.HasDataElementChanged(BusinessModelDataElement.attributeValue) ||
                                            notification.HasDataElementChanged(BusinessModelDataElement.peopleAllocatedToMe) ||
                                            notification.HasDataElementChanged(BusinessModelDataElement.status) ||
                                            notification.HasDataElementChanged(BusinessModelDataElement.primaryAllocation) ||
                                            notification.HasDataElementChanged(BusinessModelDataElement.materialMovement) ||
                                            notification.HasDataElementChanged(BusinessModelDataElement.position) ||
                                            notification.HasDataElementChanged(BusinessModelDataElement.materialMovement) ||
                                            notification.HasDataElementChanged(BusinessModelDataElement.position) ||
                                            notification.HasDataElementChanged(BusinessModelDataElement.userDefinedBusinessObjectDataElement)||
                                            notification.HasDataElementChanged(BusinessModelDataElement.userDefinedBusinessObjectDataElement) ||
                                            notification.HasDataElementChanged(BusinessModelDataElement.userDefinedBusinessObjectDataElement));


                if (dirtyInformationChange)
                {
                    if (m_realTimeServerState != null)
                    {
                        m_realTimeServerState.RealMobileStateIsDirty = true;
                    }
                }
            }
            catch (Exception ex)
            {

            }
        }

        #endregion

        bool CalculateTimeWindowForChangeNotifications
        {
            get
            {
                return m_parentBusinessModel != null && m_parentBusinessModel.CalculateTimeWindowForChangeNotifications;
            }
        }
    }
}
