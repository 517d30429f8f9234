// Stand-in for Resto.Front.Api, the plug-in API of the point-of-sale host program that loads this
// plug-in. Plain: the log and the notifications go to standard output, and the licence attribute is
// only an attribute.
using System;

namespace Resto.Front.Api
{
    public interface IFrontPlugin : IDisposable
    {
    }

    public static class PluginContext
    {
        public static Log Log { get; } = new Log();

        public static Operations Operations { get; } = new Operations();
    }

    public class Log
    {
        public void Info(string message) => Console.WriteLine("INFO  " + message);

        public void Error(string message) => Console.WriteLine("ERROR " + message);
    }

    public class Operations
    {
        public void AddNotificationMessage(string message, string source) => Console.WriteLine($"NOTIFICATION [{source}] {message}");
    }
}

namespace Resto.Front.Api.Attributes
{
    public class PluginLicenseModuleIdAttribute : Attribute
    {
        public PluginLicenseModuleIdAttribute(int moduleId)
        {
        }
    }
}
