namespace Lanbedex.Dralelix.BusinessObjectModel.Interfaces.Managed_Datasets.Schemas {
    using System;
    
    
    public partial class BMSchemaPersonTransactions : global::System.Data.DataSet {
        
        private PersonTransactionDataTable tablePersonTransaction;
        
        private MeasureDataTable tableMeasure;
        
        private AttributeDataTable tableAttribute;
        
        private Ref_EquipmentDataTable tableRef_Equipment;
        
        private Ref_LocationDataTable tableRef_Location;
        
        private Ref_OperatorDataTable tableRef_Operator;
        
        private Ref_ShiftDataTable tableRef_Shift;
        
        private Ref_MeasureCodeDataTable tableRef_MeasureCode;
        
        private Ref_OperatorRoleDataTable tableRef_OperatorRole;
        
        private global::System.Data.DataRelation relationRef_Operator_PersonTransaction;
        
        private global::System.Data.DataRelation relationRef_Equipment_PersonTransaction;
        
        private global::System.Data.DataRelation relationRef_OperatorRole_PersonTransaction;
        
        private global::System.Data.DataRelation relationRef_Location_PersonTransaction;
        
        private global::System.Data.DataRelation relationRef_Shift_PersonTransaction;
        
        private global::System.Data.DataRelation relationPersonTransaction_Measure;
        
        private global::System.Data.DataRelation relationPersonTransaction_Attribute;
        
        private global::System.Data.DataRelation relationRef_MeasureCode_Measure;
        
        private global::System.Data.SchemaSerializationMode _schemaSerializationMode = global::System.Data.SchemaSerializationMode.IncludeSchema;
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public BMSchemaPersonTransactions() {
            this.BeginInit();
            this.InitClass();
            global::System.ComponentModel.CollectionChangeEventHandler schemaChangedHandler = new global::System.ComponentModel.CollectionChangeEventHandler(this.SchemaChanged);
            base.Tables.CollectionChanged += schemaChangedHandler;
            base.Relations.CollectionChanged += schemaChangedHandler;
            this.EndInit();
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        protected BMSchemaPersonTransactions(global::System.Runtime.Serialization.SerializationInfo info, global::System.Runtime.Serialization.StreamingContext context) : 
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
                if ((ds.Tables["PersonTransaction"] != null)) {
                    base.Tables.Add(new PersonTransactionDataTable(ds.Tables["PersonTransaction"]));
                }
                if ((ds.Tables["Measure"] != null)) {
                    base.Tables.Add(new MeasureDataTable(ds.Tables["Measure"]));
                }
                if ((ds.Tables["Attribute"] != null)) {
                    base.Tables.Add(new AttributeDataTable(ds.Tables["Attribute"]));
                }
                if ((ds.Tables["Ref_Equipment"] != null)) {
                    base.Tables.Add(new Ref_EquipmentDataTable(ds.Tables["Ref_Equipment"]));
                }
                if ((ds.Tables["Ref_Location"] != null)) {
                    base.Tables.Add(new Ref_LocationDataTable(ds.Tables["Ref_Location"]));
                }
                if ((ds.Tables["Ref_Operator"] != null)) {
                    base.Tables.Add(new Ref_OperatorDataTable(ds.Tables["Ref_Operator"]));
                }
                if ((ds.Tables["Ref_Shift"] != null)) {
                    base.Tables.Add(new Ref_ShiftDataTable(ds.Tables["Ref_Shift"]));
                }
                if ((ds.Tables["Ref_MeasureCode"] != null)) {
                    base.Tables.Add(new Ref_MeasureCodeDataTable(ds.Tables["Ref_MeasureCode"]));
                }
                if ((ds.Tables["Ref_OperatorRole"] != null)) {
                    base.Tables.Add(new Ref_OperatorRoleDataTable(ds.Tables["Ref_OperatorRole"]));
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
        public PersonTransactionDataTable PersonTransaction {
            get {
                return this.tablePersonTransaction;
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
        public Ref_EquipmentDataTable Ref_Equipment {
            get {
                return this.tableRef_Equipment;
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
        public Ref_OperatorDataTable Ref_Operator {
            get {
                return this.tableRef_Operator;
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
        public Ref_MeasureCodeDataTable Ref_MeasureCode {
            get {
                return this.tableRef_MeasureCode;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.ComponentModel.Browsable(false)]
        [global::System.ComponentModel.DesignerSerializationVisibility(global::System.ComponentModel.DesignerSerializationVisibility.Content)]
        public Ref_OperatorRoleDataTable Ref_OperatorRole {
            get {
                return this.tableRef_OperatorRole;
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
            BMSchemaPersonTransactions cln = ((BMSchemaPersonTransactions)(base.Clone()));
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
                if ((ds.Tables["PersonTransaction"] != null)) {
                    base.Tables.Add(new PersonTransactionDataTable(ds.Tables["PersonTransaction"]));
                }
                if ((ds.Tables["Measure"] != null)) {
                    base.Tables.Add(new MeasureDataTable(ds.Tables["Measure"]));
                }
                if ((ds.Tables["Attribute"] != null)) {
                    base.Tables.Add(new AttributeDataTable(ds.Tables["Attribute"]));
                }
                if ((ds.Tables["Ref_Equipment"] != null)) {
                    base.Tables.Add(new Ref_EquipmentDataTable(ds.Tables["Ref_Equipment"]));
                }
                if ((ds.Tables["Ref_Location"] != null)) {
                    base.Tables.Add(new Ref_LocationDataTable(ds.Tables["Ref_Location"]));
                }
                if ((ds.Tables["Ref_Operator"] != null)) {
                    base.Tables.Add(new Ref_OperatorDataTable(ds.Tables["Ref_Operator"]));
                }
                if ((ds.Tables["Ref_Shift"] != null)) {
                    base.Tables.Add(new Ref_ShiftDataTable(ds.Tables["Ref_Shift"]));
                }
                if ((ds.Tables["Ref_MeasureCode"] != null)) {
                    base.Tables.Add(new Ref_MeasureCodeDataTable(ds.Tables["Ref_MeasureCode"]));
                }
                if ((ds.Tables["Ref_OperatorRole"] != null)) {
                    base.Tables.Add(new Ref_OperatorRoleDataTable(ds.Tables["Ref_OperatorRole"]));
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
            this.tablePersonTransaction = ((PersonTransactionDataTable)(base.Tables["PersonTransaction"]));
            if ((initTable == true)) {
                if ((this.tablePersonTransaction != null)) {
                    this.tablePersonTransaction.InitVars();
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
            this.tableRef_Equipment = ((Ref_EquipmentDataTable)(base.Tables["Ref_Equipment"]));
            if ((initTable == true)) {
                if ((this.tableRef_Equipment != null)) {
                    this.tableRef_Equipment.InitVars();
                }
            }
            this.tableRef_Location = ((Ref_LocationDataTable)(base.Tables["Ref_Location"]));
            if ((initTable == true)) {
                if ((this.tableRef_Location != null)) {
                    this.tableRef_Location.InitVars();
                }
            }
            this.tableRef_Operator = ((Ref_OperatorDataTable)(base.Tables["Ref_Operator"]));
            if ((initTable == true)) {
                if ((this.tableRef_Operator != null)) {
                    this.tableRef_Operator.InitVars();
                }
            }
            this.tableRef_Shift = ((Ref_ShiftDataTable)(base.Tables["Ref_Shift"]));
            if ((initTable == true)) {
                if ((this.tableRef_Shift != null)) {
                    this.tableRef_Shift.InitVars();
                }
            }
            this.tableRef_MeasureCode = ((Ref_MeasureCodeDataTable)(base.Tables["Ref_MeasureCode"]));
            if ((initTable == true)) {
                if ((this.tableRef_MeasureCode != null)) {
                    this.tableRef_MeasureCode.InitVars();
                }
            }
            this.tableRef_OperatorRole = ((Ref_OperatorRoleDataTable)(base.Tables["Ref_OperatorRole"]));
            if ((initTable == true)) {
                if ((this.tableRef_OperatorRole != null)) {
                    this.tableRef_OperatorRole.InitVars();
                }
            }
            this.relationRef_Operator_PersonTransaction = this.Relations["Ref_Operator_PersonTransaction"];
            this.relationRef_Equipment_PersonTransaction = this.Relations["Ref_Equipment_PersonTransaction"];
            this.relationRef_OperatorRole_PersonTransaction = this.Relations["Ref_OperatorRole_PersonTransaction"];
            this.relationRef_Location_PersonTransaction = this.Relations["Ref_Location_PersonTransaction"];
            this.relationRef_Shift_PersonTransaction = this.Relations["Ref_Shift_PersonTransaction"];
            this.relationPersonTransaction_Measure = this.Relations["PersonTransaction_Measure"];
            this.relationPersonTransaction_Attribute = this.Relations["PersonTransaction_Attribute"];
            this.relationRef_MeasureCode_Measure = this.Relations["Ref_MeasureCode_Measure"];
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        private void InitClass() {
            this.DataSetName = "BMSchemaPersonTransactions";
            this.Prefix = "";
            this.EnforceConstraints = true;
            this.SchemaSerializationMode = global::System.Data.SchemaSerializationMode.IncludeSchema;
            this.tablePersonTransaction = new PersonTransactionDataTable();
            base.Tables.Add(this.tablePersonTransaction);
            this.tableMeasure = new MeasureDataTable();
            base.Tables.Add(this.tableMeasure);
            this.tableAttribute = new AttributeDataTable();
            base.Tables.Add(this.tableAttribute);
            this.tableRef_Equipment = new Ref_EquipmentDataTable();
            base.Tables.Add(this.tableRef_Equipment);
            this.tableRef_Location = new Ref_LocationDataTable();
            base.Tables.Add(this.tableRef_Location);
            this.tableRef_Operator = new Ref_OperatorDataTable();
            base.Tables.Add(this.tableRef_Operator);
            this.tableRef_Shift = new Ref_ShiftDataTable();
            base.Tables.Add(this.tableRef_Shift);
            this.tableRef_MeasureCode = new Ref_MeasureCodeDataTable();
            base.Tables.Add(this.tableRef_MeasureCode);
            this.tableRef_OperatorRole = new Ref_OperatorRoleDataTable();
            base.Tables.Add(this.tableRef_OperatorRole);
            this.relationRef_Operator_PersonTransaction = new global::System.Data.DataRelation("Ref_Operator_PersonTransaction", new global::System.Data.DataColumn[] {
                        this.tableRef_Operator.OperatorCodeColumn}, new global::System.Data.DataColumn[] {
                        this.tablePersonTransaction.PersonColumn}, false);
            this.Relations.Add(this.relationRef_Operator_PersonTransaction);
            this.relationRef_Equipment_PersonTransaction = new global::System.Data.DataRelation("Ref_Equipment_PersonTransaction", new global::System.Data.DataColumn[] {
                        this.tableRef_Equipment.EquipmentCodeColumn}, new global::System.Data.DataColumn[] {
                        this.tablePersonTransaction.EquipmentColumn}, false);
            this.Relations.Add(this.relationRef_Equipment_PersonTransaction);
            this.relationRef_OperatorRole_PersonTransaction = new global::System.Data.DataRelation("Ref_OperatorRole_PersonTransaction", new global::System.Data.DataColumn[] {
                        this.tableRef_OperatorRole.RoleCodeColumn}, new global::System.Data.DataColumn[] {
                        this.tablePersonTransaction.PersonRoleColumn}, false);
            this.Relations.Add(this.relationRef_OperatorRole_PersonTransaction);
            this.relationRef_Location_PersonTransaction = new global::System.Data.DataRelation("Ref_Location_PersonTransaction", new global::System.Data.DataColumn[] {
                        this.tableRef_Location.LocationCodeColumn}, new global::System.Data.DataColumn[] {
                        this.tablePersonTransaction.LocationColumn}, false);
            this.Relations.Add(this.relationRef_Location_PersonTransaction);
            this.relationRef_Shift_PersonTransaction = new global::System.Data.DataRelation("Ref_Shift_PersonTransaction", new global::System.Data.DataColumn[] {
                        this.tableRef_Shift.ShKeyColumn}, new global::System.Data.DataColumn[] {
                        this.tablePersonTransaction.ShKeyColumn}, false);
            this.Relations.Add(this.relationRef_Shift_PersonTransaction);
            this.relationPersonTransaction_Measure = new global::System.Data.DataRelation("PersonTransaction_Measure", new global::System.Data.DataColumn[] {
                        this.tablePersonTransaction.TransactionEventTimeColumn,
                        this.tablePersonTransaction.PersonColumn}, new global::System.Data.DataColumn[] {
                        this.tableMeasure.TransactionEventTimeColumn,
                        this.tableMeasure.PersonColumn}, false);
            this.Relations.Add(this.relationPersonTransaction_Measure);
            this.relationPersonTransaction_Attribute = new global::System.Data.DataRelation("PersonTransaction_Attribute", new global::System.Data.DataColumn[] {
                        this.tablePersonTransaction.TransactionEventTimeColumn,
                        this.tablePersonTransaction.PersonColumn}, new global::System.Data.DataColumn[] {
                        this.tableAttribute.TransactionEventTimeColumn,
                        this.tableAttribute.PersonColumn}, false);
            this.Relations.Add(this.relationPersonTransaction_Attribute);
            this.relationRef_MeasureCode_Measure = new global::System.Data.DataRelation("Ref_MeasureCode_Measure", new global::System.Data.DataColumn[] {
                        this.tableRef_MeasureCode.MeasureCodeColumn}, new global::System.Data.DataColumn[] {
                        this.tableMeasure.MeasureCodeColumn}, false);
            this.Relations.Add(this.relationRef_MeasureCode_Measure);
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        private bool ShouldSerializePersonTransaction() {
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
        private bool ShouldSerializeRef_Equipment() {
            return false;
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        private bool ShouldSerializeRef_Location() {
            return false;
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        private bool ShouldSerializeRef_Operator() {
            return false;
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        private bool ShouldSerializeRef_Shift() {
            return false;
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        private bool ShouldSerializeRef_MeasureCode() {
            return false;
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        private bool ShouldSerializeRef_OperatorRole() {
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
            BMSchemaPersonTransactions ds = new BMSchemaPersonTransactions();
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
        
        /// <summary>
        ///Represents the strongly named DataTable class.
        ///</summary>
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "2.0.0.0")]
        [global::System.Serializable()]
        public partial class PersonTransactionDataTable : global::System.Data.DataTable, global::System.Collections.IEnumerable {
            
            private global::System.Data.DataColumn columnTransactionEventTime;
            
            private global::System.Data.DataColumn columnPerson;
            
            private global::System.Data.DataColumn columnTransactionEndEventTime;
            
            private global::System.Data.DataColumn columnEquipment;
            
            private global::System.Data.DataColumn columnPersonRole;
            
            private global::System.Data.DataColumn columnShKey;
            
            private global::System.Data.DataColumn columnDuration;
            
            private global::System.Data.DataColumn columnTransactionType;
            
            private global::System.Data.DataColumn columnLocation;
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public PersonTransactionDataTable() {
                this.TableName = "PersonTransaction";
                this.BeginInit();
                this.InitClass();
                this.EndInit();
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            internal PersonTransactionDataTable(global::System.Data.DataTable table) {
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
            protected PersonTransactionDataTable(global::System.Runtime.Serialization.SerializationInfo info, global::System.Runtime.Serialization.StreamingContext context) : 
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
            public global::System.Data.DataColumn PersonColumn {
                get {
                    return this.columnPerson;
                }
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public global::System.Data.DataColumn TransactionEndEventTimeColumn {
                get {
                    return this.columnTransactionEndEventTime;
                }
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public global::System.Data.DataColumn EquipmentColumn {
                get {
                    return this.columnEquipment;
                }
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public global::System.Data.DataColumn PersonRoleColumn {
                get {
                    return this.columnPersonRole;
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
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public global::System.Data.DataColumn TransactionTypeColumn {
                get {
                    return this.columnTransactionType;
                }
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public global::System.Data.DataColumn LocationColumn {
                get {
                    return this.columnLocation;
                }
            }
            
            public event PersonTransactionRowChangeEventHandler PersonTransactionRowChanging;
            
            public event PersonTransactionRowChangeEventHandler PersonTransactionRowChanged;
            
            public event PersonTransactionRowChangeEventHandler PersonTransactionRowDeleting;
            
            public event PersonTransactionRowChangeEventHandler PersonTransactionRowDeleted;
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public virtual global::System.Collections.IEnumerator GetEnumerator() {
                return this.Rows.GetEnumerator();
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public override global::System.Data.DataTable Clone() {
                PersonTransactionDataTable cln = ((PersonTransactionDataTable)(base.Clone()));
                cln.InitVars();
                return cln;
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            protected override global::System.Data.DataTable CreateInstance() {
                return new PersonTransactionDataTable();
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            internal void InitVars() {
                this.columnTransactionEventTime = base.Columns["TransactionEventTime"];
                this.columnPerson = base.Columns["Person"];
                this.columnTransactionEndEventTime = base.Columns["TransactionEndEventTime"];
                this.columnEquipment = base.Columns["Equipment"];
                this.columnPersonRole = base.Columns["PersonRole"];
                this.columnShKey = base.Columns["ShKey"];
                this.columnDuration = base.Columns["Duration"];
                this.columnTransactionType = base.Columns["TransactionType"];
                this.columnLocation = base.Columns["Location"];
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            private void InitClass() {
                this.columnTransactionEventTime = new global::System.Data.DataColumn("TransactionEventTime", typeof(global::System.DateTime), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnTransactionEventTime);
                this.columnPerson = new global::System.Data.DataColumn("Person", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnPerson);
                this.columnTransactionEndEventTime = new global::System.Data.DataColumn("TransactionEndEventTime", typeof(global::System.DateTime), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnTransactionEndEventTime);
                this.columnEquipment = new global::System.Data.DataColumn("Equipment", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnEquipment);
                this.columnPersonRole = new global::System.Data.DataColumn("PersonRole", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnPersonRole);
                this.columnShKey = new global::System.Data.DataColumn("ShKey", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnShKey);
                this.columnDuration = new global::System.Data.DataColumn("Duration", typeof(double), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnDuration);
                this.columnTransactionType = new global::System.Data.DataColumn("TransactionType", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnTransactionType);
                this.columnLocation = new global::System.Data.DataColumn("Location", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnLocation);
                this.Constraints.Add(new global::System.Data.UniqueConstraint("Constraint1", new global::System.Data.DataColumn[] {
                                this.columnTransactionEventTime,
                                this.columnPerson}, true));
                this.columnTransactionEventTime.AllowDBNull = false;
                this.columnPerson.AllowDBNull = false;
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            protected override global::System.Data.DataRow NewRowFromBuilder(global::System.Data.DataRowBuilder builder) {
                return new PersonTransactionRow(builder);
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            protected override global::System.Type GetRowType() {
                return typeof(PersonTransactionRow);
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            protected override void OnRowChanged(global::System.Data.DataRowChangeEventArgs e) {
                base.OnRowChanged(e);
                if ((this.PersonTransactionRowChanged != null)) {
                    this.PersonTransactionRowChanged(this, new PersonTransactionRowChangeEvent(((PersonTransactionRow)(e.Row)), e.Action));
                }
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            protected override void OnRowChanging(global::System.Data.DataRowChangeEventArgs e) {
                base.OnRowChanging(e);
                if ((this.PersonTransactionRowChanging != null)) {
                    this.PersonTransactionRowChanging(this, new PersonTransactionRowChangeEvent(((PersonTransactionRow)(e.Row)), e.Action));
                }
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            protected override void OnRowDeleted(global::System.Data.DataRowChangeEventArgs e) {
                base.OnRowDeleted(e);
                if ((this.PersonTransactionRowDeleted != null)) {
                    this.PersonTransactionRowDeleted(this, new PersonTransactionRowChangeEvent(((PersonTransactionRow)(e.Row)), e.Action));
                }
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            protected override void OnRowDeleting(global::System.Data.DataRowChangeEventArgs e) {
                base.OnRowDeleting(e);
                if ((this.PersonTransactionRowDeleting != null)) {
                    this.PersonTransactionRowDeleting(this, new PersonTransactionRowChangeEvent(((PersonTransactionRow)(e.Row)), e.Action));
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
            
            private global::System.Data.DataColumn columnPerson;
            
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
            public global::System.Data.DataColumn PersonColumn {
                get {
                    return this.columnPerson;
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
                this.columnPerson = base.Columns["Person"];
                this.columnMeasureCode = base.Columns["MeasureCode"];
                this.columnMeasureEventTime = base.Columns["MeasureEventTime"];
                this.columnMeasureValue = base.Columns["MeasureValue"];
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            private void InitClass() {
                this.columnTransactionEventTime = new global::System.Data.DataColumn("TransactionEventTime", typeof(global::System.DateTime), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnTransactionEventTime);
                this.columnPerson = new global::System.Data.DataColumn("Person", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnPerson);
                this.columnMeasureCode = new global::System.Data.DataColumn("MeasureCode", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnMeasureCode);
                this.columnMeasureEventTime = new global::System.Data.DataColumn("MeasureEventTime", typeof(global::System.DateTime), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnMeasureEventTime);
                this.columnMeasureValue = new global::System.Data.DataColumn("MeasureValue", typeof(double), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnMeasureValue);
                this.Constraints.Add(new global::System.Data.UniqueConstraint("Constraint1", new global::System.Data.DataColumn[] {
                                this.columnTransactionEventTime,
                                this.columnPerson,
                                this.columnMeasureCode,
                                this.columnMeasureEventTime}, true));
                this.columnTransactionEventTime.AllowDBNull = false;
                this.columnPerson.AllowDBNull = false;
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
            
            private global::System.Data.DataColumn columnPerson;
            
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
            public global::System.Data.DataColumn PersonColumn {
                get {
                    return this.columnPerson;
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
                this.columnPerson = base.Columns["Person"];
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
                this.columnPerson = new global::System.Data.DataColumn("Person", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnPerson);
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
                                this.columnPerson,
                                this.columnAttributeName,
                                this.columnAttributeEventTime}, true));
                this.columnTransactionEventTime.AllowDBNull = false;
                this.columnPerson.AllowDBNull = false;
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
        public partial class Ref_OperatorRoleDataTable : global::System.Data.DataTable, global::System.Collections.IEnumerable {
            
            private global::System.Data.DataColumn columnRoleCode;
            
            private global::System.Data.DataColumn columnRoleDescription;
            
            private global::System.Data.DataColumn columnRoleAbbreviation;
            
            private global::System.Data.DataColumn columnRoleType;
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public Ref_OperatorRoleDataTable() {
                this.TableName = "Ref_OperatorRole";
                this.BeginInit();
                this.InitClass();
                this.EndInit();
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            internal Ref_OperatorRoleDataTable(global::System.Data.DataTable table) {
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
            protected Ref_OperatorRoleDataTable(global::System.Runtime.Serialization.SerializationInfo info, global::System.Runtime.Serialization.StreamingContext context) : 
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
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public global::System.Data.DataColumn RoleTypeColumn {
                get {
                    return this.columnRoleType;
                }
            }
            
            public event Ref_OperatorRoleRowChangeEventHandler Ref_OperatorRoleRowChanging;
            
            public event Ref_OperatorRoleRowChangeEventHandler Ref_OperatorRoleRowChanged;
            
            public event Ref_OperatorRoleRowChangeEventHandler Ref_OperatorRoleRowDeleting;
            
            public event Ref_OperatorRoleRowChangeEventHandler Ref_OperatorRoleRowDeleted;
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public virtual global::System.Collections.IEnumerator GetEnumerator() {
                return this.Rows.GetEnumerator();
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public override global::System.Data.DataTable Clone() {
                Ref_OperatorRoleDataTable cln = ((Ref_OperatorRoleDataTable)(base.Clone()));
                cln.InitVars();
                return cln;
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            protected override global::System.Data.DataTable CreateInstance() {
                return new Ref_OperatorRoleDataTable();
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            internal void InitVars() {
                this.columnRoleCode = base.Columns["RoleCode"];
                this.columnRoleDescription = base.Columns["RoleDescription"];
                this.columnRoleAbbreviation = base.Columns["RoleAbbreviation"];
                this.columnRoleType = base.Columns["RoleType"];
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            private void InitClass() {
                this.columnRoleCode = new global::System.Data.DataColumn("RoleCode", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnRoleCode);
                this.columnRoleDescription = new global::System.Data.DataColumn("RoleDescription", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnRoleDescription);
                this.columnRoleAbbreviation = new global::System.Data.DataColumn("RoleAbbreviation", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnRoleAbbreviation);
                this.columnRoleType = new global::System.Data.DataColumn("RoleType", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnRoleType);
                this.Constraints.Add(new global::System.Data.UniqueConstraint("Constraint1", new global::System.Data.DataColumn[] {
                                this.columnRoleCode}, true));
                this.columnRoleCode.AllowDBNull = false;
                this.columnRoleCode.Unique = true;
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            protected override global::System.Data.DataRow NewRowFromBuilder(global::System.Data.DataRowBuilder builder) {
                return new Ref_OperatorRoleRow(builder);
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            protected override global::System.Type GetRowType() {
                return typeof(Ref_OperatorRoleRow);
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            protected override void OnRowChanged(global::System.Data.DataRowChangeEventArgs e) {
                base.OnRowChanged(e);
                if ((this.Ref_OperatorRoleRowChanged != null)) {
                    this.Ref_OperatorRoleRowChanged(this, new Ref_OperatorRoleRowChangeEvent(((Ref_OperatorRoleRow)(e.Row)), e.Action));
                }
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            protected override void OnRowChanging(global::System.Data.DataRowChangeEventArgs e) {
                base.OnRowChanging(e);
                if ((this.Ref_OperatorRoleRowChanging != null)) {
                    this.Ref_OperatorRoleRowChanging(this, new Ref_OperatorRoleRowChangeEvent(((Ref_OperatorRoleRow)(e.Row)), e.Action));
                }
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            protected override void OnRowDeleted(global::System.Data.DataRowChangeEventArgs e) {
                base.OnRowDeleted(e);
                if ((this.Ref_OperatorRoleRowDeleted != null)) {
                    this.Ref_OperatorRoleRowDeleted(this, new Ref_OperatorRoleRowChangeEvent(((Ref_OperatorRoleRow)(e.Row)), e.Action));
                }
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            protected override void OnRowDeleting(global::System.Data.DataRowChangeEventArgs e) {
                base.OnRowDeleting(e);
                if ((this.Ref_OperatorRoleRowDeleting != null)) {
                    this.Ref_OperatorRoleRowDeleting(this, new Ref_OperatorRoleRowChangeEvent(((Ref_OperatorRoleRow)(e.Row)), e.Action));
                }
            }
            
        }
        
        /// <summary>
        ///Represents strongly named DataRow class.
        ///</summary>
        public partial class PersonTransactionRow : global::System.Data.DataRow {
            
            private PersonTransactionDataTable tablePersonTransaction;
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            internal PersonTransactionRow(global::System.Data.DataRowBuilder rb) : 
                    base(rb) {
                this.tablePersonTransaction = ((PersonTransactionDataTable)(this.Table));
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public System.DateTime TransactionEventTime {
                get {
                    return ((global::System.DateTime)(this[this.tablePersonTransaction.TransactionEventTimeColumn]));
                }
                set {
                    this[this.tablePersonTransaction.TransactionEventTimeColumn] = value;
                }
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public string Person {
                get {
                    return ((string)(this[this.tablePersonTransaction.PersonColumn]));
                }
                set {
                    this[this.tablePersonTransaction.PersonColumn] = value;
                }
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public System.DateTime TransactionEndEventTime {
                get {
                    try {
                        return ((global::System.DateTime)(this[this.tablePersonTransaction.TransactionEndEventTimeColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'TransactionEndEventTime\' in table \'PersonTransaction\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tablePersonTransaction.TransactionEndEventTimeColumn] = value;
                }
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public string Equipment {
                get {
                    try {
                        return ((string)(this[this.tablePersonTransaction.EquipmentColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'Equipment\' in table \'PersonTransaction\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tablePersonTransaction.EquipmentColumn] = value;
                }
            }
            
        }
        
    }
}
