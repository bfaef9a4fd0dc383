/*
 * Fixed texts for the mode upgrade tool. Each code enum matches its paired array in count and
 * order, so a code's number can pick its text.
 */
namespace CTG_Entities.Definitions
{
    public enum CmdParameterCode { NextParameter }
    public enum LogFileCode { UpgradeLogFile }
    public enum LogMessageCode { InvokeConsoleAppWrongParameter, InvokeConsoleAppWrongSample, TimeFormatSample, InvokeConsoleAppWrongDetail }
    public enum ConsoleMessagesCode { ShutDownInstallationProgram }

    //The numbers of the modes name the marker files in the data folder.
    public enum ApplicationModes { CyAssuentExpert, Expert, Standard }

    public static class StringConstant
    {
        public const string UpgradeCore = "UpgradeCore";

        /// <summary>
        /// The only entry is the flag that starts both call forms in the samples below.
        /// </summary>
        public static readonly string[] CmdParameters = { "-next" };

        public static readonly string[] LogFiles = { "ApplicationModeUpgrade.log" };

        /// <summary>
        /// Four lines for a wrong call: the error, both call forms, a DateTime format for a time
        /// stamp, and the meaning of each argument.
        /// </summary>
        public static readonly string[] LogMessages =
        {
            "Wrong parameters for CytExpertApplicationModeUpgrade.",
            "Samples: CytExpertApplicationModeUpgrade.exe -next UpgradeCore <dataPath> <saltFile> <databaseFile> <tmpExtension> | CytExpertApplicationModeUpgrade.exe -next <dataPath>",
            "yyyy-MM-dd HH:mm:ss",
            "dataPath: the data folder; saltFile: the salt file; databaseFile: the database file; tmpExtension: the extension of their backup copies, such as .tmp.",
        };

        public static readonly string[] ConsoleMessages = { "Please shut down the installation program, then press Enter." };
    }
}
