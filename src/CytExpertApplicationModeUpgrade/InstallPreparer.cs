/*
 * Prepares the data folder and key files before an install, but only when run with exactly five
 * parameters whose first equals UpgradeCore (ignoring case). Those parameters supply the data
 * folder, salt file path, database file path and a temp-file extension, and `DoPreparation`
 * depends on them being set first. It clears read-only flags under the data folder, rewrites the
 * application-mode marker file, then moves leftover temp copies of the salt and database files
 * back where the originals are missing. Most failures print a stack trace and pause for Enter;
 * marker deletion ignores errors.
 */
using System;
using System.Collections.Generic;
using System.IO;
using CTG_Entities.Utilities;
using CTG_Entities.Definitions;
namespace CytExpertApplicationModeUpgrade
{
    class InstallPreparer
    {
        /// <summary>
        /// Always ends with a directory separator after `ParseParameters`, so marker file names can
        /// be appended directly.
        /// </summary>
        string m_dataPath;
        string m_saltFilePath;
        string m_databaseFilePath;
        string m_tmpFileExtension;
        /// <summary>
        /// Fields are only filled when this is true, so `DoPreparation` must not run otherwise.
        /// </summary>
        public bool IsNeedPrepare { get; private set; }

        public InstallPreparer(List<string> listParameter)
        {
            // For example, four parameters, or a first token other than UpgradeCore, leave this
            // false and every path field null.
            if (listParameter.Count == 5 && string.Equals(listParameter[0],
               CTG_Entities.Definitions.StringConstant.UpgradeCore, StringComparison.OrdinalIgnoreCase))
            {
                IsNeedPrepare = true;
                ParseParameters(listParameter);
            }
            else
            {
                IsNeedPrepare = false;
            }
        }

        public void DoPreparation()
        {
            // Read-only flags are cleared first because `File.Delete` fails on a read-only file,
            // which would keep old mode markers in place.
            DepriveReadOnlyOfFolder(m_dataPath);
            ReadApplicationMode();
            RestoreSaltFileAndDBFile();
        }

        void ParseParameters(List<string> listParameter)
        {
            m_dataPath = listParameter[1];
            m_dataPath += Path.DirectorySeparatorChar;
            m_saltFilePath = listParameter[2];
            m_databaseFilePath = listParameter[3];
            m_tmpFileExtension = listParameter[4];
        }

        void ReadApplicationMode()
        {
            // Marker files are named by the integer value of the mode with no extension; all three
            // known ones are removed, and a missing file is not an error.
            DeleteFileIgnoreException(m_dataPath + (int)ApplicationModes.CyAssuentExpert);
            DeleteFileIgnoreException(m_dataPath + (int)ApplicationModes.Expert);
            DeleteFileIgnoreException(m_dataPath + (int)ApplicationModes.Standard);

            // A new marker is written only when the registry read reports success; otherwise the
            // folder is left with none of the three markers.
            if (AppUtility.GetApplicationModeFromRegistry())
            {
                if (Directory.Exists(m_dataPath))
                {
                    try
                    {
                        // `File.Create` opens a stream, and closing it at once leaves an empty
                        // file whose name alone carries the mode.
                        FileStream fileApplicationMode = File.Create(m_dataPath + (int)AppUtility.ApplicationMode);
                        fileApplicationMode.Close();
                    }
                    catch (Exception e)
                    {
                        PrintExceptionToConsole(e);
                    }
                }
            }
        }

        void RestoreSaltFileAndDBFile()
        { //Here is how we can make sure all backup files are get ready. It is a rule for updating some files.
            //     File           .tmp                   After                                      
            //      A              A                 Abnormal termination happens before move operation of previous installation. Do nothing. 
            //      A              -                 Normal installation or abnormal termination happens after move operation of previous installation. Do nothing.
            //      -              A                 Abnormal termination happens after copy operation of pervious installation. Move .tmp file.
            //      -              -                 Abnormal termination happens before copy operation of pervious installation. Do nothing.
            if (!File.Exists(m_saltFilePath) && File.Exists(m_saltFilePath + m_tmpFileExtension))
            {
                // Only reached when the original is gone and the temp copy (path plus
                // `m_tmpFileExtension`) exists, the third row of the table.
                try
                {
                    File.Move(m_saltFilePath + m_tmpFileExtension, m_saltFilePath);
                }
                catch (Exception e)
                {
                    PrintExceptionToConsole(e);
                }
            }
            // Checked separately from the salt file, so one file can be restored while the other
            // is not.
            if (!File.Exists(m_databaseFilePath) && File.Exists(m_databaseFilePath + m_tmpFileExtension))
            {
                try
                {
                    File.Move(m_databaseFilePath + m_tmpFileExtension, m_databaseFilePath);
                }
                catch (Exception e)
                {
                    PrintExceptionToConsole(e);
                }
            }
        }

        /// <summary>
        /// Sets the folder's attributes to none (0), clears read-only on each direct file, then
        /// recurses into subfolders; a missing folder returns silently. An exception is caught at
        /// its own level, so the parent still goes on to its next subfolder.
        /// </summary>
        void DepriveReadOnlyOfFolder(string folder)
        {
            try
            {
                DirectoryInfo directoryInfo = new DirectoryInfo(folder);
                if (!directoryInfo.Exists)
                {
                    return;
                }
                directoryInfo.Attributes = 0;
                FileInfo[] files = directoryInfo.GetFiles();
                foreach (FileInfo file in files)
                {
                    file.IsReadOnly = false;
                }
                DirectoryInfo[] directoryInfos = directoryInfo.GetDirectories();
                foreach (DirectoryInfo info in directoryInfos)
                {
                    DepriveReadOnlyOfFolder(info.FullName);
                }
            }
            catch (Exception e)
            {
                PrintExceptionToConsole(e);
            }
        }

        /// <summary>
        /// Swallows every exception without printing, unlike the other error paths here.
        /// </summary>
        void DeleteFileIgnoreException(string path)
        {
            try
            {
                File.Delete(path);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Blocks on `Console.ReadLine`, so each reported failure pauses the run until the user
        /// presses Enter.
        /// </summary>
        static void PrintExceptionToConsole(Exception e)
        {
            Console.WriteLine(e.StackTrace);
            Console.WriteLine(CTG_Entities.Definitions.StringConstant.ConsoleMessages[(int)ConsoleMessagesCode.ShutDownInstallationProgram]);
            Console.ReadLine();
        }
    }
}
