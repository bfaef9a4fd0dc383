/*
 * Runs the tool's entry point in this process with given arguments, then checks the log, the data
 * folder and the registry. Each test gets a new temporary folder. Mode reads and sets the same
 * registry value AppUtility uses, so a test can simulate what an installation leaves behind.
 */
using System;
using System.IO;
using System.Reflection;
using Microsoft.Win32;
using Xunit;

namespace CytExpertApplicationModeUpgrade.Tests
{
    public class ProgramTests
    {
        static ProgramTests()
        { //Keeps the machine's own registry store out of the tests.
            Environment.SetEnvironmentVariable("MONO_REGISTRY_PATH", NewFolder());
        }

        static string NewFolder()
        {
            return Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Path.GetRandomFileName())).FullName;
        }

        /// <summary>
        /// Main's string array is passed as the single element of the argument array, so Run()
        /// passes an empty array.
        /// </summary>
        static void Run(params string[] args)
        {
            Assembly.Load("CytExpertApplicationModeUpgrade").EntryPoint.Invoke(null, new object[] { args });
        }

        /// <summary>
        /// Reads null when the key or value is absent. Setting deletes the whole key first, so null
        /// leaves no value, and a number is stored as a DWORD.
        /// </summary>
        static object Mode
        {
            get { return Registry.LocalMachine.OpenSubKey(@"SOFTWARE\CytExpert")?.GetValue("ApplicationMode"); }
            set
            {
                Registry.LocalMachine.DeleteSubKeyTree(@"SOFTWARE\CytExpert", false);
                if (value != null)
                {
                    Registry.LocalMachine.CreateSubKey(@"SOFTWARE\CytExpert").SetValue("ApplicationMode", value, RegistryValueKind.DWord);
                }
            }
        }

        [Fact]
        public void WithoutNextAppendsWrongParameterLinesAndTimeToLog()
        {
            Environment.CurrentDirectory = NewFolder();
            Run();
            Run("UpgradeCore");
            string[] lines = File.ReadAllLines("ApplicationModeUpgrade.log");
            // Each run without -next appends four lines, so two runs give eight. The second run's
            // lines are 4 to 7, with its time stamp at 6.
            Assert.Equal(8, lines.Length);
            Assert.Contains("-next UpgradeCore <dataPath> <saltFile> <databaseFile> <tmpExtension>", lines[1]);
            Assert.Contains("-next <dataPath>", lines[1]);
            Assert.InRange(DateTime.Now - DateTime.ParseExact(lines[6], "yyyy-MM-dd HH:mm:ss", null), TimeSpan.Zero, TimeSpan.FromMinutes(1));
            Assert.Equal(lines[3], lines[7]);
        }

        [Fact]
        public void UpgradeCoreClearsReadOnlyRecordsModeAndRestoresMissingFiles()
        {
            string root = NewFolder(), data = Path.Combine(root, "data"), salt = Path.Combine(root, "salt"), db = Path.Combine(root, "db");
            string readOnly = Path.Combine(Directory.CreateDirectory(Path.Combine(data, "sub")).FullName, "f");
            File.WriteAllText(readOnly, "");
            new FileInfo(readOnly).IsReadOnly = true;
            // A stale marker for mode 2 while the registry holds 1.
            File.WriteAllText(Path.Combine(data, "2"), "");
            File.WriteAllText(salt + ".tmp", "salt");
            File.WriteAllText(db, "db");
            File.WriteAllText(db + ".tmp", "old");
            Mode = 1;
            Run("-next", "UpgradeCore", data, salt, db, ".tmp");
            Assert.False(new FileInfo(readOnly).IsReadOnly);
            // GetFiles lists only the top level, so the read-only file in sub is not counted.
            // Marker 2 is gone and marker 1 was written.
            Assert.Equal(new[] { "1" }, Array.ConvertAll(Directory.GetFiles(data), Path.GetFileName));
            // The salt file existed only as its backup, so it is restored from it. The database
            // existed, so it and its backup stay as they were.
            Assert.Equal("salt", File.ReadAllText(salt));
            Assert.False(File.Exists(salt + ".tmp"));
            Assert.Equal("db", File.ReadAllText(db));
            Assert.Equal("old", File.ReadAllText(db + ".tmp"));
        }

        /// <summary>
        /// Null leaves no value and 7 is not a defined mode, so both markers are removed and none
        /// is written.
        /// </summary>
        [Theory]
        [InlineData(null)]
        [InlineData(7)]
        public void UpgradeCoreWithoutValidModeOnlyDeletesMarkers(object mode)
        {
            string data = NewFolder();
            File.WriteAllText(Path.Combine(data, "0"), "");
            File.WriteAllText(Path.Combine(data, "1"), "");
            Mode = mode;
            Run("-next", "UpgradeCore", data, "salt", "db", ".tmp");
            Assert.Empty(Directory.GetFiles(data));
        }

        [Fact]
        public void NextAfterInstallationRestoresRecordedMode()
        {
            string data = NewFolder();
            Mode = 0;
            Run("-next", "UpgradeCore", data, "salt", "db", ".tmp");
            // Simulates an installation overwriting the mode after UpgradeCore wrote marker 0.
            Mode = 2;
            Run("-next", data);
            Assert.Equal(0, Mode);
        }

        [Fact]
        public void NextWithoutMarkerOrDataPathLeavesRegistry()
        {
            Mode = 2;
            // An empty folder has no marker and a lone -next gives no data path, so the registry
            // keeps 2.
            Run("-next", NewFolder());
            Run("-next");
            Assert.Equal(2, Mode);
        }
    }
}
