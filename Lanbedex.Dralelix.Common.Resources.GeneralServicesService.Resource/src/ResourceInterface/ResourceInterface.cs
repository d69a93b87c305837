/*
 * Supplies this module's identifier and resource base name, and turns a message code into
 * localized, optionally formatted text that falls back to the code itself.
 */
using System;
using System.Globalization;
using System.Resources;


namespace Lanbedex.Dralelix.Common.Resources.ResourceInterface
{
    public class ResourceInterface : IResourceInterface
    {
        public string GetResourceModuleId()
        {
            return "GSS";
        }

        public string GetResourceAssemblyResource()
        {
            return "Lanbedex.Dralelix.Common.Resources.GeneralServicesService.GeneralServicesServiceResources";
        }

        /// <summary>
        /// The text comes from the requested culture; when none is given it comes from the
        /// current UI culture.
        /// </summary>
        public static string GetString(string messageCode, string[] messageParams, string culture)
        {
            string result = "";
            try {
                // A null culture makes the ResourceManager use the current UI culture, while an
                // unknown culture name throws.
                result = Lanbedex.Dralelix.Common.Resources.GeneralServicesService.GeneralServicesServiceResources.ResourceManager.GetString(messageCode,
                    string.IsNullOrEmpty(culture) ? null : CultureInfo.GetCultureInfo(culture));
                // A missing key yields null, so the code itself is shown.
                if (string.IsNullOrEmpty(result)) {
                    result = messageCode;
                }

                if (messageParams != null) {

                    // For example, template "{0} failed" with params ["Load"] gives "Load failed",
                    // while a placeholder index beyond the params throws FormatException.
                    result = string.Format(result, messageParams);
                }
              
            } catch (Exception ) {
                // Any failure returns the bare code, dropping a template already found.
                result = messageCode;
            }
            return result;
        }
    }
}
