/*
 * Looks up localized message text by code from the embedded resources and formats it with any
 * parameters, falling back to the code itself when lookup finds nothing or any step throws.
 */
using System;
using System.Globalization;
using Lanbedex.Dralelix.Common.Resources.BusinessModel;

namespace Lanbedex.Dralelix.Common.Resources.ResourceInterface
{
    public class ResourceInterface : IResourceInterface
    {
        public string GetResourceModuleId()
        {
            return "BUS";
        }

        public string GetResourceAssemblyResource()
        {
            return "Lanbedex.Dralelix.Common.Resources.BusinessModel.BusinessModelResources";
        }

        public static string GetString(string messageCode, string[] messageParams, string culture)
        {
            string resouceMessage = "";

            try
            {
                // An empty culture passes null, so the current UI culture is used; an unknown
                // culture name throws and returns the raw code.
                resouceMessage = BusinessModelResources.ResourceManager.GetString(messageCode,
                    string.IsNullOrEmpty(culture) ? null : CultureInfo.GetCultureInfo(culture));

                if (string.IsNullOrEmpty(resouceMessage))
                {
                    resouceMessage = messageCode;
                }

                // Apply formatting params if they exist 
                if (messageParams != null)
                {
                    // A placeholder beyond the supplied parameters, such as "{2}" with two, throws
                    // and also yields the raw code.
                    resouceMessage = string.Format(resouceMessage, messageParams);
                }
            }
            catch (Exception)
            {
                resouceMessage = messageCode;
            }

            return resouceMessage;
        }
    }
}
