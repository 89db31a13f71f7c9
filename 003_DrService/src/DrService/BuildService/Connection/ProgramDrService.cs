using System.ServiceProcess;

namespace DrAService
{
    static class Program
    {
        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        static void Main()
        {
            ServiceBase[] ServicesToRun;
            ServicesToRun = new ServiceBase[] 
		{ 
			new DrAService()
		};
            // Blocks until the service stops. This works only when the Service Control Manager
            // starts the process, not from a console.
            ServiceBase.Run(ServicesToRun);
        }
    }
}
