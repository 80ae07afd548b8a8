using System;
using System.Configuration;
using System.Runtime;

namespace WinHost
{
    internal sealed class Global
    {
        /// <summary>
        /// Method to read config file AppSettings
        /// </summary>
        /// <param name="key">Key from *.config file</param>
        /// <returns>value for key</returns>
        public static string get_AppSettings(string key)
        {
            // Values are lower-cased with the current culture. A missing key and a configuration
            // read error both yield an empty string.
            string value = null;
            try
            {
                value = ConfigurationManager.AppSettings[key];
            }
            catch
            {
                //If can not read value from config file, return default values.
            }

            if (value == null)
            {
                return string.Empty;
            }
            else
            {
                return value.ToLower();
            }
        }
    }
}
