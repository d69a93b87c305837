// Stand-in for System.ServiceProcess.ServiceController (the Windows service control manager client),
// whose Mono build throws NotImplementedException on Linux: ServiceController(name, machineName),
// Refresh(), Status and ServiceControllerStatus, as called by ClientDatabase's ClientDatabaseConnection.
// On Linux a service is a process that left its pid in "<name>.pid" in the folder named by
// SERVICE_PID_DIR (default /run), as daemons do; it is Running while that process is alive.
using System;
using System.Diagnostics;
using System.IO;

namespace System.ServiceProcess
{
    public enum ServiceControllerStatus
    {
        Stopped = 1,
        StartPending = 2,
        StopPending = 3,
        Running = 4,
        ContinuePending = 5,
        PausePending = 6,
        Paused = 7
    }

    public class ServiceController
    {
        private readonly string m_serviceName;
        private readonly string m_machineName;
        private ServiceControllerStatus? m_status;

        public ServiceController(string name, string machineName)
        {
            m_serviceName = name;
            m_machineName = machineName;
        }

        public ServiceControllerStatus Status
        {
            get
            {
                if (m_status == null)
                {
                    m_status = QueryStatus();
                }
                return m_status.Value;
            }
        }

        public void Refresh()
        {
            m_status = null;
        }

        private ServiceControllerStatus QueryStatus()
        {
            // Only services of this machine can be seen, as with no rights on another one.
            if (!string.Equals(m_machineName, ".", StringComparison.Ordinal) &&
                !string.Equals(m_machineName, "127.0.0.1", StringComparison.Ordinal) &&
                !string.Equals(m_machineName, Environment.MachineName, StringComparison.OrdinalIgnoreCase))
            {
                throw new InvalidOperationException("Cannot open Service Control Manager on computer '" + m_machineName + "'.");
            }

            string folder = Environment.GetEnvironmentVariable("SERVICE_PID_DIR");
            string pidFile = Path.Combine(string.IsNullOrEmpty(folder) ? "/run" : folder, m_serviceName + ".pid");
            if (!File.Exists(pidFile))
            {
                throw new InvalidOperationException("Service " + m_serviceName + " was not found on computer '" + m_machineName + "'.");
            }

            int pid;
            if (!int.TryParse(File.ReadAllText(pidFile).Trim(), out pid))
            {
                return ServiceControllerStatus.Stopped;
            }

            try
            {
                using (Process process = Process.GetProcessById(pid))
                {
                    return process.HasExited ? ServiceControllerStatus.Stopped : ServiceControllerStatus.Running;
                }
            }
            catch (ArgumentException)
            {
                // No process has that id any more.
                return ServiceControllerStatus.Stopped;
            }
        }
    }
}
