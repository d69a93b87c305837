namespace Lanbedex.Dralelix.Common.Resources.ResourceInterface
{
    /// <summary>
    /// Class ResourceInterface.
    /// </summary>
    /// <seealso cref="IResourceInterface" />
    public class ResourceInterface : IResourceInterface
    {
        /// <summary>
        /// Gets the resource module identifier.
        /// </summary>
        /// <returns>System.String.</returns>
        public string GetResourceModuleId()
        {
            // Must equal the RDS key prefix used in the resource file; callers combine this with a
            // number to form message codes.
            return @"RDS";
        }

        /// <summary>
        /// Gets the resource assembly resource.
        /// </summary>
        /// <returns>System.String.</returns>
        public string GetResourceAssemblyResource()
        {
            // Must stay identical to the base name used in
            // ReferenceDataServiceResources.ResourceManager, or lookups through this name find no
            // resources.
            return @"Lanbedex.Dralelix.Common.Resources.ReferenceDataService.ReferenceDataServiceResources";
        }

        /// <summary>
        /// Gets the string.
        /// </summary>
        /// <param name="messageCode">The message code.</param>
        /// <param name="messageParams">The message parameters.</param>
        /// <param name="culture">The culture.</param>
        /// <returns>System.String.</returns>    
        public static string GetString(string messageCode, string[] messageParams, string culture)
        {
            // Starts empty so the return value is never null, even if the assignments below are
            // skipped.
            var message = "";
            try
            {
                // The text comes from the requested culture; when none is given it comes from the
                // current UI culture.
                message = Lanbedex.Dralelix.Common.Resources.ReferenceDataService.ReferenceDataServiceResources.ResourceManager.GetString(messageCode,
                    string.IsNullOrEmpty(culture) ? null : new System.Globalization.CultureInfo(culture));
                if (string.IsNullOrEmpty(message))
                {
                    // An unknown code is returned as its own message, so callers always get a
                    // displayable string; for example "RDS_9999" yields "RDS_9999".
                    message = messageCode;
                }
                if (messageParams != null)
                {
                    // Placeholders {0}, {1} and so on are filled in order from messageParams; e.g.
                    // "Row {0} failed" with ["12"] gives "Row 12 failed".
                    message = string.Format(message, messageParams);
                }
            }
            catch (System.Exception)
            {
                // A format string that refers to more parameters than were supplied throws
                // FormatException; the raw code is returned instead of the error propagating.
                message = messageCode;
            }
            return message;
        }
    }
}
