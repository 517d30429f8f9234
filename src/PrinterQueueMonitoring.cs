using Resto.Front.Api;
using Resto.Front.Api.Attributes;

namespace LormeDor.Front.PrinterQueueMonitoring
{
    [PluginLicenseModuleId(21016318)]
    public class PrinterQueueMonitoring : IFrontPlugin
    {
        /// <summary>
        /// Logs the effective, clamped settings, starts the periodic timer and runs one check
        /// immediately instead of waiting a full interval.
        /// </summary>
        public PrinterQueueMonitoring()
        {
            PluginContext.Log.Info("Initializing Plugin");
            PluginContext.Log.Info($"Set timer interval = {Settings.Interval} sec.");
            PluginContext.Log.Info($"Set printer name to check = {Settings.PrinterName}.");
            PluginContext.Log.Info($"Set down time interval = {Settings.DowntimeInterval} min.");
            PluginContext.Log.Info($"Set max jobs count before clear = {Settings.JobsCount}.");

            Timer.SetTimer();

            PluginContext.Operations.AddNotificationMessage("PrinterQueueMonitoring plugin started", "PrinterQueueMonitoring");

            try
            {
                Printer.CheckQueue();
            }
            catch
            {
                // A failed start releases its timer, since the host gets no plug-in to dispose.
                Dispose();
                throw;
            }
        }

        public void Dispose()
        {
            // Only releases the timer; a tick already in progress still finishes.
            Timer.aTimer.Dispose();
        }
    }
}
