/*
 * Drives the logger through its shared static LoggingParameters: each test points the log types at
 * test file names, deletes old copies, writes entries and reads the files under the logs folder
 * back. Settings changed here stay in force for later tests, so the rollover step restores the
 * size limit it lowered.
 */
using System;
using System.IO;
using WLAN.Meter.Logging;
using Xunit;

namespace WLAN.Meter.Tests
{
    public class LoggingTests
    {
        // LogProcess joins its folder and file names with '\', as on Windows.
        private static string PathOf(string fileName)
        {
            // With a current directory of C:\run, "TestErrors.log" gives
            // C:\run\logs\TestErrors.log.
            return Environment.CurrentDirectory + @"\logs" + "\\" + fileName;
        }

        [Fact]
        public void EnabledTypesGoToTheirOwnFilesAndDisabledOnesAreSkippedThenAFullFileRollsOver()
        {
            var parameters = LogProcess.LoggingParameters;
            parameters.ErrorLogPath = "TestErrors.log";
            parameters.TipLogPath = "TestTips.log";
            parameters.RecordLogPath = "TestRecords.log";
            parameters.ErrorLogEnable = true;
            parameters.TipLogEnable = true;
            parameters.RecordLogEnable = false;
            parameters.MaxLoggingFileSize = 2;
            // The rollover copy is deleted too, so the check on it below can only pass on a copy
            // this run made; File.Delete does nothing for a file that is not there.
            foreach (var name in new[] { "TestErrors.log", "TestTips.log", "TestRecords.log", "TestErrors Copy.txt" })
            {
                File.Delete(PathOf(name));
            }

            LogProcess.WriteLogging(LoggingType.Error, "first error");
            LogProcess.WriteLogging(LoggingType.Tip, "a tip");
            LogProcess.WriteLogging(LoggingType.Record, "a record");

            Assert.Contains("first error", File.ReadAllText(PathOf("TestErrors.log")));
            Assert.DoesNotContain("a tip", File.ReadAllText(PathOf("TestErrors.log")));
            Assert.Contains("a tip", File.ReadAllText(PathOf("TestTips.log")));
            // Record logging is disabled, so its WriteLogging call must not even create the file.
            Assert.False(File.Exists(PathOf("TestRecords.log")));

            // Past MaxLoggingFileSize (0 MB here) the file is copied aside and started again.
            parameters.MaxLoggingFileSize = 0;
            LogProcess.WriteLogging(LoggingType.Error, "second error");
            // Put back at once so later writes, in this test or others, do not roll over on every
            // entry.
            parameters.MaxLoggingFileSize = 2;

            Assert.Contains("first error", File.ReadAllText(PathOf("TestErrors Copy.txt")));
            var current = File.ReadAllText(PathOf("TestErrors.log"));
            Assert.Contains("second error", current);
            Assert.DoesNotContain("first error", current);
        }

        [Fact]
        public void AnErrorLoggingOfANonErrorTypeGoesToTheExceptionLog()
        {
            LogProcess.LoggingParameters.ExceptionLogPath = "TestExceptions.log";
            LogProcess.LoggingParameters.ExceptionLogEnable = true;
            File.Delete(PathOf("TestExceptions.log"));

            // Though the type given is Tip, the exception's message is expected in the exception
            // log.
            LogProcess.WriteErrorLogging(LoggingType.Tip, new InvalidOperationException("went wrong"));

            Assert.Contains("went wrong", File.ReadAllText(PathOf("TestExceptions.log")));
        }
    }
}
