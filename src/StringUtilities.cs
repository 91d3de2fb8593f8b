using System;
using System.Globalization;
using System.Resources;

namespace Global
{
    /// <summary>
    /// The program's own string resources, read in the culture the UI uses.
    /// </summary>
    public static class StringUtilities
    {
        public static CultureInfo ci = CultureInfo.CurrentUICulture;
        private static ResourceManager resources = new ResourceManager("WoodStockImportTool.StringUtilities", typeof(StringUtilities).Assembly);

        /// <summary>
        /// Gets the named string from StringUtilities.resx
        /// </summary>
        public static string GetStringResource(string name)
        {
            return resources.GetString(name, ci);
        }
    }
}
