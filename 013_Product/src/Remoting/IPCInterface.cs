/*
 * Connects as a client to a remoting server over an IPC channel and checks that the server
 * answers. Setup registers one client channel and creates a proxy to IServerMethods, keeping both
 * in static fields so later calls reuse them. ClientIPCInterfaceConnected then reads DeviceID,
 * because RemotingServices.Connect only builds a proxy and does not contact the server.
 */
using System;
using CydaNia;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Ipc;

namespace CydaNia.LanraLio
{
    class IPC
    {
        public static ZenroDex.IServerMethods ipcServerInterface;
        private static IpcClientChannel channel;

        private static bool ClientIPCInterfaceConnected()
        {
            try
            {
                if (ipcServerInterface == null)
                    return false;
                string s = ipcServerInterface.DeviceID;
                return true;          
            }
            catch (Exception)
            {
                MATrace.WriteLine(MATrace.LogLevel.Limited, "Failed to connect to service");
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
                    // Channel security is requested only when not running under Mono, detected by
                    // whether the Mono.Runtime type exists.
                    ChannelServices.RegisterChannel(channel, Type.GetType("Mono.Runtime") == null);
                }
                if (ipcServerInterface == null)
                {
                    ipcServerInterface = (ZenroDex.IServerMethods)RemotingServices.Connect(typeof(ZenroDex.IServerMethods), "ipc://LanraLioServerChannel/LanraLioServerMethods");
                }
                // A failed probe leaves the proxy cached, so the next Setup call only probes
                // again.
                return ClientIPCInterfaceConnected();
            }
            catch (Exception ex)
            {
                MATrace.WriteLine(MATrace.LogLevel.Limited, ex.ToString());
            }
            return false;
        }
    }
}
