namespace Lanbedex.Dralelix.BusinessObjectModel.Interfaces.Managed_Datasets.Schemas
{
    using System;
    
    
    /// <summary>
    ///Represents a strongly typed in-memory cache of data.
    ///</summary>
    public partial class BMSchemaEquipmentTransactions : global::System.Data.DataSet 
    {
        public partial class Ref_LocationRow : global::System.Data.DataRow
        {
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            internal Ref_LocationRow(global::System.Data.DataRowBuilder rb) : 
                    base(rb)
            {
                this.tableRef_Location = ((Ref_LocationDataTable)(this.Table));
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public string LocationCode
            {
                get
                {
                    return ((string)(this[this.tableRef_Location.LocationCodeColumn]));
                }
                set
                {
                    this[this.tableRef_Location.LocationCodeColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public string LocationDescription
            {
                get
                {
                    try
                    {
                        return ((string)(this[this.tableRef_Location.LocationDescriptionColumn]));
                    }
                    catch (global::System.InvalidCastException e)
                    {
                        throw new global::System.Data.StrongTypingException("The value for column \'LocationDescription\' in table \'Ref_Location\' is DBNull.", e);
                    }
                }
                set
                {
                    this[this.tableRef_Location.LocationDescriptionColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public string LocationAbbreviation
            {
                get
                {
                    try
                    {
                        return ((string)(this[this.tableRef_Location.LocationAbbreviationColumn]));
                    }
                    catch (global::System.InvalidCastException e)
                    {
                        throw new global::System.Data.StrongTypingException("The value for column \'LocationAbbreviation\' in table \'Ref_Location\' is DBNull.", e);
                    }
                }
                set
                {
                    this[this.tableRef_Location.LocationAbbreviationColumn] = value;
                }
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public bool IsLocationDescriptionNull()
            {
                return this.IsNull(this.tableRef_Location.LocationDescriptionColumn);
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public void SetLocationDescriptionNull()
            {
                this[this.tableRef_Location.LocationDescriptionColumn] = global::System.Convert.DBNull;
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public bool IsLocationAbbreviationNull()
            {
                return this.IsNull(this.tableRef_Location.LocationAbbreviationColumn);
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public void SetLocationAbbreviationNull()
            {
                this[this.tableRef_Location.LocationAbbreviationColumn] = global::System.Convert.DBNull;
            }

            /// <summary>
            ///Represents the strongly named DataRelation "Location_Transaction".
            ///</summary>
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public TransactionRow[] GetTransactionRows()
            {
                if ((this.Table.ChildRelations["Location_Transaction"] == null))
                {
                    return new TransactionRow[0];
                }
                else
                {
                    return ((TransactionRow[])(base.GetChildRows(this.Table.ChildRelations["Location_Transaction"])));
                }
            }            
        }
    
        /// <summary>
        ///Represents strongly named DataRow class.
        ///</summary>
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "2.0.0.0")]
        public class Ref_MaterialRow : global::System.Data.DataRow
        {
            private Ref_MaterialDataTable tableRef_Material;
    
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            internal Ref_MaterialRow(global::System.Data.DataRowBuilder rb) : 
                    base(rb)
            {
                this.tableRef_Material = ((Ref_MaterialDataTable)(this.Table));
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public string MaterialCode
            {
                get
                {
                    return ((string)(this[this.tableRef_Material.MaterialCodeColumn]));
                }
                set
                {
                    this[this.tableRef_Material.MaterialCodeColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public string MaterialDescription
            {
                get
                {
                    try
                    {
                        return ((string)(this[this.tableRef_Material.MaterialDescriptionColumn]));
                    }
                    catch (global::System.InvalidCastException e)
                    {
                        throw new global::System.Data.StrongTypingException("The value for column \'MaterialDescription\' in table \'Ref_Material\' is DBNull.", e);
                    }
                }
                set
                {
                    this[this.tableRef_Material.MaterialDescriptionColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public string MaterialAbbreviation
            {
                get
                {
                    try
                    {
                        return ((string)(this[this.tableRef_Material.MaterialAbbreviationColumn]));
                    }
                    catch (global::System.InvalidCastException e)
                    {
                        throw new global::System.Data.StrongTypingException("The value for column \'MaterialAbbreviation\' in table \'Ref_Material\' is DBNull.", e);
                    }
                }
                set
                {
                    this[this.tableRef_Material.MaterialAbbreviationColumn] = value;
                }
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public bool IsMaterialDescriptionNull()
            {
                return this.IsNull(this.tableRef_Material.MaterialDescriptionColumn);
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public void SetMaterialDescriptionNull()
            {
                this[this.tableRef_Material.MaterialDescriptionColumn] = global::System.Convert.DBNull;
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public bool IsMaterialAbbreviationNull()
            {
                return this.IsNull(this.tableRef_Material.MaterialAbbreviationColumn);
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public void SetMaterialAbbreviationNull()
            {
                this[this.tableRef_Material.MaterialAbbreviationColumn] = global::System.Convert.DBNull;
            }

            /// <summary>
            ///Represents the strongly named DataRelation "Material_Transaction".
            ///</summary>
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public TransactionRow[] GetTransactionRows()
            {
                if ((this.Table.ChildRelations["Material_Transaction"] == null))
                {
                    return new TransactionRow[0];
                }
                else
                {
                    return ((TransactionRow[])(base.GetChildRows(this.Table.ChildRelations["Material_Transaction"])));
                }
            }            
        }
    
        /// <summary>
        ///Represents strongly named DataRow class.
        ///</summary>
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "2.0.0.0")]
        public class Ref_OperatorRow : global::System.Data.DataRow
        {
            private Ref_OperatorDataTable tableRef_Operator;
    
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            internal Ref_OperatorRow(global::System.Data.DataRowBuilder rb) : 
                    base(rb)
            {
                this.tableRef_Operator = ((Ref_OperatorDataTable)(this.Table));
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public string OperatorCode
            {
                get
                {
                    return ((string)(this[this.tableRef_Operator.OperatorCodeColumn]));
                }
                set
                {
                    this[this.tableRef_Operator.OperatorCodeColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public string OperatorDescription
            {
                get
                {
                    try
                    {
                        return ((string)(this[this.tableRef_Operator.OperatorDescriptionColumn]));
                    }
                    catch (global::System.InvalidCastException e)
                    {
                        throw new global::System.Data.StrongTypingException("The value for column \'OperatorDescription\' in table \'Ref_Operator\' is DBNull.", e);
                    }
                }
                set
                {
                    this[this.tableRef_Operator.OperatorDescriptionColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public string OperatorAbbreviation
            {
                get
                {
                    try
                    {
                        return ((string)(this[this.tableRef_Operator.OperatorAbbreviationColumn]));
                    }
                    catch (global::System.InvalidCastException e)
                    {
                        throw new global::System.Data.StrongTypingException("The value for column \'OperatorAbbreviation\' in table \'Ref_Operator\' is DBNull.", e);
                    }
                }
                set
                {
                    this[this.tableRef_Operator.OperatorAbbreviationColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public string Crew
            {
                get
                {
                    try
                    {
                        return ((string)(this[this.tableRef_Operator.CrewColumn]));
                    }
                    catch (global::System.InvalidCastException e)
                    {
                        throw new global::System.Data.StrongTypingException("The value for column \'Crew\' in table \'Ref_Operator\' is DBNull.", e);
                    }
                }
                set
                {
                    this[this.tableRef_Operator.CrewColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public string CrewDescription
            {
                get
                {
                    try
                    {
                        return ((string)(this[this.tableRef_Operator.CrewDescriptionColumn]));
                    }
                    catch (global::System.InvalidCastException e)
                    {
                        throw new global::System.Data.StrongTypingException("The value for column \'CrewDescription\' in table \'Ref_Operator\' is DBNull.", e);
                    }
                }
                set
                {
                    this[this.tableRef_Operator.CrewDescriptionColumn] = value;
                }
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public bool IsOperatorDescriptionNull()
            {
                return this.IsNull(this.tableRef_Operator.OperatorDescriptionColumn);
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public void SetOperatorDescriptionNull()
            {
                this[this.tableRef_Operator.OperatorDescriptionColumn] = global::System.Convert.DBNull;
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public bool IsOperatorAbbreviationNull()
            {
                return this.IsNull(this.tableRef_Operator.OperatorAbbreviationColumn);
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public void SetOperatorAbbreviationNull()
            {
                this[this.tableRef_Operator.OperatorAbbreviationColumn] = global::System.Convert.DBNull;
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public bool IsCrewNull()
            {
                return this.IsNull(this.tableRef_Operator.CrewColumn);
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public void SetCrewNull()
            {
                this[this.tableRef_Operator.CrewColumn] = global::System.Convert.DBNull;
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public bool IsCrewDescriptionNull()
            {
                return this.IsNull(this.tableRef_Operator.CrewDescriptionColumn);
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public void SetCrewDescriptionNull()
            {
                this[this.tableRef_Operator.CrewDescriptionColumn] = global::System.Convert.DBNull;
            }

            /// <summary>
            ///Represents the strongly named DataRelation "Operator_Transaction".
            ///</summary>
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public TransactionRow[] GetTransactionRows()
            {
                if ((this.Table.ChildRelations["Operator_Transaction"] == null))
                {
                    return new TransactionRow[0];
                }
                else
                {
                    return ((TransactionRow[])(base.GetChildRows(this.Table.ChildRelations["Operator_Transaction"])));
                }
            }            
        }
    
        /// <summary>
        ///Represents strongly named DataRow class.
        ///</summary>
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "2.0.0.0")]
        public class Ref_MeasureCodeRow : global::System.Data.DataRow
        {
            private Ref_MeasureCodeDataTable tableRef_MeasureCode;
    
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            internal Ref_MeasureCodeRow(global::System.Data.DataRowBuilder rb) : 
                    base(rb)
            {
                this.tableRef_MeasureCode = ((Ref_MeasureCodeDataTable)(this.Table));
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public string MeasureCode
            {
                get
                {
                    return ((string)(this[this.tableRef_MeasureCode.MeasureCodeColumn]));
                }
                set
                {
                    this[this.tableRef_MeasureCode.MeasureCodeColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public string MeasureDescription
            {
                get
                {
                    try
                    {
                        return ((string)(this[this.tableRef_MeasureCode.MeasureDescriptionColumn]));
                    }
                    catch (global::System.InvalidCastException e)
                    {
                        throw new global::System.Data.StrongTypingException("The value for column \'MeasureDescription\' in table \'Ref_MeasureCode\' is DBNull.", e);
                    }
                }
                set
                {
                    this[this.tableRef_MeasureCode.MeasureDescriptionColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public string MeasureAbbreviation
            {
                get
                {
                    try
                    {
                        return ((string)(this[this.tableRef_MeasureCode.MeasureAbbreviationColumn]));
                    }
                    catch (global::System.InvalidCastException e)
                    {
                        throw new global::System.Data.StrongTypingException("The value for column \'MeasureAbbreviation\' in table \'Ref_MeasureCode\' is DBNull.", e);
                    }
                }
                set
                {
                    this[this.tableRef_MeasureCode.MeasureAbbreviationColumn] = value;
                }
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public bool IsMeasureDescriptionNull()
            {
                return this.IsNull(this.tableRef_MeasureCode.MeasureDescriptionColumn);
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public void SetMeasureDescriptionNull()
            {
                this[this.tableRef_MeasureCode.MeasureDescriptionColumn] = global::System.Convert.DBNull;
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public bool IsMeasureAbbreviationNull()
            {
                return this.IsNull(this.tableRef_MeasureCode.MeasureAbbreviationColumn);
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public void SetMeasureAbbreviationNull()
            {
                this[this.tableRef_MeasureCode.MeasureAbbreviationColumn] = global::System.Convert.DBNull;
            }

            /// <summary>
            ///Represents the strongly named DataRelation "MeasureCode_Measure".
            ///</summary>
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public MeasureRow[] GetMeasureRows()
            {
                if ((this.Table.ChildRelations["MeasureCode_Measure"] == null))
                {
                    return new MeasureRow[0];
                }
                else
                {
                    return ((MeasureRow[])(base.GetChildRows(this.Table.ChildRelations["MeasureCode_Measure"])));
                }
            }            
        }
    
        /// <summary>
        ///Represents strongly named DataRow class.
        ///</summary>
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "2.0.0.0")]
        public class Ref_CycleStatusRow : global::System.Data.DataRow
        {
            private Ref_CycleStatusDataTable tableRef_CycleStatus;
    
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            internal Ref_CycleStatusRow(global::System.Data.DataRowBuilder rb) : 
                    base(rb)
            {
                this.tableRef_CycleStatus = ((Ref_CycleStatusDataTable)(this.Table));
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public string CycleStatusCode
            {
                get
                {
                    return ((string)(this[this.tableRef_CycleStatus.CycleStatusCodeColumn]));
                }
                set
                {
                    this[this.tableRef_CycleStatus.CycleStatusCodeColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public string CycleStatusDescription
            {
                get
                {
                    try
                    {
                        return ((string)(this[this.tableRef_CycleStatus.CycleStatusDescriptionColumn]));
                    }
                    catch (global::System.InvalidCastException e)
                    {
                        throw new global::System.Data.StrongTypingException("The value for column \'CycleStatusDescription\' in table \'Ref_CycleStatus\' is DBNull.", e);
                    }
                }
                set
                {
                    this[this.tableRef_CycleStatus.CycleStatusDescriptionColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public string CycleStatusAbbreviation
            {
                get
                {
                    try
                    {
                        return ((string)(this[this.tableRef_CycleStatus.CycleStatusAbbreviationColumn]));
                    }
                    catch (global::System.InvalidCastException e)
                    {
                        throw new global::System.Data.StrongTypingException("The value for column \'CycleStatusAbbreviation\' in table \'Ref_CycleStatus\' is DBNull.", e);
                    }
                }
                set
                {
                    this[this.tableRef_CycleStatus.CycleStatusAbbreviationColumn] = value;
                }
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public bool IsCycleStatusDescriptionNull()
            {
                return this.IsNull(this.tableRef_CycleStatus.CycleStatusDescriptionColumn);
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public void SetCycleStatusDescriptionNull()
            {
                this[this.tableRef_CycleStatus.CycleStatusDescriptionColumn] = global::System.Convert.DBNull;
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public bool IsCycleStatusAbbreviationNull()
            {
                return this.IsNull(this.tableRef_CycleStatus.CycleStatusAbbreviationColumn);
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public void SetCycleStatusAbbreviationNull()
            {
                this[this.tableRef_CycleStatus.CycleStatusAbbreviationColumn] = global::System.Convert.DBNull;
            }

            /// <summary>
            ///Represents the strongly named DataRelation "CycleStatus_CycleState".
            ///</summary>
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public CycleStateRow[] GetCycleStateRows()
            {
                if ((this.Table.ChildRelations["CycleStatus_CycleState"] == null))
                {
                    return new CycleStateRow[0];
                }
                else
                {
                    return ((CycleStateRow[])(base.GetChildRows(this.Table.ChildRelations["CycleStatus_CycleState"])));
                }
            }            
        }
    
        /// <summary>
        ///Represents strongly named DataRow class.
        ///</summary>
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "2.0.0.0")]
        public class Ref_SecondaryOperatorRoleRow : global::System.Data.DataRow
        {
            private Ref_SecondaryOperatorRoleDataTable tableRef_SecondaryOperatorRole;
    
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            internal Ref_SecondaryOperatorRoleRow(global::System.Data.DataRowBuilder rb) : 
                    base(rb)
            {
                this.tableRef_SecondaryOperatorRole = ((Ref_SecondaryOperatorRoleDataTable)(this.Table));
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public string RoleCode
            {
                get
                {
                    return ((string)(this[this.tableRef_SecondaryOperatorRole.RoleCodeColumn]));
                }
                set
                {
                    this[this.tableRef_SecondaryOperatorRole.RoleCodeColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public string RoleDescription
            {
                get
                {
                    try
                    {
                        return ((string)(this[this.tableRef_SecondaryOperatorRole.RoleDescriptionColumn]));
                    }
                    catch (global::System.InvalidCastException e)
                    {
                        throw new global::System.Data.StrongTypingException("The value for column \'RoleDescription\' in table \'Ref_SecondaryOperatorRole\' is DBNull.", e);
                    }
                }
                set
                {
                    this[this.tableRef_SecondaryOperatorRole.RoleDescriptionColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public string RoleAbbreviation
            {
                get
                {
                    try
                    {
                        return ((string)(this[this.tableRef_SecondaryOperatorRole.RoleAbbreviationColumn]));
                    }
                    catch (global::System.InvalidCastException e)
                    {
                        throw new global::System.Data.StrongTypingException("The value for column \'RoleAbbreviation\' in table \'Ref_SecondaryOperatorRole\' is DBNull.", e);
                    }
                }
                set
                {
                    this[this.tableRef_SecondaryOperatorRole.RoleAbbreviationColumn] = value;
                }
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public bool IsRoleDescriptionNull()
            {
                return this.IsNull(this.tableRef_SecondaryOperatorRole.RoleDescriptionColumn);
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public void SetRoleDescriptionNull()
            {
                this[this.tableRef_SecondaryOperatorRole.RoleDescriptionColumn] = global::System.Convert.DBNull;
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public bool IsRoleAbbreviationNull()
            {
                return this.IsNull(this.tableRef_SecondaryOperatorRole.RoleAbbreviationColumn);
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public void SetRoleAbbreviationNull()
            {
                this[this.tableRef_SecondaryOperatorRole.RoleAbbreviationColumn] = global::System.Convert.DBNull;
            }

            /// <summary>
            ///Represents the strongly named DataRelation "OperatorRole_SecondaryOperator".
            ///</summary>
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public SecondaryOperatorRow[] GetSecondaryOperatorRows()
            {
                if ((this.Table.ChildRelations["OperatorRole_SecondaryOperator"] == null))
                {
                    return new SecondaryOperatorRow[0];
                }
                else
                {
                    return ((SecondaryOperatorRow[])(base.GetChildRows(this.Table.ChildRelations["OperatorRole_SecondaryOperator"])));
                }
            }            
        }
    
        /// <summary>
        ///Represents strongly named DataRow class.
        ///</summary>
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "2.0.0.0")]
        public class Ref_ShiftRow : global::System.Data.DataRow
        {
            private Ref_ShiftDataTable tableRef_Shift;
    
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            internal Ref_ShiftRow(global::System.Data.DataRowBuilder rb) : 
                    base(rb)
            {
                this.tableRef_Shift = ((Ref_ShiftDataTable)(this.Table));
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public string ShKey
            {
                get
                {
                    return ((string)(this[this.tableRef_Shift.ShKeyColumn]));
                }
                set
                {
                    this[this.tableRef_Shift.ShKeyColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public string ShiftDescription
            {
                get
                {
                    try
                    {
                        return ((string)(this[this.tableRef_Shift.ShiftDescriptionColumn]));
                    }
                    catch (global::System.InvalidCastException e)
                    {
                        throw new global::System.Data.StrongTypingException("The value for column \'ShiftDescription\' in table \'Ref_Shift\' is DBNull.", e);
                    }
                }
                set
                {
                    this[this.tableRef_Shift.ShiftDescriptionColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public string ShiftAbbreviation
            {
                get
                {
                    try
                    {
                        return ((string)(this[this.tableRef_Shift.ShiftAbbreviationColumn]));
                    }
                    catch (global::System.InvalidCastException e)
                    {
                        throw new global::System.Data.StrongTypingException("The value for column \'ShiftAbbreviation\' in table \'Ref_Shift\' is DBNull.", e);
                    }
                }
                set
                {
                    this[this.tableRef_Shift.ShiftAbbreviationColumn] = value;
                }
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public bool IsShiftDescriptionNull()
            {
                return this.IsNull(this.tableRef_Shift.ShiftDescriptionColumn);
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public void SetShiftDescriptionNull()
            {
                this[this.tableRef_Shift.ShiftDescriptionColumn] = global::System.Convert.DBNull;
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public bool IsShiftAbbreviationNull()
            {
                return this.IsNull(this.tableRef_Shift.ShiftAbbreviationColumn);
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public void SetShiftAbbreviationNull()
            {
                this[this.tableRef_Shift.ShiftAbbreviationColumn] = global::System.Convert.DBNull;
            }

            /// <summary>
            ///Represents the strongly named DataRelation "Shift_Transaction".
            ///</summary>
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public TransactionRow[] GetTransactionRows()
            {
                if ((this.Table.ChildRelations["Shift_Transaction"] == null))
                {
                    return new TransactionRow[0];
                }
                else
                {
                    return ((TransactionRow[])(base.GetChildRows(this.Table.ChildRelations["Shift_Transaction"])));
                }
            }            
        }
    
        /// <summary>
        ///Represents strongly named DataRow class.
        ///</summary>
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "2.0.0.0")]
        public class Ref_PrimaryEquipmentRow : global::System.Data.DataRow
        {
            private Ref_PrimaryEquipmentDataTable tableRef_PrimaryEquipment;
    
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            internal Ref_PrimaryEquipmentRow(global::System.Data.DataRowBuilder rb) : 
                    base(rb)
            {
                this.tableRef_PrimaryEquipment = ((Ref_PrimaryEquipmentDataTable)(this.Table));
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public string EquipmentCode
            {
                get
                {
                    return ((string)(this[this.tableRef_PrimaryEquipment.EquipmentCodeColumn]));
                }
                set
                {
                    this[this.tableRef_PrimaryEquipment.EquipmentCodeColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public string EquipmentDescription
            {
                get
                {
                    try
                    {
                        return ((string)(this[this.tableRef_PrimaryEquipment.EquipmentDescriptionColumn]));
                    }
                    catch (global::System.InvalidCastException e)
                    {
                        throw new global::System.Data.StrongTypingException("The value for column \'EquipmentDescription\' in table \'Ref_PrimaryEquipment\' is DBNull.", e);
                    }
                }
                set
                {
                    this[this.tableRef_PrimaryEquipment.EquipmentDescriptionColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public string EquipmentAbbreviation
            {
                get
                {
                    try
                    {
                        return ((string)(this[this.tableRef_PrimaryEquipment.EquipmentAbbreviationColumn]));
                    }
                    catch (global::System.InvalidCastException e)
                    {
                        throw new global::System.Data.StrongTypingException("The value for column \'EquipmentAbbreviation\' in table \'Ref_PrimaryEquipment\' is DBNull.", e);
                    }
                }
                set
                {
                    this[this.tableRef_PrimaryEquipment.EquipmentAbbreviationColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public string ModelDescription
            {
                get
                {
                    try
                    {
                        return ((string)(this[this.tableRef_PrimaryEquipment.ModelDescriptionColumn]));
                    }
                    catch (global::System.InvalidCastException e)
                    {
                        throw new global::System.Data.StrongTypingException("The value for column \'ModelDescription\' in table \'Ref_PrimaryEquipment\' is DBNull.", e);
                    }
                }
                set
                {
                    this[this.tableRef_PrimaryEquipment.ModelDescriptionColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public string FunctionDescription
            {
                get
                {
                    try
                    {
                        return ((string)(this[this.tableRef_PrimaryEquipment.FunctionDescriptionColumn]));
                    }
                    catch (global::System.InvalidCastException e)
                    {
                        throw new global::System.Data.StrongTypingException("The value for column \'FunctionDescription\' in table \'Ref_PrimaryEquipment\' is DBNull.", e);
                    }
                }
                set
                {
                    this[this.tableRef_PrimaryEquipment.FunctionDescriptionColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public string FunctionCode
            {
                get
                {
                    try
                    {
                        return ((string)(this[this.tableRef_PrimaryEquipment.FunctionCodeColumn]));
                    }
                    catch (global::System.InvalidCastException e)
                    {
                        throw new global::System.Data.StrongTypingException("The value for column \'FunctionCode\' in table \'Ref_PrimaryEquipment\' is DBNull.", e);
                    }
                }
                set
                {
                    this[this.tableRef_PrimaryEquipment.FunctionCodeColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public string Model
            {
                get
                {
                    try
                    {
                        return ((string)(this[this.tableRef_PrimaryEquipment.ModelColumn]));
                    }
                    catch (global::System.InvalidCastException e)
                    {
                        throw new global::System.Data.StrongTypingException("The value for column \'Model\' in table \'Ref_PrimaryEquipment\' is DBNull.", e);
                    }
                }
                set
                {
                    this[this.tableRef_PrimaryEquipment.ModelColumn] = value;
                }
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public bool IsEquipmentDescriptionNull()
            {
                return this.IsNull(this.tableRef_PrimaryEquipment.EquipmentDescriptionColumn);
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public void SetEquipmentDescriptionNull()
            {
                this[this.tableRef_PrimaryEquipment.EquipmentDescriptionColumn] = global::System.Convert.DBNull;
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public bool IsEquipmentAbbreviationNull()
            {
                return this.IsNull(this.tableRef_PrimaryEquipment.EquipmentAbbreviationColumn);
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public void SetEquipmentAbbreviationNull()
            {
                this[this.tableRef_PrimaryEquipment.EquipmentAbbreviationColumn] = global::System.Convert.DBNull;
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public bool IsModelDescriptionNull()
            {
                return this.IsNull(this.tableRef_PrimaryEquipment.ModelDescriptionColumn);
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public void SetModelDescriptionNull()
            {
                this[this.tableRef_PrimaryEquipment.ModelDescriptionColumn] = global::System.Convert.DBNull;
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public bool IsFunctionDescriptionNull()
            {
                return this.IsNull(this.tableRef_PrimaryEquipment.FunctionDescriptionColumn);
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public void SetFunctionDescriptionNull()
            {
                this[this.tableRef_PrimaryEquipment.FunctionDescriptionColumn] = global::System.Convert.DBNull;
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public bool IsFunctionCodeNull()
            {
                return this.IsNull(this.tableRef_PrimaryEquipment.FunctionCodeColumn);
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public void SetFunctionCodeNull()
            {
                this[this.tableRef_PrimaryEquipment.FunctionCodeColumn] = global::System.Convert.DBNull;
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public bool IsModelNull()
            {
                return this.IsNull(this.tableRef_PrimaryEquipment.ModelColumn);
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public void SetModelNull()
            {
                this[this.tableRef_PrimaryEquipment.ModelColumn] = global::System.Convert.DBNull;
            }

            /// <summary>
            ///Represents the strongly named DataRelation "PrimaryEquipment_Transaction".
            ///</summary>
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public TransactionRow[] GetTransactionRows()
            {
                if ((this.Table.ChildRelations["PrimaryEquipment_Transaction"] == null))
                {
                    return new TransactionRow[0];
                }
                else
                {
                    return ((TransactionRow[])(base.GetChildRows(this.Table.ChildRelations["PrimaryEquipment_Transaction"])));
                }
            }            
        }
    
        /// <summary>
        ///Represents strongly named DataRow class.
        ///</summary>
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "2.0.0.0")]
        public partial class Ref_PrimaryOperatorRoleRow : global::System.Data.DataRow
        {
            private Ref_PrimaryOperatorRoleDataTable tableRef_PrimaryOperatorRole;
        }
    }
}
