/*
 * Runs the plug-in against the folder-based print system and the in-memory service controller,
 * checking what it logs and which job files it deletes. PluginTest resets the shared state before
 * each test: it empties the spool folder, clears the plug-in's static downtime field by reflection
 * and sends standard output to a buffer. Its Dispose puts the console back and restores every
 * setting a test changed. The derived classes cover start-up, setting floors, the queue rules and
 * the spooler restart.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Printing;
using System.Reflection;
using System.ServiceProcess;
using System.Threading;
using LormeDor.Front.PrinterQueueMonitoring.Properties;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace LormeDor.Front.PrinterQueueMonitoring.Tests
{
    /// <summary>
    /// Each test starts with an empty stand-in spool folder holding the "Zebra DS420" printer and no
    /// downtime stamp, reads what the plug-in logs to standard output, and gets back the settings it
    /// changed.
    /// </summary>
    public abstract class PluginTest : IDisposable
    {
        /// <summary>
        /// Reading DefaultSpoolDirectory creates the folder if it is missing, so the
        /// Directory.Delete in the constructor always finds it.
        /// </summary>
        private readonly string spool = new PrintServer().DefaultSpoolDirectory;
        private readonly StringWriter output = new StringWriter();
        private readonly TextWriter console = Console.Out;
        private readonly Dictionary<string, object> savedSettings = new Dictionary<string, object>();

        protected PluginTest()
        {
            // The recursive delete removes jobs and printer folders left by earlier tests, and
            // recreating one folder makes GetPrintQueues yield just that printer.
            Directory.Delete(spool, true);
            Directory.CreateDirectory(Path.Combine(spool, "Zebra DS420"));
            // GetField returns null if the private field is renamed, and the SetValue call then
            // throws NullReferenceException; the null target is needed because the field is
            // static.
            typeof(Printer).GetField("downTime", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
            // Synchronized wraps the buffer so writes from another thread, such as a timer tick,
            // cannot interleave with the test's own reads.
            Console.SetOut(TextWriter.Synchronized(output));
        }

        protected string Log => output.ToString();

        protected string[] AddJobs(int count) =>
            Enumerable.Range(0, count).Select(i => Path.Combine(spool, Guid.NewGuid() + ".SHD")).Select(file => { File.WriteAllText(file, "Zebra DS420"); return file; }).ToArray();

        protected void Set(string name, string value)
        {
            // Only the first value per name is kept, so a test that sets the same name twice still
            // gets back the value from before the test.
            if (!savedSettings.ContainsKey(name))
            {
                savedSettings[name] = AppSettings.Default[name];
            }
            AppSettings.Default[name] = value;
        }

        public void Dispose()
        {
            // The console goes back first so later failures are not written into this test's
            // buffer.
            Console.SetOut(console);
            foreach (var setting in savedSettings)
            {
                AppSettings.Default[setting.Key] = setting.Value;
            }
        }
    }

    public class StartTests : PluginTest
    {
        [Fact]
        public void StartLogsSettingsNotifiesAndPurgesAtOnce()
        {
            var jobs = AddJobs(2);
            // With the start flag set, two jobs are expected to be purged at once even though two
            // is below the default limit of five.
            Printer.isPluginStart = true;

            var plugin = new PrinterQueueMonitoring();
            plugin.Dispose();

            Assert.Contains("Set timer interval = 60 sec.", Log);
            Assert.Contains("Set printer name to check = Zebra DS420.", Log);
            Assert.Contains("Set down time interval = 5 min.", Log);
            Assert.Contains("Set max jobs count before clear = 5.", Log);
            Assert.Contains("[PrinterQueueMonitoring] PrinterQueueMonitoring plugin started", Log);
            Assert.Contains("Count of jobs = 2", Log);
            Assert.Contains("Print queue cleared (0)", Log);
            Assert.DoesNotContain(jobs, File.Exists);
            Assert.False(Printer.isPluginStart);
            Assert.False(Timer.aTimer.Enabled);
        }

        [Fact]
        public void JobsQueuedAfterAStartWithAnEmptyQueueWaitForTheRules()
        {
            Printer.isPluginStart = true;
            // After a start with an empty queue, the flag is expected to be cleared, so the later
            // single job is only given a downtime stamp and is kept.
            new PrinterQueueMonitoring().Dispose();

            var jobs = AddJobs(1);
            Printer.CheckQueue();

            Assert.Contains("Down time set", Log);
            Assert.True(File.Exists(jobs[0]));
        }

        [Fact]
        public void TimerRunsTheCheckAgainUntilDisposed()
        {
            Set("IntervalSec", "15");

            var plugin = new PrinterQueueMonitoring();
            // 16 seconds is longer than one 15-second interval but shorter than two, so two checks
            // are expected: one at construction and one tick.
            Thread.Sleep(16000);
            plugin.Dispose();
            Assert.Equal(2, CheckCount());

            // No more checks may appear after Dispose, even over another full interval.
            Thread.Sleep(16000);
            Assert.Equal(2, CheckCount());
        }

        private int CheckCount() => Log.Split('\n').Count(line => line.Contains("Check printer queue"));
    }

    public class SettingsTests : PluginTest
    {
        [Fact]
        public void ValuesBelowTheFloorsAreRaisedOthersKeptAndNonNumbersThrow()
        {
            // Below-floor values are raised (14 to 15, 0 to 1, 0 to 1); values above the floors
            // are kept.
            Set("IntervalSec", "14");
            Set("DowntimeIntervalMin", "0");
            Set("JobsCount", "0");
            Assert.Equal(new[] { 15, 1, 1 }, new[] { Settings.Interval, Settings.DowntimeInterval, Settings.JobsCount });

            Set("IntervalSec", "16");
            Set("DowntimeIntervalMin", "2");
            Set("JobsCount", "2");
            Assert.Equal(new[] { 16, 2, 2 }, new[] { Settings.Interval, Settings.DowntimeInterval, Settings.JobsCount });

            Set("JobsCount", "many");
            Assert.Throws<FormatException>(() => Settings.JobsCount);
        }
    }

    public class QueueRuleTests : PluginTest
    {
        /// <summary>
        /// Clearing the start flag makes the count and downtime rules decide instead of the
        /// immediate purge.
        /// </summary>
        public QueueRuleTests() => Printer.isPluginStart = false;

        [Fact]
        public void JobsAtTheCountArePurged()
        {
            // Two jobs with a limit of two are purged, so the limit is reached at equality.
            Set("JobsCount", "2");
            var jobs = AddJobs(2);

            Printer.CheckQueue();

            Assert.Contains("Count of jobs more then 2", Log);
            Assert.Contains("Print queue cleared (0)", Log);
            Assert.DoesNotContain(jobs, File.Exists);
        }

        [Fact]
        public void FewerJobsArePurgedOnceTheDowntimeHasPassed()
        {
            Set("DowntimeIntervalMin", "1");
            var jobs = AddJobs(1);

            Printer.CheckQueue();
            Assert.Contains("Down time set", Log);
            Printer.CheckQueue();
            Assert.Contains("Unhandled event", Log);
            Assert.True(File.Exists(jobs[0]));

            // 61 seconds is past the one-minute downtime, so this third check is expected to
            // purge.
            Thread.Sleep(61000);
            Printer.CheckQueue();
            Assert.Contains("Exceeded down time interval", Log);
            Assert.Contains("Print queue cleared (0)", Log);
            Assert.False(File.Exists(jobs[0]));
        }

        [Fact]
        public void DowntimeStartsAgainAfterTheQueueDrains()
        {
            Set("DowntimeIntervalMin", "1");
            var printed = AddJobs(1);
            Printer.CheckQueue();
            // Deleting the file stands for a printed job; the check on the empty queue is expected
            // to drop the old stamp, so the job added after 61 seconds starts a new downtime.
            File.Delete(printed[0]);
            Printer.CheckQueue();

            Thread.Sleep(61000);
            var later = AddJobs(1);
            Printer.CheckQueue();

            Assert.DoesNotContain("Exceeded down time interval", Log);
            Assert.True(File.Exists(later[0]));
        }

        [Fact]
        public void NoJobsLogOnlyTheCount()
        {
            Printer.CheckQueue();

            // RemoveEmptyEntries drops the empty piece after the final newline, so exactly two
            // lines must be logged.
            Assert.Equal(new[] { "INFO  Check printer queue", "INFO  Count of jobs = 0" }, Log.Split(new[] { Environment.NewLine }, StringSplitOptions.RemoveEmptyEntries));
        }

        [Fact]
        public void MissingPrinterIsLoggedAndThrown()
        {
            // No folder is named "Nowhere", so the queue lookup finds nothing.
            Set("PrinterName", "Nowhere");

            Assert.Throws<NullReferenceException>(() => Printer.CheckQueue());
            Assert.Contains("There is no printer named \"Nowhere\"", Log);
        }
    }

    public class SpoolerTests : PluginTest
    {
        [Fact]
        public void RestartOfARunningSpoolerEmptiesTheSpoolFolder()
        {
            var jobs = AddJobs(1);

            Spooler.Restart(true);

            Assert.DoesNotContain(jobs, File.Exists);
            Assert.Equal(ServiceControllerStatus.Running, new ServiceController("Spooler").Status);
        }

        [Fact]
        public void RestartOfAStoppedSpoolerOnlyStartsIt()
        {
            var jobs = AddJobs(1);
            // Stopping first means Restart is expected only to start the service and leave the
            // spool files in place.
            new ServiceController("Spooler").Stop();

            Spooler.Restart(true);

            Assert.True(File.Exists(jobs[0]));
            Assert.Equal(ServiceControllerStatus.Running, new ServiceController("Spooler").Status);
        }
    }
}
