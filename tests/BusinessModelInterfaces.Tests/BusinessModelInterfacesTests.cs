/*
 * Exercises the business model interface types through xUnit facts. Typed DataSets are filled by
 * column name and copied through XmlSerializer. Enquiries and queries go through a BinaryFormatter
 * into a MemoryStream and are read back into fresh objects. Alarm ids and descriptions,
 * change-notification parameters and property sheets built from mocked reference data are also
 * checked. The property sheet facts share two helpers: SheetStore mocks a reference data reader
 * that hands out a TRUCK definition, and MeasureRow mocks one detail row; the facts then raise the
 * reader's change event to drive rebuilds. TextQuery and ListQuery are the smallest concrete
 * queries these checks need.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using System.Threading;
using System.Xml.Serialization;
using Lanbedex.Dralelix.BusinessObjectModel.Interfaces;
using Lanbedex.Dralelix.BusinessObjectModel.Interfaces.Managed_Datasets.Schemas;
using Lanbedex.Dralelix.Common.PlatformIndependent.SerialisationObjects;
using Lanbedex.Dralelix.Common.ReferenceGroup.Interfaces;
using Lanbedex.Dralelix.ReferenceDataStore.Interfaces;
using Moq;
using Xunit;

public class BusinessModelInterfacesTests
{
    /// <summary>
    /// Checks three things: rows keyed by equipment and event time link across tables, the key
    /// refuses a duplicate, and relations and null columns survive an XML round trip.
    /// </summary>
    [Fact]
    public void TransactionDataSetsHoldRowsAndRoundTripThroughXml()
    {
        // Filled the way the business model fills it: by table and column name.
        var ds = new BMSchemaEquipmentTransactions();
        var start = new DateTime(2024, 5, 1, 6, 0, 0);
        DataRow equipment = ds.Tables["Ref_Equipment"].NewRow();
        equipment["EquipmentCode"] = "TRK01";
        equipment["EquipmentDescription"] = "Truck 1";
        ds.Tables["Ref_Equipment"].Rows.Add(equipment);
        // Only the values are copied, through ItemArray, because a DataRow already added to
        // Ref_Equipment cannot be added to a second table.
        ds.Tables["Ref_PrimaryEquipment"].Rows.Add(equipment.ItemArray);
        DataRow transaction = ds.Tables["Transaction"].NewRow();
        transaction["TransactionEventTime"] = start;
        // Equipment holds the code of the Ref_Equipment row above, which is how Ref_EquipmentRow
        // later reaches its description.
        transaction["Equipment"] = "TRK01";
        transaction["PrimaryStatus"] = "Hauling";
        ds.Tables["Transaction"].Rows.Add(transaction);
        DataRow measure = ds.Tables["Measure"].NewRow();
        // The measure repeats the transaction's event time and equipment, so GetMeasureRows on the
        // transaction row finds it after the round trip.
        measure["TransactionEventTime"] = start;
        measure["Equipment"] = "TRK01";
        measure["MeasureCode"] = "TONNES";
        measure["MeasureEventTime"] = start.AddMinutes(5);
        measure["MeasureValue"] = 220.5;
        ds.Tables["Measure"].Rows.Add(measure);

        // A second transaction for the same equipment and time is refused.
        DataRow duplicate = ds.Tables["Transaction"].NewRow();
        duplicate["TransactionEventTime"] = start;
        duplicate["Equipment"] = "TRK01";
        // Same event time and equipment as the first transaction, and the test expects a
        // ConstraintException. The failed add leaves the table with one row, so Rows[0] below is
        // the Hauling row.
        Assert.Throws<ConstraintException>(() => ds.Tables["Transaction"].Rows.Add(duplicate));

        var xml = new StringWriter();
        // DataSet implements IXmlSerializable, so XmlSerializer writes and reads the tables
        // through it and the copy comes back as the typed class.
        new XmlSerializer(typeof(BMSchemaEquipmentTransactions)).Serialize(xml, ds);
        var copy = (BMSchemaEquipmentTransactions)new XmlSerializer(typeof(BMSchemaEquipmentTransactions)).Deserialize(new StringReader(xml.ToString()));

        var row = (BMSchemaEquipmentTransactions.TransactionRow)copy.Transaction.Rows[0];
        Assert.Equal("Hauling", row.PrimaryStatus);
        Assert.Equal("Truck 1", row.Ref_EquipmentRow.EquipmentDescription);
        Assert.Equal(220.5, row.GetMeasureRows()[0].MeasureValue);
        Assert.Equal("Truck 1", ((BMSchemaEquipmentTransactions.Ref_PrimaryEquipmentRow)copy.Ref_PrimaryEquipment.Rows[0]).EquipmentDescription);
        // Location was never set, so it must still read as DBNull after the round trip.
        Assert.True(row.IsLocationNull());

        // The person transactions DataSet, written through its typed rows.
        var people = new BMSchemaPersonTransactions();
        // Values fill columns in column order, so code and description land in the first two
        // columns that the description check below reads.
        people.Ref_Equipment.Rows.Add("TRK01", "Truck 1");
        // NewRow returns a plain DataRow; the cast gives access to the typed column properties.
        var shift = (BMSchemaPersonTransactions.PersonTransactionRow)people.PersonTransaction.NewRow();
        shift.TransactionEventTime = start;
        shift.Person = "P100";
        shift.Equipment = "TRK01";
        people.PersonTransaction.Rows.Add(shift);
        var peopleXml = new StringWriter();
        new XmlSerializer(typeof(BMSchemaPersonTransactions)).Serialize(peopleXml, people);
        var peopleCopy = (BMSchemaPersonTransactions)new XmlSerializer(typeof(BMSchemaPersonTransactions)).Deserialize(new StringReader(peopleXml.ToString()));
        var personRow = (BMSchemaPersonTransactions.PersonTransactionRow)peopleCopy.PersonTransaction.Rows[0];
        Assert.Equal("P100", personRow.Person);
        Assert.Equal("Truck 1", personRow.Ref_EquipmentRow.EquipmentDescription);
    }

    /// <summary>
    /// A one-task list goes out in a serialised enquiry and is read into a new, empty enquiry,
    /// which must hold the same single task and the factory's start time.
    /// </summary>
    [Fact]
    public void ShortIntervalTaskEnquiryArrivesWithEachTaskOnce()
    {
        var start = new DateTime(2024, 5, 1, 6, 0, 0);
        // The factory is expected to store start as startPlanDateTime, which the receiving side
        // reads back.
        BusinessModelEnquiry sent = new BusinessModelEnquiryFactory().CreateShortIntervalTasksQuery(start, start.AddDays(7));
        var tasks = new DOMESICTaskList();
        tasks.Add(new DOMESICTask(1, "Dig north", "PIT1", "CRUSH", "ORE", "TONNES", 5000, start, start.AddHours(12)));
        sent.SetParameter(EnquiryParameters.sicTaskList, tasks);
        // An empty allocation list goes along as well; only the task list and start time are
        // checked.
        sent.SetParameter(EnquiryParameters.allocationList, new List<PlannedPersonAllocationTask>());

        var stream = new MemoryStream();
        var formatter = new BinaryFormatter();
        sent.SerialiseInternalData(formatter, stream);
        // Rewind, or deserialisation would begin at the end of what was just written.
        stream.Position = 0;
        var received = new BusinessModelEnquiry();
        received.DeSerialiseInternalData(formatter, stream);

        DOMESICTaskList receivedTasks;
        received.GetParameter(EnquiryParameters.sicTaskList, out receivedTasks);
        DateTime receivedStart;
        received.GetParameter(EnquiryParameters.startPlanDateTime, out receivedStart);
        Assert.Single(receivedTasks);
        Assert.Equal(start, receivedStart);
    }

    /// <summary>
    /// A query sent with no result replaces the stale result on the receiving query, and GetResult
    /// must then hand back empty text.
    /// </summary>
    [Fact]
    public void NullQueryResultIsStillNullAfterTransport()
    {
        var sent = new TextQuery();
        var stream = new MemoryStream();
        var formatter = new BinaryFormatter();
        sent.SerialiseInternalData(formatter, stream);
        stream.Position = 0;
        var received = new TextQuery();
        // The pre-set value makes sure the assertion sees what deserialisation wrote, not a
        // leftover default.
        received.SetResult("stale");
        received.DeSerialiseInternalData(formatter, stream);

        string text = null;
        received.GetResult(ref text);
        Assert.Equal("", text);
    }

    /// <summary>
    /// HasFlag is true only when every bit of its argument is set. If, say, the two thresholds were
    /// 1 and 2, a flag valued 1, 2 or 3 would be reported inside their combination 3, so these
    /// asserts need bits that do not overlap.
    /// </summary>
    [Fact]
    public void CombinedMeasureValidationFlagsStayDistinct()
    {
        var flags = MeasureValidationFlags.exceedsMaximumThreshold | MeasureValidationFlags.lessThanMinimumThreshold;
        Assert.False(flags.HasFlag(MeasureValidationFlags.smuLessThanPrevious));
        Assert.False(flags.HasFlag(MeasureValidationFlags.smuHoursExceedsCalendarHours));
    }

    /// <summary>
    /// Each alarm's AlarmId must equal its static ConstructAlarmId for the same 42 and "Z1"
    /// arguments.
    /// </summary>
    [Fact]
    public void ZoneAlarmIdsMatchTheirIdBuilders()
    {
        var now = new DateTime(2024, 5, 1, 6, 0, 0);
        Assert.Equal(BMAlarmMissedDumpEvent.ConstructAlarmId(42, "Z1"),
            new BMAlarmMissedDumpEvent(null, 42, "Z1", "Truck 1", "Dump 1", "Zone 1", now, BMAlarmPriority.Medium, 0, 0).AlarmId);
        Assert.Equal(BMAlarmDestinationZoneEntry.ConstructAlarmId(42, "Z1"),
            new BMAlarmDestinationZoneEntry(null, 42, "Z1", "Truck 1", "Dump 1", "Zone 1", now, BMAlarmPriority.High, 0, 0).AlarmId);
    }

    // The reference data a property sheet reads: one TRUCK sheet with the given detail rows and no boxes.
    static Mock<IReferenceDataReader> SheetStore(ArrayList details)
    {
        var boxes = new List<IPropertySheetBox>();
        var definition = new Mock<IPropertySheetDefinition>();
        // Moq captures the details list here and writes that same ArrayList to the out argument on
        // each matching call.
        definition.Setup(d => d.GetDetailRowDefinitions(out details));
        definition.Setup(d => d.GetBoxes(out boxes));
        IPropertySheetDefinition sheet = definition.Object;
        var group = new Mock<IPropertySheetReferenceGroup>();
        // Only the name TRUCK matches; any other name gets Moq's loose default, which returns
        // false.
        group.Setup(g => g.GetPropertySheetDefinition("TRUCK", out sheet)).Returns(true);
        IReferenceGroup referenceGroup = group.Object;
        var store = new Mock<IReferenceDataReader>();
        // Any long argument matches, so the same group comes back whatever value a later change
        // event carries.
        store.Setup(s => s.GetReferenceGroup("PropertySheetDefinitionGroup", "PropertySheetDefinitionGroup", It.IsAny<long>(), out referenceGroup)).Returns(true);
        return store;
    }

    // A detail row that sums a measure in the local business model.
    static IPropertySheetDetail MeasureRow(SortedList parameters)
    {
        var detail = new Mock<IPropertySheetDetail>();
        // The type, category and source together describe a summed measure read from the local
        // business model, which the sheet turns into a totalSummedMeasure query.
        detail.Setup(d => d.BusinessQueryObjectType).Returns("totalSummedMeasure");
        detail.Setup(d => d.BusinessQueryObjectCategory).Returns("MEASURE");
        detail.Setup(d => d.QuerySource).Returns(BMQuerySource.localBusinessModel);
        // Every call hands out the same SortedList the test built.
        detail.Setup(d => d.GetQueryParametersCollection(out parameters));
        return detail.Object;
    }

    /// <summary>
    /// Each definition parameter must reach the row's query as text; statusCategory in the
    /// definition arrives as the statusClass query parameter.
    /// </summary>
    [Fact]
    public void PropertySheetRowTakesTextParametersFromItsDefinition()
    {
        // A sheet definition as the property sheet reference group hands it out: text values as strings.
        var parameters = new SortedList { { "measureCode", "TONNES" }, { "statusCategory", "Delay" }, { "propertySheetName", "TRUCK" } };
        var store = SheetStore(new ArrayList { MeasureRow(parameters) });
        var query = new TextQuery();
        var model = new Mock<IBusinessModelReader>();
        // A single fixed TextQuery is returned, so the test can read back the parameters the sheet
        // set on it.
        model.Setup(m => m.CreateQueryObject(BusinessObjectQueryType.totalSummedMeasure)).Returns(query);

        new BMPropertySheet().Initialise("TRUCK", store.Object, model.Object, "en");

        Assert.Equal(new[] { "TONNES", "Delay", "TRUCK" }, new[] { query.Text(BusinessObjectQueryParameters.measureCode),
            query.Text(BusinessObjectQueryParameters.statusClass), query.Text(BusinessObjectQueryParameters.propertySheetName) });
    }

    /// <summary>
    /// Two change events with different long arguments must give exactly two OnStructureChanged
    /// callbacks.
    /// </summary>
    [Fact]
    public void PropertySheetRebuildsOnceForEachDefinitionChange()
    {
        var store = SheetStore(new ArrayList());
        var propertySheet = new BMPropertySheet();
        propertySheet.Initialise("TRUCK", store.Object, new Mock<IBusinessModelReader>().Object, "en");
        int rebuilds = 0;
        // Subscribed after Initialise, so the first build is not counted.
        propertySheet.OnStructureChanged += () => rebuilds++;

        store.Raise(s => s.OnReferenceGroupObjectChanged += null, "PropertySheetDefinitionGroup", "PropertySheetDefinitionGroup", 2L);
        store.Raise(s => s.OnReferenceGroupObjectChanged += null, "PropertySheetDefinitionGroup", "PropertySheetDefinitionGroup", 3L);

        Assert.Equal(2, rebuilds);
    }

    [Fact]
    public void APropertySheetRebuiltAfterADefinitionChangeIsNoLongerPolledByItsEarlierThread()
    {
        var parameters = new SortedList();
        var store = SheetStore(new ArrayList { MeasureRow(parameters) });
        // The polling thread refreshes the row at once, so its query names the thread that polls.
        var pollers = new List<Thread>();
        var model = new Mock<IBusinessModelReader>();
        // A fresh TextQuery per call, so each build gets its own query.
        model.Setup(m => m.CreateQueryObject(BusinessObjectQueryType.totalSummedMeasure)).Returns(() => new TextQuery());
        // The lock is needed because the polling thread adds while the test thread reads.
        model.Setup(m => m.SubmitQuery(It.IsAny<BusinessObjectQuery>())).Callback(() => { lock (pollers) pollers.Add(Thread.CurrentThread); });
        new BMPropertySheet().Initialise("TRUCK", store.Object, model.Object, "en");
        Func<Thread> firstPoller = () => { lock (pollers) return pollers.Count > 0 ? pollers[0] : null; };
        // Waits up to about ten seconds, 100 tries of 100 ms, for the first submit.
        for (int i = 0; i < 100 && firstPoller() == null; i++) Thread.Sleep(100);
        Thread first = firstPoller();
        Assert.NotNull(first);

        store.Raise(s => s.OnReferenceGroupObjectChanged += null, "PropertySheetDefinitionGroup", "PropertySheetDefinitionGroup", 2L);

        // Join returns false if the earlier poller is still running after five seconds, which
        // fails the test.
        Assert.True(first.Join(5000));
    }

    /// <summary>
    /// The expected texts come from the alarms' resources; StartsWith leaves the rest of the
    /// stockpile text unchecked.
    /// </summary>
    [Fact]
    public void AlarmDescriptionsComeFromTheEmbeddedResources()
    {
        var now = new DateTime(2024, 5, 1, 6, 0, 0);
        Assert.Equal("Truck 1 has no primary operator allocated.",
            new BMAlarmNoPrimaryOperator(null, 42, "Truck 1", now, BMAlarmPriority.High, 0, 0).AlarmDescription);
        Assert.StartsWith("Stockpile ROM level 5 is below",
            new BMAlarmStockpileLevel(null, 43, "ROM", "ROM", 10, 100, 5, now, BMAlarmPriority.Low, 0, 0).AlarmDescription);
    }

    /// <summary>
    /// Unlike the text query, a list query sent with no result must replace the stale list with
    /// null.
    /// </summary>
    [Fact]
    public void NullListQueryResultIsStillNullAfterTransport()
    {
        var stream = new MemoryStream();
        var formatter = new BinaryFormatter();
        new ListQuery().SerialiseInternalData(formatter, stream);
        stream.Position = 0;
        var received = new ListQuery();
        received.SetResult(new ArrayList { "stale" });
        received.DeSerialiseInternalData(formatter, stream);

        // Starting from "unset" shows that GetResult really overwrote the argument with null.
        object result = "unset";
        received.GetResult(ref result);
        Assert.Null(result);
    }

    /// <summary>
    /// GetParameter returns false for a name that was never set, even though the ref argument
    /// already holds empty text.
    /// </summary>
    [Fact]
    public void AStringParameterNeverSetOnAChangeNotificationIsNotFound()
    {
        var notification = new BusinessModelChangeNotification(Lanbedex.Dralelix.Common.BusinessModelDataElement.measure, new DateTime(2024, 5, 1, 6, 0, 0), false, false, true, 1);
        string measureCode = "";
        Assert.False(notification.GetParameter(BusinessModelChangeNotification.ParameterName.measureCode, ref measureCode));
    }

    [Fact]
    public void ADateTimeParameterNeverSetOnAChangeNotificationIsNotFound()
    {
        var notification = new BusinessModelChangeNotification(Lanbedex.Dralelix.Common.BusinessModelDataElement.shift, new DateTime(2024, 5, 1, 6, 0, 0), false, false, true, 1);
        // MaxValue as the starting value means a false result cannot come from a value that
        // happens to match.
        DateTime endTime = DateTime.MaxValue;
        Assert.False(notification.GetParameter(BusinessModelChangeNotification.ParameterName.queryEndWindowTime, ref endTime));
    }

    // The smallest query: a text result, as the business model's text queries have.
    private class TextQuery : BusinessObjectQuery
    {
        /// <summary>
        /// Reads a parameter through the base string overload and returns null when the base leaves
        /// the argument untouched.
        /// </summary>
        public string Text(BusinessObjectQueryParameters parameter)
        {
            string value = null;
            GetParameter(parameter, ref value);
            return value;
        }

        /// <summary>
        /// Left empty, so the query carries only the parameters a test or the sheet sets.
        /// </summary>
        protected override void SetDefaultValues()
        {
        }

        public override void SetResult(object result)
        {
            // Stores the result in the base field that GetResult and serialisation read.
            m_queryResult = result;
        }
    }

    // A query whose result is a list, as the business model's position and queued-truck queries have.
    private class ListQuery : BusinessObjectQuery
    {
        public ListQuery()
        {
            // Marks the result type as a list; TextQuery keeps whatever type the base sets.
            m_queryResultDataType = BusinessModelDataTypeEnum.arrayList;
        }

        protected override void SetDefaultValues()
        {
        }

        public override void SetResult(object result)
        {
            m_queryResult = result;
        }
    }
}
