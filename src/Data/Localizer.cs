/*
 * Looks up a localized string by key. It first searches the loaded assemblies for one named
 * FenritorLppaWizards2 and calls its static GetString through reflection. If that gives nothing,
 * it falls back to this project's own resource table.
 */
using System;
using System.Reflection;
using Dravenex.Windows.Properties;

namespace Dravenex.Windows.Data
{
    class Localizer
    {
        public static string GetString(string key)
        {
            string localization = string.Empty;
            try
            {
                Assembly[] assemblies = AppDomain.CurrentDomain.GetAssemblies();
                foreach (Assembly assembly in assemblies)
                {
                    if (assembly.GetName().Name == "FenritorLppaWizards2")
                    {
                        // A result that is not a string becomes null through the as-cast, which
                        // then triggers the resource fallback below.
                        localization = assembly.GetType("FenritorLppaWizards.Wizards").InvokeMember("GetString", BindingFlags.Static | BindingFlags.Public | BindingFlags.InvokeMethod, null, null, new object[] { key }) as string;
                        break;
                    }
                }
            }
            finally
            {
                // The finally block runs whether the search found the assembly, missed it or
                // threw. An exception still propagates after this fallback runs.
                if (string.IsNullOrEmpty(localization))
                {
                    localization = Resources.ResourceManager.GetString(key);
                }
            }

            return localization;
        }
    }
}
