namespace Lanbedex.Dralelix.Common.Database
{
    /// <summary>
    /// Result of a database write operation
    /// </summary>
    public enum WriteResult
    {
        /// <summary>
        /// Successful Write to Database
        /// </summary>
        Success,

        /// <summary>
        /// Temporary Database Write Failure - can retry save.
        /// </summary>
        FailTemporary,

        /// <summary>
        /// Permanent Database Write Failure - should not retry save.
        /// </summary>
        FailPermanent,

        /// <summary>
        /// Database constraint failure - ie - trying to insert a duplicate record. Permanent
        /// </summary>
        FailDuplicate
    };

    /// <summary>
    /// Utility class containing common results from database 
    /// operations.
    /// </summary>
    public class DbResult
    {
        /// <summary>
        /// Map specific exception codes to common write results
        /// </summary>
        /// <param name="exceptionNumber"></param>
        /// <returns></returns>
        public static WriteResult MapExceptionToWriteResult(int exceptionNumber)
        {


            // Only 2627, a duplicate key, maps to FailDuplicate; the listed schema and type errors
            // are permanent. Every other number, including unknown ones, is treated as temporary
            // and so can be retried, and a permanent error that is not listed is retried
            // indefinitely.
            WriteResult retVal = WriteResult.FailPermanent;

            //Hacky but appropriate, converting int codes into the WriteResult
            switch (exceptionNumber)
            {
                case 208: //sql table or view not found
                    retVal = WriteResult.FailPermanent;
                    break;
                case 2627: //insert error duplicate key in object constraint
                    retVal = WriteResult.FailDuplicate;
                    break;
                case 8152: //The sql large value data type is too long for definition in column
                    retVal = WriteResult.FailPermanent;
                    break;
                case 8114: //Error converting argument to type, in sql statement
                    retVal = WriteResult.FailPermanent;
                    break;
                case 170: //Invalid argument type on sql command
                    retVal = WriteResult.FailPermanent;
                    break;
                case 207: //Invalid column name, in select statement
                    retVal = WriteResult.FailPermanent;
                    break;
                default: //Any other error we assume is a temporary issue unless proven otherwise.
                    retVal = WriteResult.FailTemporary;
                    break;

            }

            return retVal;

        }
    }
}
