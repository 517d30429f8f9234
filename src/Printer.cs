/*
 * Watches one named print queue and empties it when jobs stay stuck. CheckQueue uses the job
 * count, the start flag and the shared downTime stamp to decide whether to purge. ClearQueue
 * purges through the print API, restarts the spooler and, if jobs remain, restarts it again with
 * the spool files deleted.
 */
using System;
using System.Linq;
using System.Printing;
using System.Runtime.CompilerServices;
using Resto.Front.Api;

namespace LormeDor.Front.PrinterQueueMonitoring
{
    class Printer
    {
        /// <summary>
        /// Set when jobs are first seen waiting and cleared after each purge or when the queue is
        /// found empty; a later tick compares it against the downtime interval.
        /// </summary>
        private static DateTime? downTime;

        public static bool isPluginStart = true;

        /// <summary>
        /// On a static method this locks the type, so a timer tick and the start-up call never
        /// check at once and the static fields change under one thread at a time.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        public static void CheckQueue()
        {
            try
            {
                PluginContext.Log.Info("Check printer queue");

                // GetPrinterQueue returns null when no queue has the configured name; reading
                // NumberOfJobs then throws and lands in the catch below.
                var printQueue = GetPrinterQueue();

                PluginContext.Log.Info($"Count of jobs = {printQueue.NumberOfJobs}");

                if (printQueue.NumberOfJobs > 0)
                {
                    // Jobs found by the first check after the start are purged at once, with no
                    // waiting for the count or downtime rules.
                    if (isPluginStart)
                    {
                        ClearQueue();
                    }
                    else if (downTime != null && downTime.Value.AddMinutes(Settings.DowntimeInterval) < DateTime.Now)
                    {
                        // With DowntimeInterval 5 and downTime set at 10:00, a tick at 10:06
                        // purges because 10:05 is earlier than now, while a tick at 10:04 falls
                        // through to the count rule.
                        PluginContext.Log.Info("Exceeded down time interval");
                        ClearQueue();
                    }
                    else if (printQueue.NumberOfJobs >= Settings.JobsCount)
                    {
                        PluginContext.Log.Info($"Count of jobs more then {Settings.JobsCount}");
                        ClearQueue();
                    }
                    else if (downTime == null)
                    {
                        downTime = DateTime.Now;
                        PluginContext.Log.Info("Down time set");
                    }
                    else PluginContext.Log.Error("Unhandled event");
                }
                else downTime = null;

                // This is reached only without an exception, so a failed first check leaves the
                // flag set and the next good check purges at once.
                isPluginStart = false;
            }
            catch (Exception ex)
            {
                PluginContext.Log.Error("There is no printer named " + "\"" + Settings.PrinterName + "\"" + ex.Message + "\n" + ex.Source + "\n" + ex.StackTrace);
                throw;
            }
        }

        private static PrintQueue GetPrinterQueue()
        {
            var printServer = new PrintServer(PrintSystemDesiredAccess.AdministrateServer);

            return printServer.GetPrintQueues().FirstOrDefault((p) => p.Name == Settings.PrinterName);
        }

        private static void ClearQueue()
        {
            try
            {
                PluginContext.Log.Info("Starting cleaning the queue");

                using (var localPrintServer = new PrintServer())
                {
                    using (var myPrintQueue = new PrintQueue(localPrintServer, Settings.PrinterName, PrintSystemDesiredAccess.AdministratePrinter))
                    {
                        myPrintQueue.Purge();
                    }
                }
                // The spool files are deleted only if a fresh lookup still counts jobs after this
                // plain restart.
                Spooler.Restart(false);

                if (GetPrinterQueue().NumberOfJobs > 0)
                {
                    Spooler.Restart(true);
                }

                // This is skipped when a step above throws, so the old stamp survives and the
                // downtime rule can fire again on the next tick.
                downTime = null;

                PluginContext.Log.Info($"Print queue cleared ({GetPrinterQueue().NumberOfJobs})");
            }
            catch (Exception er)
            {
                // Errors are logged and not passed on, including those rethrown by Spooler.Restart
                // after it stops the timer, so CheckQueue still finishes normally.
                PluginContext.Log.Error(er.Message + "\n" + er.Source + "\n" + er.StackTrace);
            }
        }
    }
}
