using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using System.Xml.Serialization;
using Lanbedex.Dralelix.BusinessObjectModel.Interfaces;
using Lanbedex.Dralelix.BusinessObjectModel.Interfaces.Managed_Datasets.Schemas;
using Lanbedex.Dralelix.Common.PlatformIndependent.SerialisationObjects;
using Xunit;

public class BusinessModelInterfacesTests
{
    [Fact]
    public void EquipmentTransactionsDataSetHoldsRowsAndRoundTripsThroughXml()
    {
        // Filled the way the business model fills it: by table and column name.
        var ds = new BMSchemaEquipmentTransactions();
        var start = new DateTime(2024, 5, 1, 6, 0, 0);
        DataRow equipment = ds.Tables["Ref_Equipment"].NewRow();
        equipment["EquipmentCode"] = "TRK01";
        equipment["EquipmentDescription"] = "Truck 1";
        ds.Tables["Ref_Equipment"].Rows.Add(equipment);
        ds.Tables["Ref_PrimaryEquipment"].Rows.Add(equipment.ItemArray);
        DataRow transaction = ds.Tables["Transaction"].NewRow();
        transaction["TransactionEventTime"] = start;
        transaction["Equipment"] = "TRK01";
        transaction["PrimaryStatus"] = "Hauling";
        ds.Tables["Transaction"].Rows.Add(transaction);
        DataRow measure = ds.Tables["Measure"].NewRow();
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
        Assert.Throws<ConstraintException>(() => ds.Tables["Transaction"].Rows.Add(duplicate));

        var xml = new StringWriter();
        new XmlSerializer(typeof(BMSchemaEquipmentTransactions)).Serialize(xml, ds);
        var copy = (BMSchemaEquipmentTransactions)new XmlSerializer(typeof(BMSchemaEquipmentTransactions)).Deserialize(new StringReader(xml.ToString()));

        var row = (BMSchemaEquipmentTransactions.TransactionRow)copy.Transaction.Rows[0];
        Assert.Equal("Hauling", row.PrimaryStatus);
        Assert.Equal("Truck 1", row.Ref_EquipmentRow.EquipmentDescription);
        Assert.Equal(220.5, row.GetMeasureRows()[0].MeasureValue);
        Assert.Equal("Truck 1", ((BMSchemaEquipmentTransactions.Ref_PrimaryEquipmentRow)copy.Ref_PrimaryEquipment.Rows[0]).EquipmentDescription);
        Assert.True(row.IsLocationNull());
    }

    [Fact]
    public void ShortIntervalTaskEnquiryArrivesWithEachTaskOnce()
    {
        var start = new DateTime(2024, 5, 1, 6, 0, 0);
        BusinessModelEnquiry sent = new BusinessModelEnquiryFactory().CreateShortIntervalTasksQuery(start, start.AddDays(7));
        var tasks = new DOMESICTaskList();
        tasks.Add(new DOMESICTask(1, "Dig north", "PIT1", "CRUSH", "ORE", "TONNES", 5000, start, start.AddHours(12)));
        sent.SetParameter(EnquiryParameters.sicTaskList, tasks);
        sent.SetParameter(EnquiryParameters.allocationList, new List<PlannedPersonAllocationTask>());

        var stream = new MemoryStream();
        var formatter = new BinaryFormatter();
        sent.SerialiseInternalData(formatter, stream);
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

    [Fact]
    public void NullQueryResultIsStillNullAfterTransport()
    {
        var sent = new TextQuery();
        var stream = new MemoryStream();
        var formatter = new BinaryFormatter();
        sent.SerialiseInternalData(formatter, stream);
        stream.Position = 0;
        var received = new TextQuery();
        received.SetResult("stale");
        received.DeSerialiseInternalData(formatter, stream);

        string text = null;
        received.GetResult(ref text);
        Assert.Equal("", text);
    }

    [Fact]
    public void CombinedMeasureValidationFlagsStayDistinct()
    {
        var flags = MeasureValidationFlags.exceedsMaximumThreshold | MeasureValidationFlags.lessThanMinimumThreshold;
        Assert.False(flags.HasFlag(MeasureValidationFlags.smuLessThanPrevious));
        Assert.False(flags.HasFlag(MeasureValidationFlags.smuHoursExceedsCalendarHours));
    }

    // The smallest query: a text result, as the business model's text queries have.
    private class TextQuery : BusinessObjectQuery
    {
        protected override void SetDefaultValues()
        {
        }

        public override void SetResult(object result)
        {
            m_queryResult = result;
        }
    }
}
