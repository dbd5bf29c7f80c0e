/*
 * Tests LLEventLog against a config it writes by hand in a fresh temp folder. The tests cover
 * creating a missing config, the ON, OFF and ONLY_ERRORS states, an unreadable config, replacing
 * the entry format through OnWriteLog, and rolling over to a new file.
 */
using System;
using System.IO;
using System.Linq;
using Xunit;

namespace RallaTor.Controls.Tests
{
    public class LLEventLogTests : IDisposable
    {
        /// <summary>
        /// The trailing separator lets the tests join file names with plain concatenation, as in
        /// dir + "EventLog.xml".
        /// </summary>
        string dir = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName()) + Path.DirectorySeparatorChar;

        public LLEventLogTests()
        {
            Directory.CreateDirectory(dir);
        }

        public void Dispose()
        {
            // Recursive, so the logs and the config go with the folder.
            Directory.Delete(dir, true);
        }

        LLEventLog LogWithState(string state, string currentLog)
        {
            File.WriteAllText(dir + "EventLog.xml", "<EventLog><Config><State>" + state + "</State><MaxSize>2500</MaxSize><CurrentLog>"
                + currentLog + "</CurrentLog></Config></EventLog>");
            return new LLEventLog(dir);
        }

        [Fact]
        public void AMissingConfigIsWrittenAndTheFirstLogIsRecordedInIt()
        {
            LLEventLog log = new LLEventLog(dir);
            string config = File.ReadAllText(dir + "EventLog.xml");
            Assert.Contains("<State>ON</State>", config);
            Assert.Contains("<MaxSize>2500</MaxSize>", config);

            log.WriteLog("INFO", "started");
            string file = Directory.GetFiles(dir, "EventLog *.log").Single();
            Assert.EndsWith("   started", File.ReadAllLines(file).Single());
            // The new log's full path is written back into the config as CurrentLog.
            Assert.Contains("<CurrentLog>" + file + "</CurrentLog>", File.ReadAllText(dir + "EventLog.xml"));
        }

        [Fact]
        public void StateDecidesWhatIsWritten()
        {
            LogWithState("OFF", dir + "off.log").WriteLog("ERROR", "off");
            Assert.False(File.Exists(dir + "off.log"));

            // A config that is not XML leaves the log writing nothing, so no .log file appears.
            File.WriteAllText(dir + "EventLog.xml", "not a config");
            new LLEventLog(dir).WriteLog("ERROR", "no config");
            Assert.Empty(Directory.GetFiles(dir, "*.log"));

            LLEventLog log = LogWithState("ONLY_ERRORS", dir + "errors.log");
            log.WriteLog("INFO", "skipped");
            // With ONLY_ERRORS an exception is written with its type name and message, while the
            // INFO entry is skipped.
            log.WriteLog(new InvalidOperationException("broken"));
            Assert.Contains("System.InvalidOperationException: broken", File.ReadAllText(dir + "errors.log"));
            Assert.DoesNotContain("skipped", File.ReadAllText(dir + "errors.log"));
        }

        [Fact]
        public void OnWriteLogWritesTheEntryInstead()
        {
            LLEventLog log = LogWithState("ON", dir + "own.log");
            // The handler writes the entry in place of the default format, so the line holds only
            // "<entry>".
            log.OnWriteLog += (file, message) => file.WriteLine("<" + message + ">");
            log.WriteLog("INFO", "entry");
            Assert.Equal(new[] { "<entry>" }, File.ReadAllLines(dir + "own.log"));
        }

        [Fact]
        public void ALogPastTwoMegabytesRollsOverToANewFile()
        {
            // 2097153 is 2 × 1024 × 1024 + 1: one byte past two megabytes, since each 'x' is a
            // single byte in UTF-8.
            File.WriteAllText(dir + "full.log", new string('x', 2097153));
            LLEventLog log = LogWithState("ON", dir + "full.log");
            string ended = null;
            log.OnLogEnded += name => ended = name;
            log.WriteLog("INFO", "next");

            Assert.Equal(dir + "full.log", ended);
            // full.log does not match the "EventLog *.log" pattern, so the single match is the new
            // file.
            string file = Directory.GetFiles(dir, "EventLog *.log").Single();
            Assert.EndsWith("   next", File.ReadAllText(file).Trim());
            Assert.Contains("<CurrentLog>" + file + "</CurrentLog>", File.ReadAllText(dir + "EventLog.xml"));
        }
    }
}
