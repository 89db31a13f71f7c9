/*
 * Connects to an IPC server as a .NET Remoting client and publishes the proxy in a shared static
 * field. Setup registers the channel and creates the proxy once each, then probes the proxy;
 * failures are logged and return false.
 */
using System;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Ipc;
using FDEForBitlocker.ZenroDex;

namespace CydaNia.LanraLio
{
  class IPC
  {
    public static IServerMethods ipcServerInterface = null;

    private static IpcClientChannel channel = null;

    private static bool ClientIPCInterfaceConnected()

    {
      try
      {
        // Reading DeviceID calls through the proxy, so an unreachable server throws here and
        // yields false; the value read never changes the result.
        return ipcServerInterface != null && (ipcServerInterface.DeviceID != null || true);
      }
      catch (Exception e)
      {
        Console.WriteLine(e.ToString());
        MATrace.WriteLine(MATrace.LogLevel.LvVerbose, e.ToString());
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
          // Channel security is requested except under Mono.
          ChannelServices.RegisterChannel(channel, Type.GetType("Mono.Runtime") == null);
        }

        if (ipcServerInterface == null)
        {
          ipcServerInterface = (IServerMethods)RemotingServices.Connect(typeof(IServerMethods),
          "ipc://EvtaTixChannel/EvtaTixMethods");
        }

        return ClientIPCInterfaceConnected();
      }
      catch (Exception ex)
      {
        MATrace.WriteLine(MATrace.LogLevel.LvVerbose, ex.ToString());
      }

      return false;
    }
  }
}
