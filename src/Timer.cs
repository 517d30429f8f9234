using System.Timers;

namespace LormeDor.Front.PrinterQueueMonitoring
{
    public class Timer
    {
        public static System.Timers.Timer aTimer;

        public static void SetTimer()
        {
            // Interval is in seconds and the timer takes milliseconds, so the 15 s floor gives
            // 15000 ms.
            aTimer = new System.Timers.Timer((Settings.Interval * 1000));

            aTimer.Elapsed += OnTimedEvent;
            // Ticks fire on a thread-pool thread; one that comes while a check still runs waits
            // for it, since CheckQueue is synchronized.
            aTimer.AutoReset = true;
            aTimer.Enabled = true;
        }

        private static void OnTimedEvent(object sender, ElapsedEventArgs e)
        {
            Printer.CheckQueue();
        }
    }
}
