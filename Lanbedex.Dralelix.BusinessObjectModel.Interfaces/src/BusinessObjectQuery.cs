using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Lanbedex.Dralelix.Common;
using Lanbedex.Dralelix.Common.PlatformIndependent.SerialisationObjects;
using Lanbedex.Dralelix.EventPacketFactory.Interfaces;

namespace Lanbedex.Dralelix.BusinessObjectModel.Interfaces
{
   [Serializable]
   public abstract class BusinessObjectQuery
   {
      /// <summary>
      /// This is a special identification character, for use in ModelQueryName, which represents shift roster and attribute names.
      /// </summary>
      public const char USE_CURRENT_ROSTER = '@';

      protected BusinessObjectQueryType m_queryType;

      private SortedList<BusinessObjectQueryParameters, object> m_queryParameters;
      private bool m_useCurrentShiftTimeRange;

      protected object m_queryResult;
      protected BusinessModelDataTypeEnum m_queryResultDataType;
      private char m_shiftRosterCode;

      /// <summary>
      /// The parameter list must exist before SetParameter or SetDefaultValues run. measureCalcType
      /// is seeded with 0 (TOTAL_MEASURE) before SetDefaultValues, so a subclass may override it.
      /// </summary>
      protected BusinessObjectQuery()
      {
         m_useCurrentShiftTimeRange = false;
         m_queryParameters = new SortedList<BusinessObjectQueryParameters, object>();
         m_queryResultDataType = BusinessModelDataTypeEnum.text;

         SetParameter(BusinessObjectQueryParameters.measureCalcType, 0);

         // This is a virtual call from the base constructor, so the subclass override runs before
         // the subclass's own constructor body and field initialisers from that body.
         SetDefaultValues();
      }

      /// <summary>
      /// Set default values for all subclasses.
      /// </summary>
      protected abstract void SetDefaultValues();

      public bool UseCurrentShiftTimeRange
      {
         get {  return m_useCurrentShiftTimeRange; }
         set { m_useCurrentShiftTimeRange = value; }
      }

      public int MeasureCalculationType
      {
         get
         {
            // Defaults to TOTAL_MEASURE (0) if the parameter is absent or unreadable. Both
            // branches return the same variable, so a failed read still yields the default.
            int result = BusinessObjectQuery.MeasureCalcTypes.TOTAL_MEASURE;
            if (GetParameter(BusinessObjectQueryParameters.measureCalcType, ref result))
               return result;
            else
               return result;
         }
      }

      /// <summary>
      /// Adds a new entry or overwrites an existing one. Setting the same parameter twice keeps
      /// only the last value.
      /// </summary>
      private void SetParameterInternal(BusinessObjectQueryParameters parameterName, object parameterValue)
      {
         if (m_queryParameters.ContainsKey(parameterName))
            m_queryParameters[parameterName] = parameterValue;
         else
            m_queryParameters.Add(parameterName, parameterValue) ;
      }


      /// <summary>
      /// Each SetParameter overload accepts only the parameters whose stored type it matches, so
      /// the typed GetParameter that reads them back can convert. Any other name throws
      /// InvalidQueryParameterType.
      /// </summary>
      public void SetParameter(BusinessObjectQueryParameters parameterName, int parameterValue)
      {
         if (parameterName == BusinessObjectQueryParameters.numberOfPositions
            || parameterName == BusinessObjectQueryParameters.measureCalcType)
            SetParameterInternal(parameterName, parameterValue);
         else
            throw new InvalidQueryParameterType();
      }
      public void SetParameter(BusinessObjectQueryParameters parameterName, ShiftId parameterValue)
      {
         if (parameterName == BusinessObjectQueryParameters.shift)
            SetParameterInternal(parameterName, parameterValue);
         else
            throw new InvalidQueryParameterType();
      }
      public void SetParameter(BusinessObjectQueryParameters parameterName, BusinessObjectQueryReturnFormat parameterValue)
      {
         if (parameterName == BusinessObjectQueryParameters.queryReturnFormat)
            SetParameterInternal(parameterName, parameterValue);
         else
            throw new InvalidQueryParameterType();
      }
      /// <summary>
      /// Sets the value of the query parameter modelQueryName, modelValueName.
      /// Valid query parameters for this overloaded version of SetParameter are startDateTime, endDateTime and queryDateTime.
      /// </summary>
      /// <param name="parameterName">The parameter name.</param>
      /// <param name="parameterValue">The parameter value.</param>
      /// <exception cref="InvalidQueryParameterType">Thrown if the parameter name is invalid for this overloaded version of SetParameter.</exception>
      public void SetParameter(BusinessObjectQueryParameters parameterName, DateTime parameterValue)
      {
         if (parameterName == BusinessObjectQueryParameters.startDateTime
            || parameterName == BusinessObjectQueryParameters.endDateTime
            || parameterName == BusinessObjectQueryParameters.queryDateTime)
            SetParameterInternal(parameterName, parameterValue);
         else
            throw new InvalidQueryParameterType();
      }
      /// <summary>
      /// Sets the value of the query parameter modelQueryName, modelValueName.
      /// Valid query parameter for this overloaded version of SetParameter is IncludeDataFromParentObjects (equipment within an allocation group, etc.).
      /// </summary>
      /// <param name="parameterName">The parameter name.</param>
      /// <param name="parameterValue">The parameter value.</param>
      /// <exception cref="InvalidQueryParameterType">Thrown if the parameter name is invalid for this overloaded version of SetParameter.</exception>
      public void SetParameter(BusinessObjectQueryParameters parameterName, bool parameterValue)
      {
         if (parameterName == BusinessObjectQueryParameters.includeDataFromParentObjects)
            SetParameterInternal(parameterName, parameterValue);
         else
            throw new InvalidQueryParameterType();
      }
      /// <summary>
      /// Sets the value of the query parameter modelQueryName, modelValueName.
      /// Valid query parameters for this overloaded version of SetParameter are PositionSystem, MeasureCode, StatusClass, AttributeName, RosterName and PropertySheetName.
      /// </summary>
      /// <param name="parameterName">The parameter name.</param>
      /// <param name="parameterValue">The parameter value.</param>
      /// <exception cref="InvalidQueryParameterType">Thrown if the parameter name is invalid for this overloaded version of SetParameter.</exception>
      public void SetParameter(BusinessObjectQueryParameters parameterName, string parameterValue)
      {
         if (parameterName == BusinessObjectQueryParameters.positionSystem
            || parameterName == BusinessObjectQueryParameters.measureCode
            || parameterName == BusinessObjectQueryParameters.statusClass
            || parameterName == BusinessObjectQueryParameters.attributeName
            || parameterName == BusinessObjectQueryParameters.rosterName
            || parameterName == BusinessObjectQueryParameters.propertySheetName)
            SetParameterInternal(parameterName, parameterValue);
         else
            throw new InvalidQueryParameterType();
      }
      /// <summary>
      /// Sets the value of the query parameter modelQueryName, modelValueName.
      /// Valid query parameters for this overloaded version of SetParameter are LocationCodes, DestinationCodes, LoadingUnitCodes and ListOfBusinessObjectReaders.
      /// </summary>
      /// <param name="parameterName">The parameter name.</param>
      /// <param name="parameterValue">The parameter value.</param>
      /// <exception cref="InvalidQueryParameterType">Thrown if the parameter name is invalid for this overloaded version of SetParameter.</exception>
      public void SetParameter(BusinessObjectQueryParameters parameterName, ArrayList parameterValue)
      {
         // Only the list reference is stored. Later changes by the caller to the same ArrayList
         // are seen by the query.
         if (parameterName == BusinessObjectQueryParameters.locationCodes
            || parameterName == BusinessObjectQueryParameters.loadingUnitCodes
            || parameterName == BusinessObjectQueryParameters.destinationCodes
            || parameterName == BusinessObjectQueryParameters.listOfBusinessObjectReaders)
            SetParameterInternal(parameterName, parameterValue);
         else
            throw new InvalidQueryParameterType();
      }

      /// <summary>
      /// Gets the value of the query parameter modelQueryName, modelValueName.
      /// Suitable for ShiftName, PropertySheetName, RosterName, etc.
      /// </summary>
      /// <param name="parameterName">The parameter name.</param>
      /// <param name="parameterValue">The parameter value.</param>
      protected bool GetParameter(BusinessObjectQueryParameters parameterName, ref string parameterValue)
      {
         // The GetParameter overloads return false and leave parameterValue unchanged when the key
         // is absent or the stored value fails its cast. Only InvalidCastException is swallowed;
         // other conversion errors such as FormatException propagate.
         bool result = false;
         if (m_queryParameters.ContainsKey(parameterName))
         {
            try
            {
               parameterValue = Convert.ToString(m_queryParameters[parameterName]);
               result = true;
            }
            catch (InvalidCastException)
            {
            }
         }
         return result;
      }
      /// <summary>
      /// Gets the value of the query parameter modelQueryName, modelValueName.
      /// Suitable for IncludeDataFromParentObjects.
      /// </summary>
      /// <param name="parameterName">The parameter name.</param>
      /// <param name="parameterValue">The parameter value.</param>
      protected bool GetParameter(BusinessObjectQueryParameters parameterName, ref bool parameterValue)
      {
         bool result = false;
         if (m_queryParameters.ContainsKey(parameterName))
         {
            try
            {
               parameterValue = Convert.ToBoolean(m_queryParameters[parameterName]);
               result = true;
            }
            catch (InvalidCastException)
            {
            }
         }
         return result;
      }
      protected bool GetParameter(BusinessObjectQueryParameters parameterName, ref char parameterValue)
      {
         bool result = false;
         if (m_queryParameters.ContainsKey(parameterName))
         {
            try
            {
               // A stored null makes ToString throw NullReferenceException, which is not caught
               // here.
               string stringValue = m_queryParameters[parameterName].ToString();
               // An empty string yields a space, so the returned char is ' ' rather than an index
               // error.
               if (stringValue.Length == 0)
                  stringValue = " ";
               parameterValue = stringValue.ToCharArray()[0];
               result = true;
            }
            catch (InvalidCastException)
            {
            }
         }
         return result;
      }
      protected bool GetParameter(BusinessObjectQueryParameters parameterName, ref BusinessObjectQueryReturnFormat parameterValue)
      {
         bool result = false;
         if (m_queryParameters.ContainsKey(parameterName))
         {
            try
            {
               // An unboxing cast requires the stored object to be exactly a boxed
               // BusinessObjectQueryReturnFormat; a boxed int throws and is reported as false.
               parameterValue = (BusinessObjectQueryReturnFormat) m_queryParameters[parameterName];
               result = true;
            }
            catch (InvalidCastException)
            {
            }
         }
         return result;
      }
      protected bool GetParameter(BusinessObjectQueryParameters parameterName, ref int parameterValue)
      {
         bool result = false;
         if (m_queryParameters.ContainsKey(parameterName))
         {
            try
            {
               // A stored string such as "abc" throws FormatException, which is not caught.
               parameterValue = Convert.ToInt32(m_queryParameters[parameterName]);
               result = true;
            }
            catch (InvalidCastException)
            {
            }
         }
         return result;
      }
      protected bool GetParameter(BusinessObjectQueryParameters parameterName, ref ShiftId parameterValue)
      {
         bool result = false;
         if (m_queryParameters.ContainsKey(parameterName))
         {
            try
            {
               // The as-cast never throws. A missing or wrongly typed value sets parameterValue to
               // null and returns false, so this overload clears the caller's value on failure,
               // unlike the others.
               parameterValue = m_queryParameters[parameterName] as ShiftId;
               result = parameterValue != null;
            }
            catch (InvalidCastException)
            {
            }
         }
         return result;
      }
      /// <summary>
      /// Gets the value of the query parameter modelQueryName, modelValueName.
      /// Suitable for StartDateTime, EndDateTime and QueryDateTime.
      /// </summary>
      /// <param name="parameterName">The parameter name.</param>
      /// <param name="parameterValue">The parameter value.</param>
      protected bool GetParameter(BusinessObjectQueryParameters parameterName, ref DateTime parameterValue)
      {
         bool result = false;
         if (m_queryParameters.ContainsKey(parameterName))
         {
            try
            {
               parameterValue = Convert.ToDateTime(m_queryParameters[parameterName]);
               result = true;
            }
            catch (InvalidCastException)
            {
            }
         }
         return result;
      }
      /// <summary>
      /// Gets the value of the query parameter modelQueryName, modelValueName.
      /// Suitable for LocationCodes, DestinationCodes and LoadingUnitCodes.
      /// </summary>
      /// <param name="parameterName">The parameter name.</param>
      /// <param name="parameterValue">The parameter value.</param>
      protected bool GetParameter(BusinessObjectQueryParameters parameterName, ref ArrayList parameterValue)
      {
         bool result = false;
         if (m_queryParameters.ContainsKey(parameterName))
         {
            try
            {
               parameterValue = (ArrayList) m_queryParameters[parameterName];
               result = true;
            }
            catch (InvalidCastException)
            {
            }
         }
         return result;
      }

      public void SerialiseInternalData(IFormatter parent, System.IO.Stream stream)
      {
         // The write order here must match the read order in DeSerialiseInternalData exactly:
         // roster flag, roster code, query type, keys, values, result data type, then result.
         // Adding or reordering a field on one side only breaks every stream.
         parent.Serialize(stream, m_useCurrentShiftTimeRange);
         parent.Serialize(stream, m_shiftRosterCode);
         parent.Serialize(stream, m_queryType);

         // Keys and values are copied into two parallel arrays. A SortedList keeps both in key
         // order, so index i of valueArray belongs to index i of keyArray.
         BusinessObjectQueryParameters[] keyArray = new BusinessObjectQueryParameters[m_queryParameters.Keys.Count];
         m_queryParameters.Keys.CopyTo(keyArray, 0);
         object[] valueArray = new object[m_queryParameters.Values.Count];
         m_queryParameters.Values.CopyTo(valueArray, 0);

         parent.Serialize(stream, keyArray);
         parent.Serialize(stream, valueArray);

         parent.Serialize(stream, m_queryResultDataType);

         // ArrayList isn't serialised so we need to find any ArrayLists and convert them into
         // serialisable arrays before then serialising that, then reconstituing the ArrayLists
         // on the remote
         // Note: there exists the potential (theoretically) for nested ArrayLists - if so, we just won't serialise
         // the array list.
         if (m_queryResultDataType == BusinessModelDataTypeEnum.arrayList
             && m_queryResult != null)
         {
            // ArrayList results go over the wire as a plain object[] and are rebuilt as an
            // ArrayList on the receiving side. Nested ArrayLists inside the result are not
            // converted by this step.
            object[] serialisedArray = ((ArrayList) m_queryResult).ToArray();
            parent.Serialize(stream, serialisedArray);
         }
         else if(m_queryResult == null)
         { 
            // A null result is written as a NullObjectPlaceHolder so that the stream always holds
            // one result object after the data type. DeSerialiseInternalData reads exactly one
            // object at this point.
            NullObjectPlaceHolder phold = new NullObjectPlaceHolder();
            parent.Serialize(stream, phold);
         }
         else
         {
            parent.Serialize(stream, m_queryResult);
         }
      }

      public void DeSerialiseInternalData(IFormatter parent, System.IO.Stream stream)
      {
         // Reads in the same order that SerialiseInternalData writes.
         m_useCurrentShiftTimeRange = (bool) parent.Deserialize(stream);
         m_shiftRosterCode = (char) parent.Deserialize(stream);
         m_queryType = (BusinessObjectQueryType) parent.Deserialize(stream);

         BusinessObjectQueryParameters[] keyArray
            = (BusinessObjectQueryParameters[]) parent.Deserialize(stream);
         object[] valueArray = (object[]) parent.Deserialize(stream);

         // Entries are merged into the existing list rather than replacing it. Defaults set by the
         // constructor, such as measureCalcType = 0, survive when the stream lacks that key, and
         // any key present in the stream overwrites the default.
         for (int i = 0; i < keyArray.Length; i++)
         {
            if (m_queryParameters.ContainsKey(keyArray[i]))
               m_queryParameters[keyArray[i]] = valueArray[i];
            else
               m_queryParameters.Add(keyArray[i], valueArray[i]) ;
         }
         m_queryResultDataType = (BusinessModelDataTypeEnum) parent.Deserialize(stream);

         // Reverse process described above in Serialise...
         if (m_queryResultDataType == BusinessModelDataTypeEnum.arrayList)
         {
            // If the sender wrote a NullObjectPlaceHolder under an arrayList data type, this yields
            // null. Serialise only writes an array when the result is non-null, so a null result
            // under arrayList produces a placeholder and not an array.
            object[] returnedObjectArray = parent.Deserialize(stream) as object[];
            // When the array is null, the result is null, as in the branch below.
            if (returnedObjectArray != null)
               m_queryResult = new ArrayList(returnedObjectArray);
            else
               m_queryResult = null;
         }
         else
         {
            // For a null result this reads back the NullObjectPlaceHolder written by
            // SerialiseInternalData; it stands for null, so the result becomes null again.
            m_queryResult = parent.Deserialize(stream);
            if (m_queryResult is NullObjectPlaceHolder)
               m_queryResult = null;
         }
      }

      public BusinessObjectQueryType QueryType
      {
         get { return m_queryType; }
      }

      public BusinessModelDataTypeEnum QueryResultDataType
      {
         get { return m_queryResultDataType; }
      }

      #region Strongly Typed GetResult Methods

      public virtual void GetResult(ref ArrayList result)
      {
         throw new InvalidQueryResultType();
      }

      public virtual void GetResult(ref CodeDescriptionPair result)
      {
         throw new InvalidQueryResultType();
      }

      public virtual void GetResult(out AttributeChangeEvents attributeChangeEvent)
      {
          throw new InvalidQueryResultType();
      }

      public virtual void GetResult(ref ZoneStatus result)
      {
         throw new InvalidQueryResultType();
      }

      /// <summary>
      /// Gets the query result into the variable named result.
      /// <para />
      /// Note: Only used to return a Measure quantity.
      /// </summary>
      /// <param name="result">The result to return.</param>
      /// <exception cref="InvalidQueryResultType">Thrown if the result variable has the wrong data type for this
      /// overloaded version of GetResult for the query.</exception>
      public virtual void GetResult(ref double result)
      {
         throw new InvalidQueryResultType();
      }
      public virtual void GetResult(ref long result)
      {
         throw new InvalidQueryResultType();
      }
      public virtual void GetResult(ref DateTime result)
      {
         throw new InvalidQueryResultType();
      }
      public virtual void GetResult(ref object result)
      {
         // This is the only base GetResult overloads besides string that succeeds; the typed ones
         // throw until a subclass overrides them.
         result = m_queryResult;
      }
      public virtual void GetResult(ref string result)
      {
         // A null result becomes an empty string, never null.
         if (m_queryResult == null)
            result = "";
         else
            result = m_queryResult.ToString();
      }

      /// <summary>
      /// Gets the query result. Dala object is returned to method caller.
      /// <para />
      /// Note: Only Business Object Plug-Ins should use this.
      /// </summary>
      /// <param name="result">The result to return, either null or a Business Object Data Reader</param>
      /// <exception cref="InvalidQueryResultType">Thrown if the result variable has the wrong data type for this
      /// overloaded version of GetResult for the query.</exception>
      public virtual void GetResult(ref IBusinessObjectReader result)
      {
         throw new InvalidQueryResultType();
      }
      public virtual void GetResult(ref List<CodeDescriptionPair> result)
      {
         throw new InvalidQueryResultType();
      }

      #endregion

      /// <summary>
      /// Sets the result of a query.
      /// </summary>
      /// <param name="result">The result.</param>
      public abstract void SetResult(object result);

      /// <summary>
      /// Gets or sets the start date time for the query.
      /// </summary>
      public DateTime StartDateTime
      {
         get
         {
            // With no start set, the range starts at DateTime.MinValue and the query is unbounded
            // below.
            DateTime result = DateTime.MinValue;
            if (GetParameter(BusinessObjectQueryParameters.startDateTime, ref result))
               return result;
            else
               return System.DateTime.MinValue;
         }
         set
         {
            // Setting an explicit start switches off the current-shift range. Setting
            // UseCurrentShiftTimeRange to true afterwards does not clear the stored start time.
            m_useCurrentShiftTimeRange = false;
            SetParameter(BusinessObjectQueryParameters.startDateTime, value);
         }
      }

      /// <summary>
      /// Gets or sets the end date time for the query.
      /// </summary>
      public DateTime EndDateTime
      {
         get
         {
            // With no end set, the range ends at DateTime.MaxValue.
            DateTime result = DateTime.MaxValue;
            if (GetParameter(BusinessObjectQueryParameters.endDateTime, ref result))
               return result;
            else
               return System.DateTime.MaxValue;
         }
         set
         {
            // Same rule as StartDateTime: an explicit end turns off the current-shift range.
            m_useCurrentShiftTimeRange = false;
            SetParameter(BusinessObjectQueryParameters.endDateTime, value);
         }
      }

      /// <summary>
      /// Gets or sets the result return type format.
      /// </summary>
      public BusinessObjectQueryReturnFormat QueryResultFormat
      {
         get
         {
            BusinessObjectQueryReturnFormat result = BusinessObjectQueryReturnFormat.undefined;
            if (GetParameter(BusinessObjectQueryParameters.queryReturnFormat, ref result))
               return result;
            else
               return BusinessObjectQueryReturnFormat.undefined;
         }
         set
         {
            SetParameter(BusinessObjectQueryParameters.queryReturnFormat, value);
         }
      }

      /// <summary>
      /// Gets the query time.
      /// Only used when there is only one query time involved.
      /// </summary>
      public DateTime QueryDateTime
      {
         get
         {
            var result = DateTime.MinValue;
            // The bool return is ignored; an absent or unreadable value gives DateTime.MinValue.
            GetParameter(BusinessObjectQueryParameters.queryDateTime, ref result);
            return result;
         }
      }

      public char ShiftRosterCode
      {
         get { return m_shiftRosterCode; }
         set { m_shiftRosterCode = value; }
      }

      public static BusinessObjectQueryType GetQueryObjectFromString(string queryTypeName)
      {
         BusinessObjectQueryType result = BusinessObjectQueryType.undefined;
         // The match is case-sensitive. Unknown names are traced and return undefined rather than
         // throwing.
         switch (queryTypeName)
         {
            case "position":
               result = BusinessObjectQueryType.position;
               break;
            case "totalSummedMeasure":
               result = BusinessObjectQueryType.totalSummedMeasure;
               break;
            case "location":
               result = BusinessObjectQueryType.location;
               break;
            case "totalMaterialMovementsDumped":
               result = BusinessObjectQueryType.totalMaterialMovementsDumped;
               break;
            case "equipmentMeasureTransactions":
               result = BusinessObjectQueryType.equipmentMeasureTransactions;
               break;
            case "primaryAllocation":
               result = BusinessObjectQueryType.primaryAllocation;
               break;
            case "statusExclusive":
               result = BusinessObjectQueryType.statusExclusive;
               break;
            case "statusNonExclusive":
               result = BusinessObjectQueryType.statusNonExclusive;
               break;
            case "attributeValueText":
               result = BusinessObjectQueryType.attributeValueText;
               break;
            case "attributeValueNumeric":
               result = BusinessObjectQueryType.attributeValueNumeric;
               break;
            case "attributeValueDateTime":
               result = BusinessObjectQueryType.attributeValueDateTime;
               break;
            case "operatorRole":
               result = BusinessObjectQueryType.operatorRole;
               break;
            case "assignedDestination":
               result = BusinessObjectQueryType.assignedDestination;
               break;
            case "primaryOperator":
               result = BusinessObjectQueryType.primaryOperator;
               break;
            case "zoneStatus":
               result = BusinessObjectQueryType.zoneStatus;
               break;
            case "shift":
               result = BusinessObjectQueryType.shift;
               break;
            case "numberOfEvents":
               result = BusinessObjectQueryType.numberOfEvents;
               break;
            case "equipmentBeingLoaded":
               result = BusinessObjectQueryType.equipmentBeingLoaded;
               break;
            case "lastDumpLocation":
               result = BusinessObjectQueryType.lastDumpLocation;
               break;
            case "material":
               result = BusinessObjectQueryType.material;
               break;
            case "queuedTrucks":
               result = BusinessObjectQueryType.queuedTrucks;
               break;
            default:
               MMTrace.TraceError("Unrecognised query type string in BusinessObjectQuery.GetQueryObjectFromString: " + queryTypeName);
               break;
         }
         return result;
      }

      public static BusinessModelDataElement GetDataElementFromString(string dataElementName)
      {
         BusinessModelDataElement result = default(BusinessModelDataElement);
         // ToUpper makes this lookup case-insensitive, unlike the other two name maps. A null name
         // throws NullReferenceException. An unknown name returns the enum's default value, which
         // may be a real element rather than a marker.
         switch (dataElementName.ToUpper())
         {
            case "POSITION":
               result = BusinessModelDataElement.position;
               break;
            case "PRIMARYALLOCATION":
               result = BusinessModelDataElement.primaryAllocation;
               break;
            case "MEASURE":
               result = BusinessModelDataElement.measure;
               break;
            case "STATUS":
               result = BusinessModelDataElement.status;
               break;
            case "EQUIPMENTALLOCATION":
               result = BusinessModelDataElement.equipmentAllocation;
               break;
            case "EQUIPMENTALLOCATEDTOME":
               result = BusinessModelDataElement.equipmentAllocatedToMe;
               break;
            case "PEOPLEALLOCATEDTOME":
               result = BusinessModelDataElement.peopleAllocatedToMe;
               break;
            case "ATTRIBUTEVALUE":
               result = BusinessModelDataElement.attributeValue;
               break;
            case "MATERIALMOVEMENT":
               result = BusinessModelDataElement.materialMovement;
               break;
            case "DESTINATIONALLOCATION":
               result = BusinessModelDataElement.destinationAllocation;
               break;
            case "ZONESTATUS":
               result = BusinessModelDataElement.zoneStatus;
               break;
            case "SHIFT":
               result = BusinessModelDataElement.shift;
               break;
            case "NUMBEROFEVENTS":
               result = BusinessModelDataElement.numberOfEvents;
               break;
            default:
               string message = "Unrecognised business model data element string in BusinessObjectQuery.GetDataElementFromString: " + dataElementName;
               MMTrace.TraceError(TraceCategory.BusinessObjectModel, message, new object[0]);
               break;
         }
         return result;
      }

      public static BusinessObjectQueryParameters GetQueryParameterNameFromString(string parameterName)
      {
         BusinessObjectQueryParameters result = BusinessObjectQueryParameters.undefined;
         switch (parameterName)
         {
            case "queryDateTime":
               result = BusinessObjectQueryParameters.queryDateTime;
               break;
            case "positionSystem":
               result = BusinessObjectQueryParameters.positionSystem;
               break;
            case "numberOfPositions":
               result = BusinessObjectQueryParameters.numberOfPositions;
               break;
            case "measureCode":
               result = BusinessObjectQueryParameters.measureCode;
               break;
            case "shift":
               result = BusinessObjectQueryParameters.shift;
               break;
            case "locationCodes":
               result = BusinessObjectQueryParameters.locationCodes;
               break;
            case "destinationCodes":
               result = BusinessObjectQueryParameters.destinationCodes;
               break;
            case "loadingUnitCodes":
               result = BusinessObjectQueryParameters.loadingUnitCodes;
               break;
            case "propertySheetName":
               result = BusinessObjectQueryParameters.propertySheetName;
               break;
            // The text "statusCategory" maps to statusClass. rosterName,
            // includeDataFromParentObjects, queryReturnFormat, start and end times are not
            // reachable by name and return undefined.
            case "statusCategory":
               result = BusinessObjectQueryParameters.statusClass;
               break;
            case "attributeName":
               result = BusinessObjectQueryParameters.attributeName;
               break;
            case "measureCalcType":
               result = BusinessObjectQueryParameters.measureCalcType;
               break;
            default:
               MMTrace.TraceError("Unrecognised business model parameter name string in BusinessObjectQuery.GetQueryParameterNameFromString: " + parameterName);
               break;
         }
         return result;
      }

      public static BusinessModelDataTypeEnum GetQueryParameterDataType(BusinessObjectQueryParameters parameter)
      {
         // Anything not listed, including the code lists, reports text. The code-list cases fall
         // through without a trace, while other unlisted parameters are traced as errors.
         BusinessModelDataTypeEnum result = BusinessModelDataTypeEnum.text;
         switch (parameter)
         {
            case BusinessObjectQueryParameters.startDateTime:
            case BusinessObjectQueryParameters.endDateTime:
            case BusinessObjectQueryParameters.queryDateTime:
               result = BusinessModelDataTypeEnum.date;
               break;
            case BusinessObjectQueryParameters.positionSystem:
               result = BusinessModelDataTypeEnum.text;
               break;
            case BusinessObjectQueryParameters.numberOfPositions:
               result = BusinessModelDataTypeEnum.numeric;
               break;
            case BusinessObjectQueryParameters.measureCode:
               result = BusinessModelDataTypeEnum.text;
               break;
            // shift is reported as text although SetParameter stores it as a ShiftId object.
            case BusinessObjectQueryParameters.shift:
               result = BusinessModelDataTypeEnum.text;
               break;
            case BusinessObjectQueryParameters.propertySheetName:
               result = BusinessModelDataTypeEnum.text;
               break;
            case BusinessObjectQueryParameters.statusClass:
               result = BusinessModelDataTypeEnum.text;
               break;
            case BusinessObjectQueryParameters.attributeName:
               result = BusinessModelDataTypeEnum.text;
               break;
            case BusinessObjectQueryParameters.measureCalcType:
               result = BusinessModelDataTypeEnum.numeric;
               break;
            case BusinessObjectQueryParameters.locationCodes:
            case BusinessObjectQueryParameters.destinationCodes:
            case BusinessObjectQueryParameters.loadingUnitCodes:
               break;
            default:
               MMTrace.TraceError("Unrecognised business model parameter data type in BusinessObjectQuery.GetQueryParameterDataType: " + parameter.ToString());
               break;
         }
         return result;
      }

      /// <summary>
      /// The values kept under measureCalcType are read through MeasureCalculationType.
      /// </summary>
      public class MeasureCalcTypes
      {
         public const int TOTAL_MEASURE = 0;
         public const int RATE_PER_OPERATING_HOUR = 1;
      }
   }
}
