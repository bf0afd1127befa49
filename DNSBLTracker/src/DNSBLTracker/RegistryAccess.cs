/*
 * Reads and writes string values under the current user's Software registry key, inside an
 * application subkey nested in a company subkey. A read returns the caller's default when either
 * subkey or the named value is missing, while a write creates both subkeys when needed.
 */
using System;
using Microsoft.Win32;

namespace DNSBLTracker
{
	public class RegistryAccess
	{
		#region private constants
		private const string SOFTWARE_KEY = "Software";
		private	const string COMPANY_NAME = "Contoso Ltd";
		private	const string APPLICATION_NAME = "BLMonitor";
		#endregion

		#region public static methods
		public static string GetStringRegistryValue(string key, string defaultValue)
		{
			// we are intending to read from the HKEY_CURRENT_USER/Software set of 
			// keys. so build the tree out until we find the key we need 
			RegistryKey sk1 = Registry.CurrentUser.OpenSubKey(SOFTWARE_KEY, false);
			RegistryKey company = sk1.OpenSubKey(COMPANY_NAME, false);
            if (null != company)
            {
                RegistryKey appName = company.OpenSubKey(APPLICATION_NAME, true);
                if (null != appName)
                {
                    String[] valuenames = appName.GetValueNames();
                    foreach (string eachName in valuenames)
                    {
                        // The name match uses ==, so it is case-sensitive: a value stored as
                        // "Path" is not found by the key "path", and the default is returned.
                        if (eachName == key)
                        {
                            // A value of a non-string registry type makes this cast throw.
                            return (string)appName.GetValue(eachName);
                        }
                    }
                    return defaultValue;
                }
            }
            return defaultValue;
		}

		public static void SetStringRegistryValue(string key, string stringValue)
		{
			RegistryKey sk1 = Registry.CurrentUser.OpenSubKey(SOFTWARE_KEY, true);
			// CreateSubKey opens the key if it already exists, so repeated writes reuse the same
			// company and application keys.
			RegistryKey company = sk1.CreateSubKey(COMPANY_NAME);
			if(null != company)
			{
                RegistryKey appName = company.CreateSubKey(APPLICATION_NAME);
                if(null != appName)
				    appName.SetValue(key, stringValue);
			}
		}
		#endregion
	}
}
