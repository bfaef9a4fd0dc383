/*
 * Puts a recorded application mode back into the registry. The first parameter names the data
 * folder, and a marker file there, named by a mode's number, selects the mode.
 */
using System;
using System.Collections.Generic;
using System.IO;
using CTG_Entities.Utilities;
using CTG_Entities.Definitions;
namespace CytExpertApplicationModeUpgrade
{
    class ApplicationModeUpgrader
    {
        string m_dataPath;

        public ApplicationModeUpgrader(List<string> listParameter)
        {
            if (listParameter.Count > 0)
            {
                // The trailing separator lets a mode number be appended as a file name: folder
                // data and Standard give data plus separator plus 2.
                m_dataPath = listParameter[0] + Path.DirectorySeparatorChar;
            }
        }

        public void ExecuteUpdate()
        { //The UpgradeCore step recorded the mode of the registry as a marker file, since the installation may lose it.
            if (m_dataPath == null)
            {
                return;
            }
            // GetValues yields the modes in order of their numbers, so with several markers the
            // lowest number wins. With no marker, the registry is left unchanged.
            foreach (ApplicationModes mode in Enum.GetValues(typeof(ApplicationModes)))
            {
                if (File.Exists(m_dataPath + (int)mode))
                {
                    AppUtility.ApplicationMode = mode;
                    AppUtility.SetApplicationModeToRegistry();
                    return;
                }
            }
        }
    }
}
