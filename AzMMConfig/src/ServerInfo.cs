/*
 * Reads Azure identifiers from the AzureMM key under HKEY_CURRENT_USER in the 64-bit registry
 * view. GetAzInfo returns a ServerInfo in every case. If the key is missing, the properties stay
 * null. A missing value becomes an empty string. Any exception is caught, and the object keeps
 * whatever was read before the exception.
 */
using System;
using Microsoft.Win32;

namespace AzMMConfig
{
    public class ServerInfo
    {
        public string TennantID { get; set; }
        public string AppID { get; set; }
        public string CliID { get; set; }

        public static ServerInfo GetAzInfo()
        {
            ServerInfo myAzInfo = new ServerInfo();

            try
            {
                using (RegistryKey baseKey = RegistryKey.OpenBaseKey(RegistryHive.CurrentUser, RegistryView.Registry64))
                using (RegistryKey currentKey = baseKey.OpenSubKey("AzureMM", true))
                {
                    if (currentKey != null)
                    {
                        myAzInfo.TennantID = currentKey.GetValue("TenId", "").ToString();
                        myAzInfo.AppID = currentKey.GetValue("AppID", "").ToString();
                        myAzInfo.CliID = currentKey.GetValue("CliID", "").ToString();
                    }
                }
            }
            catch (Exception) { }

            return myAzInfo;
        }
    }
}
