/*
 * Connects this process to a .NET Remoting server over a local IPC channel and keeps the resulting
 * proxy in a static field for other code to call. Setup registers one client channel and builds
 * the proxy only while each is still null, so later calls reuse them. It then probes the server by
 * reading DeviceID and returns true only when that read succeeds.
 */
using System;
using System.Windows;


using System.Runtime.Remoting.Channels.Ipc;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels;
using ZenroDex;

namespace CydaNia.LanraLio
{
    public class IPC
    {
        public static IServerMethods ipcServerInterface;
        private static IpcClientChannel channel;

        static private bool ClientIPCInterfaceConnected()
        {
            try
            {
                if (ipcServerInterface == null)
                {
                    return false;
                }
                // Connect only builds a proxy, so this property read is the first real round trip;
                // if the server is absent, it throws here.
                _ = ipcServerInterface.DeviceID;
                return true;
            }
            catch
            {
                MATrace.WriteLine(MATrace.LogLevel.Engineering, "Failed to connect to service");
            }
            return false;
        }

        public static bool Setup()
        {
            try
            {
                if (channel == null)
                {
                    channel = new IpcClientChannel();
                    ChannelServices.RegisterChannel(channel, Type.GetType("Mono.Runtime") == null);
                }
                if (ipcServerInterface == null)
                {
                    ipcServerInterface =
                    (IServerMethods)RemotingServices.Connect(
                    typeof(IServerMethods),
                    "ipc://LanraLioServerChannel/LanraLioServerMethods");
                }
                return ClientIPCInterfaceConnected();
            }
            catch (Exception ex)
            {
                MATrace.WriteLine(MATrace.LogLevel.Engineering, ex.ToString());
            }
            return false;
        }
    }
}
