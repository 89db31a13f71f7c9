using
  System;
using
  System.Runtime.InteropServices;
using
  System.IO;

namespace CydaNia
{
  internal static
    class
	 EnumerateSessions
  {
    /// <summary>
    /// The numeric value of each member is what reaches WTSQuerySessionInformation, so member order
    /// sets the code that is sent; inserting or reordering members shifts every later value.
    /// </summary>
    public enum WTS_INFO_CLASS
    {
      WTSInitialProgram,
      WTSApplicationName,
      WTSWorkingDirectory,
      WTSOEMId,
      WTSSessionId,
      WTSUserName,
      WTSWinStationName,
      WTSDomainName,
      WTSConnectState,
      WTSClientBuildNumber,
      WTSClientName,
      WTSClientDirectory,
      WTSClientProductId,
      WTSClientHardwareId,
      WTSClientAddress,
      WTSClientDisplay,
      WTSClientProtocolType,
      WTSIdleTime,
      WTSLogonTime,
      WTSIncomingBytes,
      WTSOutgoingBytes,
      WTSIncomingFrames,
      WTSOutgoingFrames,
      WTSClientInfo,
      WTSSessionInfo,
      WTSConfigInfo,
      WTSValidationInfo,
      WTSSessionAddressV4,
      WTSIsRemoteSession,
    }

	  /// <summary>
	  /// Compared against the State field read straight from native memory, so member order must
	  /// stay aligned with the native numbering.
	  /// </summary>
	  public enum WTS_CONNECTSTATE_CLASS
    {
      WTSActive,
      WTSConnected,
      WTSConnectQuery,
      WTSShadow,
      WTSDisconnected,
      WTSIdle,
      WTSListen,
      WTSReset,
      WTSDown,
      WTSInit,
    }

    /// <summary>
    /// The layout must match the native session record: each array element is read into this shape,
    /// and Marshal.SizeOf of it is the stride between elements, so a changed field would misread
    /// every record after the first.
    /// </summary>
    private struct WTS_SESSION_INFO
    {
      public
        UInt32
          SessionID;
      [MarshalAs( UnmanagedType.LPStr )]
      public
        string
          WinStationName;
      public
        WTS_CONNECTSTATE_CLASS
          State;
    }

    [DllImport( "wtsapi32.dll" )]
    public
      static
        extern
          bool
            WTSEnumerateSessions(
                                  IntPtr hServer,
                                  [MarshalAs( UnmanagedType.U4 )]
                                  UInt32 Reserved,
                                  [MarshalAs( UnmanagedType.U4 )]
                                  UInt32 Version,
                                  out
                                  IntPtr ppSessionInfo,
                                  [MarshalAs( UnmanagedType.U4 )]
                                  out UInt32 pCount );

    [DllImport( "wtsapi32.dll" )]
    public
      static
        extern
          bool
            WTSQuerySessionInformation(
                                        IntPtr hServer,
                                        [MarshalAs( UnmanagedType.U4 )]
                                        UInt32 sessionId,
                                        [MarshalAs( UnmanagedType.U4 )]
                                        WTS_INFO_CLASS wtsInfoClass,
                                        out
                                        IntPtr ppBuffer,
                                        [MarshalAs( UnmanagedType.U4 )]
                                        out UInt32 iBytesReturned );

    [DllImport( "wtsapi32.dll" )]
    private
      static
        extern
          void
            WTSFreeMemory( IntPtr pMemory );

  	/// <summary>
  	/// The WTSEnumerateSessions function retrieves a list of sessions on a Remote Desktop Session Host (RD Session Host) server.
  	/// </summary>
  	/// <returns></returns>
  	public static string GetRemoteUser()
  	{
      // A zero handle selects the local server.
      IntPtr server = IntPtr.Zero;
      IntPtr sessionInfo;
      UInt32 count;
      string username = string.Empty;

      // Reserved must be 0 and Version must be 1 for this call.
      if ( !WTSEnumerateSessions( server, 0, 1, out sessionInfo, out count ) )
      {
        MATrace.WriteLine(MATrace.LogLevel.Engineering, "[EnumerateSessions.GetRemoteUser] Can't get remote session on client.");
        return string.Empty;
      }

      int dataSize = Marshal.SizeOf( typeof( WTS_SESSION_INFO ) );
      // A separate cursor is stepped through the array so sessionInfo keeps the array start that
      // WTSFreeMemory needs.
      IntPtr current = new IntPtr( sessionInfo.ToInt64() );

      for ( int i = 0; i < count; i++ )
      {
        WTS_SESSION_INFO session = (WTS_SESSION_INFO)Marshal.PtrToStructure( current, typeof( WTS_SESSION_INFO ) );
        current = new IntPtr( current.ToInt64() + dataSize );

        // Sessions that are active and whose station name is not "Console" (ignoring case) count
        // as remote. For example, with Console active and RDP-Tcp#2 active, RDP-Tcp#2 is chosen;
        // the break means only the first such session is used.
        if ( session.State == WTS_CONNECTSTATE_CLASS.WTSActive && !string.Equals( session.WinStationName, "Console", StringComparison.CurrentCultureIgnoreCase ) )
        {
          username = GetserName( session.SessionID );
          break;
        }
      }

      WTSFreeMemory( sessionInfo );
      return username;
    }

    private static string GetserName( UInt32 sessionId )
    {
      IntPtr server = IntPtr.Zero;
      IntPtr buffer;
      UInt32 strLen;
      string ret = string.Empty;

      // If this query fails, ret stays empty, and a found domain still gets prefixed, giving
      // "CORP\".
      if ( WTSQuerySessionInformation( server, sessionId, WTS_INFO_CLASS.WTSUserName, out buffer, out strLen ) )
      {
        ret = Marshal.PtrToStringAnsi( buffer );
      }

      if ( WTSQuerySessionInformation( server, sessionId, WTS_INFO_CLASS.WTSDomainName, out buffer, out strLen ) )
      {
        string domain = Marshal.PtrToStringAnsi( buffer );
        if ( !string.IsNullOrEmpty( domain ) )
        {
          // Domain "CORP" and user "alice" give "CORP\alice"; an empty domain leaves the bare user
          // name.
          ret = string.Format( "{0}\\{1}", domain, ret );
        }
      }

      WTSFreeMemory( buffer );
      return ret;
    }
  }
}
