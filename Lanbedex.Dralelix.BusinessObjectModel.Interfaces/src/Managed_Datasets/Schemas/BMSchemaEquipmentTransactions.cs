/*
 * Declares the row-change handler delegates for a partial typed DataSet of equipment transactions.
 * There is one delegate for each row-change event argument type, and each takes a sender object
 * and that argument.
 */
namespace Lanbedex.Dralelix.BusinessObjectModel.Interfaces.Managed_Datasets.Schemas {
    /// <summary>
    ///Represents a strongly typed in-memory cache of data.
    ///</summary>
    public partial class BMSchemaEquipmentTransactions : global::System.Data.DataSet {
        /// <summary>
        /// All of these delegates have the same shape, so the type of the second parameter decides
        /// which table's row changes a handler can receive.
        /// </summary>
        public delegate void Ref_CycleStatusRowChangeEventHandler(object sender, Ref_CycleStatusRowChangeEvent e);

        public delegate void Ref_EquipmentRowChangeEventHandler(object sender, Ref_EquipmentRowChangeEvent e);

        public delegate void Ref_LocationRowChangeEventHandler(object sender, Ref_LocationRowChangeEvent e);

        public delegate void Ref_MaterialRowChangeEventHandler(object sender, Ref_MaterialRowChangeEvent e);

        public delegate void Ref_MeasureCodeRowChangeEventHandler(object sender, Ref_MeasureCodeRowChangeEvent e);

        public delegate void Ref_MovementCodeRowChangeEventHandler(object sender, Ref_MovementCodeRowChangeEvent e);

        public delegate void Ref_OperatorRowChangeEventHandler(object sender, Ref_OperatorRowChangeEvent e);

        public delegate void Ref_PrimaryEquipmentRowChangeEventHandler(object sender, Ref_PrimaryEquipmentRowChangeEvent e);

        /// <summary>
        /// The primary and secondary role delegates are separate types, so a handler written for
        /// one role row cannot be attached to the other.
        /// </summary>
        public delegate void Ref_PrimaryOperatorRoleRowChangeEventHandler(object sender, Ref_PrimaryOperatorRoleRowChangeEvent e);

        public delegate void Ref_SecondaryOperatorRoleRowChangeEventHandler(object sender, Ref_SecondaryOperatorRoleRowChangeEvent e);

        public delegate void Ref_SecondaryOperatorRowChangeEventHandler(object sender, Ref_SecondaryOperatorRowChangeEvent e);

        public delegate void Ref_ShiftRowChangeEventHandler(object sender, Ref_ShiftRowChangeEvent e);

        public delegate void Ref_StatusRowChangeEventHandler(object sender, Ref_StatusRowChangeEvent e);

        /// <summary>
        /// This delegate has no Ref_ prefix, so it takes a different argument type from
        /// Ref_SecondaryOperatorRowChangeEventHandler above.
        /// </summary>
        public delegate void SecondaryOperatorRowChangeEventHandler(object sender, SecondaryOperatorRowChangeEvent e);

        public delegate void TransactionRowChangeEventHandler(object sender, TransactionRowChangeEvent e);
    }
}
