/*
 * Restarts the Windows print spooler service and can wipe the spool directory while the service is
 * stopped. A stopped service is only started; a running one is stopped, cleaned if asked, and
 * started again, with pauses so it settles before the caller counts jobs. A failure stops the
 * monitoring timer and is rethrown.
 */
using System;
using System.IO;
using System.Printing;
using System.ServiceProcess;
using System.Threading;
using Resto.Front.Api;

namespace LormeDor.Front.PrinterQueueMonitoring
{
    public class Spooler
    {
        /// <summary>
        /// This is read once, when the type is first used, so a later change of the spool directory
        /// is not seen.
        /// </summary>
        static readonly string spoolerPath = new PrintServer(PrintSystemDesiredAccess.AdministrateServer).DefaultSpoolDirectory;

        public static void Restart(bool hardDelete)
        {
            try
            {
                var myService = new ServiceController("Spooler");

                if (myService.Status.Equals(ServiceControllerStatus.Stopped) || myService.Status.Equals(ServiceControllerStatus.StopPending))
                {
                    myService.Start();
                }
                else
                {
                    myService.Stop();
                    // If the service has not stopped within 30 seconds this throws, and the outer
                    // catch stops the timer.
                    myService.WaitForStatus(ServiceControllerStatus.Stopped, TimeSpan.FromSeconds(30));

                    try
                    {
                        if (hardDelete)
                        {
                            Thread.Sleep(5000);

                            string[] files = Directory.GetFiles(spoolerPath);

                            // Only files directly in the directory are deleted; the first file
                            // that cannot be removed ends the loop and is logged, and the service
                            // is still started.
                            foreach (string file in files)
                            {
                                var fileInfo = new FileInfo(file);

                                fileInfo.Delete();
                            }
                        }
                    }
                    catch (Exception er)
                    {
                        PluginContext.Log.Info(er.Message ?? "");
                    }

                    myService.Start();

                    Thread.Sleep(5000);
                }
            }
            catch (Exception ex)
            {
                Timer.aTimer.Stop();
                if (ex.StackTrace.Contains("desiredAccess"))
                {
                    PluginContext.Log.Error("Permission to reload the print queue is denied, run iikoFront as an administrator. Check timer is stoped.");
                    throw;
                }

                PluginContext.Log.Error(ex.Message + "\n" + ex.Source + "\n" + ex.StackTrace);

                throw;
            }
        }
    }
}
