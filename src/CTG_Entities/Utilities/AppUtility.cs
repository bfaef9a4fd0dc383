/*
 * Reads and writes the ApplicationMode DWORD under HKLM SOFTWARE\CytExpert. The static
 * ApplicationMode is the value both calls share: the getter fills it and the setter stores it.
 */
using System;
using Microsoft.Win32;
using CTG_Entities.Definitions;

namespace CTG_Entities.Utilities
{
    public static class AppUtility
    {
        const string RegistryKeyPath = @"SOFTWARE\CytExpert";
        const string ApplicationModeValueName = "ApplicationMode";
        public static ApplicationModes ApplicationMode { get; set; }

        /// <summary>
        /// Returns false and leaves ApplicationMode unchanged when the key or value is absent, the
        /// value is not an int, or the number is not an ApplicationModes member, such as 7.
        /// </summary>
        public static bool GetApplicationModeFromRegistry()
        {
            using (RegistryKey key = Registry.LocalMachine.OpenSubKey(RegistryKeyPath))
            {
                object value = key?.GetValue(ApplicationModeValueName);
                if (!(value is int mode) || !Enum.IsDefined(typeof(ApplicationModes), mode))
                {
                    return false;
                }
                ApplicationMode = (ApplicationModes)mode;
                return true;
            }
        }

        /// <summary>
        /// CreateSubKey makes the key if it is absent. Storing a DWORD lets the getter read the
        /// value back as an int.
        /// </summary>
        public static void SetApplicationModeToRegistry()
        {
            using (RegistryKey key = Registry.LocalMachine.CreateSubKey(RegistryKeyPath))
            {
                key.SetValue(ApplicationModeValueName, (int)ApplicationMode, RegistryValueKind.DWord);
            }
        }
    }
}
