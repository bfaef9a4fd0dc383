/*
 * Entry point that collects the trimmed arguments following the NextParameter token. If the token
 * is absent, it writes a wrong-parameter message to the upgrade log and exits. Otherwise
 * `InstallPreparer` gets first claim on the list, and only lists it rejects reach
 * `ApplicationModeUpgrader`.
 */
using System;
using System.Collections.Generic;
using CTG_Entities.Utilities;
using CTG_Entities.Definitions;

namespace CytExpertApplicationModeUpgrade
{
    static class Program
    {
        static void Main(string[] args)
        {
            CTG_UpgraderLog.IsNeedLog = false;
            string paramsNext = CTG_Entities.Definitions.StringConstant.CmdParameters[(int)CmdParameterCode.NextParameter];
            List<string> listParameter = null;
            foreach (var item in args)
            {
                // Each occurrence of the token starts a fresh list, so only arguments after the
                // last occurrence are kept; for args "a TOKEN b c" the list is [b, c].
                if (string.Equals(item.Trim(), paramsNext, StringComparison.OrdinalIgnoreCase))
                {
                    listParameter = new List<string>();
                }
                else if (listParameter != null)
                {
                    listParameter.Add(item.Trim());
                }
            }

            // Null means the token never appeared; a token given as the last argument yields an
            // empty list, which still goes on.
            if (listParameter == null)
            {
                string logFile = CTG_Entities.Definitions.StringConstant.LogFiles[(int)LogFileCode.UpgradeLogFile];
                CTG_UpgraderLog.BeginLog(logFile);
                CTG_UpgraderLog.Log(CTG_Entities.Definitions.StringConstant.LogMessages[(int)LogMessageCode.InvokeConsoleAppWrongParameter]);
                CTG_UpgraderLog.Log(CTG_Entities.Definitions.StringConstant.LogMessages[(int)LogMessageCode.InvokeConsoleAppWrongSample]);

                CTG_UpgraderLog.Log(DateTime.Now.ToString(CTG_Entities.Definitions.StringConstant.LogMessages[(int)LogMessageCode.TimeFormatSample]));
                CTG_UpgraderLog.Log(CTG_Entities.Definitions.StringConstant.LogMessages[(int)LogMessageCode.InvokeConsoleAppWrongDetail]);
                    
                CTG_UpgraderLog.EndLog();
                return;
            }

            // Returning after preparation means the upgrader never runs in the same invocation.
            InstallPreparer installPreparer = new InstallPreparer(listParameter);
            if (installPreparer.IsNeedPrepare)
            {
                installPreparer.DoPreparation();
                return;
            }

            ApplicationModeUpgrader upgrader = new ApplicationModeUpgrader(listParameter);
            upgrader.ExecuteUpdate();
        }
    }
}
