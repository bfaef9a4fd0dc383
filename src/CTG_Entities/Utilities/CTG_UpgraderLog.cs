/*
 * Appends lines to one log file through a shared static writer. BeginLog must run before Log
 * writes anything and before EndLog closes the writer.
 */
using System.IO;

namespace CTG_Entities.Utilities
{
    public static class CTG_UpgraderLog
    {
        static StreamWriter m_logWriter;
        public static bool IsNeedLog { get; set; }

        public static void BeginLog(string logFile)
        {
            // True means append, so lines from earlier runs are kept.
            m_logWriter = new StreamWriter(logFile, true);
            IsNeedLog = true;
        }

        public static void Log(string message)
        {
            if (IsNeedLog)
            {
                m_logWriter.WriteLine(message);
            }
        }

        public static void EndLog()
        {
            m_logWriter.Close();
            IsNeedLog = false;
        }
    }
}
