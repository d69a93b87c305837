using System;
using System.Collections.Generic;
using Lanbedex.Dralelix.Common;

namespace Lanbedex.Dralelix.BusinessObjectModel.Interfaces
{
    /// <summary>
    /// This class provides the definition for the notifications which are received by any class
    /// object which has been subscribed to handle notifications in the new event driven system.
    /// It contains a changed dataelement bitfield and a list of additional name-value fields.
    /// </summary>
    /// <remarks>
    /// If an event is received by the business object model then it will send a notification
    /// with the correct changed data element and additional field set, if there are any membet 
    /// objects which require this specific data element notification then they will be sent
    /// the notification through their subscribed delegate.
    /// </remarks>
    public class BusinessModelChangeNotification : IComparable
    {
        #region private member variables

        /// <summary>
        /// Represents the bitwise number of the data element/s which have been changed due to the
        /// current event, for example if this was a changed description event the changed bitfield
        /// would have only the description flag set.
        /// If an object is registered to receive this notification and it has subscribed to this
        /// specific data element then the reciece method delegate would get executed.
        /// </summary>
        BusinessModelDataElement m_changedDataElement;

        /// <summary>
        /// A dictionary of name value pairs which is used to specify additional optional parameters
        /// which are sent as a part of the changed notification, for example a Queue measure event
        /// would have the measure value in the dictionary with the name eventcode.
        /// </summary>
        Dictionary<ParameterName, object> m_additionalParameters;

        /// <summary>
        /// Represents the time at which the change notification event occurred on the allocation object.
        /// </summary>
        DateTime m_changedEventDateTime;

        /// <summary>
        /// Represents the flag whether the event causing this notification event was deleted.
        /// </summary>
        bool m_eventWasDeleted;

        /// <summary>
        /// Represents the flag whether the event causing this notification event was edited.
        /// </summary>
        bool m_eventWasEdited;

        /// <summary>
        /// Represents the flag whether the notification event which causing this notification was
        /// generated locally.
        /// </summary>
        bool m_isLocallyGeneratedEvent;

        /// <summary>
        /// The start time of the change window in which all the events have occurred.
        /// </summary>
        DateTime m_changeWindowStartDateTime;

        /// <summary>
        /// the end time of the change window in which all the events have occurred.
        /// </summary>
        DateTime m_changeWindowEndDateTime;

        /// <summary>
        /// represents the key of the event which originated the notification event.
        /// </summary>
        long m_eventKey;
        #endregion

        #region Public Enumerated type Section for predefined parameter names for the notification classs

        /// <summary>
        /// Defines the available parameter names for additional parameters which can be added to the
        /// basic notification parameter.
        /// The property declaration valid values are attributeName, measureCode, statusCategory,
        /// shiftKey, notificationType and queryEndWindowTime.
        /// </summary>
        public enum ParameterName
        {
            /// <summary>
            /// This specifies the modified attribute name when there adding new custom attribute and
            /// there is a newly defined business object property name created
            /// </summary>
            attributeName = 0,

            /// <summary>
            /// Specifies measure transcation code if the event causing this notification is an measure
            /// transaction event.
            /// </summary>
            measureCode = 1,

            /// <summary>
            /// Specifies the equipment status code transition if the event causing this notification
            /// caused a status change.
            /// </summary>
            statusCategory = 2,

            /// <summary>
            /// Species the equipments assigned shift key number if it changed as a part of this notification.
            /// </summary>
            shiftKey = 3,

            /// <summary>
            /// Specifies the notification type.
            /// </summary>
            notificationType = 4,

            /// <summary>
            /// Specifies the querying window's last event for notification window.
            /// </summary>
            queryEndWindowTime = 5,

        }
        #endregion

        #region Public Methods Section

        /// <summary>
        /// Constructor for the notification class called by event handlers in the base allocation model
        /// class to create a changed notification with the element which have changed.  It takes as argument
        /// the specific changed element and creates a notification.
        /// </summary>
        /// <param name="changedElement"> BusinessModelDataElement - Specific data element which has changed
        /// due to the event.</param>
        /// <param name="changedEventTime">  DateTime - Event date and time which caused the change.</param>
        /// <param name="eventWasDeleted"> bool indicating whether the notification is due to an event deletion</param>
        /// <param name="eventWasEdited"> bool indicating whether the notification is due to an event edit</param>
        /// <param name="isLocallyGeneratedEvent"> bool indicating whether the notification was generated locally.</param>
        /// <param name="eventKey"> long the key of the event which originated the notification.</param>
        public BusinessModelChangeNotification(BusinessModelDataElement changedElement,
            DateTime changedEventTime,
            bool eventWasDeleted,
            bool eventWasEdited,
            bool isLocallyGeneratedEvent,
            long eventKey)
        {
            // Only the event time is taken from the caller; the change window is derived from it
            // below.
            m_changedDataElement = changedElement;
            m_additionalParameters = new Dictionary<ParameterName, object>();
            m_changedEventDateTime = changedEventTime;
            m_eventWasDeleted = eventWasDeleted;
            m_eventWasEdited = eventWasEdited;
            m_isLocallyGeneratedEvent = isLocallyGeneratedEvent;
            // The change window starts as a single point at the event time, so a notification that
            // is never appended covers only its own event.
            m_changeWindowStartDateTime = changedEventTime;
            // MaxValue marks the window end as not yet set. Append looks for this value and
            // replaces it with the event time before widening the window.
            m_changeWindowEndDateTime = DateTime.MaxValue;
            m_eventKey = eventKey;
        }


        /// <summary>
        /// Gets the changed dataelement bit mask which has had its notificaiton passed to this object.
        /// </summary>
        public BusinessModelDataElement ChangedDataElements
        {
            // This is a bitmask and may hold several flags once AddDataElement or a caller has
            // combined them.
            get { return m_changedDataElement; }
        }


        /// <summary>
        /// Adds a data element to the changed notification bitmask, this is used in conjucntion
        /// with append in order to add a 'Range' notification
        /// </summary>
        /// <param name="dataElement"> BusinessModelDataElement</param>
        public void AddDataElement(BusinessModelDataElement dataElement)
        {
            // OR only adds bits and never clears them. Adding an element that is already set
            // leaves the mask unchanged.
            m_changedDataElement |= dataElement;
        }

        /// <summary>
        /// Gets the DateTime at which the change notification occured.
        /// </summary>
        public DateTime ChangedEventDateTime
        {
            get { return m_changedEventDateTime; }
        }

        /// <summary>
        /// Property accessor for the change window start time, this is the initial change event
        /// date time if a notification object is constructed or this the min date time out of all
        /// event which have caused the notification.
        /// </summary>
        public DateTime ChangeWindowStartDateTime
        {
            get
            {
                return m_changeWindowStartDateTime;
            }

            set
            {
                m_changeWindowStartDateTime = value;
            }
        }

        /// <summary>
        /// Property accessor for the change window end time, this is the maximum date time if a
        /// notification object is constructed or this the max date time out of all
        /// event which have caused the notification.
        /// </summary>
        public DateTime ChangeWindowEndDateTime
        {
            get
            {
                return m_changeWindowEndDateTime;
            }

            set
            {
                m_changeWindowEndDateTime = value;
            }
        }

        /// <summary>
        /// Accessor for the nofication class to determine if the change was caused due to event deletion.
        /// This impinges the notification processing due to the fact that the uiqueness of the notification
        /// object is based on the changed event datetime. In order to do a deletion the object is stored
        /// in a hashtable which is keyed on the second(uSec DataType) changed event date time.
        /// </summary>
        public bool NotificationCausedByEventDeletion
        {
            get { return m_eventWasDeleted; }
        }

        /// <summary>
        /// Accessor for the notification class to determine if the change was caused directly due to
        /// event edit. This could be crucial in performance hits where the container can be marked as
        /// dirty only if the event was edited and would not affect if the event was a local event.
        /// </summary>
        public bool NotificationCausedByEventEdit
        {
            get { return m_eventWasEdited; }
        }

        /// <summary>
        /// Accessor for the notification class to determine if the event causing the change was
        /// generated locally.
        /// </summary>
        public bool IsLocallyGeneratedEvent
        {
            get { return m_isLocallyGeneratedEvent; }
        }

        /// <summary>
        /// Method determines if the notification pass in as a parameter has had the changed element
        /// set as a part of the original notification.
        /// </summary>
        /// <param name="changedElement"> BusinessModelDataElement the details of the notificaiton</param>
        /// <returns>true if the changed notification has been set to true. </returns>
        public bool HasDataElementChanged(BusinessModelDataElement changedElement)
        {
            // For "BO_LIST" based attributes (i.e. Liked BO) the user defined business object data element
            // forcebly notifies the caller, so to rebuild the liked BOs on every notification in which the
            // BO is found having registered for.
            if (changedElement == BusinessModelDataElement.userDefinedBusinessObjectDataElement)
            {
                // This element reports as changed on every notification, whatever bits the mask
                // holds.
                return true;
            }
            // Any overlap counts as a change. A mask holding description plus one other flag
            // returns true when asked about description alone.
            return ((m_changedDataElement & changedElement) > 0);
        }

        /// <summary>
        /// Method allows for a specific test to be performed against an allocation changed notification
        /// to determine if a specific changed data element is the only item in that bitfield.
        /// </summary>
        /// <param name="changedElement"> BusinessModelDataElement the element which is to be tested.</param>
        /// <returns>true if the changed notification has been set to true. </returns>
        public bool HasOnlyThisDataElementChanged(BusinessModelDataElement changedElement)
        {
            // Exact equality is required, so a mask with two flags set never matches either flag
            // on its own.
            return (m_changedDataElement == changedElement);
        }

        /// <summary>
        /// Private method which attempts to look up the parameter in the internal parameter dictionary
        /// and returns it to the calling class as an object as we don't know the type of property we are
        /// trying to lookup.
        /// </summary>
        /// <param name="paramName"> ParameterName the name of the parameter to lookup</param>
        /// <param name="paramValue"> object the value found for the parameter</param>
        /// <returns> bool true if the parameter was found</returns>
        bool GetParameterInternal(ParameterName paramName, ref object paramValue)
        {
            // The caller's paramValue is written only when the key exists, so an absent key leaves
            // it as it was.
            bool result = false;
            try
            {

                // The dictionary itself is the lock object, shared with SetParameter and
                // GetParameterArray, so reads, writes and copies are serialised.
                lock (m_additionalParameters)
                {
                    if (m_additionalParameters.ContainsKey(paramName))
                    {
                        paramValue = m_additionalParameters[paramName];
                        result = true;
                    }
                }
            }
            catch (Exception e)
            {
                MMTrace.TraceError("Exception thrown for BusinessModelChangeNotification::GetParameter: "
                + e.Message);
                throw e;
            }

            return result;
        }

        /// <summary>
        /// Accessor method which returns the passed in notifications dictionary entry if it exists in the
        /// dictionary of additional parameters. The user must ensure that the paramName used is the string
        /// representation of the real name or protective measures must be put in to place to ensure that
        /// the strings do not collide, or the accessor is exposed as an indexer into the this class.
        /// </summary>
        /// <param name="paramName"> ParameterName</param>
        /// <param name="paramValue"> string</param>
        /// <returns> bool </returns>
        public bool GetParameter(ParameterName paramName, ref string paramValue)
        {
            bool found = false;
            try
            {
                // The stored value is converted with ToString, so any stored type can be read back
                // as a string.
                object paramVal = null;
                if (GetParameterInternal(paramName, ref paramVal))
                {
                    paramValue = paramVal.ToString();
                    found = true;
                }
            }
            catch (Exception e)
            {
                MMTrace.TraceError("Exception thrown for BusinessModelChangeNotification::GetParameter: "
                    + e.Message);
                throw e;
            }

            return found;

        }


        /// <summary>
        /// Accessor method which returns the passed in notifications dictionary entry if it exists in the
        /// dictionary of additional parameters. The user must ensure that the paramName used is the string
        /// representation of the real name or protective measures must be put in to place to ensure that
        /// the strings do not collide, or the accessor is exposed as an indexer into the this class.
        /// </summary>
        /// <param name="paramName"> ParameterName</param>
        /// <param name="paramValue"> DateTime</param>
        /// <returns> bool </returns>
        public bool GetParameter(ParameterName paramName, ref DateTime paramValue)
        {
            bool found = false;

            try
            {
                object paramVal = null;
                if (GetParameterInternal(paramName, ref paramVal))
                {
                    try
                    {
                        // Convert.ToDateTime accepts a stored DateTime or a parsable string. If
                        // the conversion throws, false is returned and paramValue keeps its
                        // previous value.
                        paramValue = Convert.ToDateTime(paramVal);

                    }
                    catch
                    {
                        //failed conversion to datetime.
                        return false ;
                    }

                    found = true;
                }
            }
            catch (Exception e)
            {
                MMTrace.TraceError("Exception thrown for BusinessModelChangeNotification::GetParameter: "
                    + e.Message);
                throw e;
            }

            return found;

        }
        /// <summary>
        /// Setter method for the nofication class which adds the additional parameter to the internal
        /// list. Notation is only available for the standard notification model, parameter names and
        /// should be documented in the additional parameters list.
        /// </summary>
        /// <param name="paramName"> ParameterName the name of the additional parameter</param>
        /// <param name="paramValue"> object the value of the additional parameter</param>
        public void SetParameter(ParameterName paramName, object paramValue)
        {
            // Dictionary.Add throws on a duplicate name, so each parameter can be set only once
            // per notification. The exception is traced and then rethrown to the caller.
            try
            {
                lock (m_additionalParameters)
                {
                    m_additionalParameters.Add(paramName, paramValue);
                }

            }
            catch (Exception e)
            {
                MMTrace.TraceError("Exception thrown for BusinessModelChangeNotification::SetParameter: "
                    + e.Message);
                // A bare throw rethrows the exception with its original stack trace.
                throw;
            }
        }


        /// <summary>
        /// This method attempts to 'Append' the new notify event onto the notification objects
        /// internal state such that a receiver can recognise that a series of DateTimeChanged 
        /// events can be appended onto the objects internal state.
        /// 
        /// </summary>
        /// <param name="newChange">BusinessModelChangeNotification</param>
        /// <returns> bool ? true if this object was appended onto - false if the two objects should
        /// not be appended.</returns>
        public bool Append(BusinessModelChangeNotification newChange)
        {
            // Only two notifications that each hold exactly the dateTimeChanged element are
            // merged. For any other pair this returns false and leaves this object untouched.
            bool result = false;
            //  can't append two none equal notifications together.
            if ((newChange.ChangedDataElements == BusinessModelDataElement.dateTimeChangedElement) &&
                (this.ChangedDataElements == BusinessModelDataElement.dateTimeChangedElement))
            {
                // at this point we can still perform this operation as the changed dataelement are equal, however we must
                // ensure that this object is an appended object ?

                //  Ensures that the ChangeWindowStartTime and the
                //  ChangeWindowEndTime are initialised, (as nominated in the constructro above)
                //  in such circumstances where the notification is taken in to the container handler.
                if (this.ChangeWindowEndDateTime == DateTime.MaxValue)
                {
                    //  Initialised, similar to the start time.
                    this.ChangeWindowEndDateTime = this.ChangedEventDateTime;
                }

                // The window only ever widens. For a window of 10:00 to 10:00, an event at 09:55
                // moves the start to 09:55 and a later one at 10:05 moves the end to 10:05.
                if (this.ChangeWindowStartDateTime > newChange.ChangedEventDateTime)
                {
                    this.ChangeWindowStartDateTime = newChange.ChangedEventDateTime;
                }

                if (this.ChangeWindowEndDateTime < newChange.ChangedEventDateTime)
                {
                    this.ChangeWindowEndDateTime = newChange.ChangedEventDateTime;
                }

                result = true;
            }
            return result;
        }

        /// <summary>
        /// The copy is made under the lock, so the caller can enumerate the result without holding
        /// it. The stored values are object references and are shared, not cloned.
        /// </summary>
        public void GetParameterArray(out Dictionary<ParameterName, object> paramArray)
        {
            paramArray = new Dictionary<ParameterName, object>();
            lock (this.m_additionalParameters)
            {
                foreach (KeyValuePair<ParameterName, object> o in m_additionalParameters)
                {
                    paramArray.Add(o.Key, o.Value);
                }
            }
        }

        /// <summary>
        /// Gets the event key which is used to ensure that the when the notification processing is out of
        /// order within the queuing mechanism that the most event is processed last.
        /// </summary>
        public long EventKey
        {
            get { return m_eventKey; }
        }

        #endregion

        #region IComparable Members

        /// <summary>
        /// Standard comparison method used to determine if objects are greator than/less than or equal to.
        /// </summary>
        /// <remarks>
        /// This comparison is based on the DateTime of the changed event and is used
        /// for the internal generic collections to sort the notifications in the correct order.
        /// </remarks>
        /// <param name="obj"> object which is to be compared will always be a change notification.</param>
        /// <returns>int which will be the result of the comparison.
        /// 0 = obj and this are equal
        /// -1 if this is less than obj or 1 if this is greator than obj
        /// </returns>
        public int CompareTo(object obj)
        {
            // Null and objects of other types return -1, so this instance sorts before them.
            if (obj == null)
            {
                return -1;
            }
            if (!(obj is BusinessModelChangeNotification))
            {
                return -1;
            }
            BusinessModelChangeNotification notification = obj as BusinessModelChangeNotification;
            // The order depends on event time alone. Two notifications at the same instant compare
            // equal even if their elements or keys differ.
            return this.ChangedEventDateTime.CompareTo(notification.ChangedEventDateTime);
        }

        #endregion
    }
}
