namespace Lanbedex.Dralelix.BusinessObjectModel.Interfaces.Managed_Datasets.Schemas {
    
    
    /// <summary>
    ///Represents a strongly typed in-memory cache of data.
    ///</summary>
    [global::System.Serializable()]
    [global::System.ComponentModel.DesignerCategoryAttribute("code")]
    [global::System.ComponentModel.ToolboxItem(true)]
    [global::System.Xml.Serialization.XmlSchemaProviderAttribute("GetTypedDataSetSchema")]
    [global::System.Xml.Serialization.XmlRootAttribute("BMSchemaEquipmentTransactions")]
    [global::System.ComponentModel.Design.HelpKeywordAttribute("vs.data.DataSet")]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "2.0.0.0")]
    public partial class BMSchemaEquipmentTransactions : global::System.Data.DataSet {
        
        public partial class MovementDumpedByMeRow : global::System.Data.DataRow {
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public double GridY {
                get {
                    try {
                        return ((double)(this[this.tableMovementDumpedByMe.GridYColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'GridY\' in table \'MovementDumpedByMe\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableMovementDumpedByMe.GridYColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public double GridZ {
                get {
                    try {
                        return ((double)(this[this.tableMovementDumpedByMe.GridZColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'GridZ\' in table \'MovementDumpedByMe\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableMovementDumpedByMe.GridZColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public TransactionRow TransactionRowParent {
                get {
                    return ((TransactionRow)(this.GetParentRow(this.Table.ParentRelations["Transaction_MovementDumpedByMe"])));
                }
                set {
                    this.SetParentRow(value, this.Table.ParentRelations["Transaction_MovementDumpedByMe"]);
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public Ref_MovementCodeRow Ref_MovementCodeRow {
                get {
                    return ((Ref_MovementCodeRow)(this.GetParentRow(this.Table.ParentRelations["Ref_MovementCode_MovementDumpedByMe"])));
                }
                set {
                    this.SetParentRow(value, this.Table.ParentRelations["Ref_MovementCode_MovementDumpedByMe"]);
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public bool IsMeasureValueNull() {
                return this.IsNull(this.tableMovementDumpedByMe.MeasureValueColumn);
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public void SetMeasureValueNull() {
                this[this.tableMovementDumpedByMe.MeasureValueColumn] = global::System.Convert.DBNull;
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public bool IsGridXNull() {
                return this.IsNull(this.tableMovementDumpedByMe.GridXColumn);
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public void SetGridXNull() {
                this[this.tableMovementDumpedByMe.GridXColumn] = global::System.Convert.DBNull;
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public bool IsGridYNull() {
                return this.IsNull(this.tableMovementDumpedByMe.GridYColumn);
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public void SetGridYNull() {
                this[this.tableMovementDumpedByMe.GridYColumn] = global::System.Convert.DBNull;
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public bool IsGridZNull() {
                return this.IsNull(this.tableMovementDumpedByMe.GridZColumn);
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public void SetGridZNull() {
                this[this.tableMovementDumpedByMe.GridZColumn] = global::System.Convert.DBNull;
            }
        }
        
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "2.0.0.0")]
        public class SecondaryOperatorRow : global::System.Data.DataRow {
            
            private SecondaryOperatorDataTable tableSecondaryOperator;
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            internal SecondaryOperatorRow(global::System.Data.DataRowBuilder rb) : 
                    base(rb) {
                this.tableSecondaryOperator = ((SecondaryOperatorDataTable)(this.Table));
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public System.DateTime TransactionEventTime {
                get {
                    return ((System.DateTime)(this[this.tableSecondaryOperator.TransactionEventTimeColumn]));
                }
                set {
                    this[this.tableSecondaryOperator.TransactionEventTimeColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public string Equipment {
                get {
                    return ((string)(this[this.tableSecondaryOperator.EquipmentColumn]));
                }
                set {
                    this[this.tableSecondaryOperator.EquipmentColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public string OperatorCode {
                get {
                    return ((string)(this[this.tableSecondaryOperator.OperatorCodeColumn]));
                }
                set {
                    this[this.tableSecondaryOperator.OperatorCodeColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public string OperatorRole {
                get {
                    try {
                        return ((string)(this[this.tableSecondaryOperator.OperatorRoleColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'OperatorRole\' in table \'SecondaryOperator\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableSecondaryOperator.OperatorRoleColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public string AllocationTime {
                get {
                    return ((string)(this[this.tableSecondaryOperator.AllocationTimeColumn]));
                }
                set {
                    this[this.tableSecondaryOperator.AllocationTimeColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public string DeallocationTime {
                get {
                    try {
                        return ((string)(this[this.tableSecondaryOperator.DeallocationTimeColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'DeallocationTime\' in table \'SecondaryOperator\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableSecondaryOperator.DeallocationTimeColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public string Duration {
                get {
                    try {
                        return ((string)(this[this.tableSecondaryOperator.DurationColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'Duration\' in table \'SecondaryOperator\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableSecondaryOperator.DurationColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public TransactionRow TransactionRowParent {
                get {
                    return ((TransactionRow)(this.GetParentRow(this.Table.ParentRelations["Transaction_SecondaryOperators"])));
                }
                set {
                    this.SetParentRow(value, this.Table.ParentRelations["Transaction_SecondaryOperators"]);
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public Ref_SecondaryOperatorRoleRow Ref_SecondaryOperatorRoleRow {
                get {
                    return ((Ref_SecondaryOperatorRoleRow)(this.GetParentRow(this.Table.ParentRelations["OperatorRole_SecondaryOperator"])));
                }
                set {
                    this.SetParentRow(value, this.Table.ParentRelations["OperatorRole_SecondaryOperator"]);
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public Ref_SecondaryOperatorRow Ref_SecondaryOperatorRow {
                get {
                    return ((Ref_SecondaryOperatorRow)(this.GetParentRow(this.Table.ParentRelations["Ref_SecondaryOperator_SecondaryOperator"])));
                }
                set {
                    this.SetParentRow(value, this.Table.ParentRelations["Ref_SecondaryOperator_SecondaryOperator"]);
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public bool IsOperatorRoleNull() {
                return this.IsNull(this.tableSecondaryOperator.OperatorRoleColumn);
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public void SetOperatorRoleNull() {
                this[this.tableSecondaryOperator.OperatorRoleColumn] = global::System.Convert.DBNull;
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public bool IsDeallocationTimeNull() {
                return this.IsNull(this.tableSecondaryOperator.DeallocationTimeColumn);
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public void SetDeallocationTimeNull() {
                this[this.tableSecondaryOperator.DeallocationTimeColumn] = global::System.Convert.DBNull;
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public bool IsDurationNull() {
                return this.IsNull(this.tableSecondaryOperator.DurationColumn);
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public void SetDurationNull() {
                this[this.tableSecondaryOperator.DurationColumn] = global::System.Convert.DBNull;
            }
        }
        
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "2.0.0.0")]
        public class CycleStateRow : global::System.Data.DataRow {
            
            private CycleStateDataTable tableCycleState;
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            internal CycleStateRow(global::System.Data.DataRowBuilder rb) : 
                    base(rb) {
                this.tableCycleState = ((CycleStateDataTable)(this.Table));
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public System.DateTime TransactionEventTime {
                get {
                    return ((System.DateTime)(this[this.tableCycleState.TransactionEventTimeColumn]));
                }
                set {
                    this[this.tableCycleState.TransactionEventTimeColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public string Equipment {
                get {
                    return ((string)(this[this.tableCycleState.EquipmentColumn]));
                }
                set {
                    this[this.tableCycleState.EquipmentColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public string StatusEventTime {
                get {
                    return ((string)(this[this.tableCycleState.StatusEventTimeColumn]));
                }
                set {
                    this[this.tableCycleState.StatusEventTimeColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public string CycleStatus {
                get {
                    try {
                        return ((string)(this[this.tableCycleState.CycleStatusColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'CycleStatus\' in table \'CycleState\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableCycleState.CycleStatusColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public string Duration {
                get {
                    try {
                        return ((string)(this[this.tableCycleState.DurationColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'Duration\' in table \'CycleState\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableCycleState.DurationColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public TransactionRow TransactionRowParent {
                get {
                    return ((TransactionRow)(this.GetParentRow(this.Table.ParentRelations["Transaction_CycleState"])));
                }
                set {
                    this.SetParentRow(value, this.Table.ParentRelations["Transaction_CycleState"]);
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public Ref_CycleStatusRow Ref_CycleStatusRow {
                get {
                    return ((Ref_CycleStatusRow)(this.GetParentRow(this.Table.ParentRelations["CycleStatus_CycleState"])));
                }
                set {
                    this.SetParentRow(value, this.Table.ParentRelations["CycleStatus_CycleState"]);
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public bool IsCycleStatusNull() {
                return this.IsNull(this.tableCycleState.CycleStatusColumn);
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public void SetCycleStatusNull() {
                this[this.tableCycleState.CycleStatusColumn] = global::System.Convert.DBNull;
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public bool IsDurationNull() {
                return this.IsNull(this.tableCycleState.DurationColumn);
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public void SetDurationNull() {
                this[this.tableCycleState.DurationColumn] = global::System.Convert.DBNull;
            }
        }
        
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "2.0.0.0")]
        public class PrimaryOperatorRoleRow : global::System.Data.DataRow {
            
            private PrimaryOperatorRoleDataTable tablePrimaryOperatorRole;
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            internal PrimaryOperatorRoleRow(global::System.Data.DataRowBuilder rb) : 
                    base(rb) {
                this.tablePrimaryOperatorRole = ((PrimaryOperatorRoleDataTable)(this.Table));
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public System.DateTime TransactionEventTime {
                get {
                    return ((System.DateTime)(this[this.tablePrimaryOperatorRole.TransactionEventTimeColumn]));
                }
                set {
                    this[this.tablePrimaryOperatorRole.TransactionEventTimeColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public string Equipment {
                get {
                    return ((string)(this[this.tablePrimaryOperatorRole.EquipmentColumn]));
                }
                set {
                    this[this.tablePrimaryOperatorRole.EquipmentColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public string PrimaryOperatorRole {
                get {
                    try {
                        return ((string)(this[this.tablePrimaryOperatorRole.PrimaryOperatorRoleColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'PrimaryOperatorRole\' in table \'PrimaryOperatorRole\' is DBNull" +
                                ".", e);
                    }
                }
                set {
                    this[this.tablePrimaryOperatorRole.PrimaryOperatorRoleColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public string RoleTime {
                get {
                    return ((string)(this[this.tablePrimaryOperatorRole.RoleTimeColumn]));
                }
                set {
                    this[this.tablePrimaryOperatorRole.RoleTimeColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public TransactionRow TransactionRowParent {
                get {
                    return ((TransactionRow)(this.GetParentRow(this.Table.ParentRelations["Transaction_PrimaryOperatorRole"])));
                }
                set {
                    this.SetParentRow(value, this.Table.ParentRelations["Transaction_PrimaryOperatorRole"]);
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public Ref_PrimaryOperatorRoleRow Ref_PrimaryOperatorRoleRow {
                get {
                    return ((Ref_PrimaryOperatorRoleRow)(this.GetParentRow(this.Table.ParentRelations["OperatorRole_PrimaryOperatorRole"])));
                }
                set {
                    this.SetParentRow(value, this.Table.ParentRelations["OperatorRole_PrimaryOperatorRole"]);
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public bool IsPrimaryOperatorRoleNull() {
                return this.IsNull(this.tablePrimaryOperatorRole.PrimaryOperatorRoleColumn);
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public void SetPrimaryOperatorRoleNull() {
                this[this.tablePrimaryOperatorRole.PrimaryOperatorRoleColumn] = global::System.Convert.DBNull;
            }
        }
        
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "2.0.0.0")]
        public class Ref_EquipmentRow : global::System.Data.DataRow {
            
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
                        throw new global::System.Data.StrongTypingException("The value for column \'EquipmentDescription\' in table \'Ref_Equipment\' is DBNull.", e);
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
                        throw new global::System.Data.StrongTypingException("The value for column \'EquipmentAbbreviation\' in table \'Ref_Equipment\' is DBNull.", e);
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
                        throw new global::System.Data.StrongTypingException("The value for column \'FunctionDescription\' in table \'Ref_Equipment\' is DBNull.", e);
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
            public TransactionRow[] GetTransactionRows() {
                if ((this.Table.ChildRelations["Equipment_Transaction"] == null)) {
                    return new TransactionRow[0];
                }
                else {
                    return ((TransactionRow[])(base.GetChildRows(this.Table.ChildRelations["Equipment_Transaction"])));
                }
            }
        }
        
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "2.0.0.0")]
        public class Ref_StatusRow : global::System.Data.DataRow {
            
            private Ref_StatusDataTable tableRef_Status;
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            internal Ref_StatusRow(global::System.Data.DataRowBuilder rb) : 
                    base(rb) {
                this.tableRef_Status = ((Ref_StatusDataTable)(this.Table));
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public string StatusCode {
                get {
                    return ((string)(this[this.tableRef_Status.StatusCodeColumn]));
                }
                set {
                    this[this.tableRef_Status.StatusCodeColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public string StatusDescription {
                get {
                    try {
                        return ((string)(this[this.tableRef_Status.StatusDescriptionColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'StatusDescription\' in table \'Ref_Status\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableRef_Status.StatusDescriptionColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public string StatusAbbreviation {
                get {
                    try {
                        return ((string)(this[this.tableRef_Status.StatusAbbreviationColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'StatusAbbreviation\' in table \'Ref_Status\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableRef_Status.StatusAbbreviationColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public string StatusCategory {
                get {
                    try {
                        return ((string)(this[this.tableRef_Status.StatusCategoryColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'StatusCategory\' in table \'Ref_Status\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableRef_Status.StatusCategoryColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public string StatusCategoryDescription {
                get {
                    try {
                        return ((string)(this[this.tableRef_Status.StatusCategoryDescriptionColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'StatusCategoryDescription\' in table \'Ref_Status\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableRef_Status.StatusCategoryDescriptionColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public string StatusTypeDescription {
                get {
                    try {
                        return ((string)(this[this.tableRef_Status.StatusTypeDescriptionColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'StatusTypeDescription\' in table \'Ref_Status\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableRef_Status.StatusTypeDescriptionColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public string StatusGroupDescription {
                get {
                    try {
                        return ((string)(this[this.tableRef_Status.StatusGroupDescriptionColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'StatusGroupDescription\' in table \'Ref_Status\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableRef_Status.StatusGroupDescriptionColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public string StatusGroupCode {
                get {
                    try {
                        return ((string)(this[this.tableRef_Status.StatusGroupCodeColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'StatusGroupCode\' in table \'Ref_Status\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableRef_Status.StatusGroupCodeColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public bool IsStatusDescriptionNull() {
                return this.IsNull(this.tableRef_Status.StatusDescriptionColumn);
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public void SetStatusDescriptionNull() {
                this[this.tableRef_Status.StatusDescriptionColumn] = global::System.Convert.DBNull;
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public bool IsStatusAbbreviationNull() {
                return this.IsNull(this.tableRef_Status.StatusAbbreviationColumn);
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public void SetStatusAbbreviationNull() {
                this[this.tableRef_Status.StatusAbbreviationColumn] = global::System.Convert.DBNull;
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public bool IsStatusCategoryNull() {
                return this.IsNull(this.tableRef_Status.StatusCategoryColumn);
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public void SetStatusCategoryNull() {
                this[this.tableRef_Status.StatusCategoryColumn] = global::System.Convert.DBNull;
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public bool IsStatusCategoryDescriptionNull() {
                return this.IsNull(this.tableRef_Status.StatusCategoryDescriptionColumn);
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public void SetStatusCategoryDescriptionNull() {
                this[this.tableRef_Status.StatusCategoryDescriptionColumn] = global::System.Convert.DBNull;
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public bool IsStatusTypeDescriptionNull() {
                return this.IsNull(this.tableRef_Status.StatusTypeDescriptionColumn);
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public void SetStatusTypeDescriptionNull() {
                this[this.tableRef_Status.StatusTypeDescriptionColumn] = global::System.Convert.DBNull;
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public bool IsStatusGroupDescriptionNull() {
                return this.IsNull(this.tableRef_Status.StatusGroupDescriptionColumn);
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public void SetStatusGroupDescriptionNull() {
                this[this.tableRef_Status.StatusGroupDescriptionColumn] = global::System.Convert.DBNull;
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public bool IsStatusGroupCodeNull() {
                return this.IsNull(this.tableRef_Status.StatusGroupCodeColumn);
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public void SetStatusGroupCodeNull() {
                this[this.tableRef_Status.StatusGroupCodeColumn] = global::System.Convert.DBNull;
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public TransactionRow[] GetTransactionRows() {
                if ((this.Table.ChildRelations["Status_Transaction"] == null)) {
                    return new TransactionRow[0];
                }
                else {
                    return ((TransactionRow[])(base.GetChildRows(this.Table.ChildRelations["Status_Transaction"])));
                }
            }
        }
        
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "2.0.0.0")]
        public partial class Ref_LocationRow : global::System.Data.DataRow {
            
            private Ref_LocationDataTable tableRef_Location;
        }
    }
}

#pragma warning restore 1591
