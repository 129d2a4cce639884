/*
 * Runs two checks against the machine's own state. The TubeMarkingTool entry point is invoked with
 * an empty argument array and must leave .ptl and .ptlx mapped to TubeMarking, with an open
 * command, in HKEY_CLASSES_ROOT. LogUtil must write a logged exception into a file under Logs in
 * the application base directory.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using Microsoft.Win32;
using Utils;
using Xunit;

namespace Tests
{
    public class ToolTests
    {
        [Fact]
        public void MainRegistersBothFileTypesForTubeMarking()
        {
            Assembly.Load("TubeMarkingTool").EntryPoint.Invoke(null, new object[] { new string[0] });

            Assert.Equal("TubeMarking", Registry.ClassesRoot.OpenSubKey(".ptl").GetValue(""));
            Assert.Equal("TubeMarking", Registry.ClassesRoot.OpenSubKey(".ptlx").GetValue(""));
            string command = (string)Registry.ClassesRoot.OpenSubKey(@"TubeMarking\shell\open\command").GetValue("");
            // The command must end with the quoted exe path followed by "%1", which the shell
            // replaces with the opened file's path.
            Assert.EndsWith("TubeMarking.exe\" \"%1\"", command);
        }

        [Fact]
        public void LogUtilWritesALoggedExceptionToItsFile()
        {
            // The test reads every file in Logs, so a fresh GUID as the message tells its own
            // entry apart from anything logged before.
            string marker = Guid.NewGuid().ToString();
            LogUtil.Log(new InvalidOperationException(marker), "context");

            string logs = string.Concat(Directory.GetFiles(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Logs")).Select(File.ReadAllText));
            Assert.Contains("InvalidOperationException: " + marker, logs);
        }
    }
}
