namespace Lanbedex.Dralelix.BusinessObjectModel.Interfaces.Managed_Datasets.Schemas {
    using System;
    
    
    public partial class BMSchemaEquipmentTransactions : global::System.Data.DataSet {
        
        private TransactionDataTable tableTransaction;
        
        private MeasureDataTable tableMeasure;
        
        private AttributeDataTable tableAttribute;
        
        private MovementDumpedByMeDataTable tableMovementDumpedByMe;
        
        private SecondaryOperatorDataTable tableSecondaryOperator;
        
        private CycleStateDataTable tableCycleState;
        
        private PrimaryOperatorRoleDataTable tablePrimaryOperatorRole;
        
        private Ref_EquipmentDataTable tableRef_Equipment;
        
        private Ref_StatusDataTable tableRef_Status;
        
        private Ref_LocationDataTable tableRef_Location;
        
        private Ref_MaterialDataTable tableRef_Material;
        
        private Ref_OperatorDataTable tableRef_Operator;
        
        private Ref_MeasureCodeDataTable tableRef_MeasureCode;
        
        private Ref_CycleStatusDataTable tableRef_CycleStatus;
        
        private Ref_SecondaryOperatorRoleDataTable tableRef_SecondaryOperatorRole;
        
        private Ref_ShiftDataTable tableRef_Shift;
        
        private Ref_PrimaryEquipmentDataTable tableRef_PrimaryEquipment;
        
        private Ref_PrimaryOperatorRoleDataTable tableRef_PrimaryOperatorRole;
        
        private Ref_SecondaryOperatorDataTable tableRef_SecondaryOperator;
        
        private Ref_MovementCodeDataTable tableRef_MovementCode;
        
        private global::System.Data.DataRelation relationEquipment_Transaction;
        
        private global::System.Data.DataRelation relationStatus_Transaction;
        
        private global::System.Data.DataRelation relationLocation_Transaction;
        
        private global::System.Data.DataRelation relationMaterial_Transaction;
        
        private global::System.Data.DataRelation relationOperator_Transaction;
        
        private global::System.Data.DataRelation relationShift_Transaction;
        
        private global::System.Data.DataRelation relationPrimaryEquipment_Transaction;
        
        private global::System.Data.DataRelation relationTransaction_Measure;
        
        private global::System.Data.DataRelation relationTransaction_Attribute;
        
        private global::System.Data.DataRelation relationTransaction_SecondaryOperators;
        
        private global::System.Data.DataRelation relationTransaction_CycleState;
        
        private global::System.Data.DataRelation relationTransaction_MovementDumpedByMe;
        
        private global::System.Data.DataRelation relationTransaction_PrimaryOperatorRole;
        
        private global::System.Data.DataRelation relationMeasureCode_Measure;
        
        private global::System.Data.DataRelation relationCycleStatus_CycleState;
        
        private global::System.Data.DataRelation relationOperatorRole_SecondaryOperator;
        
        private global::System.Data.DataRelation relationOperatorRole_PrimaryOperatorRole;
        
        private global::System.Data.DataRelation relationRef_SecondaryOperator_SecondaryOperator;
        
        private global::System.Data.DataRelation relationRef_MovementCode_MovementDumpedByMe;
        
        private global::System.Data.SchemaSerializationMode _schemaSerializationMode = global::System.Data.SchemaSerializationMode.IncludeSchema;
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public BMSchemaEquipmentTransactions() {
            this.BeginInit();
            this.InitClass();
            global::System.ComponentModel.CollectionChangeEventHandler schemaChangedHandler = new global::System.ComponentModel.CollectionChangeEventHandler(this.SchemaChanged);
            base.Tables.CollectionChanged += schemaChangedHandler;
            base.Relations.CollectionChanged += schemaChangedHandler;
            this.EndInit();
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        protected BMSchemaEquipmentTransactions(global::System.Runtime.Serialization.SerializationInfo info, global::System.Runtime.Serialization.StreamingContext context) : 
                base(info, context, false) {
            if ((this.IsBinarySerialized(info, context) == true)) {
                this.InitVars(false);
                global::System.ComponentModel.CollectionChangeEventHandler schemaChangedHandler1 = new global::System.ComponentModel.CollectionChangeEventHandler(this.SchemaChanged);
                this.Tables.CollectionChanged += schemaChangedHandler1;
                this.Relations.CollectionChanged += schemaChangedHandler1;
                return;
            }
            string strSchema = ((string)(info.GetValue("XmlSchema", typeof(string))));
            if ((this.DetermineSchemaSerializationMode(info, context) == global::System.Data.SchemaSerializationMode.IncludeSchema)) {
                global::System.Data.DataSet ds = new global::System.Data.DataSet();
                ds.ReadXmlSchema(new global::System.Xml.XmlTextReader(new global::System.IO.StringReader(strSchema)));
                if ((ds.Tables["Transaction"] != null)) {
                    base.Tables.Add(new TransactionDataTable(ds.Tables["Transaction"]));
                }
                if ((ds.Tables["Measure"] != null)) {
                    base.Tables.Add(new MeasureDataTable(ds.Tables["Measure"]));
                }
                if ((ds.Tables["Attribute"] != null)) {
                    base.Tables.Add(new AttributeDataTable(ds.Tables["Attribute"]));
                }
                if ((ds.Tables["MovementDumpedByMe"] != null)) {
                    base.Tables.Add(new MovementDumpedByMeDataTable(ds.Tables["MovementDumpedByMe"]));
                }
                if ((ds.Tables["SecondaryOperator"] != null)) {
                    base.Tables.Add(new SecondaryOperatorDataTable(ds.Tables["SecondaryOperator"]));
                }
                if ((ds.Tables["CycleState"] != null)) {
                    base.Tables.Add(new CycleStateDataTable(ds.Tables["CycleState"]));
                }
                if ((ds.Tables["PrimaryOperatorRole"] != null)) {
                    base.Tables.Add(new PrimaryOperatorRoleDataTable(ds.Tables["PrimaryOperatorRole"]));
                }
                if ((ds.Tables["Ref_Equipment"] != null)) {
                    base.Tables.Add(new Ref_EquipmentDataTable(ds.Tables["Ref_Equipment"]));
                }
                if ((ds.Tables["Ref_Status"] != null)) {
                    base.Tables.Add(new Ref_StatusDataTable(ds.Tables["Ref_Status"]));
                }
                if ((ds.Tables["Ref_Location"] != null)) {
                    base.Tables.Add(new Ref_LocationDataTable(ds.Tables["Ref_Location"]));
                }
                if ((ds.Tables["Ref_Material"] != null)) {
                    base.Tables.Add(new Ref_MaterialDataTable(ds.Tables["Ref_Material"]));
                }
                if ((ds.Tables["Ref_Operator"] != null)) {
                    base.Tables.Add(new Ref_OperatorDataTable(ds.Tables["Ref_Operator"]));
                }
                if ((ds.Tables["Ref_MeasureCode"] != null)) {
                    base.Tables.Add(new Ref_MeasureCodeDataTable(ds.Tables["Ref_MeasureCode"]));
                }
                if ((ds.Tables["Ref_CycleStatus"] != null)) {
                    base.Tables.Add(new Ref_CycleStatusDataTable(ds.Tables["Ref_CycleStatus"]));
                }
                if ((ds.Tables["Ref_SecondaryOperatorRole"] != null)) {
                    base.Tables.Add(new Ref_SecondaryOperatorRoleDataTable(ds.Tables["Ref_SecondaryOperatorRole"]));
                }
                if ((ds.Tables["Ref_Shift"] != null)) {
                    base.Tables.Add(new Ref_ShiftDataTable(ds.Tables["Ref_Shift"]));
                }
                if ((ds.Tables["Ref_PrimaryEquipment"] != null)) {
                    base.Tables.Add(new Ref_PrimaryEquipmentDataTable(ds.Tables["Ref_PrimaryEquipment"]));
                }
                if ((ds.Tables["Ref_PrimaryOperatorRole"] != null)) {
                    base.Tables.Add(new Ref_PrimaryOperatorRoleDataTable(ds.Tables["Ref_PrimaryOperatorRole"]));
                }
                if ((ds.Tables["Ref_SecondaryOperator"] != null)) {
                    base.Tables.Add(new Ref_SecondaryOperatorDataTable(ds.Tables["Ref_SecondaryOperator"]));
                }
                if ((ds.Tables["Ref_MovementCode"] != null)) {
                    base.Tables.Add(new Ref_MovementCodeDataTable(ds.Tables["Ref_MovementCode"]));
                }
                this.DataSetName = ds.DataSetName;
                this.Prefix = ds.Prefix;
                this.Namespace = ds.Namespace;
                this.Locale = ds.Locale;
                this.CaseSensitive = ds.CaseSensitive;
                this.EnforceConstraints = ds.EnforceConstraints;
                this.Merge(ds, false, global::System.Data.MissingSchemaAction.Add);
                this.InitVars();
            }
            else {
                this.ReadXmlSchema(new global::System.Xml.XmlTextReader(new global::System.IO.StringReader(strSchema)));
            }
            this.GetSerializationData(info, context);
            global::System.ComponentModel.CollectionChangeEventHandler schemaChangedHandler = new global::System.ComponentModel.CollectionChangeEventHandler(this.SchemaChanged);
            base.Tables.CollectionChanged += schemaChangedHandler;
            this.Relations.CollectionChanged += schemaChangedHandler;
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.ComponentModel.Browsable(false)]
        [global::System.ComponentModel.DesignerSerializationVisibility(global::System.ComponentModel.DesignerSerializationVisibility.Content)]
        public TransactionDataTable Transaction {
            get {
                return this.tableTransaction;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.ComponentModel.Browsable(false)]
        [global::System.ComponentModel.DesignerSerializationVisibility(global::System.ComponentModel.DesignerSerializationVisibility.Content)]
        public MeasureDataTable Measure {
            get {
                return this.tableMeasure;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.ComponentModel.Browsable(false)]
        [global::System.ComponentModel.DesignerSerializationVisibility(global::System.ComponentModel.DesignerSerializationVisibility.Content)]
        public AttributeDataTable Attribute {
            get {
                return this.tableAttribute;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.ComponentModel.Browsable(false)]
        [global::System.ComponentModel.DesignerSerializationVisibility(global::System.ComponentModel.DesignerSerializationVisibility.Content)]
        public MovementDumpedByMeDataTable MovementDumpedByMe {
            get {
                return this.tableMovementDumpedByMe;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.ComponentModel.Browsable(false)]
        [global::System.ComponentModel.DesignerSerializationVisibility(global::System.ComponentModel.DesignerSerializationVisibility.Content)]
        public SecondaryOperatorDataTable SecondaryOperator {
            get {
                return this.tableSecondaryOperator;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.ComponentModel.Browsable(false)]
        [global::System.ComponentModel.DesignerSerializationVisibility(global::System.ComponentModel.DesignerSerializationVisibility.Content)]
        public CycleStateDataTable CycleState {
            get {
                return this.tableCycleState;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.ComponentModel.Browsable(false)]
        [global::System.ComponentModel.DesignerSerializationVisibility(global::System.ComponentModel.DesignerSerializationVisibility.Content)]
        public PrimaryOperatorRoleDataTable PrimaryOperatorRole {
            get {
                return this.tablePrimaryOperatorRole;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.ComponentModel.Browsable(false)]
        [global::System.ComponentModel.DesignerSerializationVisibility(global::System.ComponentModel.DesignerSerializationVisibility.Content)]
        public Ref_EquipmentDataTable Ref_Equipment {
            get {
                return this.tableRef_Equipment;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.ComponentModel.Browsable(false)]
        [global::System.ComponentModel.DesignerSerializationVisibility(global::System.ComponentModel.DesignerSerializationVisibility.Content)]
        public Ref_StatusDataTable Ref_Status {
            get {
                return this.tableRef_Status;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.ComponentModel.Browsable(false)]
        [global::System.ComponentModel.DesignerSerializationVisibility(global::System.ComponentModel.DesignerSerializationVisibility.Content)]
        public Ref_LocationDataTable Ref_Location {
            get {
                return this.tableRef_Location;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.ComponentModel.Browsable(false)]
        [global::System.ComponentModel.DesignerSerializationVisibility(global::System.ComponentModel.DesignerSerializationVisibility.Content)]
        public Ref_MaterialDataTable Ref_Material {
            get {
                return this.tableRef_Material;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.ComponentModel.Browsable(false)]
        [global::System.ComponentModel.DesignerSerializationVisibility(global::System.ComponentModel.DesignerSerializationVisibility.Content)]
        public Ref_OperatorDataTable Ref_Operator {
            get {
                return this.tableRef_Operator;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.ComponentModel.Browsable(false)]
        [global::System.ComponentModel.DesignerSerializationVisibility(global::System.ComponentModel.DesignerSerializationVisibility.Content)]
        public Ref_MeasureCodeDataTable Ref_MeasureCode {
            get {
                return this.tableRef_MeasureCode;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.ComponentModel.Browsable(false)]
        [global::System.ComponentModel.DesignerSerializationVisibility(global::System.ComponentModel.DesignerSerializationVisibility.Content)]
        public Ref_CycleStatusDataTable Ref_CycleStatus {
            get {
                return this.tableRef_CycleStatus;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.ComponentModel.Browsable(false)]
        [global::System.ComponentModel.DesignerSerializationVisibility(global::System.ComponentModel.DesignerSerializationVisibility.Content)]
        public Ref_SecondaryOperatorRoleDataTable Ref_SecondaryOperatorRole {
            get {
                return this.tableRef_SecondaryOperatorRole;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.ComponentModel.Browsable(false)]
        [global::System.ComponentModel.DesignerSerializationVisibility(global::System.ComponentModel.DesignerSerializationVisibility.Content)]
        public Ref_ShiftDataTable Ref_Shift {
            get {
                return this.tableRef_Shift;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.ComponentModel.Browsable(false)]
        [global::System.ComponentModel.DesignerSerializationVisibility(global::System.ComponentModel.DesignerSerializationVisibility.Content)]
        public Ref_PrimaryEquipmentDataTable Ref_PrimaryEquipment {
            get {
                return this.tableRef_PrimaryEquipment;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.ComponentModel.Browsable(false)]
        [global::System.ComponentModel.DesignerSerializationVisibility(global::System.ComponentModel.DesignerSerializationVisibility.Content)]
        public Ref_PrimaryOperatorRoleDataTable Ref_PrimaryOperatorRole {
            get {
                return this.tableRef_PrimaryOperatorRole;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.ComponentModel.Browsable(false)]
        [global::System.ComponentModel.DesignerSerializationVisibility(global::System.ComponentModel.DesignerSerializationVisibility.Content)]
        public Ref_SecondaryOperatorDataTable Ref_SecondaryOperator {
            get {
                return this.tableRef_SecondaryOperator;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.ComponentModel.Browsable(false)]
        [global::System.ComponentModel.DesignerSerializationVisibility(global::System.ComponentModel.DesignerSerializationVisibility.Content)]
        public Ref_MovementCodeDataTable Ref_MovementCode {
            get {
                return this.tableRef_MovementCode;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.ComponentModel.BrowsableAttribute(true)]
        [global::System.ComponentModel.DesignerSerializationVisibilityAttribute(global::System.ComponentModel.DesignerSerializationVisibility.Visible)]
        public override global::System.Data.SchemaSerializationMode SchemaSerializationMode {
            get {
                return this._schemaSerializationMode;
            }
            set {
                this._schemaSerializationMode = value;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.ComponentModel.DesignerSerializationVisibilityAttribute(global::System.ComponentModel.DesignerSerializationVisibility.Hidden)]
        public new global::System.Data.DataTableCollection Tables {
            get {
                return base.Tables;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.ComponentModel.DesignerSerializationVisibilityAttribute(global::System.ComponentModel.DesignerSerializationVisibility.Hidden)]
        public new global::System.Data.DataRelationCollection Relations {
            get {
                return base.Relations;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        protected override void InitializeDerivedDataSet() {
            this.BeginInit();
            this.InitClass();
            this.EndInit();
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public override global::System.Data.DataSet Clone() {
            BMSchemaEquipmentTransactions cln = ((BMSchemaEquipmentTransactions)(base.Clone()));
            cln.InitVars();
            cln.SchemaSerializationMode = this.SchemaSerializationMode;
            return cln;
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        protected override bool ShouldSerializeTables() {
            return false;
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        protected override bool ShouldSerializeRelations() {
            return false;
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        protected override void ReadXmlSerializable(global::System.Xml.XmlReader reader) {
            if ((this.DetermineSchemaSerializationMode(reader) == global::System.Data.SchemaSerializationMode.IncludeSchema)) {
                this.Reset();
                global::System.Data.DataSet ds = new global::System.Data.DataSet();
                ds.ReadXml(reader);
                if ((ds.Tables["Transaction"] != null)) {
                    base.Tables.Add(new TransactionDataTable(ds.Tables["Transaction"]));
                }
                if ((ds.Tables["Measure"] != null)) {
                    base.Tables.Add(new MeasureDataTable(ds.Tables["Measure"]));
                }
                if ((ds.Tables["Attribute"] != null)) {
                    base.Tables.Add(new AttributeDataTable(ds.Tables["Attribute"]));
                }
                if ((ds.Tables["MovementDumpedByMe"] != null)) {
                    base.Tables.Add(new MovementDumpedByMeDataTable(ds.Tables["MovementDumpedByMe"]));
                }
                if ((ds.Tables["SecondaryOperator"] != null)) {
                    base.Tables.Add(new SecondaryOperatorDataTable(ds.Tables["SecondaryOperator"]));
                }
                if ((ds.Tables["CycleState"] != null)) {
                    base.Tables.Add(new CycleStateDataTable(ds.Tables["CycleState"]));
                }
                if ((ds.Tables["PrimaryOperatorRole"] != null)) {
                    base.Tables.Add(new PrimaryOperatorRoleDataTable(ds.Tables["PrimaryOperatorRole"]));
                }
                if ((ds.Tables["Ref_Equipment"] != null)) {
                    base.Tables.Add(new Ref_EquipmentDataTable(ds.Tables["Ref_Equipment"]));
                }
                if ((ds.Tables["Ref_Status"] != null)) {
                    base.Tables.Add(new Ref_StatusDataTable(ds.Tables["Ref_Status"]));
                }
                if ((ds.Tables["Ref_Location"] != null)) {
                    base.Tables.Add(new Ref_LocationDataTable(ds.Tables["Ref_Location"]));
                }
                if ((ds.Tables["Ref_Material"] != null)) {
                    base.Tables.Add(new Ref_MaterialDataTable(ds.Tables["Ref_Material"]));
                }
                if ((ds.Tables["Ref_Operator"] != null)) {
                    base.Tables.Add(new Ref_OperatorDataTable(ds.Tables["Ref_Operator"]));
                }
                if ((ds.Tables["Ref_MeasureCode"] != null)) {
                    base.Tables.Add(new Ref_MeasureCodeDataTable(ds.Tables["Ref_MeasureCode"]));
                }
                if ((ds.Tables["Ref_CycleStatus"] != null)) {
                    base.Tables.Add(new Ref_CycleStatusDataTable(ds.Tables["Ref_CycleStatus"]));
                }
                if ((ds.Tables["Ref_SecondaryOperatorRole"] != null)) {
                    base.Tables.Add(new Ref_SecondaryOperatorRoleDataTable(ds.Tables["Ref_SecondaryOperatorRole"]));
                }
                if ((ds.Tables["Ref_Shift"] != null)) {
                    base.Tables.Add(new Ref_ShiftDataTable(ds.Tables["Ref_Shift"]));
                }
                if ((ds.Tables["Ref_PrimaryEquipment"] != null)) {
                    base.Tables.Add(new Ref_PrimaryEquipmentDataTable(ds.Tables["Ref_PrimaryEquipment"]));
                }
                if ((ds.Tables["Ref_PrimaryOperatorRole"] != null)) {
                    base.Tables.Add(new Ref_PrimaryOperatorRoleDataTable(ds.Tables["Ref_PrimaryOperatorRole"]));
                }
                if ((ds.Tables["Ref_SecondaryOperator"] != null)) {
                    base.Tables.Add(new Ref_SecondaryOperatorDataTable(ds.Tables["Ref_SecondaryOperator"]));
                }
                if ((ds.Tables["Ref_MovementCode"] != null)) {
                    base.Tables.Add(new Ref_MovementCodeDataTable(ds.Tables["Ref_MovementCode"]));
                }
                this.DataSetName = ds.DataSetName;
                this.Prefix = ds.Prefix;
                this.Namespace = ds.Namespace;
                this.Locale = ds.Locale;
                this.CaseSensitive = ds.CaseSensitive;
                this.EnforceConstraints = ds.EnforceConstraints;
                this.Merge(ds, false, global::System.Data.MissingSchemaAction.Add);
                this.InitVars();
            }
            else {
                this.ReadXml(reader);
                this.InitVars();
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        protected override global::System.Xml.Schema.XmlSchema GetSchemaSerializable() {
            global::System.IO.MemoryStream stream = new global::System.IO.MemoryStream();
            this.WriteXmlSchema(new global::System.Xml.XmlTextWriter(stream, null));
            stream.Position = 0;
            return global::System.Xml.Schema.XmlSchema.Read(new global::System.Xml.XmlTextReader(stream), null);
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        internal void InitVars() {
            this.InitVars(true);
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        internal void InitVars(bool initTable) {
            this.tableTransaction = ((TransactionDataTable)(base.Tables["Transaction"]));
            if ((initTable == true)) {
                if ((this.tableTransaction != null)) {
                    this.tableTransaction.InitVars();
                }
            }
            this.tableMeasure = ((MeasureDataTable)(base.Tables["Measure"]));
            if ((initTable == true)) {
                if ((this.tableMeasure != null)) {
                    this.tableMeasure.InitVars();
                }
            }
            this.tableAttribute = ((AttributeDataTable)(base.Tables["Attribute"]));
            if ((initTable == true)) {
                if ((this.tableAttribute != null)) {
                    this.tableAttribute.InitVars();
                }
            }
            this.tableMovementDumpedByMe = ((MovementDumpedByMeDataTable)(base.Tables["MovementDumpedByMe"]));
            if ((initTable == true)) {
                if ((this.tableMovementDumpedByMe != null)) {
                    this.tableMovementDumpedByMe.InitVars();
                }
            }
            this.tableSecondaryOperator = ((SecondaryOperatorDataTable)(base.Tables["SecondaryOperator"]));
            if ((initTable == true)) {
                if ((this.tableSecondaryOperator != null)) {
                    this.tableSecondaryOperator.InitVars();
                }
            }
            this.tableCycleState = ((CycleStateDataTable)(base.Tables["CycleState"]));
            if ((initTable == true)) {
                if ((this.tableCycleState != null)) {
                    this.tableCycleState.InitVars();
                }
            }
            this.tablePrimaryOperatorRole = ((PrimaryOperatorRoleDataTable)(base.Tables["PrimaryOperatorRole"]));
            if ((initTable == true)) {
                if ((this.tablePrimaryOperatorRole != null)) {
                    this.tablePrimaryOperatorRole.InitVars();
                }
            }
            this.tableRef_Equipment = ((Ref_EquipmentDataTable)(base.Tables["Ref_Equipment"]));
            if ((initTable == true)) {
                if ((this.tableRef_Equipment != null)) {
                    this.tableRef_Equipment.InitVars();
                }
            }
            this.tableRef_Status = ((Ref_StatusDataTable)(base.Tables["Ref_Status"]));
            if ((initTable == true)) {
                if ((this.tableRef_Status != null)) {
                    this.tableRef_Status.InitVars();
                }
            }
            this.tableRef_Location = ((Ref_LocationDataTable)(base.Tables["Ref_Location"]));
            if ((initTable == true)) {
                if ((this.tableRef_Location != null)) {
                    this.tableRef_Location.InitVars();
                }
            }
            this.tableRef_Material = ((Ref_MaterialDataTable)(base.Tables["Ref_Material"]));
            if ((initTable == true)) {
                if ((this.tableRef_Material != null)) {
                    this.tableRef_Material.InitVars();
                }
            }
            this.tableRef_Operator = ((Ref_OperatorDataTable)(base.Tables["Ref_Operator"]));
            if ((initTable == true)) {
                if ((this.tableRef_Operator != null)) {
                    this.tableRef_Operator.InitVars();
                }
            }
            this.tableRef_MeasureCode = ((Ref_MeasureCodeDataTable)(base.Tables["Ref_MeasureCode"]));
            if ((initTable == true)) {
                if ((this.tableRef_MeasureCode != null)) {
                    this.tableRef_MeasureCode.InitVars();
                }
            }
            this.tableRef_CycleStatus = ((Ref_CycleStatusDataTable)(base.Tables["Ref_CycleStatus"]));
            if ((initTable == true)) {
                if ((this.tableRef_CycleStatus != null)) {
                    this.tableRef_CycleStatus.InitVars();
                }
            }
            this.tableRef_SecondaryOperatorRole = ((Ref_SecondaryOperatorRoleDataTable)(base.Tables["Ref_SecondaryOperatorRole"]));
            if ((initTable == true)) {
                if ((this.tableRef_SecondaryOperatorRole != null)) {
                    this.tableRef_SecondaryOperatorRole.InitVars();
                }
            }
            this.tableRef_Shift = ((Ref_ShiftDataTable)(base.Tables["Ref_Shift"]));
            if ((initTable == true)) {
                if ((this.tableRef_Shift != null)) {
                    this.tableRef_Shift.InitVars();
                }
            }
            this.tableRef_PrimaryEquipment = ((Ref_PrimaryEquipmentDataTable)(base.Tables["Ref_PrimaryEquipment"]));
            if ((initTable == true)) {
                if ((this.tableRef_PrimaryEquipment != null)) {
                    this.tableRef_PrimaryEquipment.InitVars();
                }
            }
            this.tableRef_PrimaryOperatorRole = ((Ref_PrimaryOperatorRoleDataTable)(base.Tables["Ref_PrimaryOperatorRole"]));
            if ((initTable == true)) {
                if ((this.tableRef_PrimaryOperatorRole != null)) {
                    this.tableRef_PrimaryOperatorRole.InitVars();
                }
            }
            this.tableRef_SecondaryOperator = ((Ref_SecondaryOperatorDataTable)(base.Tables["Ref_SecondaryOperator"]));
            if ((initTable == true)) {
                if ((this.tableRef_SecondaryOperator != null)) {
                    this.tableRef_SecondaryOperator.InitVars();
                }
            }
            this.tableRef_MovementCode = ((Ref_MovementCodeDataTable)(base.Tables["Ref_MovementCode"]));
            if ((initTable == true)) {
                if ((this.tableRef_MovementCode != null)) {
                    this.tableRef_MovementCode.InitVars();
                }
            }
            this.relationEquipment_Transaction = this.Relations["Equipment_Transaction"];
            this.relationStatus_Transaction = this.Relations["Status_Transaction"];
            this.relationLocation_Transaction = this.Relations["Location_Transaction"];
            this.relationMaterial_Transaction = this.Relations["Material_Transaction"];
            this.relationOperator_Transaction = this.Relations["Operator_Transaction"];
            this.relationShift_Transaction = this.Relations["Shift_Transaction"];
            this.relationPrimaryEquipment_Transaction = this.Relations["PrimaryEquipment_Transaction"];
            this.relationTransaction_Measure = this.Relations["Transaction_Measure"];
            this.relationTransaction_Attribute = this.Relations["Transaction_Attribute"];
            this.relationTransaction_SecondaryOperators = this.Relations["Transaction_SecondaryOperators"];
            this.relationTransaction_CycleState = this.Relations["Transaction_CycleState"];
            this.relationTransaction_MovementDumpedByMe = this.Relations["Transaction_MovementDumpedByMe"];
            this.relationTransaction_PrimaryOperatorRole = this.Relations["Transaction_PrimaryOperatorRole"];
            this.relationMeasureCode_Measure = this.Relations["MeasureCode_Measure"];
            this.relationCycleStatus_CycleState = this.Relations["CycleStatus_CycleState"];
            this.relationOperatorRole_SecondaryOperator = this.Relations["OperatorRole_SecondaryOperator"];
            this.relationOperatorRole_PrimaryOperatorRole = this.Relations["OperatorRole_PrimaryOperatorRole"];
            this.relationRef_SecondaryOperator_SecondaryOperator = this.Relations["Ref_SecondaryOperator_SecondaryOperator"];
            this.relationRef_MovementCode_MovementDumpedByMe = this.Relations["Ref_MovementCode_MovementDumpedByMe"];
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        private void InitClass() {
            this.DataSetName = "BMSchemaEquipmentTransactions";
            this.Prefix = "";
            this.EnforceConstraints = true;
            this.SchemaSerializationMode = global::System.Data.SchemaSerializationMode.IncludeSchema;
            this.tableTransaction = new TransactionDataTable();
            base.Tables.Add(this.tableTransaction);
            this.tableMeasure = new MeasureDataTable();
            base.Tables.Add(this.tableMeasure);
            this.tableAttribute = new AttributeDataTable();
            base.Tables.Add(this.tableAttribute);
            this.tableMovementDumpedByMe = new MovementDumpedByMeDataTable();
            base.Tables.Add(this.tableMovementDumpedByMe);
            this.tableSecondaryOperator = new SecondaryOperatorDataTable();
            base.Tables.Add(this.tableSecondaryOperator);
            this.tableCycleState = new CycleStateDataTable();
            base.Tables.Add(this.tableCycleState);
            this.tablePrimaryOperatorRole = new PrimaryOperatorRoleDataTable();
            base.Tables.Add(this.tablePrimaryOperatorRole);
            this.tableRef_Equipment = new Ref_EquipmentDataTable();
            base.Tables.Add(this.tableRef_Equipment);
            this.tableRef_Status = new Ref_StatusDataTable();
            base.Tables.Add(this.tableRef_Status);
            this.tableRef_Location = new Ref_LocationDataTable();
            base.Tables.Add(this.tableRef_Location);
            this.tableRef_Material = new Ref_MaterialDataTable();
            base.Tables.Add(this.tableRef_Material);
            this.tableRef_Operator = new Ref_OperatorDataTable();
            base.Tables.Add(this.tableRef_Operator);
            this.tableRef_MeasureCode = new Ref_MeasureCodeDataTable();
            base.Tables.Add(this.tableRef_MeasureCode);
            this.tableRef_CycleStatus = new Ref_CycleStatusDataTable();
            base.Tables.Add(this.tableRef_CycleStatus);
            this.tableRef_SecondaryOperatorRole = new Ref_SecondaryOperatorRoleDataTable();
            base.Tables.Add(this.tableRef_SecondaryOperatorRole);
            this.tableRef_Shift = new Ref_ShiftDataTable();
            base.Tables.Add(this.tableRef_Shift);
            this.tableRef_PrimaryEquipment = new Ref_PrimaryEquipmentDataTable();
            base.Tables.Add(this.tableRef_PrimaryEquipment);
            this.tableRef_PrimaryOperatorRole = new Ref_PrimaryOperatorRoleDataTable();
            base.Tables.Add(this.tableRef_PrimaryOperatorRole);
            this.tableRef_SecondaryOperator = new Ref_SecondaryOperatorDataTable();
            base.Tables.Add(this.tableRef_SecondaryOperator);
            this.tableRef_MovementCode = new Ref_MovementCodeDataTable();
            base.Tables.Add(this.tableRef_MovementCode);
            this.relationEquipment_Transaction = new global::System.Data.DataRelation("Equipment_Transaction", new global::System.Data.DataColumn[] {
                        this.tableRef_Equipment.EquipmentCodeColumn}, new global::System.Data.DataColumn[] {
                        this.tableTransaction.EquipmentColumn}, false);
            this.Relations.Add(this.relationEquipment_Transaction);
            this.relationStatus_Transaction = new global::System.Data.DataRelation("Status_Transaction", new global::System.Data.DataColumn[] {
                        this.tableRef_Status.StatusCodeColumn}, new global::System.Data.DataColumn[] {
                        this.tableTransaction.PrimaryStatusColumn}, false);
            this.Relations.Add(this.relationStatus_Transaction);
            this.relationLocation_Transaction = new global::System.Data.DataRelation("Location_Transaction", new global::System.Data.DataColumn[] {
                        this.tableRef_Location.LocationCodeColumn}, new global::System.Data.DataColumn[] {
                        this.tableTransaction.LocationColumn}, false);
            this.Relations.Add(this.relationLocation_Transaction);
            this.relationMaterial_Transaction = new global::System.Data.DataRelation("Material_Transaction", new global::System.Data.DataColumn[] {
                        this.tableRef_Material.MaterialCodeColumn}, new global::System.Data.DataColumn[] {
                        this.tableTransaction.MaterialColumn}, false);
            this.Relations.Add(this.relationMaterial_Transaction);
            this.relationOperator_Transaction = new global::System.Data.DataRelation("Operator_Transaction", new global::System.Data.DataColumn[] {
                        this.tableRef_Operator.OperatorCodeColumn}, new global::System.Data.DataColumn[] {
                        this.tableTransaction.PrimaryOperatorColumn}, false);
            this.Relations.Add(this.relationOperator_Transaction);
            this.relationShift_Transaction = new global::System.Data.DataRelation("Shift_Transaction", new global::System.Data.DataColumn[] {
                        this.tableRef_Shift.ShKeyColumn}, new global::System.Data.DataColumn[] {
                        this.tableTransaction.ShKeyColumn}, false);
            this.Relations.Add(this.relationShift_Transaction);
            this.relationPrimaryEquipment_Transaction = new global::System.Data.DataRelation("PrimaryEquipment_Transaction", new global::System.Data.DataColumn[] {
                        this.tableRef_PrimaryEquipment.EquipmentCodeColumn}, new global::System.Data.DataColumn[] {
                        this.tableTransaction.PrimaryEquipmentColumn}, false);
            this.Relations.Add(this.relationPrimaryEquipment_Transaction);
            this.relationTransaction_Measure = new global::System.Data.DataRelation("Transaction_Measure", new global::System.Data.DataColumn[] {
                        this.tableTransaction.TransactionEventTimeColumn,
                        this.tableTransaction.EquipmentColumn}, new global::System.Data.DataColumn[] {
                        this.tableMeasure.TransactionEventTimeColumn,
                        this.tableMeasure.EquipmentColumn}, false);
            this.Relations.Add(this.relationTransaction_Measure);
            this.relationTransaction_Attribute = new global::System.Data.DataRelation("Transaction_Attribute", new global::System.Data.DataColumn[] {
                        this.tableTransaction.TransactionEventTimeColumn,
                        this.tableTransaction.EquipmentColumn}, new global::System.Data.DataColumn[] {
                        this.tableAttribute.TransactionEventTimeColumn,
                        this.tableAttribute.EquipmentColumn}, false);
            this.Relations.Add(this.relationTransaction_Attribute);
            this.relationTransaction_SecondaryOperators = new global::System.Data.DataRelation("Transaction_SecondaryOperators", new global::System.Data.DataColumn[] {
                        this.tableTransaction.TransactionEventTimeColumn,
                        this.tableTransaction.EquipmentColumn}, new global::System.Data.DataColumn[] {
                        this.tableSecondaryOperator.TransactionEventTimeColumn,
                        this.tableSecondaryOperator.EquipmentColumn}, false);
            this.Relations.Add(this.relationTransaction_SecondaryOperators);
            this.relationTransaction_CycleState = new global::System.Data.DataRelation("Transaction_CycleState", new global::System.Data.DataColumn[] {
                        this.tableTransaction.TransactionEventTimeColumn,
                        this.tableTransaction.EquipmentColumn}, new global::System.Data.DataColumn[] {
                        this.tableCycleState.TransactionEventTimeColumn,
                        this.tableCycleState.EquipmentColumn}, false);
            this.Relations.Add(this.relationTransaction_CycleState);
            this.relationTransaction_MovementDumpedByMe = new global::System.Data.DataRelation("Transaction_MovementDumpedByMe", new global::System.Data.DataColumn[] {
                        this.tableTransaction.TransactionEventTimeColumn,
                        this.tableTransaction.EquipmentColumn}, new global::System.Data.DataColumn[] {
                        this.tableMovementDumpedByMe.TransactionEventTimeColumn,
                        this.tableMovementDumpedByMe.EquipmentColumn}, false);
            this.Relations.Add(this.relationTransaction_MovementDumpedByMe);
            this.relationTransaction_PrimaryOperatorRole = new global::System.Data.DataRelation("Transaction_PrimaryOperatorRole", new global::System.Data.DataColumn[] {
                        this.tableTransaction.TransactionEventTimeColumn,
                        this.tableTransaction.EquipmentColumn}, new global::System.Data.DataColumn[] {
                        this.tablePrimaryOperatorRole.TransactionEventTimeColumn,
                        this.tablePrimaryOperatorRole.EquipmentColumn}, false);
            this.Relations.Add(this.relationTransaction_PrimaryOperatorRole);
            this.relationMeasureCode_Measure = new global::System.Data.DataRelation("MeasureCode_Measure", new global::System.Data.DataColumn[] {
                        this.tableRef_MeasureCode.MeasureCodeColumn}, new global::System.Data.DataColumn[] {
                        this.tableMeasure.MeasureCodeColumn}, false);
            this.Relations.Add(this.relationMeasureCode_Measure);
            this.relationCycleStatus_CycleState = new global::System.Data.DataRelation("CycleStatus_CycleState", new global::System.Data.DataColumn[] {
                        this.tableRef_CycleStatus.CycleStatusCodeColumn}, new global::System.Data.DataColumn[] {
                        this.tableCycleState.CycleStatusColumn}, false);
            this.Relations.Add(this.relationCycleStatus_CycleState);
            this.relationOperatorRole_SecondaryOperator = new global::System.Data.DataRelation("OperatorRole_SecondaryOperator", new global::System.Data.DataColumn[] {
                        this.tableRef_SecondaryOperatorRole.RoleCodeColumn}, new global::System.Data.DataColumn[] {
                        this.tableSecondaryOperator.OperatorRoleColumn}, false);
            this.Relations.Add(this.relationOperatorRole_SecondaryOperator);
            this.relationOperatorRole_PrimaryOperatorRole = new global::System.Data.DataRelation("OperatorRole_PrimaryOperatorRole", new global::System.Data.DataColumn[] {
                        this.tableRef_PrimaryOperatorRole.RoleCodeColumn}, new global::System.Data.DataColumn[] {
                        this.tablePrimaryOperatorRole.PrimaryOperatorRoleColumn}, false);
            this.Relations.Add(this.relationOperatorRole_PrimaryOperatorRole);
            this.relationRef_SecondaryOperator_SecondaryOperator = new global::System.Data.DataRelation("Ref_SecondaryOperator_SecondaryOperator", new global::System.Data.DataColumn[] {
                        this.tableRef_SecondaryOperator.OperatorCodeColumn}, new global::System.Data.DataColumn[] {
                        this.tableSecondaryOperator.OperatorCodeColumn}, false);
            this.Relations.Add(this.relationRef_SecondaryOperator_SecondaryOperator);
            this.relationRef_MovementCode_MovementDumpedByMe = new global::System.Data.DataRelation("Ref_MovementCode_MovementDumpedByMe", new global::System.Data.DataColumn[] {
                        this.tableRef_MovementCode.MeasureCodeColumn}, new global::System.Data.DataColumn[] {
                        this.tableMovementDumpedByMe.MeasureCodeColumn}, false);
            this.Relations.Add(this.relationRef_MovementCode_MovementDumpedByMe);
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        private bool ShouldSerializeTransaction() {
            return false;
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        private bool ShouldSerializeMeasure() {
            return false;
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        private bool ShouldSerializeAttribute() {
            return false;
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        private bool ShouldSerializeMovementDumpedByMe() {
            return false;
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        private bool ShouldSerializeSecondaryOperator() {
            return false;
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        private bool ShouldSerializeCycleState() {
            return false;
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        private bool ShouldSerializePrimaryOperatorRole() {
            return false;
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        private bool ShouldSerializeRef_Equipment() {
            return false;
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        private bool ShouldSerializeRef_Status() {
            return false;
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        private bool ShouldSerializeRef_Location() {
            return false;
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        private bool ShouldSerializeRef_Material() {
            return false;
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        private bool ShouldSerializeRef_Operator() {
            return false;
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        private bool ShouldSerializeRef_MeasureCode() {
            return false;
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        private bool ShouldSerializeRef_CycleStatus() {
            return false;
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        private bool ShouldSerializeRef_SecondaryOperatorRole() {
            return false;
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        private bool ShouldSerializeRef_Shift() {
            return false;
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        private bool ShouldSerializeRef_PrimaryEquipment() {
            return false;
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        private bool ShouldSerializeRef_PrimaryOperatorRole() {
            return false;
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        private bool ShouldSerializeRef_SecondaryOperator() {
            return false;
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        private bool ShouldSerializeRef_MovementCode() {
            return false;
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        private void SchemaChanged(object sender, global::System.ComponentModel.CollectionChangeEventArgs e) {
            if ((e.Action == global::System.ComponentModel.CollectionChangeAction.Remove)) {
                this.InitVars();
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public static global::System.Xml.Schema.XmlSchemaComplexType GetTypedDataSetSchema(global::System.Xml.Schema.XmlSchemaSet xs) {
            BMSchemaEquipmentTransactions ds = new BMSchemaEquipmentTransactions();
            global::System.Xml.Schema.XmlSchemaComplexType type = new global::System.Xml.Schema.XmlSchemaComplexType();
            global::System.Xml.Schema.XmlSchemaSequence sequence = new global::System.Xml.Schema.XmlSchemaSequence();
            global::System.Xml.Schema.XmlSchemaAny any = new global::System.Xml.Schema.XmlSchemaAny();
            any.Namespace = ds.Namespace;
            sequence.Items.Add(any);
            type.Particle = sequence;
            global::System.Xml.Schema.XmlSchema dsSchema = ds.GetSchemaSerializable();
            if (xs.Contains(dsSchema.TargetNamespace)) {
                global::System.IO.MemoryStream s1 = new global::System.IO.MemoryStream();
                global::System.IO.MemoryStream s2 = new global::System.IO.MemoryStream();
                try {
                    global::System.Xml.Schema.XmlSchema schema = null;
                    dsSchema.Write(s1);
                    for (global::System.Collections.IEnumerator schemas = xs.Schemas(dsSchema.TargetNamespace).GetEnumerator(); schemas.MoveNext(); ) {
                        schema = ((global::System.Xml.Schema.XmlSchema)(schemas.Current));
                        s2.SetLength(0);
                        schema.Write(s2);
                        if ((s1.Length == s2.Length)) {
                            s1.Position = 0;
                            s2.Position = 0;
                            for (; ((s1.Position != s1.Length) 
                                        && (s1.ReadByte() == s2.ReadByte())); ) {
                                ;
                            }
                            if ((s1.Position == s1.Length)) {
                                return type;
                            }
                        }
                    }
                }
                finally {
                    if ((s1 != null)) {
                        s1.Close();
                    }
                    if ((s2 != null)) {
                        s2.Close();
                    }
                }
            }
            xs.Add(dsSchema);
            return type;
        }
        
        public delegate void AttributeRowChangeEventHandler(object sender, AttributeRowChangeEvent e);
        
        public delegate void CycleStateRowChangeEventHandler(object sender, CycleStateRowChangeEvent e);
        
        public delegate void MeasureRowChangeEventHandler(object sender, MeasureRowChangeEvent e);
        
        public delegate void MovementDumpedByMeRowChangeEventHandler(object sender, MovementDumpedByMeRowChangeEvent e);
        
        public delegate void PrimaryOperatorRoleRowChangeEventHandler(object sender, PrimaryOperatorRoleRowChangeEvent e);
        
        /// <summary>
        ///Represents the strongly named DataTable class.
        ///</summary>
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "2.0.0.0")]
        [global::System.Serializable()]
        public partial class TransactionDataTable : global::System.Data.DataTable, global::System.Collections.IEnumerable {
            
            private global::System.Data.DataColumn columnTransactionEventTime;
            
            private global::System.Data.DataColumn columnEquipment;
            
            private global::System.Data.DataColumn columnPrimaryEquipment;
            
            private global::System.Data.DataColumn columnLocation;
            
            private global::System.Data.DataColumn columnPrimaryStatus;
            
            private global::System.Data.DataColumn columnPrimaryOperator;
            
            private global::System.Data.DataColumn columnMaterial;
            
            private global::System.Data.DataColumn columnShKey;
            
            private global::System.Data.DataColumn columnDuration;
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public TransactionDataTable() {
                this.TableName = "Transaction";
                this.BeginInit();
                this.InitClass();
                this.EndInit();
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            internal TransactionDataTable(global::System.Data.DataTable table) {
                this.TableName = table.TableName;
                if ((table.CaseSensitive != table.DataSet.CaseSensitive)) {
                    this.CaseSensitive = table.CaseSensitive;
                }
                if ((table.Locale.ToString() != table.DataSet.Locale.ToString())) {
                    this.Locale = table.Locale;
                }
                if ((table.Namespace != table.DataSet.Namespace)) {
                    this.Namespace = table.Namespace;
                }
                this.Prefix = table.Prefix;
                this.MinimumCapacity = table.MinimumCapacity;
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            protected TransactionDataTable(global::System.Runtime.Serialization.SerializationInfo info, global::System.Runtime.Serialization.StreamingContext context) : 
                    base(info, context) {
                this.InitVars();
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public global::System.Data.DataColumn TransactionEventTimeColumn {
                get {
                    return this.columnTransactionEventTime;
                }
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public global::System.Data.DataColumn EquipmentColumn {
                get {
                    return this.columnEquipment;
                }
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public global::System.Data.DataColumn PrimaryEquipmentColumn {
                get {
                    return this.columnPrimaryEquipment;
                }
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public global::System.Data.DataColumn LocationColumn {
                get {
                    return this.columnLocation;
                }
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public global::System.Data.DataColumn PrimaryStatusColumn {
                get {
                    return this.columnPrimaryStatus;
                }
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public global::System.Data.DataColumn PrimaryOperatorColumn {
                get {
                    return this.columnPrimaryOperator;
                }
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public global::System.Data.DataColumn MaterialColumn {
                get {
                    return this.columnMaterial;
                }
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public global::System.Data.DataColumn ShKeyColumn {
                get {
                    return this.columnShKey;
                }
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public global::System.Data.DataColumn DurationColumn {
                get {
                    return this.columnDuration;
                }
            }
            
            public event TransactionRowChangeEventHandler TransactionRowChanging;
            
            public event TransactionRowChangeEventHandler TransactionRowChanged;
            
            public event TransactionRowChangeEventHandler TransactionRowDeleting;
            
            public event TransactionRowChangeEventHandler TransactionRowDeleted;
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public virtual global::System.Collections.IEnumerator GetEnumerator() {
                return this.Rows.GetEnumerator();
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public override global::System.Data.DataTable Clone() {
                TransactionDataTable cln = ((TransactionDataTable)(base.Clone()));
                cln.InitVars();
                return cln;
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            protected override global::System.Data.DataTable CreateInstance() {
                return new TransactionDataTable();
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            internal void InitVars() {
                this.columnTransactionEventTime = base.Columns["TransactionEventTime"];
                this.columnEquipment = base.Columns["Equipment"];
                this.columnPrimaryEquipment = base.Columns["PrimaryEquipment"];
                this.columnLocation = base.Columns["Location"];
                this.columnPrimaryStatus = base.Columns["PrimaryStatus"];
                this.columnPrimaryOperator = base.Columns["PrimaryOperator"];
                this.columnMaterial = base.Columns["Material"];
                this.columnShKey = base.Columns["ShKey"];
                this.columnDuration = base.Columns["Duration"];
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            private void InitClass() {
                this.columnTransactionEventTime = new global::System.Data.DataColumn("TransactionEventTime", typeof(global::System.DateTime), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnTransactionEventTime);
                this.columnEquipment = new global::System.Data.DataColumn("Equipment", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnEquipment);
                this.columnPrimaryEquipment = new global::System.Data.DataColumn("PrimaryEquipment", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnPrimaryEquipment);
                this.columnLocation = new global::System.Data.DataColumn("Location", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnLocation);
                this.columnPrimaryStatus = new global::System.Data.DataColumn("PrimaryStatus", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnPrimaryStatus);
                this.columnPrimaryOperator = new global::System.Data.DataColumn("PrimaryOperator", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnPrimaryOperator);
                this.columnMaterial = new global::System.Data.DataColumn("Material", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnMaterial);
                this.columnShKey = new global::System.Data.DataColumn("ShKey", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnShKey);
                this.columnDuration = new global::System.Data.DataColumn("Duration", typeof(double), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnDuration);
                this.Constraints.Add(new global::System.Data.UniqueConstraint("Constraint1", new global::System.Data.DataColumn[] {
                                this.columnTransactionEventTime,
                                this.columnEquipment}, true));
                this.columnTransactionEventTime.AllowDBNull = false;
                this.columnEquipment.AllowDBNull = false;
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            protected override global::System.Data.DataRow NewRowFromBuilder(global::System.Data.DataRowBuilder builder) {
                return new TransactionRow(builder);
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            protected override global::System.Type GetRowType() {
                return typeof(TransactionRow);
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            protected override void OnRowChanged(global::System.Data.DataRowChangeEventArgs e) {
                base.OnRowChanged(e);
                if ((this.TransactionRowChanged != null)) {
                    this.TransactionRowChanged(this, new TransactionRowChangeEvent(((TransactionRow)(e.Row)), e.Action));
                }
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            protected override void OnRowChanging(global::System.Data.DataRowChangeEventArgs e) {
                base.OnRowChanging(e);
                if ((this.TransactionRowChanging != null)) {
                    this.TransactionRowChanging(this, new TransactionRowChangeEvent(((TransactionRow)(e.Row)), e.Action));
                }
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            protected override void OnRowDeleted(global::System.Data.DataRowChangeEventArgs e) {
                base.OnRowDeleted(e);
                if ((this.TransactionRowDeleted != null)) {
                    this.TransactionRowDeleted(this, new TransactionRowChangeEvent(((TransactionRow)(e.Row)), e.Action));
                }
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            protected override void OnRowDeleting(global::System.Data.DataRowChangeEventArgs e) {
                base.OnRowDeleting(e);
                if ((this.TransactionRowDeleting != null)) {
                    this.TransactionRowDeleting(this, new TransactionRowChangeEvent(((TransactionRow)(e.Row)), e.Action));
                }
            }
            
        }
        
        /// <summary>
        ///Represents the strongly named DataTable class.
        ///</summary>
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "2.0.0.0")]
        [global::System.Serializable()]
        public partial class MeasureDataTable : global::System.Data.DataTable, global::System.Collections.IEnumerable {
            
            private global::System.Data.DataColumn columnTransactionEventTime;
            
            private global::System.Data.DataColumn columnEquipment;
            
            private global::System.Data.DataColumn columnMeasureCode;
            
            private global::System.Data.DataColumn columnMeasureEventTime;
            
            private global::System.Data.DataColumn columnMeasureValue;
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public MeasureDataTable() {
                this.TableName = "Measure";
                this.BeginInit();
                this.InitClass();
                this.EndInit();
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            internal MeasureDataTable(global::System.Data.DataTable table) {
                this.TableName = table.TableName;
                if ((table.CaseSensitive != table.DataSet.CaseSensitive)) {
                    this.CaseSensitive = table.CaseSensitive;
                }
                if ((table.Locale.ToString() != table.DataSet.Locale.ToString())) {
                    this.Locale = table.Locale;
                }
                if ((table.Namespace != table.DataSet.Namespace)) {
                    this.Namespace = table.Namespace;
                }
                this.Prefix = table.Prefix;
                this.MinimumCapacity = table.MinimumCapacity;
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            protected MeasureDataTable(global::System.Runtime.Serialization.SerializationInfo info, global::System.Runtime.Serialization.StreamingContext context) : 
                    base(info, context) {
                this.InitVars();
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public global::System.Data.DataColumn TransactionEventTimeColumn {
                get {
                    return this.columnTransactionEventTime;
                }
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public global::System.Data.DataColumn EquipmentColumn {
                get {
                    return this.columnEquipment;
                }
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public global::System.Data.DataColumn MeasureCodeColumn {
                get {
                    return this.columnMeasureCode;
                }
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public global::System.Data.DataColumn MeasureEventTimeColumn {
                get {
                    return this.columnMeasureEventTime;
                }
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public global::System.Data.DataColumn MeasureValueColumn {
                get {
                    return this.columnMeasureValue;
                }
            }
            
            public event MeasureRowChangeEventHandler MeasureRowChanging;
            
            public event MeasureRowChangeEventHandler MeasureRowChanged;
            
            public event MeasureRowChangeEventHandler MeasureRowDeleting;
            
            public event MeasureRowChangeEventHandler MeasureRowDeleted;
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public virtual global::System.Collections.IEnumerator GetEnumerator() {
                return this.Rows.GetEnumerator();
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public override global::System.Data.DataTable Clone() {
                MeasureDataTable cln = ((MeasureDataTable)(base.Clone()));
                cln.InitVars();
                return cln;
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            protected override global::System.Data.DataTable CreateInstance() {
                return new MeasureDataTable();
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            internal void InitVars() {
                this.columnTransactionEventTime = base.Columns["TransactionEventTime"];
                this.columnEquipment = base.Columns["Equipment"];
                this.columnMeasureCode = base.Columns["MeasureCode"];
                this.columnMeasureEventTime = base.Columns["MeasureEventTime"];
                this.columnMeasureValue = base.Columns["MeasureValue"];
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            private void InitClass() {
                this.columnTransactionEventTime = new global::System.Data.DataColumn("TransactionEventTime", typeof(global::System.DateTime), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnTransactionEventTime);
                this.columnEquipment = new global::System.Data.DataColumn("Equipment", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnEquipment);
                this.columnMeasureCode = new global::System.Data.DataColumn("MeasureCode", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnMeasureCode);
                this.columnMeasureEventTime = new global::System.Data.DataColumn("MeasureEventTime", typeof(global::System.DateTime), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnMeasureEventTime);
                this.columnMeasureValue = new global::System.Data.DataColumn("MeasureValue", typeof(double), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnMeasureValue);
                this.Constraints.Add(new global::System.Data.UniqueConstraint("Constraint1", new global::System.Data.DataColumn[] {
                                this.columnTransactionEventTime,
                                this.columnEquipment,
                                this.columnMeasureCode,
                                this.columnMeasureEventTime}, true));
                this.columnTransactionEventTime.AllowDBNull = false;
                this.columnEquipment.AllowDBNull = false;
                this.columnMeasureCode.AllowDBNull = false;
                this.columnMeasureEventTime.AllowDBNull = false;
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            protected override global::System.Data.DataRow NewRowFromBuilder(global::System.Data.DataRowBuilder builder) {
                return new MeasureRow(builder);
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            protected override global::System.Type GetRowType() {
                return typeof(MeasureRow);
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            protected override void OnRowChanged(global::System.Data.DataRowChangeEventArgs e) {
                base.OnRowChanged(e);
                if ((this.MeasureRowChanged != null)) {
                    this.MeasureRowChanged(this, new MeasureRowChangeEvent(((MeasureRow)(e.Row)), e.Action));
                }
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            protected override void OnRowChanging(global::System.Data.DataRowChangeEventArgs e) {
                base.OnRowChanging(e);
                if ((this.MeasureRowChanging != null)) {
                    this.MeasureRowChanging(this, new MeasureRowChangeEvent(((MeasureRow)(e.Row)), e.Action));
                }
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            protected override void OnRowDeleted(global::System.Data.DataRowChangeEventArgs e) {
                base.OnRowDeleted(e);
                if ((this.MeasureRowDeleted != null)) {
                    this.MeasureRowDeleted(this, new MeasureRowChangeEvent(((MeasureRow)(e.Row)), e.Action));
                }
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            protected override void OnRowDeleting(global::System.Data.DataRowChangeEventArgs e) {
                base.OnRowDeleting(e);
                if ((this.MeasureRowDeleting != null)) {
                    this.MeasureRowDeleting(this, new MeasureRowChangeEvent(((MeasureRow)(e.Row)), e.Action));
                }
            }
            
        }
        
        /// <summary>
        ///Represents the strongly named DataTable class.
        ///</summary>
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "2.0.0.0")]
        [global::System.Serializable()]
        public partial class AttributeDataTable : global::System.Data.DataTable, global::System.Collections.IEnumerable {
            
            private global::System.Data.DataColumn columnTransactionEventTime;
            
            private global::System.Data.DataColumn columnEquipment;
            
            private global::System.Data.DataColumn columnAttributeName;
            
            private global::System.Data.DataColumn columnAttributeValueText;
            
            private global::System.Data.DataColumn columnAttributeValueNumeric;
            
            private global::System.Data.DataColumn columnAttributeValueDateTime;
            
            private global::System.Data.DataColumn columnAttributeEventTime;
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public AttributeDataTable() {
                this.TableName = "Attribute";
                this.BeginInit();
                this.InitClass();
                this.EndInit();
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            internal AttributeDataTable(global::System.Data.DataTable table) {
                this.TableName = table.TableName;
                if ((table.CaseSensitive != table.DataSet.CaseSensitive)) {
                    this.CaseSensitive = table.CaseSensitive;
                }
                if ((table.Locale.ToString() != table.DataSet.Locale.ToString())) {
                    this.Locale = table.Locale;
                }
                if ((table.Namespace != table.DataSet.Namespace)) {
                    this.Namespace = table.Namespace;
                }
                this.Prefix = table.Prefix;
                this.MinimumCapacity = table.MinimumCapacity;
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            protected AttributeDataTable(global::System.Runtime.Serialization.SerializationInfo info, global::System.Runtime.Serialization.StreamingContext context) : 
                    base(info, context) {
                this.InitVars();
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public global::System.Data.DataColumn TransactionEventTimeColumn {
                get {
                    return this.columnTransactionEventTime;
                }
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public global::System.Data.DataColumn EquipmentColumn {
                get {
                    return this.columnEquipment;
                }
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public global::System.Data.DataColumn AttributeNameColumn {
                get {
                    return this.columnAttributeName;
                }
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public global::System.Data.DataColumn AttributeValueTextColumn {
                get {
                    return this.columnAttributeValueText;
                }
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public global::System.Data.DataColumn AttributeValueNumericColumn {
                get {
                    return this.columnAttributeValueNumeric;
                }
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public global::System.Data.DataColumn AttributeValueDateTimeColumn {
                get {
                    return this.columnAttributeValueDateTime;
                }
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public global::System.Data.DataColumn AttributeEventTimeColumn {
                get {
                    return this.columnAttributeEventTime;
                }
            }
            
            public event AttributeRowChangeEventHandler AttributeRowChanging;
            
            public event AttributeRowChangeEventHandler AttributeRowChanged;
            
            public event AttributeRowChangeEventHandler AttributeRowDeleting;
            
            public event AttributeRowChangeEventHandler AttributeRowDeleted;
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public virtual global::System.Collections.IEnumerator GetEnumerator() {
                return this.Rows.GetEnumerator();
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public override global::System.Data.DataTable Clone() {
                AttributeDataTable cln = ((AttributeDataTable)(base.Clone()));
                cln.InitVars();
                return cln;
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            protected override global::System.Data.DataTable CreateInstance() {
                return new AttributeDataTable();
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            internal void InitVars() {
                this.columnTransactionEventTime = base.Columns["TransactionEventTime"];
                this.columnEquipment = base.Columns["Equipment"];
                this.columnAttributeName = base.Columns["AttributeName"];
                this.columnAttributeValueText = base.Columns["AttributeValueText"];
                this.columnAttributeValueNumeric = base.Columns["AttributeValueNumeric"];
                this.columnAttributeValueDateTime = base.Columns["AttributeValueDateTime"];
                this.columnAttributeEventTime = base.Columns["AttributeEventTime"];
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            private void InitClass() {
                this.columnTransactionEventTime = new global::System.Data.DataColumn("TransactionEventTime", typeof(global::System.DateTime), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnTransactionEventTime);
                this.columnEquipment = new global::System.Data.DataColumn("Equipment", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnEquipment);
                this.columnAttributeName = new global::System.Data.DataColumn("AttributeName", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnAttributeName);
                this.columnAttributeValueText = new global::System.Data.DataColumn("AttributeValueText", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnAttributeValueText);
                this.columnAttributeValueNumeric = new global::System.Data.DataColumn("AttributeValueNumeric", typeof(double), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnAttributeValueNumeric);
                this.columnAttributeValueDateTime = new global::System.Data.DataColumn("AttributeValueDateTime", typeof(global::System.DateTime), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnAttributeValueDateTime);
                this.columnAttributeEventTime = new global::System.Data.DataColumn("AttributeEventTime", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnAttributeEventTime);
                this.Constraints.Add(new global::System.Data.UniqueConstraint("Constraint1", new global::System.Data.DataColumn[] {
                                this.columnTransactionEventTime,
                                this.columnEquipment,
                                this.columnAttributeName,
                                this.columnAttributeEventTime}, true));
                this.columnTransactionEventTime.AllowDBNull = false;
                this.columnEquipment.AllowDBNull = false;
                this.columnAttributeName.AllowDBNull = false;
                this.columnAttributeEventTime.AllowDBNull = false;
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            protected override global::System.Data.DataRow NewRowFromBuilder(global::System.Data.DataRowBuilder builder) {
                return new AttributeRow(builder);
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            protected override global::System.Type GetRowType() {
                return typeof(AttributeRow);
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            protected override void OnRowChanged(global::System.Data.DataRowChangeEventArgs e) {
                base.OnRowChanged(e);
                if ((this.AttributeRowChanged != null)) {
                    this.AttributeRowChanged(this, new AttributeRowChangeEvent(((AttributeRow)(e.Row)), e.Action));
                }
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            protected override void OnRowChanging(global::System.Data.DataRowChangeEventArgs e) {
                base.OnRowChanging(e);
                if ((this.AttributeRowChanging != null)) {
                    this.AttributeRowChanging(this, new AttributeRowChangeEvent(((AttributeRow)(e.Row)), e.Action));
                }
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            protected override void OnRowDeleted(global::System.Data.DataRowChangeEventArgs e) {
                base.OnRowDeleted(e);
                if ((this.AttributeRowDeleted != null)) {
                    this.AttributeRowDeleted(this, new AttributeRowChangeEvent(((AttributeRow)(e.Row)), e.Action));
                }
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            protected override void OnRowDeleting(global::System.Data.DataRowChangeEventArgs e) {
                base.OnRowDeleting(e);
                if ((this.AttributeRowDeleting != null)) {
                    this.AttributeRowDeleting(this, new AttributeRowChangeEvent(((AttributeRow)(e.Row)), e.Action));
                }
            }
            
        }
        
        /// <summary>
        ///Represents the strongly named DataTable class.
        ///</summary>
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "2.0.0.0")]
        [global::System.Serializable()]
        public partial class MovementDumpedByMeDataTable : global::System.Data.DataTable, global::System.Collections.IEnumerable {
            
            private global::System.Data.DataColumn columnTransactionEventTime;
            
            private global::System.Data.DataColumn columnEquipment;
            
            private global::System.Data.DataColumn columnDumpEventTime;
            
            private global::System.Data.DataColumn columnMeasureCode;
            
            private global::System.Data.DataColumn columnMeasureValue;
            
            private global::System.Data.DataColumn columnGridX;
            
            private global::System.Data.DataColumn columnGridY;
            
            private global::System.Data.DataColumn columnGridZ;
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public MovementDumpedByMeDataTable() {
                this.TableName = "MovementDumpedByMe";
                this.BeginInit();
                this.InitClass();
                this.EndInit();
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            internal MovementDumpedByMeDataTable(global::System.Data.DataTable table) {
                this.TableName = table.TableName;
                if ((table.CaseSensitive != table.DataSet.CaseSensitive)) {
                    this.CaseSensitive = table.CaseSensitive;
                }
                if ((table.Locale.ToString() != table.DataSet.Locale.ToString())) {
                    this.Locale = table.Locale;
                }
                if ((table.Namespace != table.DataSet.Namespace)) {
                    this.Namespace = table.Namespace;
                }
                this.Prefix = table.Prefix;
                this.MinimumCapacity = table.MinimumCapacity;
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            protected MovementDumpedByMeDataTable(global::System.Runtime.Serialization.SerializationInfo info, global::System.Runtime.Serialization.StreamingContext context) : 
                    base(info, context) {
                this.InitVars();
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public global::System.Data.DataColumn TransactionEventTimeColumn {
                get {
                    return this.columnTransactionEventTime;
                }
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public global::System.Data.DataColumn EquipmentColumn {
                get {
                    return this.columnEquipment;
                }
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public global::System.Data.DataColumn DumpEventTimeColumn {
                get {
                    return this.columnDumpEventTime;
                }
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public global::System.Data.DataColumn MeasureCodeColumn {
                get {
                    return this.columnMeasureCode;
                }
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public global::System.Data.DataColumn MeasureValueColumn {
                get {
                    return this.columnMeasureValue;
                }
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public global::System.Data.DataColumn GridXColumn {
                get {
                    return this.columnGridX;
                }
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public global::System.Data.DataColumn GridYColumn {
                get {
                    return this.columnGridY;
                }
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public global::System.Data.DataColumn GridZColumn {
                get {
                    return this.columnGridZ;
                }
            }
            
            public event MovementDumpedByMeRowChangeEventHandler MovementDumpedByMeRowChanging;
            
            public event MovementDumpedByMeRowChangeEventHandler MovementDumpedByMeRowChanged;
            
            public event MovementDumpedByMeRowChangeEventHandler MovementDumpedByMeRowDeleting;
            
            public event MovementDumpedByMeRowChangeEventHandler MovementDumpedByMeRowDeleted;
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public virtual global::System.Collections.IEnumerator GetEnumerator() {
                return this.Rows.GetEnumerator();
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public override global::System.Data.DataTable Clone() {
                MovementDumpedByMeDataTable cln = ((MovementDumpedByMeDataTable)(base.Clone()));
                cln.InitVars();
                return cln;
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            protected override global::System.Data.DataTable CreateInstance() {
                return new MovementDumpedByMeDataTable();
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            internal void InitVars() {
                this.columnTransactionEventTime = base.Columns["TransactionEventTime"];
                this.columnEquipment = base.Columns["Equipment"];
                this.columnDumpEventTime = base.Columns["DumpEventTime"];
                this.columnMeasureCode = base.Columns["MeasureCode"];
                this.columnMeasureValue = base.Columns["MeasureValue"];
                this.columnGridX = base.Columns["GridX"];
                this.columnGridY = base.Columns["GridY"];
                this.columnGridZ = base.Columns["GridZ"];
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            private void InitClass() {
                this.columnTransactionEventTime = new global::System.Data.DataColumn("TransactionEventTime", typeof(global::System.DateTime), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnTransactionEventTime);
                this.columnEquipment = new global::System.Data.DataColumn("Equipment", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnEquipment);
                this.columnDumpEventTime = new global::System.Data.DataColumn("DumpEventTime", typeof(global::System.DateTime), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnDumpEventTime);
                this.columnMeasureCode = new global::System.Data.DataColumn("MeasureCode", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnMeasureCode);
                this.columnMeasureValue = new global::System.Data.DataColumn("MeasureValue", typeof(double), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnMeasureValue);
                this.columnGridX = new global::System.Data.DataColumn("GridX", typeof(double), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnGridX);
                this.columnGridY = new global::System.Data.DataColumn("GridY", typeof(double), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnGridY);
                this.columnGridZ = new global::System.Data.DataColumn("GridZ", typeof(double), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnGridZ);
                this.Constraints.Add(new global::System.Data.UniqueConstraint("Constraint1", new global::System.Data.DataColumn[] {
                                this.columnTransactionEventTime,
                                this.columnEquipment,
                                this.columnDumpEventTime,
                                this.columnMeasureCode}, true));
                this.columnTransactionEventTime.AllowDBNull = false;
                this.columnEquipment.AllowDBNull = false;
                this.columnDumpEventTime.AllowDBNull = false;
                this.columnMeasureCode.AllowDBNull = false;
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            protected override global::System.Data.DataRow NewRowFromBuilder(global::System.Data.DataRowBuilder builder) {
                return new MovementDumpedByMeRow(builder);
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            protected override global::System.Type GetRowType() {
                return typeof(MovementDumpedByMeRow);
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            protected override void OnRowChanged(global::System.Data.DataRowChangeEventArgs e) {
                base.OnRowChanged(e);
                if ((this.MovementDumpedByMeRowChanged != null)) {
                    this.MovementDumpedByMeRowChanged(this, new MovementDumpedByMeRowChangeEvent(((MovementDumpedByMeRow)(e.Row)), e.Action));
                }
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            protected override void OnRowChanging(global::System.Data.DataRowChangeEventArgs e) {
                base.OnRowChanging(e);
                if ((this.MovementDumpedByMeRowChanging != null)) {
                    this.MovementDumpedByMeRowChanging(this, new MovementDumpedByMeRowChangeEvent(((MovementDumpedByMeRow)(e.Row)), e.Action));
                }
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            protected override void OnRowDeleted(global::System.Data.DataRowChangeEventArgs e) {
                base.OnRowDeleted(e);
                if ((this.MovementDumpedByMeRowDeleted != null)) {
                    this.MovementDumpedByMeRowDeleted(this, new MovementDumpedByMeRowChangeEvent(((MovementDumpedByMeRow)(e.Row)), e.Action));
                }
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            protected override void OnRowDeleting(global::System.Data.DataRowChangeEventArgs e) {
                base.OnRowDeleting(e);
                if ((this.MovementDumpedByMeRowDeleting != null)) {
                    this.MovementDumpedByMeRowDeleting(this, new MovementDumpedByMeRowChangeEvent(((MovementDumpedByMeRow)(e.Row)), e.Action));
                }
            }
            
        }
        
        /// <summary>
        ///Represents the strongly named DataTable class.
        ///</summary>
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "2.0.0.0")]
        [global::System.Serializable()]
        public partial class SecondaryOperatorDataTable : global::System.Data.DataTable, global::System.Collections.IEnumerable {
            
            private global::System.Data.DataColumn columnTransactionEventTime;
            
            private global::System.Data.DataColumn columnEquipment;
            
            private global::System.Data.DataColumn columnOperatorCode;
            
            private global::System.Data.DataColumn columnOperatorRole;
            
            private global::System.Data.DataColumn columnAllocationTime;
            
            private global::System.Data.DataColumn columnDeallocationTime;
            
            private global::System.Data.DataColumn columnDuration;
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public SecondaryOperatorDataTable() {
                this.TableName = "SecondaryOperator";
                this.BeginInit();
                this.InitClass();
                this.EndInit();
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            internal SecondaryOperatorDataTable(global::System.Data.DataTable table) {
                this.TableName = table.TableName;
                if ((table.CaseSensitive != table.DataSet.CaseSensitive)) {
                    this.CaseSensitive = table.CaseSensitive;
                }
                if ((table.Locale.ToString() != table.DataSet.Locale.ToString())) {
                    this.Locale = table.Locale;
                }
                if ((table.Namespace != table.DataSet.Namespace)) {
                    this.Namespace = table.Namespace;
                }
                this.Prefix = table.Prefix;
                this.MinimumCapacity = table.MinimumCapacity;
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            protected SecondaryOperatorDataTable(global::System.Runtime.Serialization.SerializationInfo info, global::System.Runtime.Serialization.StreamingContext context) : 
                    base(info, context) {
                this.InitVars();
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public global::System.Data.DataColumn TransactionEventTimeColumn {
                get {
                    return this.columnTransactionEventTime;
                }
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public global::System.Data.DataColumn EquipmentColumn {
                get {
                    return this.columnEquipment;
                }
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public global::System.Data.DataColumn OperatorCodeColumn {
                get {
                    return this.columnOperatorCode;
                }
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public global::System.Data.DataColumn OperatorRoleColumn {
                get {
                    return this.columnOperatorRole;
                }
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public global::System.Data.DataColumn AllocationTimeColumn {
                get {
                    return this.columnAllocationTime;
                }
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public global::System.Data.DataColumn DeallocationTimeColumn {
                get {
                    return this.columnDeallocationTime;
                }
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public global::System.Data.DataColumn DurationColumn {
                get {
                    return this.columnDuration;
                }
            }
            
            public event SecondaryOperatorRowChangeEventHandler SecondaryOperatorRowChanging;
            
            public event SecondaryOperatorRowChangeEventHandler SecondaryOperatorRowChanged;
            
            public event SecondaryOperatorRowChangeEventHandler SecondaryOperatorRowDeleting;
            
            public event SecondaryOperatorRowChangeEventHandler SecondaryOperatorRowDeleted;
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public virtual global::System.Collections.IEnumerator GetEnumerator() {
                return this.Rows.GetEnumerator();
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public override global::System.Data.DataTable Clone() {
                SecondaryOperatorDataTable cln = ((SecondaryOperatorDataTable)(base.Clone()));
                cln.InitVars();
                return cln;
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            protected override global::System.Data.DataTable CreateInstance() {
                return new SecondaryOperatorDataTable();
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            internal void InitVars() {
                this.columnTransactionEventTime = base.Columns["TransactionEventTime"];
                this.columnEquipment = base.Columns["Equipment"];
                this.columnOperatorCode = base.Columns["OperatorCode"];
                this.columnOperatorRole = base.Columns["OperatorRole"];
                this.columnAllocationTime = base.Columns["AllocationTime"];
                this.columnDeallocationTime = base.Columns["DeallocationTime"];
                this.columnDuration = base.Columns["Duration"];
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            private void InitClass() {
                this.columnTransactionEventTime = new global::System.Data.DataColumn("TransactionEventTime", typeof(global::System.DateTime), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnTransactionEventTime);
                this.columnEquipment = new global::System.Data.DataColumn("Equipment", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnEquipment);
                this.columnOperatorCode = new global::System.Data.DataColumn("OperatorCode", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnOperatorCode);
                this.columnOperatorRole = new global::System.Data.DataColumn("OperatorRole", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnOperatorRole);
                this.columnAllocationTime = new global::System.Data.DataColumn("AllocationTime", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnAllocationTime);
                this.columnDeallocationTime = new global::System.Data.DataColumn("DeallocationTime", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnDeallocationTime);
                this.columnDuration = new global::System.Data.DataColumn("Duration", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnDuration);
                this.Constraints.Add(new global::System.Data.UniqueConstraint("Constraint1", new global::System.Data.DataColumn[] {
                                this.columnTransactionEventTime,
                                this.columnEquipment,
                                this.columnOperatorCode,
                                this.columnAllocationTime}, true));
                this.columnTransactionEventTime.AllowDBNull = false;
                this.columnEquipment.AllowDBNull = false;
                this.columnOperatorCode.AllowDBNull = false;
                this.columnAllocationTime.AllowDBNull = false;
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            protected override global::System.Data.DataRow NewRowFromBuilder(global::System.Data.DataRowBuilder builder) {
                return new SecondaryOperatorRow(builder);
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            protected override global::System.Type GetRowType() {
                return typeof(SecondaryOperatorRow);
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            protected override void OnRowChanged(global::System.Data.DataRowChangeEventArgs e) {
                base.OnRowChanged(e);
                if ((this.SecondaryOperatorRowChanged != null)) {
                    this.SecondaryOperatorRowChanged(this, new SecondaryOperatorRowChangeEvent(((SecondaryOperatorRow)(e.Row)), e.Action));
                }
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            protected override void OnRowChanging(global::System.Data.DataRowChangeEventArgs e) {
                base.OnRowChanging(e);
                if ((this.SecondaryOperatorRowChanging != null)) {
                    this.SecondaryOperatorRowChanging(this, new SecondaryOperatorRowChangeEvent(((SecondaryOperatorRow)(e.Row)), e.Action));
                }
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            protected override void OnRowDeleted(global::System.Data.DataRowChangeEventArgs e) {
                base.OnRowDeleted(e);
                if ((this.SecondaryOperatorRowDeleted != null)) {
                    this.SecondaryOperatorRowDeleted(this, new SecondaryOperatorRowChangeEvent(((SecondaryOperatorRow)(e.Row)), e.Action));
                }
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            protected override void OnRowDeleting(global::System.Data.DataRowChangeEventArgs e) {
                base.OnRowDeleting(e);
                if ((this.SecondaryOperatorRowDeleting != null)) {
                    this.SecondaryOperatorRowDeleting(this, new SecondaryOperatorRowChangeEvent(((SecondaryOperatorRow)(e.Row)), e.Action));
                }
            }
            
        }
        
        /// <summary>
        ///Represents the strongly named DataTable class.
        ///</summary>
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "2.0.0.0")]
        [global::System.Serializable()]
        public partial class CycleStateDataTable : global::System.Data.DataTable, global::System.Collections.IEnumerable {
            
            private global::System.Data.DataColumn columnTransactionEventTime;
            
            private global::System.Data.DataColumn columnEquipment;
            
            private global::System.Data.DataColumn columnStatusEventTime;
            
            private global::System.Data.DataColumn columnCycleStatus;
            
            private global::System.Data.DataColumn columnDuration;
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public CycleStateDataTable() {
                this.TableName = "CycleState";
                this.BeginInit();
                this.InitClass();
                this.EndInit();
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            internal CycleStateDataTable(global::System.Data.DataTable table) {
                this.TableName = table.TableName;
                if ((table.CaseSensitive != table.DataSet.CaseSensitive)) {
                    this.CaseSensitive = table.CaseSensitive;
                }
                if ((table.Locale.ToString() != table.DataSet.Locale.ToString())) {
                    this.Locale = table.Locale;
                }
                if ((table.Namespace != table.DataSet.Namespace)) {
                    this.Namespace = table.Namespace;
                }
                this.Prefix = table.Prefix;
                this.MinimumCapacity = table.MinimumCapacity;
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            protected CycleStateDataTable(global::System.Runtime.Serialization.SerializationInfo info, global::System.Runtime.Serialization.StreamingContext context) : 
                    base(info, context) {
                this.InitVars();
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public global::System.Data.DataColumn TransactionEventTimeColumn {
                get {
                    return this.columnTransactionEventTime;
                }
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public global::System.Data.DataColumn EquipmentColumn {
                get {
                    return this.columnEquipment;
                }
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public global::System.Data.DataColumn StatusEventTimeColumn {
                get {
                    return this.columnStatusEventTime;
                }
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public global::System.Data.DataColumn CycleStatusColumn {
                get {
                    return this.columnCycleStatus;
                }
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public global::System.Data.DataColumn DurationColumn {
                get {
                    return this.columnDuration;
                }
            }
            
            public event CycleStateRowChangeEventHandler CycleStateRowChanging;
            
            public event CycleStateRowChangeEventHandler CycleStateRowChanged;
            
            public event CycleStateRowChangeEventHandler CycleStateRowDeleting;
            
            public event CycleStateRowChangeEventHandler CycleStateRowDeleted;
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public virtual global::System.Collections.IEnumerator GetEnumerator() {
                return this.Rows.GetEnumerator();
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public override global::System.Data.DataTable Clone() {
                CycleStateDataTable cln = ((CycleStateDataTable)(base.Clone()));
                cln.InitVars();
                return cln;
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            protected override global::System.Data.DataTable CreateInstance() {
                return new CycleStateDataTable();
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            internal void InitVars() {
                this.columnTransactionEventTime = base.Columns["TransactionEventTime"];
                this.columnEquipment = base.Columns["Equipment"];
                this.columnStatusEventTime = base.Columns["StatusEventTime"];
                this.columnCycleStatus = base.Columns["CycleStatus"];
                this.columnDuration = base.Columns["Duration"];
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            private void InitClass() {
                this.columnTransactionEventTime = new global::System.Data.DataColumn("TransactionEventTime", typeof(global::System.DateTime), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnTransactionEventTime);
                this.columnEquipment = new global::System.Data.DataColumn("Equipment", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnEquipment);
                this.columnStatusEventTime = new global::System.Data.DataColumn("StatusEventTime", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnStatusEventTime);
                this.columnCycleStatus = new global::System.Data.DataColumn("CycleStatus", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnCycleStatus);
                this.columnDuration = new global::System.Data.DataColumn("Duration", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnDuration);
                this.Constraints.Add(new global::System.Data.UniqueConstraint("Constraint1", new global::System.Data.DataColumn[] {
                                this.columnTransactionEventTime,
                                this.columnEquipment,
                                this.columnStatusEventTime}, true));
                this.columnTransactionEventTime.AllowDBNull = false;
                this.columnEquipment.AllowDBNull = false;
                this.columnStatusEventTime.AllowDBNull = false;
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            protected override global::System.Data.DataRow NewRowFromBuilder(global::System.Data.DataRowBuilder builder) {
                return new CycleStateRow(builder);
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            protected override global::System.Type GetRowType() {
                return typeof(CycleStateRow);
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            protected override void OnRowChanged(global::System.Data.DataRowChangeEventArgs e) {
                base.OnRowChanged(e);
                if ((this.CycleStateRowChanged != null)) {
                    this.CycleStateRowChanged(this, new CycleStateRowChangeEvent(((CycleStateRow)(e.Row)), e.Action));
                }
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            protected override void OnRowChanging(global::System.Data.DataRowChangeEventArgs e) {
                base.OnRowChanging(e);
                if ((this.CycleStateRowChanging != null)) {
                    this.CycleStateRowChanging(this, new CycleStateRowChangeEvent(((CycleStateRow)(e.Row)), e.Action));
                }
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            protected override void OnRowDeleted(global::System.Data.DataRowChangeEventArgs e) {
                base.OnRowDeleted(e);
                if ((this.CycleStateRowDeleted != null)) {
                    this.CycleStateRowDeleted(this, new CycleStateRowChangeEvent(((CycleStateRow)(e.Row)), e.Action));
                }
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            protected override void OnRowDeleting(global::System.Data.DataRowChangeEventArgs e) {
                base.OnRowDeleting(e);
                if ((this.CycleStateRowDeleting != null)) {
                    this.CycleStateRowDeleting(this, new CycleStateRowChangeEvent(((CycleStateRow)(e.Row)), e.Action));
                }
            }
            
        }
        
        /// <summary>
        ///Represents the strongly named DataTable class.
        ///</summary>
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "2.0.0.0")]
        [global::System.Serializable()]
        public partial class PrimaryOperatorRoleDataTable : global::System.Data.DataTable, global::System.Collections.IEnumerable {
            
            private global::System.Data.DataColumn columnTransactionEventTime;
            
            private global::System.Data.DataColumn columnEquipment;
            
            private global::System.Data.DataColumn columnPrimaryOperatorRole;
            
            private global::System.Data.DataColumn columnRoleTime;
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public PrimaryOperatorRoleDataTable() {
                this.TableName = "PrimaryOperatorRole";
                this.BeginInit();
                this.InitClass();
                this.EndInit();
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            internal PrimaryOperatorRoleDataTable(global::System.Data.DataTable table) {
                this.TableName = table.TableName;
                if ((table.CaseSensitive != table.DataSet.CaseSensitive)) {
                    this.CaseSensitive = table.CaseSensitive;
                }
                if ((table.Locale.ToString() != table.DataSet.Locale.ToString())) {
                    this.Locale = table.Locale;
                }
                if ((table.Namespace != table.DataSet.Namespace)) {
                    this.Namespace = table.Namespace;
                }
                this.Prefix = table.Prefix;
                this.MinimumCapacity = table.MinimumCapacity;
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            protected PrimaryOperatorRoleDataTable(global::System.Runtime.Serialization.SerializationInfo info, global::System.Runtime.Serialization.StreamingContext context) : 
                    base(info, context) {
                this.InitVars();
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public global::System.Data.DataColumn TransactionEventTimeColumn {
                get {
                    return this.columnTransactionEventTime;
                }
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public global::System.Data.DataColumn EquipmentColumn {
                get {
                    return this.columnEquipment;
                }
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public global::System.Data.DataColumn PrimaryOperatorRoleColumn {
                get {
                    return this.columnPrimaryOperatorRole;
                }
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public global::System.Data.DataColumn RoleTimeColumn {
                get {
                    return this.columnRoleTime;
                }
            }
            
            public event PrimaryOperatorRoleRowChangeEventHandler PrimaryOperatorRoleRowChanging;
            
            public event PrimaryOperatorRoleRowChangeEventHandler PrimaryOperatorRoleRowChanged;
            
            public event PrimaryOperatorRoleRowChangeEventHandler PrimaryOperatorRoleRowDeleting;
            
            public event PrimaryOperatorRoleRowChangeEventHandler PrimaryOperatorRoleRowDeleted;
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public virtual global::System.Collections.IEnumerator GetEnumerator() {
                return this.Rows.GetEnumerator();
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public override global::System.Data.DataTable Clone() {
                PrimaryOperatorRoleDataTable cln = ((PrimaryOperatorRoleDataTable)(base.Clone()));
                cln.InitVars();
                return cln;
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            protected override global::System.Data.DataTable CreateInstance() {
                return new PrimaryOperatorRoleDataTable();
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            internal void InitVars() {
                this.columnTransactionEventTime = base.Columns["TransactionEventTime"];
                this.columnEquipment = base.Columns["Equipment"];
                this.columnPrimaryOperatorRole = base.Columns["PrimaryOperatorRole"];
                this.columnRoleTime = base.Columns["RoleTime"];
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            private void InitClass() {
                this.columnTransactionEventTime = new global::System.Data.DataColumn("TransactionEventTime", typeof(global::System.DateTime), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnTransactionEventTime);
                this.columnEquipment = new global::System.Data.DataColumn("Equipment", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnEquipment);
                this.columnPrimaryOperatorRole = new global::System.Data.DataColumn("PrimaryOperatorRole", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnPrimaryOperatorRole);
                this.columnRoleTime = new global::System.Data.DataColumn("RoleTime", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnRoleTime);
                this.Constraints.Add(new global::System.Data.UniqueConstraint("Constraint1", new global::System.Data.DataColumn[] {
                                this.columnTransactionEventTime,
                                this.columnEquipment,
                                this.columnRoleTime}, true));
                this.columnTransactionEventTime.AllowDBNull = false;
                this.columnEquipment.AllowDBNull = false;
                this.columnRoleTime.AllowDBNull = false;
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            protected override global::System.Data.DataRow NewRowFromBuilder(global::System.Data.DataRowBuilder builder) {
                return new PrimaryOperatorRoleRow(builder);
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            protected override global::System.Type GetRowType() {
                return typeof(PrimaryOperatorRoleRow);
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            protected override void OnRowChanged(global::System.Data.DataRowChangeEventArgs e) {
                base.OnRowChanged(e);
                if ((this.PrimaryOperatorRoleRowChanged != null)) {
                    this.PrimaryOperatorRoleRowChanged(this, new PrimaryOperatorRoleRowChangeEvent(((PrimaryOperatorRoleRow)(e.Row)), e.Action));
                }
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            protected override void OnRowChanging(global::System.Data.DataRowChangeEventArgs e) {
                base.OnRowChanging(e);
                if ((this.PrimaryOperatorRoleRowChanging != null)) {
                    this.PrimaryOperatorRoleRowChanging(this, new PrimaryOperatorRoleRowChangeEvent(((PrimaryOperatorRoleRow)(e.Row)), e.Action));
                }
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            protected override void OnRowDeleted(global::System.Data.DataRowChangeEventArgs e) {
                base.OnRowDeleted(e);
                if ((this.PrimaryOperatorRoleRowDeleted != null)) {
                    this.PrimaryOperatorRoleRowDeleted(this, new PrimaryOperatorRoleRowChangeEvent(((PrimaryOperatorRoleRow)(e.Row)), e.Action));
                }
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            protected override void OnRowDeleting(global::System.Data.DataRowChangeEventArgs e) {
                base.OnRowDeleting(e);
                if ((this.PrimaryOperatorRoleRowDeleting != null)) {
                    this.PrimaryOperatorRoleRowDeleting(this, new PrimaryOperatorRoleRowChangeEvent(((PrimaryOperatorRoleRow)(e.Row)), e.Action));
                }
            }
            
        }
        
        /// <summary>
        ///Represents the strongly named DataTable class.
        ///</summary>
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "2.0.0.0")]
        [global::System.Serializable()]
        public partial class Ref_EquipmentDataTable : global::System.Data.DataTable, global::System.Collections.IEnumerable {
            
            private global::System.Data.DataColumn columnEquipmentCode;
            
            private global::System.Data.DataColumn columnEquipmentDescription;
            
            private global::System.Data.DataColumn columnEquipmentAbbreviation;
            
            private global::System.Data.DataColumn columnModel;
            
            private global::System.Data.DataColumn columnModelDescription;
            
            private global::System.Data.DataColumn columnFunctionCode;
            
            private global::System.Data.DataColumn columnFunctionDescription;
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public Ref_EquipmentDataTable() {
                this.TableName = "Ref_Equipment";
                this.BeginInit();
                this.InitClass();
                this.EndInit();
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            internal Ref_EquipmentDataTable(global::System.Data.DataTable table) {
                this.TableName = table.TableName;
                if ((table.CaseSensitive != table.DataSet.CaseSensitive)) {
                    this.CaseSensitive = table.CaseSensitive;
                }
                if ((table.Locale.ToString() != table.DataSet.Locale.ToString())) {
                    this.Locale = table.Locale;
                }
                if ((table.Namespace != table.DataSet.Namespace)) {
                    this.Namespace = table.Namespace;
                }
                this.Prefix = table.Prefix;
                this.MinimumCapacity = table.MinimumCapacity;
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            protected Ref_EquipmentDataTable(global::System.Runtime.Serialization.SerializationInfo info, global::System.Runtime.Serialization.StreamingContext context) : 
                    base(info, context) {
                this.InitVars();
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public global::System.Data.DataColumn EquipmentCodeColumn {
                get {
                    return this.columnEquipmentCode;
                }
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public global::System.Data.DataColumn EquipmentDescriptionColumn {
                get {
                    return this.columnEquipmentDescription;
                }
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public global::System.Data.DataColumn EquipmentAbbreviationColumn {
                get {
                    return this.columnEquipmentAbbreviation;
                }
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public global::System.Data.DataColumn ModelColumn {
                get {
                    return this.columnModel;
                }
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public global::System.Data.DataColumn ModelDescriptionColumn {
                get {
                    return this.columnModelDescription;
                }
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public global::System.Data.DataColumn FunctionCodeColumn {
                get {
                    return this.columnFunctionCode;
                }
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public global::System.Data.DataColumn FunctionDescriptionColumn {
                get {
                    return this.columnFunctionDescription;
                }
            }
            
            public event Ref_EquipmentRowChangeEventHandler Ref_EquipmentRowChanging;
            
            public event Ref_EquipmentRowChangeEventHandler Ref_EquipmentRowChanged;
            
            public event Ref_EquipmentRowChangeEventHandler Ref_EquipmentRowDeleting;
            
            public event Ref_EquipmentRowChangeEventHandler Ref_EquipmentRowDeleted;
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public virtual global::System.Collections.IEnumerator GetEnumerator() {
                return this.Rows.GetEnumerator();
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public override global::System.Data.DataTable Clone() {
                Ref_EquipmentDataTable cln = ((Ref_EquipmentDataTable)(base.Clone()));
                cln.InitVars();
                return cln;
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            protected override global::System.Data.DataTable CreateInstance() {
                return new Ref_EquipmentDataTable();
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            internal void InitVars() {
                this.columnEquipmentCode = base.Columns["EquipmentCode"];
                this.columnEquipmentDescription = base.Columns["EquipmentDescription"];
                this.columnEquipmentAbbreviation = base.Columns["EquipmentAbbreviation"];
                this.columnModel = base.Columns["Model"];
                this.columnModelDescription = base.Columns["ModelDescription"];
                this.columnFunctionCode = base.Columns["FunctionCode"];
                this.columnFunctionDescription = base.Columns["FunctionDescription"];
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            private void InitClass() {
                this.columnEquipmentCode = new global::System.Data.DataColumn("EquipmentCode", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnEquipmentCode);
                this.columnEquipmentDescription = new global::System.Data.DataColumn("EquipmentDescription", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnEquipmentDescription);
                this.columnEquipmentAbbreviation = new global::System.Data.DataColumn("EquipmentAbbreviation", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnEquipmentAbbreviation);
                this.columnModel = new global::System.Data.DataColumn("Model", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnModel);
                this.columnModelDescription = new global::System.Data.DataColumn("ModelDescription", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnModelDescription);
                this.columnFunctionCode = new global::System.Data.DataColumn("FunctionCode", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnFunctionCode);
                this.columnFunctionDescription = new global::System.Data.DataColumn("FunctionDescription", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnFunctionDescription);
                this.Constraints.Add(new global::System.Data.UniqueConstraint("Constraint1", new global::System.Data.DataColumn[] {
                                this.columnEquipmentCode}, true));
                this.columnEquipmentCode.AllowDBNull = false;
                this.columnEquipmentCode.Unique = true;
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            protected override global::System.Data.DataRow NewRowFromBuilder(global::System.Data.DataRowBuilder builder) {
                return new Ref_EquipmentRow(builder);
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            protected override global::System.Type GetRowType() {
                return typeof(Ref_EquipmentRow);
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            protected override void OnRowChanged(global::System.Data.DataRowChangeEventArgs e) {
                base.OnRowChanged(e);
                if ((this.Ref_EquipmentRowChanged != null)) {
                    this.Ref_EquipmentRowChanged(this, new Ref_EquipmentRowChangeEvent(((Ref_EquipmentRow)(e.Row)), e.Action));
                }
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            protected override void OnRowChanging(global::System.Data.DataRowChangeEventArgs e) {
                base.OnRowChanging(e);
                if ((this.Ref_EquipmentRowChanging != null)) {
                    this.Ref_EquipmentRowChanging(this, new Ref_EquipmentRowChangeEvent(((Ref_EquipmentRow)(e.Row)), e.Action));
                }
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            protected override void OnRowDeleted(global::System.Data.DataRowChangeEventArgs e) {
                base.OnRowDeleted(e);
                if ((this.Ref_EquipmentRowDeleted != null)) {
                    this.Ref_EquipmentRowDeleted(this, new Ref_EquipmentRowChangeEvent(((Ref_EquipmentRow)(e.Row)), e.Action));
                }
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            protected override void OnRowDeleting(global::System.Data.DataRowChangeEventArgs e) {
                base.OnRowDeleting(e);
                if ((this.Ref_EquipmentRowDeleting != null)) {
                    this.Ref_EquipmentRowDeleting(this, new Ref_EquipmentRowChangeEvent(((Ref_EquipmentRow)(e.Row)), e.Action));
                }
            }
            
        }
        
        /// <summary>
        ///Represents the strongly named DataTable class.
        ///</summary>
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "2.0.0.0")]
        [global::System.Serializable()]
        public partial class Ref_StatusDataTable : global::System.Data.DataTable, global::System.Collections.IEnumerable {
            
            private global::System.Data.DataColumn columnStatusCode;
            
            private global::System.Data.DataColumn columnStatusDescription;
            
            private global::System.Data.DataColumn columnStatusAbbreviation;
            
            private global::System.Data.DataColumn columnStatusCategory;
            
            private global::System.Data.DataColumn columnStatusCategoryDescription;
            
            private global::System.Data.DataColumn columnStatusTypeDescription;
            
            private global::System.Data.DataColumn columnStatusGroupDescription;
            
            private global::System.Data.DataColumn columnStatusGroupCode;
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public Ref_StatusDataTable() {
                this.TableName = "Ref_Status";
                this.BeginInit();
                this.InitClass();
                this.EndInit();
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            internal Ref_StatusDataTable(global::System.Data.DataTable table) {
                this.TableName = table.TableName;
                if ((table.CaseSensitive != table.DataSet.CaseSensitive)) {
                    this.CaseSensitive = table.CaseSensitive;
                }
                if ((table.Locale.ToString() != table.DataSet.Locale.ToString())) {
                    this.Locale = table.Locale;
                }
                if ((table.Namespace != table.DataSet.Namespace)) {
                    this.Namespace = table.Namespace;
                }
                this.Prefix = table.Prefix;
                this.MinimumCapacity = table.MinimumCapacity;
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            protected Ref_StatusDataTable(global::System.Runtime.Serialization.SerializationInfo info, global::System.Runtime.Serialization.StreamingContext context) : 
                    base(info, context) {
                this.InitVars();
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public global::System.Data.DataColumn StatusCodeColumn {
                get {
                    return this.columnStatusCode;
                }
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public global::System.Data.DataColumn StatusDescriptionColumn {
                get {
                    return this.columnStatusDescription;
                }
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public global::System.Data.DataColumn StatusAbbreviationColumn {
                get {
                    return this.columnStatusAbbreviation;
                }
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public global::System.Data.DataColumn StatusCategoryColumn {
                get {
                    return this.columnStatusCategory;
                }
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public global::System.Data.DataColumn StatusCategoryDescriptionColumn {
                get {
                    return this.columnStatusCategoryDescription;
                }
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public global::System.Data.DataColumn StatusTypeDescriptionColumn {
                get {
                    return this.columnStatusTypeDescription;
                }
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public global::System.Data.DataColumn StatusGroupDescriptionColumn {
                get {
                    return this.columnStatusGroupDescription;
                }
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public global::System.Data.DataColumn StatusGroupCodeColumn {
                get {
                    return this.columnStatusGroupCode;
                }
            }
            
            public event Ref_StatusRowChangeEventHandler Ref_StatusRowChanging;
            
            public event Ref_StatusRowChangeEventHandler Ref_StatusRowChanged;
            
            public event Ref_StatusRowChangeEventHandler Ref_StatusRowDeleting;
            
            public event Ref_StatusRowChangeEventHandler Ref_StatusRowDeleted;
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public virtual global::System.Collections.IEnumerator GetEnumerator() {
                return this.Rows.GetEnumerator();
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public override global::System.Data.DataTable Clone() {
                Ref_StatusDataTable cln = ((Ref_StatusDataTable)(base.Clone()));
                cln.InitVars();
                return cln;
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            protected override global::System.Data.DataTable CreateInstance() {
                return new Ref_StatusDataTable();
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            internal void InitVars() {
                this.columnStatusCode = base.Columns["StatusCode"];
                this.columnStatusDescription = base.Columns["StatusDescription"];
                this.columnStatusAbbreviation = base.Columns["StatusAbbreviation"];
                this.columnStatusCategory = base.Columns["StatusCategory"];
                this.columnStatusCategoryDescription = base.Columns["StatusCategoryDescription"];
                this.columnStatusTypeDescription = base.Columns["StatusTypeDescription"];
                this.columnStatusGroupDescription = base.Columns["StatusGroupDescription"];
                this.columnStatusGroupCode = base.Columns["StatusGroupCode"];
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            private void InitClass() {
                this.columnStatusCode = new global::System.Data.DataColumn("StatusCode", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnStatusCode);
                this.columnStatusDescription = new global::System.Data.DataColumn("StatusDescription", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnStatusDescription);
                this.columnStatusAbbreviation = new global::System.Data.DataColumn("StatusAbbreviation", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnStatusAbbreviation);
                this.columnStatusCategory = new global::System.Data.DataColumn("StatusCategory", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnStatusCategory);
                this.columnStatusCategoryDescription = new global::System.Data.DataColumn("StatusCategoryDescription", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnStatusCategoryDescription);
                this.columnStatusTypeDescription = new global::System.Data.DataColumn("StatusTypeDescription", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnStatusTypeDescription);
                this.columnStatusGroupDescription = new global::System.Data.DataColumn("StatusGroupDescription", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnStatusGroupDescription);
                this.columnStatusGroupCode = new global::System.Data.DataColumn("StatusGroupCode", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnStatusGroupCode);
                this.Constraints.Add(new global::System.Data.UniqueConstraint("Constraint1", new global::System.Data.DataColumn[] {
                                this.columnStatusCode}, true));
                this.columnStatusCode.AllowDBNull = false;
                this.columnStatusCode.Unique = true;
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            protected override global::System.Data.DataRow NewRowFromBuilder(global::System.Data.DataRowBuilder builder) {
                return new Ref_StatusRow(builder);
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            protected override global::System.Type GetRowType() {
                return typeof(Ref_StatusRow);
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            protected override void OnRowChanged(global::System.Data.DataRowChangeEventArgs e) {
                base.OnRowChanged(e);
                if ((this.Ref_StatusRowChanged != null)) {
                    this.Ref_StatusRowChanged(this, new Ref_StatusRowChangeEvent(((Ref_StatusRow)(e.Row)), e.Action));
                }
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            protected override void OnRowChanging(global::System.Data.DataRowChangeEventArgs e) {
                base.OnRowChanging(e);
                if ((this.Ref_StatusRowChanging != null)) {
                    this.Ref_StatusRowChanging(this, new Ref_StatusRowChangeEvent(((Ref_StatusRow)(e.Row)), e.Action));
                }
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            protected override void OnRowDeleted(global::System.Data.DataRowChangeEventArgs e) {
                base.OnRowDeleted(e);
                if ((this.Ref_StatusRowDeleted != null)) {
                    this.Ref_StatusRowDeleted(this, new Ref_StatusRowChangeEvent(((Ref_StatusRow)(e.Row)), e.Action));
                }
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            protected override void OnRowDeleting(global::System.Data.DataRowChangeEventArgs e) {
                base.OnRowDeleting(e);
                if ((this.Ref_StatusRowDeleting != null)) {
                    this.Ref_StatusRowDeleting(this, new Ref_StatusRowChangeEvent(((Ref_StatusRow)(e.Row)), e.Action));
                }
            }
            
        }
        
        /// <summary>
        ///Represents the strongly named DataTable class.
        ///</summary>
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "2.0.0.0")]
        [global::System.Serializable()]
        public partial class Ref_LocationDataTable : global::System.Data.DataTable, global::System.Collections.IEnumerable {
            
            private global::System.Data.DataColumn columnLocationCode;
            
            private global::System.Data.DataColumn columnLocationDescription;
            
            private global::System.Data.DataColumn columnLocationAbbreviation;
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public Ref_LocationDataTable() {
                this.TableName = "Ref_Location";
                this.BeginInit();
                this.InitClass();
                this.EndInit();
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            internal Ref_LocationDataTable(global::System.Data.DataTable table) {
                this.TableName = table.TableName;
                if ((table.CaseSensitive != table.DataSet.CaseSensitive)) {
                    this.CaseSensitive = table.CaseSensitive;
                }
                if ((table.Locale.ToString() != table.DataSet.Locale.ToString())) {
                    this.Locale = table.Locale;
                }
                if ((table.Namespace != table.DataSet.Namespace)) {
                    this.Namespace = table.Namespace;
                }
                this.Prefix = table.Prefix;
                this.MinimumCapacity = table.MinimumCapacity;
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            protected Ref_LocationDataTable(global::System.Runtime.Serialization.SerializationInfo info, global::System.Runtime.Serialization.StreamingContext context) : 
                    base(info, context) {
                this.InitVars();
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public global::System.Data.DataColumn LocationCodeColumn {
                get {
                    return this.columnLocationCode;
                }
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public global::System.Data.DataColumn LocationDescriptionColumn {
                get {
                    return this.columnLocationDescription;
                }
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public global::System.Data.DataColumn LocationAbbreviationColumn {
                get {
                    return this.columnLocationAbbreviation;
                }
            }
            
            public event Ref_LocationRowChangeEventHandler Ref_LocationRowChanging;
            
            public event Ref_LocationRowChangeEventHandler Ref_LocationRowChanged;
            
            public event Ref_LocationRowChangeEventHandler Ref_LocationRowDeleting;
            
            public event Ref_LocationRowChangeEventHandler Ref_LocationRowDeleted;
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public virtual global::System.Collections.IEnumerator GetEnumerator() {
                return this.Rows.GetEnumerator();
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public override global::System.Data.DataTable Clone() {
                Ref_LocationDataTable cln = ((Ref_LocationDataTable)(base.Clone()));
                cln.InitVars();
                return cln;
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            protected override global::System.Data.DataTable CreateInstance() {
                return new Ref_LocationDataTable();
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            internal void InitVars() {
                this.columnLocationCode = base.Columns["LocationCode"];
                this.columnLocationDescription = base.Columns["LocationDescription"];
                this.columnLocationAbbreviation = base.Columns["LocationAbbreviation"];
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            private void InitClass() {
                this.columnLocationCode = new global::System.Data.DataColumn("LocationCode", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnLocationCode);
                this.columnLocationDescription = new global::System.Data.DataColumn("LocationDescription", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnLocationDescription);
                this.columnLocationAbbreviation = new global::System.Data.DataColumn("LocationAbbreviation", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnLocationAbbreviation);
                this.Constraints.Add(new global::System.Data.UniqueConstraint("Constraint1", new global::System.Data.DataColumn[] {
                                this.columnLocationCode}, true));
                this.columnLocationCode.AllowDBNull = false;
                this.columnLocationCode.Unique = true;
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            protected override global::System.Data.DataRow NewRowFromBuilder(global::System.Data.DataRowBuilder builder) {
                return new Ref_LocationRow(builder);
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            protected override global::System.Type GetRowType() {
                return typeof(Ref_LocationRow);
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            protected override void OnRowChanged(global::System.Data.DataRowChangeEventArgs e) {
                base.OnRowChanged(e);
                if ((this.Ref_LocationRowChanged != null)) {
                    this.Ref_LocationRowChanged(this, new Ref_LocationRowChangeEvent(((Ref_LocationRow)(e.Row)), e.Action));
                }
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            protected override void OnRowChanging(global::System.Data.DataRowChangeEventArgs e) {
                base.OnRowChanging(e);
                if ((this.Ref_LocationRowChanging != null)) {
                    this.Ref_LocationRowChanging(this, new Ref_LocationRowChangeEvent(((Ref_LocationRow)(e.Row)), e.Action));
                }
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            protected override void OnRowDeleted(global::System.Data.DataRowChangeEventArgs e) {
                base.OnRowDeleted(e);
                if ((this.Ref_LocationRowDeleted != null)) {
                    this.Ref_LocationRowDeleted(this, new Ref_LocationRowChangeEvent(((Ref_LocationRow)(e.Row)), e.Action));
                }
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            protected override void OnRowDeleting(global::System.Data.DataRowChangeEventArgs e) {
                base.OnRowDeleting(e);
                if ((this.Ref_LocationRowDeleting != null)) {
                    this.Ref_LocationRowDeleting(this, new Ref_LocationRowChangeEvent(((Ref_LocationRow)(e.Row)), e.Action));
                }
            }
            
        }
        
        /// <summary>
        ///Represents the strongly named DataTable class.
        ///</summary>
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "2.0.0.0")]
        [global::System.Serializable()]
        public partial class Ref_MaterialDataTable : global::System.Data.DataTable, global::System.Collections.IEnumerable {
            
            private global::System.Data.DataColumn columnMaterialCode;
            
            private global::System.Data.DataColumn columnMaterialDescription;
            
            private global::System.Data.DataColumn columnMaterialAbbreviation;
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public Ref_MaterialDataTable() {
                this.TableName = "Ref_Material";
                this.BeginInit();
                this.InitClass();
                this.EndInit();
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            internal Ref_MaterialDataTable(global::System.Data.DataTable table) {
                this.TableName = table.TableName;
                if ((table.CaseSensitive != table.DataSet.CaseSensitive)) {
                    this.CaseSensitive = table.CaseSensitive;
                }
                if ((table.Locale.ToString() != table.DataSet.Locale.ToString())) {
                    this.Locale = table.Locale;
                }
                if ((table.Namespace != table.DataSet.Namespace)) {
                    this.Namespace = table.Namespace;
                }
                this.Prefix = table.Prefix;
                this.MinimumCapacity = table.MinimumCapacity;
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            protected Ref_MaterialDataTable(global::System.Runtime.Serialization.SerializationInfo info, global::System.Runtime.Serialization.StreamingContext context) : 
                    base(info, context) {
                this.InitVars();
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public global::System.Data.DataColumn MaterialCodeColumn {
                get {
                    return this.columnMaterialCode;
                }
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public global::System.Data.DataColumn MaterialDescriptionColumn {
                get {
                    return this.columnMaterialDescription;
                }
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public global::System.Data.DataColumn MaterialAbbreviationColumn {
                get {
                    return this.columnMaterialAbbreviation;
                }
            }
            
            public event Ref_MaterialRowChangeEventHandler Ref_MaterialRowChanging;
            
            public event Ref_MaterialRowChangeEventHandler Ref_MaterialRowChanged;
            
            public event Ref_MaterialRowChangeEventHandler Ref_MaterialRowDeleting;
            
            public event Ref_MaterialRowChangeEventHandler Ref_MaterialRowDeleted;
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public virtual global::System.Collections.IEnumerator GetEnumerator() {
                return this.Rows.GetEnumerator();
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public override global::System.Data.DataTable Clone() {
                Ref_MaterialDataTable cln = ((Ref_MaterialDataTable)(base.Clone()));
                cln.InitVars();
                return cln;
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            protected override global::System.Data.DataTable CreateInstance() {
                return new Ref_MaterialDataTable();
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            internal void InitVars() {
                this.columnMaterialCode = base.Columns["MaterialCode"];
                this.columnMaterialDescription = base.Columns["MaterialDescription"];
                this.columnMaterialAbbreviation = base.Columns["MaterialAbbreviation"];
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            private void InitClass() {
                this.columnMaterialCode = new global::System.Data.DataColumn("MaterialCode", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnMaterialCode);
                this.columnMaterialDescription = new global::System.Data.DataColumn("MaterialDescription", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnMaterialDescription);
                this.columnMaterialAbbreviation = new global::System.Data.DataColumn("MaterialAbbreviation", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnMaterialAbbreviation);
                this.Constraints.Add(new global::System.Data.UniqueConstraint("Constraint1", new global::System.Data.DataColumn[] {
                                this.columnMaterialCode}, true));
                this.columnMaterialCode.AllowDBNull = false;
                this.columnMaterialCode.Unique = true;
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            protected override global::System.Data.DataRow NewRowFromBuilder(global::System.Data.DataRowBuilder builder) {
                return new Ref_MaterialRow(builder);
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            protected override global::System.Type GetRowType() {
                return typeof(Ref_MaterialRow);
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            protected override void OnRowChanged(global::System.Data.DataRowChangeEventArgs e) {
                base.OnRowChanged(e);
                if ((this.Ref_MaterialRowChanged != null)) {
                    this.Ref_MaterialRowChanged(this, new Ref_MaterialRowChangeEvent(((Ref_MaterialRow)(e.Row)), e.Action));
                }
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            protected override void OnRowChanging(global::System.Data.DataRowChangeEventArgs e) {
                base.OnRowChanging(e);
                if ((this.Ref_MaterialRowChanging != null)) {
                    this.Ref_MaterialRowChanging(this, new Ref_MaterialRowChangeEvent(((Ref_MaterialRow)(e.Row)), e.Action));
                }
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            protected override void OnRowDeleted(global::System.Data.DataRowChangeEventArgs e) {
                base.OnRowDeleted(e);
                if ((this.Ref_MaterialRowDeleted != null)) {
                    this.Ref_MaterialRowDeleted(this, new Ref_MaterialRowChangeEvent(((Ref_MaterialRow)(e.Row)), e.Action));
                }
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            protected override void OnRowDeleting(global::System.Data.DataRowChangeEventArgs e) {
                base.OnRowDeleting(e);
                if ((this.Ref_MaterialRowDeleting != null)) {
                    this.Ref_MaterialRowDeleting(this, new Ref_MaterialRowChangeEvent(((Ref_MaterialRow)(e.Row)), e.Action));
                }
            }
            
        }
        
        /// <summary>
        ///Represents the strongly named DataTable class.
        ///</summary>
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "2.0.0.0")]
        [global::System.Serializable()]
        public partial class Ref_OperatorDataTable : global::System.Data.DataTable, global::System.Collections.IEnumerable {
            
            private global::System.Data.DataColumn columnOperatorCode;
            
            private global::System.Data.DataColumn columnOperatorDescription;
            
            private global::System.Data.DataColumn columnOperatorAbbreviation;
            
            private global::System.Data.DataColumn columnCrew;
            
            private global::System.Data.DataColumn columnCrewDescription;
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public Ref_OperatorDataTable() {
                this.TableName = "Ref_Operator";
                this.BeginInit();
                this.InitClass();
                this.EndInit();
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            internal Ref_OperatorDataTable(global::System.Data.DataTable table) {
                this.TableName = table.TableName;
                if ((table.CaseSensitive != table.DataSet.CaseSensitive)) {
                    this.CaseSensitive = table.CaseSensitive;
                }
                if ((table.Locale.ToString() != table.DataSet.Locale.ToString())) {
                    this.Locale = table.Locale;
                }
                if ((table.Namespace != table.DataSet.Namespace)) {
                    this.Namespace = table.Namespace;
                }
                this.Prefix = table.Prefix;
                this.MinimumCapacity = table.MinimumCapacity;
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            protected Ref_OperatorDataTable(global::System.Runtime.Serialization.SerializationInfo info, global::System.Runtime.Serialization.StreamingContext context) : 
                    base(info, context) {
                this.InitVars();
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public global::System.Data.DataColumn OperatorCodeColumn {
                get {
                    return this.columnOperatorCode;
                }
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public global::System.Data.DataColumn OperatorDescriptionColumn {
                get {
                    return this.columnOperatorDescription;
                }
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public global::System.Data.DataColumn OperatorAbbreviationColumn {
                get {
                    return this.columnOperatorAbbreviation;
                }
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public global::System.Data.DataColumn CrewColumn {
                get {
                    return this.columnCrew;
                }
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public global::System.Data.DataColumn CrewDescriptionColumn {
                get {
                    return this.columnCrewDescription;
                }
            }
            
            public event Ref_OperatorRowChangeEventHandler Ref_OperatorRowChanging;
            
            public event Ref_OperatorRowChangeEventHandler Ref_OperatorRowChanged;
            
            public event Ref_OperatorRowChangeEventHandler Ref_OperatorRowDeleting;
            
            public event Ref_OperatorRowChangeEventHandler Ref_OperatorRowDeleted;
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public virtual global::System.Collections.IEnumerator GetEnumerator() {
                return this.Rows.GetEnumerator();
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public override global::System.Data.DataTable Clone() {
                Ref_OperatorDataTable cln = ((Ref_OperatorDataTable)(base.Clone()));
                cln.InitVars();
                return cln;
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            protected override global::System.Data.DataTable CreateInstance() {
                return new Ref_OperatorDataTable();
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            internal void InitVars() {
                this.columnOperatorCode = base.Columns["OperatorCode"];
                this.columnOperatorDescription = base.Columns["OperatorDescription"];
                this.columnOperatorAbbreviation = base.Columns["OperatorAbbreviation"];
                this.columnCrew = base.Columns["Crew"];
                this.columnCrewDescription = base.Columns["CrewDescription"];
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            private void InitClass() {
                this.columnOperatorCode = new global::System.Data.DataColumn("OperatorCode", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnOperatorCode);
                this.columnOperatorDescription = new global::System.Data.DataColumn("OperatorDescription", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnOperatorDescription);
                this.columnOperatorAbbreviation = new global::System.Data.DataColumn("OperatorAbbreviation", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnOperatorAbbreviation);
                this.columnCrew = new global::System.Data.DataColumn("Crew", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnCrew);
                this.columnCrewDescription = new global::System.Data.DataColumn("CrewDescription", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnCrewDescription);
                this.Constraints.Add(new global::System.Data.UniqueConstraint("Constraint1", new global::System.Data.DataColumn[] {
                                this.columnOperatorCode}, true));
                this.columnOperatorCode.AllowDBNull = false;
                this.columnOperatorCode.Unique = true;
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            protected override global::System.Data.DataRow NewRowFromBuilder(global::System.Data.DataRowBuilder builder) {
                return new Ref_OperatorRow(builder);
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            protected override global::System.Type GetRowType() {
                return typeof(Ref_OperatorRow);
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            protected override void OnRowChanged(global::System.Data.DataRowChangeEventArgs e) {
                base.OnRowChanged(e);
                if ((this.Ref_OperatorRowChanged != null)) {
                    this.Ref_OperatorRowChanged(this, new Ref_OperatorRowChangeEvent(((Ref_OperatorRow)(e.Row)), e.Action));
                }
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            protected override void OnRowChanging(global::System.Data.DataRowChangeEventArgs e) {
                base.OnRowChanging(e);
                if ((this.Ref_OperatorRowChanging != null)) {
                    this.Ref_OperatorRowChanging(this, new Ref_OperatorRowChangeEvent(((Ref_OperatorRow)(e.Row)), e.Action));
                }
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            protected override void OnRowDeleted(global::System.Data.DataRowChangeEventArgs e) {
                base.OnRowDeleted(e);
                if ((this.Ref_OperatorRowDeleted != null)) {
                    this.Ref_OperatorRowDeleted(this, new Ref_OperatorRowChangeEvent(((Ref_OperatorRow)(e.Row)), e.Action));
                }
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            protected override void OnRowDeleting(global::System.Data.DataRowChangeEventArgs e) {
                base.OnRowDeleting(e);
                if ((this.Ref_OperatorRowDeleting != null)) {
                    this.Ref_OperatorRowDeleting(this, new Ref_OperatorRowChangeEvent(((Ref_OperatorRow)(e.Row)), e.Action));
                }
            }
            
        }
        
        /// <summary>
        ///Represents the strongly named DataTable class.
        ///</summary>
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "2.0.0.0")]
        [global::System.Serializable()]
        public partial class Ref_MeasureCodeDataTable : global::System.Data.DataTable, global::System.Collections.IEnumerable {
            
            private global::System.Data.DataColumn columnMeasureCode;
            
            private global::System.Data.DataColumn columnMeasureDescription;
            
            private global::System.Data.DataColumn columnMeasureAbbreviation;
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public Ref_MeasureCodeDataTable() {
                this.TableName = "Ref_MeasureCode";
                this.BeginInit();
                this.InitClass();
                this.EndInit();
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            internal Ref_MeasureCodeDataTable(global::System.Data.DataTable table) {
                this.TableName = table.TableName;
                if ((table.CaseSensitive != table.DataSet.CaseSensitive)) {
                    this.CaseSensitive = table.CaseSensitive;
                }
                if ((table.Locale.ToString() != table.DataSet.Locale.ToString())) {
                    this.Locale = table.Locale;
                }
                if ((table.Namespace != table.DataSet.Namespace)) {
                    this.Namespace = table.Namespace;
                }
                this.Prefix = table.Prefix;
                this.MinimumCapacity = table.MinimumCapacity;
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            protected Ref_MeasureCodeDataTable(global::System.Runtime.Serialization.SerializationInfo info, global::System.Runtime.Serialization.StreamingContext context) : 
                    base(info, context) {
                this.InitVars();
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public global::System.Data.DataColumn MeasureCodeColumn {
                get {
                    return this.columnMeasureCode;
                }
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public global::System.Data.DataColumn MeasureDescriptionColumn {
                get {
                    return this.columnMeasureDescription;
                }
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public global::System.Data.DataColumn MeasureAbbreviationColumn {
                get {
                    return this.columnMeasureAbbreviation;
                }
            }
            
            public event Ref_MeasureCodeRowChangeEventHandler Ref_MeasureCodeRowChanging;
            
            public event Ref_MeasureCodeRowChangeEventHandler Ref_MeasureCodeRowChanged;
            
            public event Ref_MeasureCodeRowChangeEventHandler Ref_MeasureCodeRowDeleting;
            
            public event Ref_MeasureCodeRowChangeEventHandler Ref_MeasureCodeRowDeleted;
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public virtual global::System.Collections.IEnumerator GetEnumerator() {
                return this.Rows.GetEnumerator();
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public override global::System.Data.DataTable Clone() {
                Ref_MeasureCodeDataTable cln = ((Ref_MeasureCodeDataTable)(base.Clone()));
                cln.InitVars();
                return cln;
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            protected override global::System.Data.DataTable CreateInstance() {
                return new Ref_MeasureCodeDataTable();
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
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            protected override global::System.Data.DataRow NewRowFromBuilder(global::System.Data.DataRowBuilder builder) {
                return new Ref_MeasureCodeRow(builder);
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            protected override global::System.Type GetRowType() {
                return typeof(Ref_MeasureCodeRow);
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            protected override void OnRowChanged(global::System.Data.DataRowChangeEventArgs e) {
                base.OnRowChanged(e);
                if ((this.Ref_MeasureCodeRowChanged != null)) {
                    this.Ref_MeasureCodeRowChanged(this, new Ref_MeasureCodeRowChangeEvent(((Ref_MeasureCodeRow)(e.Row)), e.Action));
                }
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            protected override void OnRowChanging(global::System.Data.DataRowChangeEventArgs e) {
                base.OnRowChanging(e);
                if ((this.Ref_MeasureCodeRowChanging != null)) {
                    this.Ref_MeasureCodeRowChanging(this, new Ref_MeasureCodeRowChangeEvent(((Ref_MeasureCodeRow)(e.Row)), e.Action));
                }
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            protected override void OnRowDeleted(global::System.Data.DataRowChangeEventArgs e) {
                base.OnRowDeleted(e);
                if ((this.Ref_MeasureCodeRowDeleted != null)) {
                    this.Ref_MeasureCodeRowDeleted(this, new Ref_MeasureCodeRowChangeEvent(((Ref_MeasureCodeRow)(e.Row)), e.Action));
                }
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            protected override void OnRowDeleting(global::System.Data.DataRowChangeEventArgs e) {
                base.OnRowDeleting(e);
                if ((this.Ref_MeasureCodeRowDeleting != null)) {
                    this.Ref_MeasureCodeRowDeleting(this, new Ref_MeasureCodeRowChangeEvent(((Ref_MeasureCodeRow)(e.Row)), e.Action));
                }
            }
            
        }
        
        /// <summary>
        ///Represents the strongly named DataTable class.
        ///</summary>
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "2.0.0.0")]
        [global::System.Serializable()]
        public partial class Ref_CycleStatusDataTable : global::System.Data.DataTable, global::System.Collections.IEnumerable {
            
            private global::System.Data.DataColumn columnCycleStatusCode;
            
            private global::System.Data.DataColumn columnCycleStatusDescription;
            
            private global::System.Data.DataColumn columnCycleStatusAbbreviation;
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public Ref_CycleStatusDataTable() {
                this.TableName = "Ref_CycleStatus";
                this.BeginInit();
                this.InitClass();
                this.EndInit();
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            internal Ref_CycleStatusDataTable(global::System.Data.DataTable table) {
                this.TableName = table.TableName;
                if ((table.CaseSensitive != table.DataSet.CaseSensitive)) {
                    this.CaseSensitive = table.CaseSensitive;
                }
                if ((table.Locale.ToString() != table.DataSet.Locale.ToString())) {
                    this.Locale = table.Locale;
                }
                if ((table.Namespace != table.DataSet.Namespace)) {
                    this.Namespace = table.Namespace;
                }
                this.Prefix = table.Prefix;
                this.MinimumCapacity = table.MinimumCapacity;
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            protected Ref_CycleStatusDataTable(global::System.Runtime.Serialization.SerializationInfo info, global::System.Runtime.Serialization.StreamingContext context) : 
                    base(info, context) {
                this.InitVars();
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public global::System.Data.DataColumn CycleStatusCodeColumn {
                get {
                    return this.columnCycleStatusCode;
                }
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public global::System.Data.DataColumn CycleStatusDescriptionColumn {
                get {
                    return this.columnCycleStatusDescription;
                }
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public global::System.Data.DataColumn CycleStatusAbbreviationColumn {
                get {
                    return this.columnCycleStatusAbbreviation;
                }
            }
            
            public event Ref_CycleStatusRowChangeEventHandler Ref_CycleStatusRowChanging;
            
            public event Ref_CycleStatusRowChangeEventHandler Ref_CycleStatusRowChanged;
            
            public event Ref_CycleStatusRowChangeEventHandler Ref_CycleStatusRowDeleting;
            
            public event Ref_CycleStatusRowChangeEventHandler Ref_CycleStatusRowDeleted;
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public virtual global::System.Collections.IEnumerator GetEnumerator() {
                return this.Rows.GetEnumerator();
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public override global::System.Data.DataTable Clone() {
                Ref_CycleStatusDataTable cln = ((Ref_CycleStatusDataTable)(base.Clone()));
                cln.InitVars();
                return cln;
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            protected override global::System.Data.DataTable CreateInstance() {
                return new Ref_CycleStatusDataTable();
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            internal void InitVars() {
                this.columnCycleStatusCode = base.Columns["CycleStatusCode"];
                this.columnCycleStatusDescription = base.Columns["CycleStatusDescription"];
                this.columnCycleStatusAbbreviation = base.Columns["CycleStatusAbbreviation"];
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            private void InitClass() {
                this.columnCycleStatusCode = new global::System.Data.DataColumn("CycleStatusCode", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnCycleStatusCode);
                this.columnCycleStatusDescription = new global::System.Data.DataColumn("CycleStatusDescription", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnCycleStatusDescription);
                this.columnCycleStatusAbbreviation = new global::System.Data.DataColumn("CycleStatusAbbreviation", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnCycleStatusAbbreviation);
                this.Constraints.Add(new global::System.Data.UniqueConstraint("Constraint1", new global::System.Data.DataColumn[] {
                                this.columnCycleStatusCode}, true));
                this.columnCycleStatusCode.AllowDBNull = false;
                this.columnCycleStatusCode.Unique = true;
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            protected override global::System.Data.DataRow NewRowFromBuilder(global::System.Data.DataRowBuilder builder) {
                return new Ref_CycleStatusRow(builder);
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            protected override global::System.Type GetRowType() {
                return typeof(Ref_CycleStatusRow);
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            protected override void OnRowChanged(global::System.Data.DataRowChangeEventArgs e) {
                base.OnRowChanged(e);
                if ((this.Ref_CycleStatusRowChanged != null)) {
                    this.Ref_CycleStatusRowChanged(this, new Ref_CycleStatusRowChangeEvent(((Ref_CycleStatusRow)(e.Row)), e.Action));
                }
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            protected override void OnRowChanging(global::System.Data.DataRowChangeEventArgs e) {
                base.OnRowChanging(e);
                if ((this.Ref_CycleStatusRowChanging != null)) {
                    this.Ref_CycleStatusRowChanging(this, new Ref_CycleStatusRowChangeEvent(((Ref_CycleStatusRow)(e.Row)), e.Action));
                }
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            protected override void OnRowDeleted(global::System.Data.DataRowChangeEventArgs e) {
                base.OnRowDeleted(e);
                if ((this.Ref_CycleStatusRowDeleted != null)) {
                    this.Ref_CycleStatusRowDeleted(this, new Ref_CycleStatusRowChangeEvent(((Ref_CycleStatusRow)(e.Row)), e.Action));
                }
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            protected override void OnRowDeleting(global::System.Data.DataRowChangeEventArgs e) {
                base.OnRowDeleting(e);
                if ((this.Ref_CycleStatusRowDeleting != null)) {
                    this.Ref_CycleStatusRowDeleting(this, new Ref_CycleStatusRowChangeEvent(((Ref_CycleStatusRow)(e.Row)), e.Action));
                }
            }
            
        }
        
        /// <summary>
        ///Represents the strongly named DataTable class.
        ///</summary>
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "2.0.0.0")]
        [global::System.Serializable()]
        public partial class Ref_SecondaryOperatorRoleDataTable : global::System.Data.DataTable, global::System.Collections.IEnumerable {
            
            private global::System.Data.DataColumn columnRoleCode;
            
            private global::System.Data.DataColumn columnRoleDescription;
            
            private global::System.Data.DataColumn columnRoleAbbreviation;
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public Ref_SecondaryOperatorRoleDataTable() {
                this.TableName = "Ref_SecondaryOperatorRole";
                this.BeginInit();
                this.InitClass();
                this.EndInit();
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            internal Ref_SecondaryOperatorRoleDataTable(global::System.Data.DataTable table) {
                this.TableName = table.TableName;
                if ((table.CaseSensitive != table.DataSet.CaseSensitive)) {
                    this.CaseSensitive = table.CaseSensitive;
                }
                if ((table.Locale.ToString() != table.DataSet.Locale.ToString())) {
                    this.Locale = table.Locale;
                }
                if ((table.Namespace != table.DataSet.Namespace)) {
                    this.Namespace = table.Namespace;
                }
                this.Prefix = table.Prefix;
                this.MinimumCapacity = table.MinimumCapacity;
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            protected Ref_SecondaryOperatorRoleDataTable(global::System.Runtime.Serialization.SerializationInfo info, global::System.Runtime.Serialization.StreamingContext context) : 
                    base(info, context) {
                this.InitVars();
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public global::System.Data.DataColumn RoleCodeColumn {
                get {
                    return this.columnRoleCode;
                }
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public global::System.Data.DataColumn RoleDescriptionColumn {
                get {
                    return this.columnRoleDescription;
                }
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public global::System.Data.DataColumn RoleAbbreviationColumn {
                get {
                    return this.columnRoleAbbreviation;
                }
            }
            
            public event Ref_SecondaryOperatorRoleRowChangeEventHandler Ref_SecondaryOperatorRoleRowChanging;
            
            public event Ref_SecondaryOperatorRoleRowChangeEventHandler Ref_SecondaryOperatorRoleRowChanged;
            
            public event Ref_SecondaryOperatorRoleRowChangeEventHandler Ref_SecondaryOperatorRoleRowDeleting;
            
            public event Ref_SecondaryOperatorRoleRowChangeEventHandler Ref_SecondaryOperatorRoleRowDeleted;
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public virtual global::System.Collections.IEnumerator GetEnumerator() {
                return this.Rows.GetEnumerator();
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public override global::System.Data.DataTable Clone() {
                Ref_SecondaryOperatorRoleDataTable cln = ((Ref_SecondaryOperatorRoleDataTable)(base.Clone()));
                cln.InitVars();
                return cln;
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            protected override global::System.Data.DataTable CreateInstance() {
                return new Ref_SecondaryOperatorRoleDataTable();
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            internal void InitVars() {
                this.columnRoleCode = base.Columns["RoleCode"];
                this.columnRoleDescription = base.Columns["RoleDescription"];
                this.columnRoleAbbreviation = base.Columns["RoleAbbreviation"];
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            private void InitClass() {
                this.columnRoleCode = new global::System.Data.DataColumn("RoleCode", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnRoleCode);
                this.columnRoleDescription = new global::System.Data.DataColumn("RoleDescription", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnRoleDescription);
                this.columnRoleAbbreviation = new global::System.Data.DataColumn("RoleAbbreviation", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnRoleAbbreviation);
                this.Constraints.Add(new global::System.Data.UniqueConstraint("Constraint1", new global::System.Data.DataColumn[] {
                                this.columnRoleCode}, true));
                this.columnRoleCode.AllowDBNull = false;
                this.columnRoleCode.Unique = true;
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            protected override global::System.Data.DataRow NewRowFromBuilder(global::System.Data.DataRowBuilder builder) {
                return new Ref_SecondaryOperatorRoleRow(builder);
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            protected override global::System.Type GetRowType() {
                return typeof(Ref_SecondaryOperatorRoleRow);
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            protected override void OnRowChanged(global::System.Data.DataRowChangeEventArgs e) {
                base.OnRowChanged(e);
                if ((this.Ref_SecondaryOperatorRoleRowChanged != null)) {
                    this.Ref_SecondaryOperatorRoleRowChanged(this, new Ref_SecondaryOperatorRoleRowChangeEvent(((Ref_SecondaryOperatorRoleRow)(e.Row)), e.Action));
                }
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            protected override void OnRowChanging(global::System.Data.DataRowChangeEventArgs e) {
                base.OnRowChanging(e);
                if ((this.Ref_SecondaryOperatorRoleRowChanging != null)) {
                    this.Ref_SecondaryOperatorRoleRowChanging(this, new Ref_SecondaryOperatorRoleRowChangeEvent(((Ref_SecondaryOperatorRoleRow)(e.Row)), e.Action));
                }
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            protected override void OnRowDeleted(global::System.Data.DataRowChangeEventArgs e) {
                base.OnRowDeleted(e);
                if ((this.Ref_SecondaryOperatorRoleRowDeleted != null)) {
                    this.Ref_SecondaryOperatorRoleRowDeleted(this, new Ref_SecondaryOperatorRoleRowChangeEvent(((Ref_SecondaryOperatorRoleRow)(e.Row)), e.Action));
                }
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            protected override void OnRowDeleting(global::System.Data.DataRowChangeEventArgs e) {
                base.OnRowDeleting(e);
                if ((this.Ref_SecondaryOperatorRoleRowDeleting != null)) {
                    this.Ref_SecondaryOperatorRoleRowDeleting(this, new Ref_SecondaryOperatorRoleRowChangeEvent(((Ref_SecondaryOperatorRoleRow)(e.Row)), e.Action));
                }
            }
            
        }
        
        /// <summary>
        ///Represents the strongly named DataTable class.
        ///</summary>
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "2.0.0.0")]
        [global::System.Serializable()]
        public partial class Ref_ShiftDataTable : global::System.Data.DataTable, global::System.Collections.IEnumerable {
            
            private global::System.Data.DataColumn columnShKey;
            
            private global::System.Data.DataColumn columnShiftDescription;
            
            private global::System.Data.DataColumn columnShiftAbbreviation;
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public Ref_ShiftDataTable() {
                this.TableName = "Ref_Shift";
                this.BeginInit();
                this.InitClass();
                this.EndInit();
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            internal Ref_ShiftDataTable(global::System.Data.DataTable table) {
                this.TableName = table.TableName;
                if ((table.CaseSensitive != table.DataSet.CaseSensitive)) {
                    this.CaseSensitive = table.CaseSensitive;
                }
                if ((table.Locale.ToString() != table.DataSet.Locale.ToString())) {
                    this.Locale = table.Locale;
                }
                if ((table.Namespace != table.DataSet.Namespace)) {
                    this.Namespace = table.Namespace;
                }
                this.Prefix = table.Prefix;
                this.MinimumCapacity = table.MinimumCapacity;
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            protected Ref_ShiftDataTable(global::System.Runtime.Serialization.SerializationInfo info, global::System.Runtime.Serialization.StreamingContext context) : 
                    base(info, context) {
                this.InitVars();
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public global::System.Data.DataColumn ShKeyColumn {
                get {
                    return this.columnShKey;
                }
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public global::System.Data.DataColumn ShiftDescriptionColumn {
                get {
                    return this.columnShiftDescription;
                }
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public global::System.Data.DataColumn ShiftAbbreviationColumn {
                get {
                    return this.columnShiftAbbreviation;
                }
            }
            
            public event Ref_ShiftRowChangeEventHandler Ref_ShiftRowChanging;
            
            public event Ref_ShiftRowChangeEventHandler Ref_ShiftRowChanged;
            
            public event Ref_ShiftRowChangeEventHandler Ref_ShiftRowDeleting;
            
            public event Ref_ShiftRowChangeEventHandler Ref_ShiftRowDeleted;
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public virtual global::System.Collections.IEnumerator GetEnumerator() {
                return this.Rows.GetEnumerator();
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public override global::System.Data.DataTable Clone() {
                Ref_ShiftDataTable cln = ((Ref_ShiftDataTable)(base.Clone()));
                cln.InitVars();
                return cln;
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            protected override global::System.Data.DataTable CreateInstance() {
                return new Ref_ShiftDataTable();
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            internal void InitVars() {
                this.columnShKey = base.Columns["ShKey"];
                this.columnShiftDescription = base.Columns["ShiftDescription"];
                this.columnShiftAbbreviation = base.Columns["ShiftAbbreviation"];
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            private void InitClass() {
                this.columnShKey = new global::System.Data.DataColumn("ShKey", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnShKey);
                this.columnShiftDescription = new global::System.Data.DataColumn("ShiftDescription", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnShiftDescription);
                this.columnShiftAbbreviation = new global::System.Data.DataColumn("ShiftAbbreviation", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnShiftAbbreviation);
                this.Constraints.Add(new global::System.Data.UniqueConstraint("Constraint1", new global::System.Data.DataColumn[] {
                                this.columnShKey}, true));
                this.columnShKey.AllowDBNull = false;
                this.columnShKey.Unique = true;
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            protected override global::System.Data.DataRow NewRowFromBuilder(global::System.Data.DataRowBuilder builder) {
                return new Ref_ShiftRow(builder);
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            protected override global::System.Type GetRowType() {
                return typeof(Ref_ShiftRow);
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            protected override void OnRowChanged(global::System.Data.DataRowChangeEventArgs e) {
                base.OnRowChanged(e);
                if ((this.Ref_ShiftRowChanged != null)) {
                    this.Ref_ShiftRowChanged(this, new Ref_ShiftRowChangeEvent(((Ref_ShiftRow)(e.Row)), e.Action));
                }
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            protected override void OnRowChanging(global::System.Data.DataRowChangeEventArgs e) {
                base.OnRowChanging(e);
                if ((this.Ref_ShiftRowChanging != null)) {
                    this.Ref_ShiftRowChanging(this, new Ref_ShiftRowChangeEvent(((Ref_ShiftRow)(e.Row)), e.Action));
                }
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            protected override void OnRowDeleted(global::System.Data.DataRowChangeEventArgs e) {
                base.OnRowDeleted(e);
                if ((this.Ref_ShiftRowDeleted != null)) {
                    this.Ref_ShiftRowDeleted(this, new Ref_ShiftRowChangeEvent(((Ref_ShiftRow)(e.Row)), e.Action));
                }
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            protected override void OnRowDeleting(global::System.Data.DataRowChangeEventArgs e) {
                base.OnRowDeleting(e);
                if ((this.Ref_ShiftRowDeleting != null)) {
                    this.Ref_ShiftRowDeleting(this, new Ref_ShiftRowChangeEvent(((Ref_ShiftRow)(e.Row)), e.Action));
                }
            }
            
        }
        
        /// <summary>
        ///Represents the strongly named DataTable class.
        ///</summary>
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "2.0.0.0")]
        [global::System.Serializable()]
        public partial class Ref_PrimaryEquipmentDataTable : global::System.Data.DataTable, global::System.Collections.IEnumerable {
            
            private global::System.Data.DataColumn columnEquipmentCode;
            
            private global::System.Data.DataColumn columnEquipmentDescription;
            
            private global::System.Data.DataColumn columnEquipmentAbbreviation;
            
            private global::System.Data.DataColumn columnModel;
            
            private global::System.Data.DataColumn columnModelDescription;
            
            private global::System.Data.DataColumn columnFunctionCode;
            
            private global::System.Data.DataColumn columnFunctionDescription;
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public Ref_PrimaryEquipmentDataTable() {
                this.TableName = "Ref_PrimaryEquipment";
                this.BeginInit();
                this.InitClass();
                this.EndInit();
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            internal Ref_PrimaryEquipmentDataTable(global::System.Data.DataTable table) {
                this.TableName = table.TableName;
                if ((table.CaseSensitive != table.DataSet.CaseSensitive)) {
                    this.CaseSensitive = table.CaseSensitive;
                }
                if ((table.Locale.ToString() != table.DataSet.Locale.ToString())) {
                    this.Locale = table.Locale;
                }
                if ((table.Namespace != table.DataSet.Namespace)) {
                    this.Namespace = table.Namespace;
                }
                this.Prefix = table.Prefix;
                this.MinimumCapacity = table.MinimumCapacity;
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            protected Ref_PrimaryEquipmentDataTable(global::System.Runtime.Serialization.SerializationInfo info, global::System.Runtime.Serialization.StreamingContext context) : 
                    base(info, context) {
                this.InitVars();
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public global::System.Data.DataColumn EquipmentCodeColumn {
                get {
                    return this.columnEquipmentCode;
                }
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public global::System.Data.DataColumn EquipmentDescriptionColumn {
                get {
                    return this.columnEquipmentDescription;
                }
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public global::System.Data.DataColumn EquipmentAbbreviationColumn {
                get {
                    return this.columnEquipmentAbbreviation;
                }
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public global::System.Data.DataColumn ModelColumn {
                get {
                    return this.columnModel;
                }
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public global::System.Data.DataColumn ModelDescriptionColumn {
                get {
                    return this.columnModelDescription;
                }
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public global::System.Data.DataColumn FunctionCodeColumn {
                get {
                    return this.columnFunctionCode;
                }
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public global::System.Data.DataColumn FunctionDescriptionColumn {
                get {
                    return this.columnFunctionDescription;
                }
            }
            
            public event Ref_PrimaryEquipmentRowChangeEventHandler Ref_PrimaryEquipmentRowChanging;
            
            public event Ref_PrimaryEquipmentRowChangeEventHandler Ref_PrimaryEquipmentRowChanged;
            
            public event Ref_PrimaryEquipmentRowChangeEventHandler Ref_PrimaryEquipmentRowDeleting;
            
            public event Ref_PrimaryEquipmentRowChangeEventHandler Ref_PrimaryEquipmentRowDeleted;
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public virtual global::System.Collections.IEnumerator GetEnumerator() {
                return this.Rows.GetEnumerator();
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public override global::System.Data.DataTable Clone() {
                Ref_PrimaryEquipmentDataTable cln = ((Ref_PrimaryEquipmentDataTable)(base.Clone()));
                cln.InitVars();
                return cln;
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            protected override global::System.Data.DataTable CreateInstance() {
                return new Ref_PrimaryEquipmentDataTable();
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            internal void InitVars() {
                this.columnEquipmentCode = base.Columns["EquipmentCode"];
                this.columnEquipmentDescription = base.Columns["EquipmentDescription"];
                this.columnEquipmentAbbreviation = base.Columns["EquipmentAbbreviation"];
                this.columnModel = base.Columns["Model"];
                this.columnModelDescription = base.Columns["ModelDescription"];
                this.columnFunctionCode = base.Columns["FunctionCode"];
                this.columnFunctionDescription = base.Columns["FunctionDescription"];
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            private void InitClass() {
                this.columnEquipmentCode = new global::System.Data.DataColumn("EquipmentCode", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnEquipmentCode);
                this.columnEquipmentDescription = new global::System.Data.DataColumn("EquipmentDescription", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnEquipmentDescription);
                this.columnEquipmentAbbreviation = new global::System.Data.DataColumn("EquipmentAbbreviation", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnEquipmentAbbreviation);
                this.columnModel = new global::System.Data.DataColumn("Model", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnModel);
                this.columnModelDescription = new global::System.Data.DataColumn("ModelDescription", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnModelDescription);
                this.columnFunctionCode = new global::System.Data.DataColumn("FunctionCode", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnFunctionCode);
                this.columnFunctionDescription = new global::System.Data.DataColumn("FunctionDescription", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnFunctionDescription);
                this.Constraints.Add(new global::System.Data.UniqueConstraint("Constraint1", new global::System.Data.DataColumn[] {
                                this.columnEquipmentCode}, true));
                this.columnEquipmentCode.AllowDBNull = false;
                this.columnEquipmentCode.Unique = true;
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            protected override global::System.Data.DataRow NewRowFromBuilder(global::System.Data.DataRowBuilder builder) {
                return new Ref_PrimaryEquipmentRow(builder);
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            protected override global::System.Type GetRowType() {
                return typeof(Ref_PrimaryEquipmentRow);
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            protected override void OnRowChanged(global::System.Data.DataRowChangeEventArgs e) {
                base.OnRowChanged(e);
                if ((this.Ref_PrimaryEquipmentRowChanged != null)) {
                    this.Ref_PrimaryEquipmentRowChanged(this, new Ref_PrimaryEquipmentRowChangeEvent(((Ref_PrimaryEquipmentRow)(e.Row)), e.Action));
                }
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            protected override void OnRowChanging(global::System.Data.DataRowChangeEventArgs e) {
                base.OnRowChanging(e);
                if ((this.Ref_PrimaryEquipmentRowChanging != null)) {
                    this.Ref_PrimaryEquipmentRowChanging(this, new Ref_PrimaryEquipmentRowChangeEvent(((Ref_PrimaryEquipmentRow)(e.Row)), e.Action));
                }
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            protected override void OnRowDeleted(global::System.Data.DataRowChangeEventArgs e) {
                base.OnRowDeleted(e);
                if ((this.Ref_PrimaryEquipmentRowDeleted != null)) {
                    this.Ref_PrimaryEquipmentRowDeleted(this, new Ref_PrimaryEquipmentRowChangeEvent(((Ref_PrimaryEquipmentRow)(e.Row)), e.Action));
                }
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            protected override void OnRowDeleting(global::System.Data.DataRowChangeEventArgs e) {
                base.OnRowDeleting(e);
                if ((this.Ref_PrimaryEquipmentRowDeleting != null)) {
                    this.Ref_PrimaryEquipmentRowDeleting(this, new Ref_PrimaryEquipmentRowChangeEvent(((Ref_PrimaryEquipmentRow)(e.Row)), e.Action));
                }
            }
            
        }
        
        /// <summary>
        ///Represents the strongly named DataTable class.
        ///</summary>
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "2.0.0.0")]
        [global::System.Serializable()]
        public partial class Ref_PrimaryOperatorRoleDataTable : global::System.Data.DataTable, global::System.Collections.IEnumerable {
            
            private global::System.Data.DataColumn columnRoleCode;
            
            private global::System.Data.DataColumn columnRoleDescription;
            
            private global::System.Data.DataColumn columnRoleAbbreviation;
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public Ref_PrimaryOperatorRoleDataTable() {
                this.TableName = "Ref_PrimaryOperatorRole";
                this.BeginInit();
                this.InitClass();
                this.EndInit();
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            internal Ref_PrimaryOperatorRoleDataTable(global::System.Data.DataTable table) {
                this.TableName = table.TableName;
                if ((table.CaseSensitive != table.DataSet.CaseSensitive)) {
                    this.CaseSensitive = table.CaseSensitive;
                }
                if ((table.Locale.ToString() != table.DataSet.Locale.ToString())) {
                    this.Locale = table.Locale;
                }
                if ((table.Namespace != table.DataSet.Namespace)) {
                    this.Namespace = table.Namespace;
                }
                this.Prefix = table.Prefix;
                this.MinimumCapacity = table.MinimumCapacity;
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            protected Ref_PrimaryOperatorRoleDataTable(global::System.Runtime.Serialization.SerializationInfo info, global::System.Runtime.Serialization.StreamingContext context) : 
                    base(info, context) {
                this.InitVars();
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public global::System.Data.DataColumn RoleCodeColumn {
                get {
                    return this.columnRoleCode;
                }
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public global::System.Data.DataColumn RoleDescriptionColumn {
                get {
                    return this.columnRoleDescription;
                }
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public global::System.Data.DataColumn RoleAbbreviationColumn {
                get {
                    return this.columnRoleAbbreviation;
                }
            }
            
            public event Ref_PrimaryOperatorRoleRowChangeEventHandler Ref_PrimaryOperatorRoleRowChanging;
            
            public event Ref_PrimaryOperatorRoleRowChangeEventHandler Ref_PrimaryOperatorRoleRowChanged;
            
            public event Ref_PrimaryOperatorRoleRowChangeEventHandler Ref_PrimaryOperatorRoleRowDeleting;
            
            public event Ref_PrimaryOperatorRoleRowChangeEventHandler Ref_PrimaryOperatorRoleRowDeleted;
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public virtual global::System.Collections.IEnumerator GetEnumerator() {
                return this.Rows.GetEnumerator();
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public override global::System.Data.DataTable Clone() {
                Ref_PrimaryOperatorRoleDataTable cln = ((Ref_PrimaryOperatorRoleDataTable)(base.Clone()));
                cln.InitVars();
                return cln;
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            protected override global::System.Data.DataTable CreateInstance() {
                return new Ref_PrimaryOperatorRoleDataTable();
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            internal void InitVars() {
                this.columnRoleCode = base.Columns["RoleCode"];
                this.columnRoleDescription = base.Columns["RoleDescription"];
                this.columnRoleAbbreviation = base.Columns["RoleAbbreviation"];
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            private void InitClass() {
                this.columnRoleCode = new global::System.Data.DataColumn("RoleCode", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnRoleCode);
                this.columnRoleDescription = new global::System.Data.DataColumn("RoleDescription", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnRoleDescription);
                this.columnRoleAbbreviation = new global::System.Data.DataColumn("RoleAbbreviation", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnRoleAbbreviation);
                this.Constraints.Add(new global::System.Data.UniqueConstraint("Constraint1", new global::System.Data.DataColumn[] {
                                this.columnRoleCode}, true));
                this.columnRoleCode.AllowDBNull = false;
                this.columnRoleCode.Unique = true;
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            protected override global::System.Data.DataRow NewRowFromBuilder(global::System.Data.DataRowBuilder builder) {
                return new Ref_PrimaryOperatorRoleRow(builder);
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            protected override global::System.Type GetRowType() {
                return typeof(Ref_PrimaryOperatorRoleRow);
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            protected override void OnRowChanged(global::System.Data.DataRowChangeEventArgs e) {
                base.OnRowChanged(e);
                if ((this.Ref_PrimaryOperatorRoleRowChanged != null)) {
                    this.Ref_PrimaryOperatorRoleRowChanged(this, new Ref_PrimaryOperatorRoleRowChangeEvent(((Ref_PrimaryOperatorRoleRow)(e.Row)), e.Action));
                }
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            protected override void OnRowChanging(global::System.Data.DataRowChangeEventArgs e) {
                base.OnRowChanging(e);
                if ((this.Ref_PrimaryOperatorRoleRowChanging != null)) {
                    this.Ref_PrimaryOperatorRoleRowChanging(this, new Ref_PrimaryOperatorRoleRowChangeEvent(((Ref_PrimaryOperatorRoleRow)(e.Row)), e.Action));
                }
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            protected override void OnRowDeleted(global::System.Data.DataRowChangeEventArgs e) {
                base.OnRowDeleted(e);
                if ((this.Ref_PrimaryOperatorRoleRowDeleted != null)) {
                    this.Ref_PrimaryOperatorRoleRowDeleted(this, new Ref_PrimaryOperatorRoleRowChangeEvent(((Ref_PrimaryOperatorRoleRow)(e.Row)), e.Action));
                }
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            protected override void OnRowDeleting(global::System.Data.DataRowChangeEventArgs e) {
                base.OnRowDeleting(e);
                if ((this.Ref_PrimaryOperatorRoleRowDeleting != null)) {
                    this.Ref_PrimaryOperatorRoleRowDeleting(this, new Ref_PrimaryOperatorRoleRowChangeEvent(((Ref_PrimaryOperatorRoleRow)(e.Row)), e.Action));
                }
            }
            
        }
        
        /// <summary>
        ///Represents the strongly named DataTable class.
        ///</summary>
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "2.0.0.0")]
        [global::System.Serializable()]
        public partial class Ref_SecondaryOperatorDataTable : global::System.Data.DataTable, global::System.Collections.IEnumerable {
            
            private global::System.Data.DataColumn columnOperatorCode;
            
            private global::System.Data.DataColumn columnOperatorDescription;
            
            private global::System.Data.DataColumn columnOperatorAbbreviation;
            
            private global::System.Data.DataColumn columnCrew;
            
            private global::System.Data.DataColumn columnCrewDescription;
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public Ref_SecondaryOperatorDataTable() {
                this.TableName = "Ref_SecondaryOperator";
                this.BeginInit();
                this.InitClass();
                this.EndInit();
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            internal Ref_SecondaryOperatorDataTable(global::System.Data.DataTable table) {
                this.TableName = table.TableName;
                if ((table.CaseSensitive != table.DataSet.CaseSensitive)) {
                    this.CaseSensitive = table.CaseSensitive;
                }
                if ((table.Locale.ToString() != table.DataSet.Locale.ToString())) {
                    this.Locale = table.Locale;
                }
                if ((table.Namespace != table.DataSet.Namespace)) {
                    this.Namespace = table.Namespace;
                }
                this.Prefix = table.Prefix;
                this.MinimumCapacity = table.MinimumCapacity;
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            protected Ref_SecondaryOperatorDataTable(global::System.Runtime.Serialization.SerializationInfo info, global::System.Runtime.Serialization.StreamingContext context) : 
                    base(info, context) {
                this.InitVars();
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public global::System.Data.DataColumn OperatorCodeColumn {
                get {
                    return this.columnOperatorCode;
                }
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public global::System.Data.DataColumn OperatorDescriptionColumn {
                get {
                    return this.columnOperatorDescription;
                }
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public global::System.Data.DataColumn OperatorAbbreviationColumn {
                get {
                    return this.columnOperatorAbbreviation;
                }
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public global::System.Data.DataColumn CrewColumn {
                get {
                    return this.columnCrew;
                }
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public global::System.Data.DataColumn CrewDescriptionColumn {
                get {
                    return this.columnCrewDescription;
                }
            }
            
            public event Ref_SecondaryOperatorRowChangeEventHandler Ref_SecondaryOperatorRowChanging;
            
            public event Ref_SecondaryOperatorRowChangeEventHandler Ref_SecondaryOperatorRowChanged;
            
            public event Ref_SecondaryOperatorRowChangeEventHandler Ref_SecondaryOperatorRowDeleting;
            
            public event Ref_SecondaryOperatorRowChangeEventHandler Ref_SecondaryOperatorRowDeleted;
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public virtual global::System.Collections.IEnumerator GetEnumerator() {
                return this.Rows.GetEnumerator();
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public override global::System.Data.DataTable Clone() {
                Ref_SecondaryOperatorDataTable cln = ((Ref_SecondaryOperatorDataTable)(base.Clone()));
                cln.InitVars();
                return cln;
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            protected override global::System.Data.DataTable CreateInstance() {
                return new Ref_SecondaryOperatorDataTable();
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            internal void InitVars() {
                this.columnOperatorCode = base.Columns["OperatorCode"];
                this.columnOperatorDescription = base.Columns["OperatorDescription"];
                this.columnOperatorAbbreviation = base.Columns["OperatorAbbreviation"];
                this.columnCrew = base.Columns["Crew"];
                this.columnCrewDescription = base.Columns["CrewDescription"];
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            private void InitClass() {
                this.columnOperatorCode = new global::System.Data.DataColumn("OperatorCode", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnOperatorCode);
                this.columnOperatorDescription = new global::System.Data.DataColumn("OperatorDescription", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnOperatorDescription);
                this.columnOperatorAbbreviation = new global::System.Data.DataColumn("OperatorAbbreviation", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnOperatorAbbreviation);
                this.columnCrew = new global::System.Data.DataColumn("Crew", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnCrew);
                this.columnCrewDescription = new global::System.Data.DataColumn("CrewDescription", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnCrewDescription);
                this.Constraints.Add(new global::System.Data.UniqueConstraint("Constraint1", new global::System.Data.DataColumn[] {
                                this.columnOperatorCode}, true));
                this.columnOperatorCode.AllowDBNull = false;
                this.columnOperatorCode.Unique = true;
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            protected override global::System.Data.DataRow NewRowFromBuilder(global::System.Data.DataRowBuilder builder) {
                return new Ref_SecondaryOperatorRow(builder);
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            protected override global::System.Type GetRowType() {
                return typeof(Ref_SecondaryOperatorRow);
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            protected override void OnRowChanged(global::System.Data.DataRowChangeEventArgs e) {
                base.OnRowChanged(e);
                if ((this.Ref_SecondaryOperatorRowChanged != null)) {
                    this.Ref_SecondaryOperatorRowChanged(this, new Ref_SecondaryOperatorRowChangeEvent(((Ref_SecondaryOperatorRow)(e.Row)), e.Action));
                }
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            protected override void OnRowChanging(global::System.Data.DataRowChangeEventArgs e) {
                base.OnRowChanging(e);
                if ((this.Ref_SecondaryOperatorRowChanging != null)) {
                    this.Ref_SecondaryOperatorRowChanging(this, new Ref_SecondaryOperatorRowChangeEvent(((Ref_SecondaryOperatorRow)(e.Row)), e.Action));
                }
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            protected override void OnRowDeleted(global::System.Data.DataRowChangeEventArgs e) {
                base.OnRowDeleted(e);
                if ((this.Ref_SecondaryOperatorRowDeleted != null)) {
                    this.Ref_SecondaryOperatorRowDeleted(this, new Ref_SecondaryOperatorRowChangeEvent(((Ref_SecondaryOperatorRow)(e.Row)), e.Action));
                }
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            protected override void OnRowDeleting(global::System.Data.DataRowChangeEventArgs e) {
                base.OnRowDeleting(e);
                if ((this.Ref_SecondaryOperatorRowDeleting != null)) {
                    this.Ref_SecondaryOperatorRowDeleting(this, new Ref_SecondaryOperatorRowChangeEvent(((Ref_SecondaryOperatorRow)(e.Row)), e.Action));
                }
            }
            
        }
        
        /// <summary>
        ///Represents the strongly named DataTable class.
        ///</summary>
        [global::System.Serializable()]
        public partial class Ref_MovementCodeDataTable : global::System.Data.DataTable, global::System.Collections.IEnumerable {
            
            private global::System.Data.DataColumn columnMeasureCode;
            
            private global::System.Data.DataColumn columnMeasureDescription;
            
            private global::System.Data.DataColumn columnMeasureAbbreviation;
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public Ref_MovementCodeDataTable() {
                this.TableName = "Ref_MovementCode";
                this.BeginInit();
                this.InitClass();
                this.EndInit();
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            internal Ref_MovementCodeDataTable(global::System.Data.DataTable table) {
                this.TableName = table.TableName;
                if ((table.CaseSensitive != table.DataSet.CaseSensitive)) {
                    this.CaseSensitive = table.CaseSensitive;
                }
                if ((table.Locale.ToString() != table.DataSet.Locale.ToString())) {
                    this.Locale = table.Locale;
                }
                if ((table.Namespace != table.DataSet.Namespace)) {
                    this.Namespace = table.Namespace;
                }
                this.Prefix = table.Prefix;
                this.MinimumCapacity = table.MinimumCapacity;
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            protected Ref_MovementCodeDataTable(global::System.Runtime.Serialization.SerializationInfo info, global::System.Runtime.Serialization.StreamingContext context) : 
                    base(info, context) {
                this.InitVars();
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public global::System.Data.DataColumn MeasureCodeColumn {
                get {
                    return this.columnMeasureCode;
                }
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public global::System.Data.DataColumn MeasureDescriptionColumn {
                get {
                    return this.columnMeasureDescription;
                }
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public global::System.Data.DataColumn MeasureAbbreviationColumn {
                get {
                    return this.columnMeasureAbbreviation;
                }
            }
            
            public event Ref_MovementCodeRowChangeEventHandler fb;
            
            public event Ref_MovementCodeRowChangeEventHandler fc;
            
            public event Ref_MovementCodeRowChangeEventHandler fd;
            
            public event Ref_MovementCodeRowChangeEventHandler fe;
            
        }
        
        /// <summary>
        ///Represents strongly named DataRow class.
        ///</summary>
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "2.0.0.0")]
        public class Ref_MovementCodeRow : global::System.Data.DataRow {
            
            private Ref_MovementCodeDataTable tableRef_MovementCode;
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            internal Ref_MovementCodeRow(global::System.Data.DataRowBuilder rb) : 
                    base(rb) {
                this.tableRef_MovementCode = ((Ref_MovementCodeDataTable)(this.Table));
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public string MeasureCode {
                get {
                    return ((string)(this[this.tableRef_MovementCode.MeasureCodeColumn]));
                }
                set {
                    this[this.tableRef_MovementCode.MeasureCodeColumn] = value;
                }
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public string MeasureDescription {
                get {
                    try {
                        return ((string)(this[this.tableRef_MovementCode.MeasureDescriptionColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'MeasureDescription\' in table \'Ref_MovementCode\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableRef_MovementCode.MeasureDescriptionColumn] = value;
                }
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public string MeasureAbbreviation {
                get {
                    try {
                        return ((string)(this[this.tableRef_MovementCode.MeasureAbbreviationColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'MeasureAbbreviation\' in table \'Ref_MovementCode\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableRef_MovementCode.MeasureAbbreviationColumn] = value;
                }
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public bool IsMeasureDescriptionNull() {
                return this.IsNull(this.tableRef_MovementCode.MeasureDescriptionColumn);
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public void SetMeasureDescriptionNull() {
                this[this.tableRef_MovementCode.MeasureDescriptionColumn] = global::System.Convert.DBNull;
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public bool IsMeasureAbbreviationNull() {
                return this.IsNull(this.tableRef_MovementCode.MeasureAbbreviationColumn);
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public void SetMeasureAbbreviationNull() {
                this[this.tableRef_MovementCode.MeasureAbbreviationColumn] = global::System.Convert.DBNull;
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public MovementDumpedByMeRow[] GetMovementDumpedByMeRows() {
                if ((this.Table.ChildRelations["Ref_MovementCode_MovementDumpedByMe"] == null)) {
                    return new MovementDumpedByMeRow[0];
                }
                else {
                    return ((MovementDumpedByMeRow[])(base.GetChildRows(this.Table.ChildRelations["Ref_MovementCode_MovementDumpedByMe"])));
                }
            }
            
        }
        
        /// <summary>
        ///Represents strongly named DataRow class.
        ///</summary>
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "2.0.0.0")]
        public class Ref_SecondaryOperatorRow : global::System.Data.DataRow {
            
            private Ref_SecondaryOperatorDataTable tableRef_SecondaryOperator;
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            internal Ref_SecondaryOperatorRow(global::System.Data.DataRowBuilder rb) : 
                    base(rb) {
                this.tableRef_SecondaryOperator = ((Ref_SecondaryOperatorDataTable)(this.Table));
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public string OperatorCode {
                get {
                    return ((string)(this[this.tableRef_SecondaryOperator.OperatorCodeColumn]));
                }
                set {
                    this[this.tableRef_SecondaryOperator.OperatorCodeColumn] = value;
                }
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public string OperatorDescription {
                get {
                    try {
                        return ((string)(this[this.tableRef_SecondaryOperator.OperatorDescriptionColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'OperatorDescription\' in table \'Ref_SecondaryOperator\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableRef_SecondaryOperator.OperatorDescriptionColumn] = value;
                }
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public string OperatorAbbreviation {
                get {
                    try {
                        return ((string)(this[this.tableRef_SecondaryOperator.OperatorAbbreviationColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'OperatorAbbreviation\' in table \'Ref_SecondaryOperator\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableRef_SecondaryOperator.OperatorAbbreviationColumn] = value;
                }
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public string Crew {
                get {
                    try {
                        return ((string)(this[this.tableRef_SecondaryOperator.CrewColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'Crew\' in table \'Ref_SecondaryOperator\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableRef_SecondaryOperator.CrewColumn] = value;
                }
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public string CrewDescription {
                get {
                    try {
                        return ((string)(this[this.tableRef_SecondaryOperator.CrewDescriptionColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'CrewDescription\' in table \'Ref_SecondaryOperator\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableRef_SecondaryOperator.CrewDescriptionColumn] = value;
                }
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public bool IsOperatorDescriptionNull() {
                return this.IsNull(this.tableRef_SecondaryOperator.OperatorDescriptionColumn);
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public void SetOperatorDescriptionNull() {
                this[this.tableRef_SecondaryOperator.OperatorDescriptionColumn] = global::System.Convert.DBNull;
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public bool IsOperatorAbbreviationNull() {
                return this.IsNull(this.tableRef_SecondaryOperator.OperatorAbbreviationColumn);
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public void SetOperatorAbbreviationNull() {
                this[this.tableRef_SecondaryOperator.OperatorAbbreviationColumn] = global::System.Convert.DBNull;
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public bool IsCrewNull() {
                return this.IsNull(this.tableRef_SecondaryOperator.CrewColumn);
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public void SetCrewNull() {
                this[this.tableRef_SecondaryOperator.CrewColumn] = global::System.Convert.DBNull;
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public bool IsCrewDescriptionNull() {
                return this.IsNull(this.tableRef_SecondaryOperator.CrewDescriptionColumn);
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public void SetCrewDescriptionNull() {
                this[this.tableRef_SecondaryOperator.CrewDescriptionColumn] = global::System.Convert.DBNull;
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public SecondaryOperatorRow[] GetSecondaryOperatorRows() {
                if ((this.Table.ChildRelations["Ref_SecondaryOperator_SecondaryOperator"] == null)) {
                    return new SecondaryOperatorRow[0];
                }
                else {
                    return ((SecondaryOperatorRow[])(base.GetChildRows(this.Table.ChildRelations["Ref_SecondaryOperator_SecondaryOperator"])));
                }
            }
            
        }
        
        /// <summary>
        ///Represents strongly named DataRow class.
        ///</summary>
        public partial class Ref_PrimaryOperatorRoleRow : global::System.Data.DataRow {
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            internal Ref_PrimaryOperatorRoleRow(global::System.Data.DataRowBuilder rb) : 
                    base(rb) {
                this.tableRef_PrimaryOperatorRole = ((Ref_PrimaryOperatorRoleDataTable)(this.Table));
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public string RoleCode {
                get {
                    return ((string)(this[this.tableRef_PrimaryOperatorRole.RoleCodeColumn]));
                }
                set {
                    this[this.tableRef_PrimaryOperatorRole.RoleCodeColumn] = value;
                }
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public string RoleDescription {
                get {
                    try {
                        return ((string)(this[this.tableRef_PrimaryOperatorRole.RoleDescriptionColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'RoleDescription\' in table \'Ref_PrimaryOperatorRole\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableRef_PrimaryOperatorRole.RoleDescriptionColumn] = value;
                }
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public string RoleAbbreviation {
                get {
                    try {
                        return ((string)(this[this.tableRef_PrimaryOperatorRole.RoleAbbreviationColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'RoleAbbreviation\' in table \'Ref_PrimaryOperatorRole\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableRef_PrimaryOperatorRole.RoleAbbreviationColumn] = value;
                }
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public bool IsRoleDescriptionNull() {
                return this.IsNull(this.tableRef_PrimaryOperatorRole.RoleDescriptionColumn);
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public void SetRoleDescriptionNull() {
                this[this.tableRef_PrimaryOperatorRole.RoleDescriptionColumn] = global::System.Convert.DBNull;
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public bool IsRoleAbbreviationNull() {
                return this.IsNull(this.tableRef_PrimaryOperatorRole.RoleAbbreviationColumn);
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public void SetRoleAbbreviationNull() {
                this[this.tableRef_PrimaryOperatorRole.RoleAbbreviationColumn] = global::System.Convert.DBNull;
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public PrimaryOperatorRoleRow[] GetPrimaryOperatorRoleRows() {
                if ((this.Table.ChildRelations["OperatorRole_PrimaryOperatorRole"] == null)) {
                    return new PrimaryOperatorRoleRow[0];
                }
                else {
                    return ((PrimaryOperatorRoleRow[])(base.GetChildRows(this.Table.ChildRelations["OperatorRole_PrimaryOperatorRole"])));
                }
            }
            
        }
        
        /// <summary>
        ///Row event argument class
        ///</summary>
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "2.0.0.0")]
        public class TransactionRowChangeEvent : global::System.EventArgs {
            
            private TransactionRow eventRow;
            
            private global::System.Data.DataRowAction eventAction;
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public TransactionRowChangeEvent(TransactionRow row, global::System.Data.DataRowAction action) {
                this.eventRow = row;
                this.eventAction = action;
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public TransactionRow Row {
                get {
                    return this.eventRow;
                }
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public global::System.Data.DataRowAction Action {
                get {
                    return this.eventAction;
                }
            }
        }
        
        /// <summary>
        ///Row event argument class
        ///</summary>
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "2.0.0.0")]
        public class MeasureRowChangeEvent : global::System.EventArgs {
            
            private MeasureRow eventRow;
            
            private global::System.Data.DataRowAction eventAction;
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public MeasureRowChangeEvent(MeasureRow row, global::System.Data.DataRowAction action) {
                this.eventRow = row;
                this.eventAction = action;
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public MeasureRow Row {
                get {
                    return this.eventRow;
                }
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public global::System.Data.DataRowAction Action {
                get {
                    return this.eventAction;
                }
            }
        }
        
        /// <summary>
        ///Row event argument class
        ///</summary>
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "2.0.0.0")]
        public class AttributeRowChangeEvent : global::System.EventArgs {
            
            private AttributeRow eventRow;
            
            private global::System.Data.DataRowAction eventAction;
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public AttributeRowChangeEvent(AttributeRow row, global::System.Data.DataRowAction action) {
                this.eventRow = row;
                this.eventAction = action;
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public AttributeRow Row {
                get {
                    return this.eventRow;
                }
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public global::System.Data.DataRowAction Action {
                get {
                    return this.eventAction;
                }
            }
        }
        
        /// <summary>
        ///Row event argument class
        ///</summary>
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "2.0.0.0")]
        public class MovementDumpedByMeRowChangeEvent : global::System.EventArgs {
            
            private MovementDumpedByMeRow eventRow;
            
            private global::System.Data.DataRowAction eventAction;
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public MovementDumpedByMeRowChangeEvent(MovementDumpedByMeRow row, global::System.Data.DataRowAction action) {
                this.eventRow = row;
                this.eventAction = action;
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public MovementDumpedByMeRow Row {
                get {
                    return this.eventRow;
                }
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public global::System.Data.DataRowAction Action {
                get {
                    return this.eventAction;
                }
            }
        }
        
        /// <summary>
        ///Row event argument class
        ///</summary>
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "2.0.0.0")]
        public class SecondaryOperatorRowChangeEvent : global::System.EventArgs {
            
            private SecondaryOperatorRow eventRow;
            
            private global::System.Data.DataRowAction eventAction;
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public SecondaryOperatorRowChangeEvent(SecondaryOperatorRow row, global::System.Data.DataRowAction action) {
                this.eventRow = row;
                this.eventAction = action;
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public SecondaryOperatorRow Row {
                get {
                    return this.eventRow;
                }
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public global::System.Data.DataRowAction Action {
                get {
                    return this.eventAction;
                }
            }
        }
        
        /// <summary>
        ///Row event argument class
        ///</summary>
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "2.0.0.0")]
        public class CycleStateRowChangeEvent : global::System.EventArgs {
            
            private CycleStateRow eventRow;
            
            private global::System.Data.DataRowAction eventAction;
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public CycleStateRowChangeEvent(CycleStateRow row, global::System.Data.DataRowAction action) {
                this.eventRow = row;
                this.eventAction = action;
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public CycleStateRow Row {
                get {
                    return this.eventRow;
                }
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public global::System.Data.DataRowAction Action {
                get {
                    return this.eventAction;
                }
            }
        }
        
        /// <summary>
        ///Row event argument class
        ///</summary>
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "2.0.0.0")]
        public class PrimaryOperatorRoleRowChangeEvent : global::System.EventArgs {
            
            private PrimaryOperatorRoleRow eventRow;
            
            private global::System.Data.DataRowAction eventAction;
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public PrimaryOperatorRoleRowChangeEvent(PrimaryOperatorRoleRow row, global::System.Data.DataRowAction action) {
                this.eventRow = row;
                this.eventAction = action;
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public PrimaryOperatorRoleRow Row {
                get {
                    return this.eventRow;
                }
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public global::System.Data.DataRowAction Action {
                get {
                    return this.eventAction;
                }
            }
        }
        
        /// <summary>
        ///Row event argument class
        ///</summary>
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "2.0.0.0")]
        public class Ref_EquipmentRowChangeEvent : global::System.EventArgs {
            
            private Ref_EquipmentRow eventRow;
            
            private global::System.Data.DataRowAction eventAction;
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public Ref_EquipmentRowChangeEvent(Ref_EquipmentRow row, global::System.Data.DataRowAction action) {
                this.eventRow = row;
                this.eventAction = action;
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public Ref_EquipmentRow Row {
                get {
                    return this.eventRow;
                }
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public global::System.Data.DataRowAction Action {
                get {
                    return this.eventAction;
                }
            }
        }
        
        /// <summary>
        ///Row event argument class
        ///</summary>
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "2.0.0.0")]
        public class Ref_StatusRowChangeEvent : global::System.EventArgs {
            
            private Ref_StatusRow eventRow;
            
            private global::System.Data.DataRowAction eventAction;
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public Ref_StatusRowChangeEvent(Ref_StatusRow row, global::System.Data.DataRowAction action) {
                this.eventRow = row;
                this.eventAction = action;
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public Ref_StatusRow Row {
                get {
                    return this.eventRow;
                }
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public global::System.Data.DataRowAction Action {
                get {
                    return this.eventAction;
                }
            }
        }
        
        /// <summary>
        ///Row event argument class
        ///</summary>
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "2.0.0.0")]
        public class Ref_LocationRowChangeEvent : global::System.EventArgs {
            
            private Ref_LocationRow eventRow;
            
            private global::System.Data.DataRowAction eventAction;
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public Ref_LocationRowChangeEvent(Ref_LocationRow row, global::System.Data.DataRowAction action) {
                this.eventRow = row;
                this.eventAction = action;
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public Ref_LocationRow Row {
                get {
                    return this.eventRow;
                }
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public global::System.Data.DataRowAction Action {
                get {
                    return this.eventAction;
                }
            }
        }
        
        /// <summary>
        ///Row event argument class
        ///</summary>
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "2.0.0.0")]
        public class Ref_MaterialRowChangeEvent : global::System.EventArgs {
            
            private Ref_MaterialRow eventRow;
            
            private global::System.Data.DataRowAction eventAction;
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public Ref_MaterialRowChangeEvent(Ref_MaterialRow row, global::System.Data.DataRowAction action) {
                this.eventRow = row;
                this.eventAction = action;
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public Ref_MaterialRow Row {
                get {
                    return this.eventRow;
                }
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public global::System.Data.DataRowAction Action {
                get {
                    return this.eventAction;
                }
            }
        }
        
        /// <summary>
        ///Row event argument class
        ///</summary>
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "2.0.0.0")]
        public class Ref_OperatorRowChangeEvent : global::System.EventArgs {
            
            private Ref_OperatorRow eventRow;
            
            private global::System.Data.DataRowAction eventAction;
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public Ref_OperatorRowChangeEvent(Ref_OperatorRow row, global::System.Data.DataRowAction action) {
                this.eventRow = row;
                this.eventAction = action;
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public Ref_OperatorRow Row {
                get {
                    return this.eventRow;
                }
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public global::System.Data.DataRowAction Action {
                get {
                    return this.eventAction;
                }
            }
        }
        
        /// <summary>
        ///Row event argument class
        ///</summary>
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "2.0.0.0")]
        public class Ref_MeasureCodeRowChangeEvent : global::System.EventArgs {
            
            private Ref_MeasureCodeRow eventRow;
            
            private global::System.Data.DataRowAction eventAction;
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public Ref_MeasureCodeRowChangeEvent(Ref_MeasureCodeRow row, global::System.Data.DataRowAction action) {
                this.eventRow = row;
                this.eventAction = action;
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public Ref_MeasureCodeRow Row {
                get {
                    return this.eventRow;
                }
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public global::System.Data.DataRowAction Action {
                get {
                    return this.eventAction;
                }
            }
        }
        
        /// <summary>
        ///Row event argument class
        ///</summary>
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "2.0.0.0")]
        public class Ref_CycleStatusRowChangeEvent : global::System.EventArgs {
            
            private Ref_CycleStatusRow eventRow;
            
            private global::System.Data.DataRowAction eventAction;
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public Ref_CycleStatusRowChangeEvent(Ref_CycleStatusRow row, global::System.Data.DataRowAction action) {
                this.eventRow = row;
                this.eventAction = action;
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public Ref_CycleStatusRow Row {
                get {
                    return this.eventRow;
                }
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public global::System.Data.DataRowAction Action {
                get {
                    return this.eventAction;
                }
            }
        }
        
        /// <summary>
        ///Row event argument class
        ///</summary>
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "2.0.0.0")]
        public class Ref_SecondaryOperatorRoleRowChangeEvent : global::System.EventArgs {
            
            private Ref_SecondaryOperatorRoleRow eventRow;
            
            private global::System.Data.DataRowAction eventAction;
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public Ref_SecondaryOperatorRoleRowChangeEvent(Ref_SecondaryOperatorRoleRow row, global::System.Data.DataRowAction action) {
                this.eventRow = row;
                this.eventAction = action;
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public Ref_SecondaryOperatorRoleRow Row {
                get {
                    return this.eventRow;
                }
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public global::System.Data.DataRowAction Action {
                get {
                    return this.eventAction;
                }
            }
        }
        
        /// <summary>
        ///Row event argument class
        ///</summary>
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "2.0.0.0")]
        public class Ref_ShiftRowChangeEvent : global::System.EventArgs {
            
            private Ref_ShiftRow eventRow;
            
            private global::System.Data.DataRowAction eventAction;
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public Ref_ShiftRowChangeEvent(Ref_ShiftRow row, global::System.Data.DataRowAction action) {
                this.eventRow = row;
                this.eventAction = action;
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public Ref_ShiftRow Row {
                get {
                    return this.eventRow;
                }
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public global::System.Data.DataRowAction Action {
                get {
                    return this.eventAction;
                }
            }
        }
        
        /// <summary>
        ///Row event argument class
        ///</summary>
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "2.0.0.0")]
        public class Ref_PrimaryEquipmentRowChangeEvent : global::System.EventArgs {
            
            private Ref_PrimaryEquipmentRow eventRow;
            
            private global::System.Data.DataRowAction eventAction;
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public Ref_PrimaryEquipmentRowChangeEvent(Ref_PrimaryEquipmentRow row, global::System.Data.DataRowAction action) {
                this.eventRow = row;
                this.eventAction = action;
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public Ref_PrimaryEquipmentRow Row {
                get {
                    return this.eventRow;
                }
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public global::System.Data.DataRowAction Action {
                get {
                    return this.eventAction;
                }
            }
        }
        
        /// <summary>
        ///Row event argument class
        ///</summary>
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "2.0.0.0")]
        public class Ref_PrimaryOperatorRoleRowChangeEvent : global::System.EventArgs {
            
            private Ref_PrimaryOperatorRoleRow eventRow;
            
            private global::System.Data.DataRowAction eventAction;
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public Ref_PrimaryOperatorRoleRowChangeEvent(Ref_PrimaryOperatorRoleRow row, global::System.Data.DataRowAction action) {
                this.eventRow = row;
                this.eventAction = action;
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public Ref_PrimaryOperatorRoleRow Row {
                get {
                    return this.eventRow;
                }
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public global::System.Data.DataRowAction Action {
                get {
                    return this.eventAction;
                }
            }
        }
        
        /// <summary>
        ///Row event argument class
        ///</summary>
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "2.0.0.0")]
        public class Ref_SecondaryOperatorRowChangeEvent : global::System.EventArgs {
            
            private Ref_SecondaryOperatorRow eventRow;
            
            private global::System.Data.DataRowAction eventAction;
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public Ref_SecondaryOperatorRowChangeEvent(Ref_SecondaryOperatorRow row, global::System.Data.DataRowAction action) {
                this.eventRow = row;
                this.eventAction = action;
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public Ref_SecondaryOperatorRow Row {
                get {
                    return this.eventRow;
                }
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public global::System.Data.DataRowAction Action {
                get {
                    return this.eventAction;
                }
            }
        }
        
        /// <summary>
        ///Row event argument class
        ///</summary>
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "2.0.0.0")]
        public class Ref_MovementCodeRowChangeEvent : global::System.EventArgs {
            
            private Ref_MovementCodeRow eventRow;
            
            private global::System.Data.DataRowAction eventAction;
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public Ref_MovementCodeRowChangeEvent(Ref_MovementCodeRow row, global::System.Data.DataRowAction action) {
                this.eventRow = row;
                this.eventAction = action;
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public Ref_MovementCodeRow Row {
                get {
                    return this.eventRow;
                }
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public global::System.Data.DataRowAction Action {
                get {
                    return this.eventAction;
                }
            }
        }
        
    }
}
