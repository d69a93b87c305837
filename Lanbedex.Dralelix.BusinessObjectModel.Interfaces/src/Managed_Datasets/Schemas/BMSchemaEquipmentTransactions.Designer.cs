namespace Lanbedex.Dralelix.BusinessObjectModel.Interfaces.Managed_Datasets.Schemas {
    using System;
    
    
    public partial class BMSchemaEquipmentTransactions : global::System.Data.DataSet {
        
        public partial class Ref_MovementCodeDataTable : global::System.Data.DataTable, global::System.Collections.IEnumerable {
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public virtual global::System.Collections.IEnumerator GetEnumerator() {
                return this.Rows.GetEnumerator();
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public override global::System.Data.DataTable Clone() {
                BMSchemaEquipmentTransactions.Ref_MovementCodeDataTable cln = ((BMSchemaEquipmentTransactions.Ref_MovementCodeDataTable)(base.Clone()));
                cln.InitVars();
                return cln;
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            protected override global::System.Data.DataTable CreateInstance() {
                return new Ref_MovementCodeDataTable();
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            internal void InitVars() {
                this.columnMeasureCode = base.Columns["MeasureCode"];
                this.columnMeasureDescription = base.Columns["MeasureDescription"];
                this.columnMeasureAbbreviation = base.Columns["MeasureAbbreviation"];
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            private void InitClass() {
                this.columnMeasureCode = new global::System.Data.DataColumn("MeasureCode", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnMeasureCode);
                this.columnMeasureDescription = new global::System.Data.DataColumn("MeasureDescription", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnMeasureDescription);
                this.columnMeasureAbbreviation = new global::System.Data.DataColumn("MeasureAbbreviation", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnMeasureAbbreviation);
                this.Constraints.Add(new global::System.Data.UniqueConstraint("Constraint1", new global::System.Data.DataColumn[] {
                                this.columnMeasureCode}, true));
                this.columnMeasureCode.AllowDBNull = false;
                this.columnMeasureCode.Unique = true;
                this.columnMeasureCode.Caption = "LocationCode";
                this.columnMeasureDescription.Caption = "LocationDescription";
                this.columnMeasureAbbreviation.Caption = "LocationAbbreviation";
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public Ref_MovementCodeRow NewRef_MovementCodeRow() {
                return ((Ref_MovementCodeRow)(this.NewRow()));
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            protected override global::System.Data.DataRow NewRowFromBuilder(global::System.Data.DataRowBuilder builder) {
                return new Ref_MovementCodeRow(builder);
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            protected override global::System.Type GetRowType() {
                return typeof(Ref_MovementCodeRow);
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            protected override void OnRowChanged(global::System.Data.DataRowChangeEventArgs e) {
                base.OnRowChanged(e);
                if ((this.fc != null)) {
                    this.fc(this, new Ref_MovementCodeRowChangeEvent(((Ref_MovementCodeRow)(e.Row)), e.Action));
                }
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            protected override void OnRowChanging(global::System.Data.DataRowChangeEventArgs e) {
                base.OnRowChanging(e);
                if ((this.fb != null)) {
                    this.fb(this, new Ref_MovementCodeRowChangeEvent(((Ref_MovementCodeRow)(e.Row)), e.Action));
                }
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            protected override void OnRowDeleted(global::System.Data.DataRowChangeEventArgs e) {
                base.OnRowDeleted(e);
                if ((this.fe != null)) {
                    this.fe(this, new Ref_MovementCodeRowChangeEvent(((Ref_MovementCodeRow)(e.Row)), e.Action));
                }
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            protected override void OnRowDeleting(global::System.Data.DataRowChangeEventArgs e) {
                base.OnRowDeleting(e);
                if ((this.fd != null)) {
                    this.fd(this, new Ref_MovementCodeRowChangeEvent(((Ref_MovementCodeRow)(e.Row)), e.Action));
                }
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public void RemoveRef_MovementCodeRow(Ref_MovementCodeRow row) {
                this.Rows.Remove(row);
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public static global::System.Xml.Schema.XmlSchemaComplexType GetTypedTableSchema(global::System.Xml.Schema.XmlSchemaSet xs) {
                global::System.Xml.Schema.XmlSchemaComplexType type = new global::System.Xml.Schema.XmlSchemaComplexType();
                global::System.Xml.Schema.XmlSchemaSequence sequence = new global::System.Xml.Schema.XmlSchemaSequence();
                BMSchemaEquipmentTransactions ds = new BMSchemaEquipmentTransactions();
                xs.Add(ds.GetSchemaSerializable());
                global::System.Xml.Schema.XmlSchemaAny any1 = new global::System.Xml.Schema.XmlSchemaAny();
                any1.Namespace = "http://www.w3.org/2001/XMLSchema";
                any1.MinOccurs = new decimal(0);
                any1.MaxOccurs = decimal.MaxValue;
                any1.ProcessContents = global::System.Xml.Schema.XmlSchemaContentProcessing.Lax;
                sequence.Items.Add(any1);
                global::System.Xml.Schema.XmlSchemaAny any2 = new global::System.Xml.Schema.XmlSchemaAny();
                any2.Namespace = "urn:schemas-microsoft-com:xml-diffgram-v1";
                any2.MinOccurs = new decimal(1);
                any2.ProcessContents = global::System.Xml.Schema.XmlSchemaContentProcessing.Lax;
                sequence.Items.Add(any2);
                global::System.Xml.Schema.XmlSchemaAttribute attribute1 = new global::System.Xml.Schema.XmlSchemaAttribute();
                attribute1.Name = "namespace";
                attribute1.FixedValue = ds.Namespace;
                type.Attributes.Add(attribute1);
                global::System.Xml.Schema.XmlSchemaAttribute attribute2 = new global::System.Xml.Schema.XmlSchemaAttribute();
                attribute2.Name = "tableTypeName";
                attribute2.FixedValue = "Ref_MovementCodeDataTable";
                type.Attributes.Add(attribute2);
                type.Particle = sequence;
                return type;
            }
        }
        
        /// <summary>
        ///Represents strongly named DataRow class.
        ///</summary>
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "2.0.0.0")]
        public class TransactionRow : global::System.Data.DataRow {
            
            private TransactionDataTable tableTransaction;
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            internal TransactionRow(global::System.Data.DataRowBuilder rb) : 
                    base(rb) {
                this.tableTransaction = ((TransactionDataTable)(this.Table));
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public System.DateTime TransactionEventTime {
                get {
                    return ((global::System.DateTime)(this[this.tableTransaction.TransactionEventTimeColumn]));
                }
                set {
                    this[this.tableTransaction.TransactionEventTimeColumn] = value;
                }
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public string Equipment {
                get {
                    return ((string)(this[this.tableTransaction.EquipmentColumn]));
                }
                set {
                    this[this.tableTransaction.EquipmentColumn] = value;
                }
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public string PrimaryEquipment {
                get {
                    try {
                        return ((string)(this[this.tableTransaction.PrimaryEquipmentColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'PrimaryEquipment\' in table \'Transaction\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableTransaction.PrimaryEquipmentColumn] = value;
                }
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public string Location {
                get {
                    try {
                        return ((string)(this[this.tableTransaction.LocationColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'Location\' in table \'Transaction\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableTransaction.LocationColumn] = value;
                }
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public string PrimaryStatus {
                get {
                    try {
                        return ((string)(this[this.tableTransaction.PrimaryStatusColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'PrimaryStatus\' in table \'Transaction\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableTransaction.PrimaryStatusColumn] = value;
                }
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public string PrimaryOperator {
                get {
                    try {
                        return ((string)(this[this.tableTransaction.PrimaryOperatorColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'PrimaryOperator\' in table \'Transaction\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableTransaction.PrimaryOperatorColumn] = value;
                }
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public string Material {
                get {
                    try {
                        return ((string)(this[this.tableTransaction.MaterialColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'Material\' in table \'Transaction\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableTransaction.MaterialColumn] = value;
                }
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public string ShKey {
                get {
                    try {
                        return ((string)(this[this.tableTransaction.ShKeyColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'ShKey\' in table \'Transaction\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableTransaction.ShKeyColumn] = value;
                }
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public double Duration {
                get {
                    try {
                        return ((double)(this[this.tableTransaction.DurationColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'Duration\' in table \'Transaction\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableTransaction.DurationColumn] = value;
                }
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public Ref_EquipmentRow Ref_EquipmentRow {
                get {
                    return ((Ref_EquipmentRow)(this.GetParentRow(this.Table.ParentRelations["Equipment_Transaction"])));
                }
                set {
                    this.SetParentRow(value, this.Table.ParentRelations["Equipment_Transaction"]);
                }
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public Ref_StatusRow Ref_StatusRow {
                get {
                    return ((Ref_StatusRow)(this.GetParentRow(this.Table.ParentRelations["Status_Transaction"])));
                }
                set {
                    this.SetParentRow(value, this.Table.ParentRelations["Status_Transaction"]);
                }
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public Ref_LocationRow Ref_LocationRow {
                get {
                    return ((Ref_LocationRow)(this.GetParentRow(this.Table.ParentRelations["Location_Transaction"])));
                }
                set {
                    this.SetParentRow(value, this.Table.ParentRelations["Location_Transaction"]);
                }
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public Ref_MaterialRow Ref_MaterialRow {
                get {
                    return ((Ref_MaterialRow)(this.GetParentRow(this.Table.ParentRelations["Material_Transaction"])));
                }
                set {
                    this.SetParentRow(value, this.Table.ParentRelations["Material_Transaction"]);
                }
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public Ref_OperatorRow Ref_OperatorRow {
                get {
                    return ((Ref_OperatorRow)(this.GetParentRow(this.Table.ParentRelations["Operator_Transaction"])));
                }
                set {
                    this.SetParentRow(value, this.Table.ParentRelations["Operator_Transaction"]);
                }
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public Ref_ShiftRow Ref_ShiftRow {
                get {
                    return ((Ref_ShiftRow)(this.GetParentRow(this.Table.ParentRelations["Shift_Transaction"])));
                }
                set {
                    this.SetParentRow(value, this.Table.ParentRelations["Shift_Transaction"]);
                }
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public Ref_PrimaryEquipmentRow Ref_PrimaryEquipmentRow {
                get {
                    return ((Ref_PrimaryEquipmentRow)(this.GetParentRow(this.Table.ParentRelations["PrimaryEquipment_Transaction"])));
                }
                set {
                    this.SetParentRow(value, this.Table.ParentRelations["PrimaryEquipment_Transaction"]);
                }
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public bool IsPrimaryEquipmentNull() {
                return this.IsNull(this.tableTransaction.PrimaryEquipmentColumn);
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public void SetPrimaryEquipmentNull() {
                this[this.tableTransaction.PrimaryEquipmentColumn] = global::System.Convert.DBNull;
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public bool IsLocationNull() {
                return this.IsNull(this.tableTransaction.LocationColumn);
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public void SetLocationNull() {
                this[this.tableTransaction.LocationColumn] = global::System.Convert.DBNull;
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public bool IsPrimaryStatusNull() {
                return this.IsNull(this.tableTransaction.PrimaryStatusColumn);
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public void SetPrimaryStatusNull() {
                this[this.tableTransaction.PrimaryStatusColumn] = global::System.Convert.DBNull;
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public bool IsPrimaryOperatorNull() {
                return this.IsNull(this.tableTransaction.PrimaryOperatorColumn);
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public void SetPrimaryOperatorNull() {
                this[this.tableTransaction.PrimaryOperatorColumn] = global::System.Convert.DBNull;
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public bool IsMaterialNull() {
                return this.IsNull(this.tableTransaction.MaterialColumn);
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public void SetMaterialNull() {
                this[this.tableTransaction.MaterialColumn] = global::System.Convert.DBNull;
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public bool IsShKeyNull() {
                return this.IsNull(this.tableTransaction.ShKeyColumn);
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public void SetShKeyNull() {
                this[this.tableTransaction.ShKeyColumn] = global::System.Convert.DBNull;
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public bool IsDurationNull() {
                return this.IsNull(this.tableTransaction.DurationColumn);
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public void SetDurationNull() {
                this[this.tableTransaction.DurationColumn] = global::System.Convert.DBNull;
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public MeasureRow[] GetMeasureRows() {
                if ((this.Table.ChildRelations["Transaction_Measure"] == null)) {
                    return new MeasureRow[0];
                }
                else {
                    return ((MeasureRow[])(base.GetChildRows(this.Table.ChildRelations["Transaction_Measure"])));
                }
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public AttributeRow[] GetAttributeRows() {
                if ((this.Table.ChildRelations["Transaction_Attribute"] == null)) {
                    return new AttributeRow[0];
                }
                else {
                    return ((AttributeRow[])(base.GetChildRows(this.Table.ChildRelations["Transaction_Attribute"])));
                }
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public SecondaryOperatorRow[] GetSecondaryOperatorRows() {
                if ((this.Table.ChildRelations["Transaction_SecondaryOperators"] == null)) {
                    return new SecondaryOperatorRow[0];
                }
                else {
                    return ((SecondaryOperatorRow[])(base.GetChildRows(this.Table.ChildRelations["Transaction_SecondaryOperators"])));
                }
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public CycleStateRow[] GetCycleStateRows() {
                if ((this.Table.ChildRelations["Transaction_CycleState"] == null)) {
                    return new CycleStateRow[0];
                }
                else {
                    return ((CycleStateRow[])(base.GetChildRows(this.Table.ChildRelations["Transaction_CycleState"])));
                }
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public MovementDumpedByMeRow[] GetMovementDumpedByMeRows() {
                if ((this.Table.ChildRelations["Transaction_MovementDumpedByMe"] == null)) {
                    return new MovementDumpedByMeRow[0];
                }
                else {
                    return ((MovementDumpedByMeRow[])(base.GetChildRows(this.Table.ChildRelations["Transaction_MovementDumpedByMe"])));
                }
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public PrimaryOperatorRoleRow[] GetPrimaryOperatorRoleRows() {
                if ((this.Table.ChildRelations["Transaction_PrimaryOperatorRole"] == null)) {
                    return new PrimaryOperatorRoleRow[0];
                }
                else {
                    return ((PrimaryOperatorRoleRow[])(base.GetChildRows(this.Table.ChildRelations["Transaction_PrimaryOperatorRole"])));
                }
            }
        }
        
        /// <summary>
        ///Represents strongly named DataRow class.
        ///</summary>
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "2.0.0.0")]
        public class MeasureRow : global::System.Data.DataRow {
            
            private MeasureDataTable tableMeasure;
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            internal MeasureRow(global::System.Data.DataRowBuilder rb) : 
                    base(rb) {
                this.tableMeasure = ((MeasureDataTable)(this.Table));
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public System.DateTime TransactionEventTime {
                get {
                    return ((global::System.DateTime)(this[this.tableMeasure.TransactionEventTimeColumn]));
                }
                set {
                    this[this.tableMeasure.TransactionEventTimeColumn] = value;
                }
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public string Equipment {
                get {
                    return ((string)(this[this.tableMeasure.EquipmentColumn]));
                }
                set {
                    this[this.tableMeasure.EquipmentColumn] = value;
                }
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public string MeasureCode {
                get {
                    return ((string)(this[this.tableMeasure.MeasureCodeColumn]));
                }
                set {
                    this[this.tableMeasure.MeasureCodeColumn] = value;
                }
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public System.DateTime MeasureEventTime {
                get {
                    return ((global::System.DateTime)(this[this.tableMeasure.MeasureEventTimeColumn]));
                }
                set {
                    this[this.tableMeasure.MeasureEventTimeColumn] = value;
                }
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public double MeasureValue {
                get {
                    try {
                        return ((double)(this[this.tableMeasure.MeasureValueColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'MeasureValue\' in table \'Measure\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableMeasure.MeasureValueColumn] = value;
                }
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public TransactionRow TransactionRowParent {
                get {
                    return ((TransactionRow)(this.GetParentRow(this.Table.ParentRelations["Transaction_Measure"])));
                }
                set {
                    this.SetParentRow(value, this.Table.ParentRelations["Transaction_Measure"]);
                }
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public Ref_MeasureCodeRow Ref_MeasureCodeRow {
                get {
                    return ((Ref_MeasureCodeRow)(this.GetParentRow(this.Table.ParentRelations["MeasureCode_Measure"])));
                }
                set {
                    this.SetParentRow(value, this.Table.ParentRelations["MeasureCode_Measure"]);
                }
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public bool IsMeasureValueNull() {
                return this.IsNull(this.tableMeasure.MeasureValueColumn);
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public void SetMeasureValueNull() {
                this[this.tableMeasure.MeasureValueColumn] = global::System.Convert.DBNull;
            }
        }
        
        /// <summary>
        ///Represents strongly named DataRow class.
        ///</summary>
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "2.0.0.0")]
        public class AttributeRow : global::System.Data.DataRow {
            
            private AttributeDataTable tableAttribute;
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            internal AttributeRow(global::System.Data.DataRowBuilder rb) : 
                    base(rb) {
                this.tableAttribute = ((AttributeDataTable)(this.Table));
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public System.DateTime TransactionEventTime {
                get {
                    return ((global::System.DateTime)(this[this.tableAttribute.TransactionEventTimeColumn]));
                }
                set {
                    this[this.tableAttribute.TransactionEventTimeColumn] = value;
                }
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public string Equipment {
                get {
                    return ((string)(this[this.tableAttribute.EquipmentColumn]));
                }
                set {
                    this[this.tableAttribute.EquipmentColumn] = value;
                }
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public string AttributeName {
                get {
                    return ((string)(this[this.tableAttribute.AttributeNameColumn]));
                }
                set {
                    this[this.tableAttribute.AttributeNameColumn] = value;
                }
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public string AttributeValueText {
                get {
                    try {
                        return ((string)(this[this.tableAttribute.AttributeValueTextColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'AttributeValueText\' in table \'Attribute\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableAttribute.AttributeValueTextColumn] = value;
                }
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public double AttributeValueNumeric {
                get {
                    try {
                        return ((double)(this[this.tableAttribute.AttributeValueNumericColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'AttributeValueNumeric\' in table \'Attribute\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableAttribute.AttributeValueNumericColumn] = value;
                }
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public System.DateTime AttributeValueDateTime {
                get {
                    try {
                        return ((global::System.DateTime)(this[this.tableAttribute.AttributeValueDateTimeColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'AttributeValueDateTime\' in table \'Attribute\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableAttribute.AttributeValueDateTimeColumn] = value;
                }
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public string AttributeEventTime {
                get {
                    return ((string)(this[this.tableAttribute.AttributeEventTimeColumn]));
                }
                set {
                    this[this.tableAttribute.AttributeEventTimeColumn] = value;
                }
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public TransactionRow TransactionRowParent {
                get {
                    return ((TransactionRow)(this.GetParentRow(this.Table.ParentRelations["Transaction_Attribute"])));
                }
                set {
                    this.SetParentRow(value, this.Table.ParentRelations["Transaction_Attribute"]);
                }
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public bool IsAttributeValueTextNull() {
                return this.IsNull(this.tableAttribute.AttributeValueTextColumn);
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public void SetAttributeValueTextNull() {
                this[this.tableAttribute.AttributeValueTextColumn] = global::System.Convert.DBNull;
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public bool IsAttributeValueNumericNull() {
                return this.IsNull(this.tableAttribute.AttributeValueNumericColumn);
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public void SetAttributeValueNumericNull() {
                this[this.tableAttribute.AttributeValueNumericColumn] = global::System.Convert.DBNull;
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public bool IsAttributeValueDateTimeNull() {
                return this.IsNull(this.tableAttribute.AttributeValueDateTimeColumn);
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public void SetAttributeValueDateTimeNull() {
                this[this.tableAttribute.AttributeValueDateTimeColumn] = global::System.Convert.DBNull;
            }
        }
        
        /// <summary>
        ///Represents strongly named DataRow class.
        ///</summary>
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "2.0.0.0")]
        public partial class MovementDumpedByMeRow : global::System.Data.DataRow {
            
            private MovementDumpedByMeDataTable tableMovementDumpedByMe;
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            internal MovementDumpedByMeRow(global::System.Data.DataRowBuilder rb) : 
                    base(rb) {
                this.tableMovementDumpedByMe = ((MovementDumpedByMeDataTable)(this.Table));
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public System.DateTime TransactionEventTime {
                get {
                    return ((global::System.DateTime)(this[this.tableMovementDumpedByMe.TransactionEventTimeColumn]));
                }
                set {
                    this[this.tableMovementDumpedByMe.TransactionEventTimeColumn] = value;
                }
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public string Equipment {
                get {
                    return ((string)(this[this.tableMovementDumpedByMe.EquipmentColumn]));
                }
                set {
                    this[this.tableMovementDumpedByMe.EquipmentColumn] = value;
                }
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public System.DateTime DumpEventTime {
                get {
                    return ((global::System.DateTime)(this[this.tableMovementDumpedByMe.DumpEventTimeColumn]));
                }
                set {
                    this[this.tableMovementDumpedByMe.DumpEventTimeColumn] = value;
                }
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public string MeasureCode {
                get {
                    return ((string)(this[this.tableMovementDumpedByMe.MeasureCodeColumn]));
                }
                set {
                    this[this.tableMovementDumpedByMe.MeasureCodeColumn] = value;
                }
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public double MeasureValue {
                get {
                    try {
                        return ((double)(this[this.tableMovementDumpedByMe.MeasureValueColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'MeasureValue\' in table \'MovementDumpedByMe\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableMovementDumpedByMe.MeasureValueColumn] = value;
                }
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public double GridX {
                get {
                    try {
                        return ((double)(this[this.tableMovementDumpedByMe.GridXColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'GridX\' in table \'MovementDumpedByMe\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableMovementDumpedByMe.GridXColumn] = value;
                }
            }
        }
    }
}

#pragma warning restore 1591
