namespace Lanbedex.Dralelix.BusinessObjectModel.Interfaces.Managed_Datasets.Schemas {
    using System;
    
    
    public partial class BMSchemaPersonTransactions : global::System.Data.DataSet {
        public partial class PersonTransactionRow : global::System.Data.DataRow {
            #pragma warning disable 1591
            
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public string PersonRole {
                get {
                    try {
                        return ((string)(this[this.tablePersonTransaction.PersonRoleColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'PersonRole\' in table \'PersonTransaction\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tablePersonTransaction.PersonRoleColumn] = value;
                }
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public string ShKey {
                get {
                    try {
                        return ((string)(this[this.tablePersonTransaction.ShKeyColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'ShKey\' in table \'PersonTransaction\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tablePersonTransaction.ShKeyColumn] = value;
                }
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public double Duration {
                get {
                    try {
                        return ((double)(this[this.tablePersonTransaction.DurationColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'Duration\' in table \'PersonTransaction\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tablePersonTransaction.DurationColumn] = value;
                }
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public string TransactionType {
                get {
                    try {
                        return ((string)(this[this.tablePersonTransaction.TransactionTypeColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'TransactionType\' in table \'PersonTransaction\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tablePersonTransaction.TransactionTypeColumn] = value;
                }
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public string Location {
                get {
                    try {
                        return ((string)(this[this.tablePersonTransaction.LocationColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'Location\' in table \'PersonTransaction\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tablePersonTransaction.LocationColumn] = value;
                }
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public BMSchemaPersonTransactions.Ref_OperatorRow Ref_OperatorRow {
                get {
                    return ((BMSchemaPersonTransactions.Ref_OperatorRow)(this.GetParentRow(this.Table.ParentRelations["Ref_Operator_PersonTransaction"])));
                }
                set {
                    this.SetParentRow(value, this.Table.ParentRelations["Ref_Operator_PersonTransaction"]);
                }
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public BMSchemaPersonTransactions.Ref_EquipmentRow Ref_EquipmentRow {
                get {
                    return ((BMSchemaPersonTransactions.Ref_EquipmentRow)(this.GetParentRow(this.Table.ParentRelations["Ref_Equipment_PersonTransaction"])));
                }
                set {
                    this.SetParentRow(value, this.Table.ParentRelations["Ref_Equipment_PersonTransaction"]);
                }
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public BMSchemaPersonTransactions.Ref_OperatorRoleRow Ref_OperatorRoleRow {
                get {
                    return ((BMSchemaPersonTransactions.Ref_OperatorRoleRow)(this.GetParentRow(this.Table.ParentRelations["Ref_OperatorRole_PersonTransaction"])));
                }
                set {
                    this.SetParentRow(value, this.Table.ParentRelations["Ref_OperatorRole_PersonTransaction"]);
                }
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public BMSchemaPersonTransactions.Ref_LocationRow Ref_LocationRow {
                get {
                    return ((BMSchemaPersonTransactions.Ref_LocationRow)(this.GetParentRow(this.Table.ParentRelations["Ref_Location_PersonTransaction"])));
                }
                set {
                    this.SetParentRow(value, this.Table.ParentRelations["Ref_Location_PersonTransaction"]);
                }
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public BMSchemaPersonTransactions.Ref_ShiftRow Ref_ShiftRow {
                get {
                    return ((BMSchemaPersonTransactions.Ref_ShiftRow)(this.GetParentRow(this.Table.ParentRelations["Ref_Shift_PersonTransaction"])));
                }
                set {
                    this.SetParentRow(value, this.Table.ParentRelations["Ref_Shift_PersonTransaction"]);
                }
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public bool IsTransactionEndEventTimeNull() {
                return this.IsNull(this.tablePersonTransaction.TransactionEndEventTimeColumn);
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public void SetTransactionEndEventTimeNull() {
                this[this.tablePersonTransaction.TransactionEndEventTimeColumn] = global::System.Convert.DBNull;
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public bool IsEquipmentNull() {
                return this.IsNull(this.tablePersonTransaction.EquipmentColumn);
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public void SetEquipmentNull() {
                this[this.tablePersonTransaction.EquipmentColumn] = global::System.Convert.DBNull;
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public bool IsPersonRoleNull() {
                return this.IsNull(this.tablePersonTransaction.PersonRoleColumn);
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public void SetPersonRoleNull() {
                this[this.tablePersonTransaction.PersonRoleColumn] = global::System.Convert.DBNull;
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public bool IsShKeyNull() {
                return this.IsNull(this.tablePersonTransaction.ShKeyColumn);
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public void SetShKeyNull() {
                this[this.tablePersonTransaction.ShKeyColumn] = global::System.Convert.DBNull;
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public bool IsDurationNull() {
                return this.IsNull(this.tablePersonTransaction.DurationColumn);
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public void SetDurationNull() {
                this[this.tablePersonTransaction.DurationColumn] = global::System.Convert.DBNull;
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public bool IsTransactionTypeNull() {
                return this.IsNull(this.tablePersonTransaction.TransactionTypeColumn);
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public void SetTransactionTypeNull() {
                this[this.tablePersonTransaction.TransactionTypeColumn] = global::System.Convert.DBNull;
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public bool IsLocationNull() {
                return this.IsNull(this.tablePersonTransaction.LocationColumn);
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public void SetLocationNull() {
                this[this.tablePersonTransaction.LocationColumn] = global::System.Convert.DBNull;
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public BMSchemaPersonTransactions.MeasureRow[] GetMeasureRows() {
                if ((this.Table.ChildRelations["PersonTransaction_Measure"] == null)) {
                    return new MeasureRow[0];
                }
                else {
                    return ((MeasureRow[])(this.GetChildRows(this.Table.ChildRelations["PersonTransaction_Measure"])));
                }
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public BMSchemaPersonTransactions.AttributeRow[] GetAttributeRows() {
                if ((this.Table.ChildRelations["PersonTransaction_Attribute"] == null)) {
                    return new AttributeRow[0];
                }
                else {
                    return ((AttributeRow[])(this.GetChildRows(this.Table.ChildRelations["PersonTransaction_Attribute"])));
                }
            }
            #pragma warning restore 1591
        }
        
        /// <summary>
        ///Represents strongly named DataRow class.
        ///</summary>
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "2.0.0.0")]
        public partial class MeasureRow : global::System.Data.DataRow {
            #pragma warning disable 1591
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
            public string Person {
                get {
                    return ((string)(this[this.tableMeasure.PersonColumn]));
                }
                set {
                    this[this.tableMeasure.PersonColumn] = value;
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
            public BMSchemaPersonTransactions.PersonTransactionRow PersonTransactionRowParent {
                get {
                    return ((BMSchemaPersonTransactions.PersonTransactionRow)(this.GetParentRow(this.Table.ParentRelations["PersonTransaction_Measure"])));
                }
                set {
                    this.SetParentRow(value, this.Table.ParentRelations["PersonTransaction_Measure"]);
                }
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public BMSchemaPersonTransactions.Ref_MeasureCodeRow Ref_MeasureCodeRow {
                get {
                    return ((BMSchemaPersonTransactions.Ref_MeasureCodeRow)(this.GetParentRow(this.Table.ParentRelations["Ref_MeasureCode_Measure"])));
                }
                set {
                    this.SetParentRow(value, this.Table.ParentRelations["Ref_MeasureCode_Measure"]);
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
            #pragma warning restore 1591
        }
        
        /// <summary>
        ///Represents strongly named DataRow class.
        ///</summary>
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "2.0.0.0")]
        public partial class AttributeRow : global::System.Data.DataRow {
            #pragma warning disable 1591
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
            public string Person {
                get {
                    return ((string)(this[this.tableAttribute.PersonColumn]));
                }
                set {
                    this[this.tableAttribute.PersonColumn] = value;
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
            public BMSchemaPersonTransactions.PersonTransactionRow PersonTransactionRowParent {
                get {
                    return ((BMSchemaPersonTransactions.PersonTransactionRow)(this.GetParentRow(this.Table.ParentRelations["PersonTransaction_Attribute"])));
                }
                set {
                    this.SetParentRow(value, this.Table.ParentRelations["PersonTransaction_Attribute"]);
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
            #pragma warning restore 1591
        }
        
        /// <summary>
        ///Represents strongly named DataRow class.
        ///</summary>
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "2.0.0.0")]
        public partial class Ref_EquipmentRow : global::System.Data.DataRow {
            #pragma warning disable 1591
            private Ref_EquipmentDataTable tableRef_Equipment;
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            internal Ref_EquipmentRow(global::System.Data.DataRowBuilder rb) : 
                    base(rb) {
                this.tableRef_Equipment = ((Ref_EquipmentDataTable)(this.Table));
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public string EquipmentCode {
                get {
                    return ((string)(this[this.tableRef_Equipment.EquipmentCodeColumn]));
                }
                set {
                    this[this.tableRef_Equipment.EquipmentCodeColumn] = value;
                }
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public string EquipmentDescription {
                get {
                    try {
                        return ((string)(this[this.tableRef_Equipment.EquipmentDescriptionColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'EquipmentDescription\' in table \'Ref_Equipment\' is DBNull" +
                                ".", e);
                    }
                }
                set {
                    this[this.tableRef_Equipment.EquipmentDescriptionColumn] = value;
                }
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public string EquipmentAbbreviation {
                get {
                    try {
                        return ((string)(this[this.tableRef_Equipment.EquipmentAbbreviationColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'EquipmentAbbreviation\' in table \'Ref_Equipment\' is DBNul" +
                                "l.", e);
                    }
                }
                set {
                    this[this.tableRef_Equipment.EquipmentAbbreviationColumn] = value;
                }
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public string Model {
                get {
                    try {
                        return ((string)(this[this.tableRef_Equipment.ModelColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'Model\' in table \'Ref_Equipment\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableRef_Equipment.ModelColumn] = value;
                }
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public string ModelDescription {
                get {
                    try {
                        return ((string)(this[this.tableRef_Equipment.ModelDescriptionColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'ModelDescription\' in table \'Ref_Equipment\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableRef_Equipment.ModelDescriptionColumn] = value;
                }
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public string FunctionCode {
                get {
                    try {
                        return ((string)(this[this.tableRef_Equipment.FunctionCodeColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'FunctionCode\' in table \'Ref_Equipment\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableRef_Equipment.FunctionCodeColumn] = value;
                }
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public string FunctionDescription {
                get {
                    try {
                        return ((string)(this[this.tableRef_Equipment.FunctionDescriptionColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'FunctionDescription\' in table \'Ref_Equipment\' is DBNull" +
                                ".", e);
                    }
                }
                set {
                    this[this.tableRef_Equipment.FunctionDescriptionColumn] = value;
                }
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public bool IsEquipmentDescriptionNull() {
                return this.IsNull(this.tableRef_Equipment.EquipmentDescriptionColumn);
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public void SetEquipmentDescriptionNull() {
                this[this.tableRef_Equipment.EquipmentDescriptionColumn] = global::System.Convert.DBNull;
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public bool IsEquipmentAbbreviationNull() {
                return this.IsNull(this.tableRef_Equipment.EquipmentAbbreviationColumn);
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public void SetEquipmentAbbreviationNull() {
                this[this.tableRef_Equipment.EquipmentAbbreviationColumn] = global::System.Convert.DBNull;
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public bool IsModelNull() {
                return this.IsNull(this.tableRef_Equipment.ModelColumn);
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public void SetModelNull() {
                this[this.tableRef_Equipment.ModelColumn] = global::System.Convert.DBNull;
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public bool IsModelDescriptionNull() {
                return this.IsNull(this.tableRef_Equipment.ModelDescriptionColumn);
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public void SetModelDescriptionNull() {
                this[this.tableRef_Equipment.ModelDescriptionColumn] = global::System.Convert.DBNull;
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public bool IsFunctionCodeNull() {
                return this.IsNull(this.tableRef_Equipment.FunctionCodeColumn);
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public void SetFunctionCodeNull() {
                this[this.tableRef_Equipment.FunctionCodeColumn] = global::System.Convert.DBNull;
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public bool IsFunctionDescriptionNull() {
                return this.IsNull(this.tableRef_Equipment.FunctionDescriptionColumn);
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public void SetFunctionDescriptionNull() {
                this[this.tableRef_Equipment.FunctionDescriptionColumn] = global::System.Convert.DBNull;
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public BMSchemaPersonTransactions.PersonTransactionRow[] GetPersonTransactionRows() {
                if ((this.Table.ChildRelations["Ref_Equipment_PersonTransaction"] == null)) {
                    return new PersonTransactionRow[0];
                }
                else {
                    return ((PersonTransactionRow[])(this.GetChildRows(this.Table.ChildRelations["Ref_Equipment_PersonTransaction"])));
                }
            }
            #pragma warning restore 1591
        }
        
        /// <summary>
        ///Represents strongly named DataRow class.
        ///</summary>
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "2.0.0.0")]
        public partial class Ref_LocationRow : global::System.Data.DataRow {
            #pragma warning disable 1591
            private Ref_LocationDataTable tableRef_Location;
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            internal Ref_LocationRow(global::System.Data.DataRowBuilder rb) : 
                    base(rb) {
                this.tableRef_Location = ((Ref_LocationDataTable)(this.Table));
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public string LocationCode {
                get {
                    return ((string)(this[this.tableRef_Location.LocationCodeColumn]));
                }
                set {
                    this[this.tableRef_Location.LocationCodeColumn] = value;
                }
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public string LocationDescription {
                get {
                    try {
                        return ((string)(this[this.tableRef_Location.LocationDescriptionColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'LocationDescription\' in table \'Ref_Location\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableRef_Location.LocationDescriptionColumn] = value;
                }
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public string LocationAbbreviation {
                get {
                    try {
                        return ((string)(this[this.tableRef_Location.LocationAbbreviationColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'LocationAbbreviation\' in table \'Ref_Location\' is DBNull." +
                                "", e);
                    }
                }
                set {
                    this[this.tableRef_Location.LocationAbbreviationColumn] = value;
                }
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public bool IsLocationDescriptionNull() {
                return this.IsNull(this.tableRef_Location.LocationDescriptionColumn);
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public void SetLocationDescriptionNull() {
                this[this.tableRef_Location.LocationDescriptionColumn] = global::System.Convert.DBNull;
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public bool IsLocationAbbreviationNull() {
                return this.IsNull(this.tableRef_Location.LocationAbbreviationColumn);
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public void SetLocationAbbreviationNull() {
                this[this.tableRef_Location.LocationAbbreviationColumn] = global::System.Convert.DBNull;
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public BMSchemaPersonTransactions.PersonTransactionRow[] GetPersonTransactionRows() {
                if ((this.Table.ChildRelations["Ref_Location_PersonTransaction"] == null)) {
                    return new PersonTransactionRow[0];
                }
                else {
                    return ((PersonTransactionRow[])(this.GetChildRows(this.Table.ChildRelations["Ref_Location_PersonTransaction"])));
                }
            }
            #pragma warning restore 1591
        }
        
        /// <summary>
        ///Represents strongly named DataRow class.
        ///</summary>
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "2.0.0.0")]
        public partial class Ref_OperatorRow : global::System.Data.DataRow {
            #pragma warning disable 1591
            private Ref_OperatorDataTable tableRef_Operator;
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            internal Ref_OperatorRow(global::System.Data.DataRowBuilder rb) : 
                    base(rb) {
                this.tableRef_Operator = ((Ref_OperatorDataTable)(this.Table));
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public string OperatorCode {
                get {
                    return ((string)(this[this.tableRef_Operator.OperatorCodeColumn]));
                }
                set {
                    this[this.tableRef_Operator.OperatorCodeColumn] = value;
                }
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public string OperatorDescription {
                get {
                    try {
                        return ((string)(this[this.tableRef_Operator.OperatorDescriptionColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'OperatorDescription\' in table \'Ref_Operator\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableRef_Operator.OperatorDescriptionColumn] = value;
                }
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public string OperatorAbbreviation {
                get {
                    try {
                        return ((string)(this[this.tableRef_Operator.OperatorAbbreviationColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'OperatorAbbreviation\' in table \'Ref_Operator\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableRef_Operator.OperatorAbbreviationColumn] = value;
                }
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public string Crew {
                get {
                    try {
                        return ((string)(this[this.tableRef_Operator.CrewColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'Crew\' in table \'Ref_Operator\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableRef_Operator.CrewColumn] = value;
                }
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public string CrewDescription {
                get {
                    try {
                        return ((string)(this[this.tableRef_Operator.CrewDescriptionColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'CrewDescription\' in table \'Ref_Operator\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableRef_Operator.CrewDescriptionColumn] = value;
                }
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public bool IsOperatorDescriptionNull() {
                return this.IsNull(this.tableRef_Operator.OperatorDescriptionColumn);
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public void SetOperatorDescriptionNull() {
                this[this.tableRef_Operator.OperatorDescriptionColumn] = global::System.Convert.DBNull;
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public bool IsOperatorAbbreviationNull() {
                return this.IsNull(this.tableRef_Operator.OperatorAbbreviationColumn);
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public void SetOperatorAbbreviationNull() {
                this[this.tableRef_Operator.OperatorAbbreviationColumn] = global::System.Convert.DBNull;
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public bool IsCrewNull() {
                return this.IsNull(this.tableRef_Operator.CrewColumn);
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public void SetCrewNull() {
                this[this.tableRef_Operator.CrewColumn] = global::System.Convert.DBNull;
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public bool IsCrewDescriptionNull() {
                return this.IsNull(this.tableRef_Operator.CrewDescriptionColumn);
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public void SetCrewDescriptionNull() {
                this[this.tableRef_Operator.CrewDescriptionColumn] = global::System.Convert.DBNull;
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public BMSchemaPersonTransactions.PersonTransactionRow[] GetPersonTransactionRows() {
                if ((this.Table.ChildRelations["Ref_Operator_PersonTransaction"] == null)) {
                    return new PersonTransactionRow[0];
                }
                else {
                    return ((PersonTransactionRow[])(this.GetChildRows(this.Table.ChildRelations["Ref_Operator_PersonTransaction"])));
                }
            }
            #pragma warning restore 1591
        }
        
        /// <summary>
        ///Represents strongly named DataRow class.
        ///</summary>
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "2.0.0.0")]
        public partial class Ref_ShiftRow : global::System.Data.DataRow {
            #pragma warning disable 1591
            private Ref_ShiftDataTable tableRef_Shift;
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            internal Ref_ShiftRow(global::System.Data.DataRowBuilder rb) : 
                    base(rb) {
                this.tableRef_Shift = ((Ref_ShiftDataTable)(this.Table));
            }
            #pragma warning restore 1591
        }
    }
}

#pragma warning restore 1591
