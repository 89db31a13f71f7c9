/*
 * Connects this process as a .NET Remoting client to a server object over a named IPC channel and
 * confirms the link works. Setup registers one client channel, builds a proxy at a fixed ipc URI
 * and probes it; the channel and proxy are static and reused by later Setup calls.
 */
using System;
using System.Runtime.Remoting.Channels.Ipc;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting;

namespace CydaNia.LanraLio
{
    class IPC
    {
        #region Client    
        static IpcClientChannel channel;
        public static ZenroDex.IServerMethods ipcServerInterface = null;

        private static bool ClientIPCInterfaceConnected()
        {
            try
            {
                if (ipcServerInterface == null)
                    return false;

                // Connect only builds a proxy, so this property read is the first real call to the
                // server; an absent server surfaces here as an exception.
                string test = ipcServerInterface.DeviceID;
                return true;
            }
            catch (Exception)
            {
                MATrace.WriteLine(MATrace.LogLevel.DebugStop, "Failed to connect to service");
            }
            return false;
        }
        public static bool Setup()
        {
            try
            {
                // Registering the same channel twice throws, so it is registered only once.
                if (channel == null)
                {
                    channel = new IpcClientChannel();
                    ChannelServices.RegisterChannel(channel, true);
                }

                // A proxy kept from an earlier call is not rebuilt, even if its last probe failed;
                // later calls only probe it again.
                if (ipcServerInterface == null)
                {
                    ipcServerInterface = (ZenroDex.IServerMethods)RemotingServices.Connect(
                        typeof(ZenroDex.IServerMethods),
                        "ipc://LanraLioServerChannel/LanraLioServerMethods");
                }

                return ClientIPCInterfaceConnected();
            }
            catch (Exception ex)
            {
                MATrace.WriteLine(MATrace.LogLevel.DebugStop, ex.ToString());
            }

            return false;
        }

        #endregion
    }
}
