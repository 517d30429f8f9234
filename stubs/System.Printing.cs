// Stand-in for System.Printing, the Windows print system. Its state is a folder: the spool folder
// beside the running program holds a subfolder for each printer, named as the printer, and each print
// job is a file directly in the spool folder whose text is the name of its printer.
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace System.Printing
{
    public enum PrintSystemDesiredAccess
    {
        AdministrateServer,
        AdministratePrinter
    }

    public class PrintServer : IDisposable
    {
        public PrintServer()
        {
        }

        public PrintServer(PrintSystemDesiredAccess desiredAccess)
        {
        }

        public string DefaultSpoolDirectory => Directory.CreateDirectory(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "spool")).FullName;

        public IEnumerable<PrintQueue> GetPrintQueues() =>
            Directory.GetDirectories(DefaultSpoolDirectory).Select(folder => new PrintQueue(this, Path.GetFileName(folder), PrintSystemDesiredAccess.AdministratePrinter));

        public void Dispose()
        {
        }
    }

    public class PrintQueue : IDisposable
    {
        private readonly PrintServer printServer;

        public PrintQueue(PrintServer printServer, string printQueueName, PrintSystemDesiredAccess desiredAccess)
        {
            this.printServer = printServer;
            Name = printQueueName;
        }

        public string Name { get; }

        public int NumberOfJobs => Jobs().Count();

        public void Purge()
        {
            foreach (var job in Jobs())
            {
                File.Delete(job);
            }
        }

        private IEnumerable<string> Jobs() =>
            Directory.GetFiles(printServer.DefaultSpoolDirectory).Where(file => File.ReadAllText(file).Trim() == Name).ToList();

        public void Dispose()
        {
        }
    }
}
