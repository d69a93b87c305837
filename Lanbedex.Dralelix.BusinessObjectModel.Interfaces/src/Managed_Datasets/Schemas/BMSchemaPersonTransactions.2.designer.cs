namespace Lanbedex.Dralelix.BusinessObjectModel.Interfaces.Managed_Datasets.Schemas {
    using System;
    
    
    /// <summary>
    ///Represents a strongly typed in-memory cache of data.
    ///</summary>
    public partial class BMSchemaPersonTransactions : global::System.Data.DataSet {
        /// <summary>
        ///Represent a strongly named DataRow class.
        ///</summary>
        public partial class Ref_ShiftRow : global::System.Data.DataRow {
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public string ShKey {
                get {
                    return ((string)(this[this.tableRef_Shift.ShKeyColumn]));
                }
                set {
                    this[this.tableRef_Shift.ShKeyColumn] = value;
                }
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public string ShiftDescription {
                get {
                    try {
                        return ((string)(this[this.tableRef_Shift.ShiftDescriptionColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'ShiftDescription\' in table \'Ref_Shift\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableRef_Shift.ShiftDescriptionColumn] = value;
                }
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public string ShiftAbbreviation {
                get {
                    try {
                        return ((string)(this[this.tableRef_Shift.ShiftAbbreviationColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'ShiftAbbreviation\' in table \'Ref_Shift\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableRef_Shift.ShiftAbbreviationColumn] = value;
                }
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public bool IsShiftDescriptionNull() {
                return this.IsNull(this.tableRef_Shift.ShiftDescriptionColumn);
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public void SetShiftDescriptionNull() {
                this[this.tableRef_Shift.ShiftDescriptionColumn] = global::System.Convert.DBNull;
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public bool IsShiftAbbreviationNull() {
                return this.IsNull(this.tableRef_Shift.ShiftAbbreviationColumn);
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public void SetShiftAbbreviationNull() {
                this[this.tableRef_Shift.ShiftAbbreviationColumn] = global::System.Convert.DBNull;
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public PersonTransactionRow[] GetPersonTransactionRows() {
                if ((this.Table.ChildRelations["Ref_Shift_PersonTransaction"] == null)) {
                    return new PersonTransactionRow[0];
                }
                else {
                    return ((PersonTransactionRow[])(base.GetChildRows(this.Table.ChildRelations["Ref_Shift_PersonTransaction"])));
                }
            }
        }
        
        /// <summary>
        ///Represent a strongly named DataRow class.
        ///</summary>
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "2.0.0.0")]
        public partial class Ref_MeasureCodeRow : global::System.Data.DataRow {
            
            private Ref_MeasureCodeDataTable tableRef_MeasureCode;
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            internal Ref_MeasureCodeRow(global::System.Data.DataRowBuilder rb) : 
                    base(rb) {
                this.tableRef_MeasureCode = ((Ref_MeasureCodeDataTable)(this.Table));
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public string MeasureCode {
                get {
                    return ((string)(this[this.tableRef_MeasureCode.MeasureCodeColumn]));
                }
                set {
                    this[this.tableRef_MeasureCode.MeasureCodeColumn] = value;
                }
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public string MeasureDescription {
                get {
                    try {
                        return ((string)(this[this.tableRef_MeasureCode.MeasureDescriptionColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'MeasureDescription\' in table \'Ref_MeasureCode\' is DBNull." +
                                "", e);
                    }
                }
                set {
                    this[this.tableRef_MeasureCode.MeasureDescriptionColumn] = value;
                }
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public string MeasureAbbreviation {
                get {
                    try {
                        return ((string)(this[this.tableRef_MeasureCode.MeasureAbbreviationColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'MeasureAbbreviation\' in table \'Ref_MeasureCode\' is DBNull." +
                                "", e);
                    }
                }
                set {
                    this[this.tableRef_MeasureCode.MeasureAbbreviationColumn] = value;
                }
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public bool IsMeasureDescriptionNull() {
                return this.IsNull(this.tableRef_MeasureCode.MeasureDescriptionColumn);
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public void SetMeasureDescriptionNull() {
                this[this.tableRef_MeasureCode.MeasureDescriptionColumn] = global::System.Convert.DBNull;
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public bool IsMeasureAbbreviationNull() {
                return this.IsNull(this.tableRef_MeasureCode.MeasureAbbreviationColumn);
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public void SetMeasureAbbreviationNull() {
                this[this.tableRef_MeasureCode.MeasureAbbreviationColumn] = global::System.Convert.DBNull;
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public MeasureRow[] GetMeasureRows() {
                if ((this.Table.ChildRelations["Ref_MeasureCode_Measure"] == null)) {
                    return new MeasureRow[0];
                }
                else {
                    return ((MeasureRow[])(base.GetChildRows(this.Table.ChildRelations["Ref_MeasureCode_Measure"])));
                }
            }
        }
        
        /// <summary>
        ///Represent a strongly named DataRow class.
        ///</summary>
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "2.0.0.0")]
        public partial class Ref_OperatorRoleRow : global::System.Data.DataRow {
            
            private Ref_OperatorRoleDataTable tableRef_OperatorRole;
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            internal Ref_OperatorRoleRow(global::System.Data.DataRowBuilder rb) : 
                    base(rb) {
                this.tableRef_OperatorRole = ((Ref_OperatorRoleDataTable)(this.Table));
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public string RoleCode {
                get {
                    return ((string)(this[this.tableRef_OperatorRole.RoleCodeColumn]));
                }
                set {
                    this[this.tableRef_OperatorRole.RoleCodeColumn] = value;
                }
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public string RoleDescription {
                get {
                    try {
                        return ((string)(this[this.tableRef_OperatorRole.RoleDescriptionColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'RoleDescription\' in table \'Ref_OperatorRole\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableRef_OperatorRole.RoleDescriptionColumn] = value;
                }
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public string RoleAbbreviation {
                get {
                    try {
                        return ((string)(this[this.tableRef_OperatorRole.RoleAbbreviationColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'RoleAbbreviation\' in table \'Ref_OperatorRole\' is DBNull." +
                                "", e);
                    }
                }
                set {
                    this[this.tableRef_OperatorRole.RoleAbbreviationColumn] = value;
                }
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public string RoleType {
                get {
                    try {
                        return ((string)(this[this.tableRef_OperatorRole.RoleTypeColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'RoleType\' in table \'Ref_OperatorRole\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableRef_OperatorRole.RoleTypeColumn] = value;
                }
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public bool IsRoleDescriptionNull() {
                return this.IsNull(this.tableRef_OperatorRole.RoleDescriptionColumn);
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public void SetRoleDescriptionNull() {
                this[this.tableRef_OperatorRole.RoleDescriptionColumn] = global::System.Convert.DBNull;
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public bool IsRoleAbbreviationNull() {
                return this.IsNull(this.tableRef_OperatorRole.RoleAbbreviationColumn);
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public void SetRoleAbbreviationNull() {
                this[this.tableRef_OperatorRole.RoleAbbreviationColumn] = global::System.Convert.DBNull;
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public bool IsRoleTypeNull() {
                return this.IsNull(this.tableRef_OperatorRole.RoleTypeColumn);
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public void SetRoleTypeNull() {
                this[this.tableRef_OperatorRole.RoleTypeColumn] = global::System.Convert.DBNull;
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public PersonTransactionRow[] GetPersonTransactionRows() {
                if ((this.Table.ChildRelations["Ref_OperatorRole_PersonTransaction"] == null)) {
                    return new PersonTransactionRow[0];
                }
                else {
                    return ((PersonTransactionRow[])(base.GetChildRows(this.Table.ChildRelations["Ref_OperatorRole_PersonTransaction"])));
                }
            }
        }
        
        /// <summary>
        ///Row event argument class
        ///</summary>
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "2.0.0.0")]
        public class PersonTransactionRowChangeEvent : global::System.EventArgs {
            
            private PersonTransactionRow eventRow;

            private global::System.Data.DataRowAction eventAction;
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public PersonTransactionRowChangeEvent(PersonTransactionRow row, global::System.Data.DataRowAction action) {
                this.eventRow = row;
                this.eventAction = action;
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public PersonTransactionRow Row {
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
        public class Ref_OperatorRoleRowChangeEvent : global::System.EventArgs {
            
            private Ref_OperatorRoleRow eventRow;
            
            private global::System.Data.DataRowAction eventAction;
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public Ref_OperatorRoleRowChangeEvent(Ref_OperatorRoleRow row, global::System.Data.DataRowAction action) {
                this.eventRow = row;
                this.eventAction = action;
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public Ref_OperatorRoleRow Row {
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
        
        public delegate void AttributeRowChangeEventHandler(object sender, AttributeRowChangeEvent e);
        
        public delegate void MeasureRowChangeEventHandler(object sender, MeasureRowChangeEvent e);

        public delegate void PersonTransactionRowChangeEventHandler(object sender, PersonTransactionRowChangeEvent e);
        
        public delegate void Ref_EquipmentRowChangeEventHandler(object sender, Ref_EquipmentRowChangeEvent e);
        
        public delegate void Ref_LocationRowChangeEventHandler(object sender, Ref_LocationRowChangeEvent e);
        
        public delegate void Ref_MeasureCodeRowChangeEventHandler(object sender, Ref_MeasureCodeRowChangeEvent e);
        
        public delegate void Ref_OperatorRoleRowChangeEventHandler(object sender, Ref_OperatorRoleRowChangeEvent e);
        
        public delegate void Ref_OperatorRowChangeEventHandler(object sender, Ref_OperatorRowChangeEvent e);
        
        public delegate void Ref_ShiftRowChangeEventHandler(object sender, Ref_ShiftRowChangeEvent e);
    }
}

#pragma warning restore 1591
