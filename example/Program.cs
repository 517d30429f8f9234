using System;

namespace LormeDor.Front.PrinterQueueMonitoring.Example
{
    /// <summary>
    /// Does the host program's part: creates the plug-in, as the host does once it has loaded it,
    /// keeps it running until a line is read or the input ends, then disposes it.
    /// </summary>
    static class Program
    {
        static void Main()
        {
            using (new PrinterQueueMonitoring())
            {
                Console.ReadLine();
            }
        }
    }
}
