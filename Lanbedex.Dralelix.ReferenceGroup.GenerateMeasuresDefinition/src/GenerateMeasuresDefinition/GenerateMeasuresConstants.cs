/*
 * Names the tables and columns of the generated-measures reference data, shared by the dataset
 * schema, the SELECT and DELETE text and the seed rows the serialiser builds. The field name
 * constants serve both as DataColumn names and as SQL column names, so renaming one changes both
 * uses. GetTableName turns each GenerateMeasuresTable value into a full table name by adding a
 * short suffix to a common prefix.
 */
namespace Lanbedex.Dralelix.ReferenceGroup.GenerateMeasuresDefinition
{
    internal class GenerateMeasuresConstants
    {
        public const string FIELDNAME_GROUPVERSION = "ReferenceGroupVersion";
        public const string FIELDNAME_DERIVEDMEASURECODE = "DerivedMeasureCode";
        public const string FIELDNAME_SOURCEMEASURECODE = "SourceMeasureCode";
        public const string FIELDNAME_RULESETNAME = "RuleSetName";
        public const string FIELDNAME_CALCULATIONSEQUENCE = "CalculationSequence";
        public const string FIELDNAME_TRANSACTIONOBJECT = "TransactionObject";
        public const string FIELDNAME_ATTRIBUTENAME = "AttributeName";
        public const string FIELDNAME_CONSTANTMULTIPLIER = "ConstantMultiplier";
        public const string FIELDNAME_CONSTANTADDITION = "ConstantAddition";
        public const string FIELDNAME_LASTUPDATEDATETIME = "LastUpdateDateTime";
        public const string FIELDNAME_CREATEDATETIME = "CreateDateTime";
        public const string FIELDNAME_LASTUPDATEUSER = "LastUpdateUser";
        public const string FIELDNAME_LASTUPDATEMACHINE = "LastUpdateMachine";

        /// <summary>
        /// Prepended to a table name to name that table's primary key constraint, for example
        /// PK_RD_GENERATEDMEASURES_RuleSet.
        /// </summary>
        public const string PRIMARY_KEY_PREFIX = "PK_";


        /// <summary>
        /// One value per table; the switch in GetTableName maps each value to its table suffix.
        /// </summary>
        public enum GenerateMeasuresTable
        {
            metadataTable,
            masterTable,
            measureMapping,
            ruleSet,
            ruleSetCalculation
        }

        /// <summary>
        /// Example: ruleSetCalculation gives RD_GENERATEDMEASURES_RuleSetCalculation. A value
        /// outside the five cases leaves the suffix empty, so only the bare prefix
        /// RD_GENERATEDMEASURES_ comes back.
        /// </summary>
        public static string GetTableName(GenerateMeasuresTable tableType)
        {
            string tableName = "";

            switch (tableType)
            {
                case GenerateMeasuresTable.metadataTable:
                    tableName = "Metadata";
                    break;
                case GenerateMeasuresTable.masterTable:
                    tableName = "Definition";
                    break;
                case GenerateMeasuresTable.measureMapping:
                    tableName = "SourceMeasureMapping";
                    break;
                case GenerateMeasuresTable.ruleSet:
                    tableName = "RuleSet";
                    break;
                case GenerateMeasuresTable.ruleSetCalculation:
                    tableName = "RuleSetCalculation";
                    break;
            }

            tableName = "RD_GENERATEDMEASURES_" + tableName;

            return tableName;
        }
    }
}
