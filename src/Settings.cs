/*
 * Turns the string settings into numbers, parsing them again on each read and raising each value
 * to a minimum.
 */
using LormeDor.Front.PrinterQueueMonitoring.Properties;

namespace LormeDor.Front.PrinterQueueMonitoring
{
    internal static class Settings
    {
        public static string PrinterName => AppSettings.Default.PrinterName;

        /// <summary>
        /// IntervalSec "10" gives 15, while non-numeric text makes int.Parse throw a
        /// FormatException.
        /// </summary>
        public static int Interval => int.Parse(AppSettings.Default.IntervalSec) < 15 ? 15 : int.Parse(AppSettings.Default.IntervalSec);

        public static int DowntimeInterval => int.Parse(AppSettings.Default.DowntimeIntervalMin) < 1 ? 1 : int.Parse(AppSettings.Default.DowntimeIntervalMin);

        public static int JobsCount => int.Parse(AppSettings.Default.JobsCount) < 1 ? 1 : int.Parse(AppSettings.Default.JobsCount);
    }
}
