using System;
using System.Runtime.Remoting.Channels.Ipc;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting;

using CydaNia;

namespace CydaNia.LanraLio
{
    class IPC
    {
        private static IpcClientChannel channel;
        public static ZenroDex.IServerMethods ipcServerInterface;

        /// <summary>
        /// Connect only builds a proxy without contacting the server, so reading DeviceID forces a
        /// real round trip. Any remoting failure is logged to both the console and MATrace and
        /// reported as false.
        /// </summary>
        private static bool ClientIPCInterfaceConnected()
        {

            try
            {
                if (null == ipcServerInterface)
                {
                    return false;
                }
                else
                {
                    // Touch the remote object to check that the server answers
                    Object x = ipcServerInterface.DeviceID;
                    return true;
                }
            }
            catch (Exception e)
            {
                Console.WriteLine(e.ToString());
                MATrace.WriteLine(MATrace.LogLevel.LOG_ERROR, e.ToString());
            }

            return false;
        }
        
        public static bool Setup()
        {
            try
            {
                if (null == channel)
                {
                    channel = new IpcClientChannel();                    
                    // The second argument is ensureSecurity: it is true on .NET and false under
                    // Mono, where Type.GetType("Mono.Runtime") finds a type.
                    ChannelServices.RegisterChannel(channel, Type.GetType("Mono.Runtime") == null);
                }

                if (ipcServerInterface == null)
                {
                    // The proxy is kept even if the probe below fails, so a later Setup call
                    // reuses it and only probes again.
                    ipcServerInterface =
                             (ZenroDex.IServerMethods)RemotingServices.Connect(
                                typeof(ZenroDex.IServerMethods),
                                 "ipc://LanraLioServerChannel/LanraLioServerMethods");
                 
                }

                if (ClientIPCInterfaceConnected())
                {
                    return true;
                }
            }
            catch (Exception e)
            {
                MATrace.WriteLine(MATrace.LogLevel.LOG_ERROR, e.ToString());
            }
            return false;
        }

    } // IPC
} // CydaNia.LanraLio
