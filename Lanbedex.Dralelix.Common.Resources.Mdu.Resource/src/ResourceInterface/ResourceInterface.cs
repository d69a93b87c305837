/*
 * Names the MDU resource module and looks up localized message text by code, filling in optional
 * parameters; when lookup or formatting fails, the code itself is returned.
 */
using System;
using System.Globalization;

namespace Lanbedex.Dralelix.Common.Resources.ResourceInterface
{

    public class ResourceInterface : IResourceInterface
    {
        public string GetResourceModuleId()
        {
            return "MDU";
        }

        public string GetResourceAssemblyResource()
        {
            return "Lanbedex.Dralelix.Common.Resources.Mdu.MduResources";
        }

        public static string GetString(string messageCode, string[] messageParams, string culture)
        {
            string result = "";

            try
            {
                // An empty culture passes null, so the current UI culture is used.
                result = Mdu.MduResources.ResourceManager.GetString(messageCode,
                    string.IsNullOrEmpty(culture) ? null : CultureInfo.GetCultureInfo(culture));

                if (string.IsNullOrEmpty(result))
                {
                    result = messageCode;
                }

                if (messageParams != null)
                {
                    // Too few parameters for the placeholders throws FormatException, which is
                    // caught below.
                    result = string.Format(result, messageParams);
                }
            }
            catch (Exception)
            {
                // Also covers unknown culture names; the result is the unformatted code.
                result = messageCode;
            }

            return result;
        }
    }
}
