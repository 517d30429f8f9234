// Stand-in for System.ServiceProcess.ServiceController, the Windows service control manager. Each
// service's status is kept in memory for the life of the process, by name; a service starts out
// Running, and Stop and Start take effect at once.
using System.Collections.Concurrent;

namespace System.ServiceProcess
{
    public enum ServiceControllerStatus
    {
        Stopped,
        StopPending,
        Running
    }

    public class ServiceController
    {
        private static readonly ConcurrentDictionary<string, ServiceControllerStatus> statuses = new ConcurrentDictionary<string, ServiceControllerStatus>();

        private readonly string name;

        public ServiceController(string name)
        {
            this.name = name;
        }

        public ServiceControllerStatus Status => statuses.GetOrAdd(name, ServiceControllerStatus.Running);

        public void Start() => statuses[name] = ServiceControllerStatus.Running;

        public void Stop() => statuses[name] = ServiceControllerStatus.Stopped;

        public void WaitForStatus(ServiceControllerStatus desiredStatus, TimeSpan timeout)
        {
            if (Status != desiredStatus)
            {
                throw new TimeoutException($"Service {name} is {Status}, not {desiredStatus}, after {timeout}.");
            }
        }
    }
}
