/*
 * Decides whether the running Windows version and product type are supported. RunTest fills an
 * OSVERSIONINFOEX through GetVersionEx, logs its version fields, and throws on each unsupported
 * combination; the catch turns any throw into Fail. An app index passed to the constructor that
 * equals FDE_for_Azure changes the rules.
 */
namespace PreInstallCheck.Checks
{
  using System;
  using CydaNia;
	using System.Runtime.InteropServices;

  /// <summary>
  /// Checks that the OS version and product type are supported.
  /// </summary>
	public class OS : Check
  {
    public const byte VER_NT_WORKSTATION = 1;
    /// <summary>
    /// This value is compared with FDE_for_Azure. A null value makes those Equals calls throw,
    /// which RunTest reports as Fail.
    /// </summary>
    private string strAppIndex = string.Empty;

    #region Fields

    private readonly string _name = Properties.Resource.SupportedOS_name;
    private readonly string _description = Properties.Resource.SupportedOS_description;
    private const string FDE_for_Azure = "16";
    #endregion

    /// <summary>
    /// Creates a new instance of SupportedOS.
    /// </summary>
    public OS(string strArg)
    {
      #region Check the Operating System
      strAppIndex = strArg;
      #endregion
    }

    #region Properties

    public override string TestName
    {
      get
      {
        return _name;
      }
    }

    private CheckResult _result;
    public override CheckResult Result
    {
      get
      {
        return _result;
      }
    }
    public override string Description
    {
      get
      {
        return _description;
      }
    }

    #endregion

    /// <summary>
    /// Executes the test for supported OS
    /// </summary>
    /// <returns></returns>
    public override CheckResult RunTest()
    {
      try
      {
        OSVERSIONINFOEX OSVer = new OSVERSIONINFOEX();
        // The size field must be set before the call so the native side knows which structure it
        // is filling.
        OSVer.dwOSVersionInfoSize = Marshal.SizeOf(OSVer);

        if (GetVersionEx(ref OSVer))
        {
          MATrace.WriteLine(MATrace.LogLevel.Engineering, "OS MajorVersion=" + OSVer.dwMajorVersion);
          MATrace.WriteLine(MATrace.LogLevel.Engineering, "OS dwMinorVersion=" + OSVer.dwMinorVersion);
          MATrace.WriteLine(MATrace.LogLevel.Engineering, "OS wProductType=" + OSVer.wProductType);

          // Rules are applied in order: a major version below 5 fails, 5.0 fails, a major version
          // below 6 fails for the Azure index, and any product type other than workstation fails
          // unless the index is the Azure one. For example, major 6, minor 1, product type 3 fails
          // with an empty index but passes with "16".
          if (OSVer.dwMajorVersion < 5)
          {
            throw new Exception("OS MajorVersion=" + OSVer.dwMajorVersion + " is not supported");
          }
          else if (OSVer.dwMajorVersion == 5
              && OSVer.dwMinorVersion == 0)
          {
            throw new Exception("OS MajorVersion=" + OSVer.dwMajorVersion + " and MinorVersion=" + OSVer.dwMinorVersion + " is not supported");
          }

          if (strAppIndex.Equals(FDE_for_Azure) &&
              OSVer.dwMajorVersion < 6)
          {
            throw new Exception("OS MajorVersion=" + OSVer.dwMajorVersion + " is not supported on Azure");
          }

          // Check if Workstation OS 
          // If Azure FDE, will run in server OS, so this check should skip
          if ((OSVer.wProductType != VER_NT_WORKSTATION) &&
              (!strAppIndex.Equals(FDE_for_Azure)))
          {
            throw new Exception("OS ProductType=" + OSVer.wProductType + " is not supported");
          }

          _result = CheckResult.Pass;
          return _result;
        }

      }
      catch (Exception e)
      {
        MATrace.WriteLine(MATrace.LogLevel.Engineering, e.ToString());
      }
      // This is also reached when GetVersionEx returns false, since no result is set in that case.
      _result = CheckResult.Fail;
      return _result;
    }

    /// <summary>
    /// Struct holding the operating system version information
    /// </summary>
    public struct OSVERSIONINFOEX
    {
      /// <summary>
      /// Fields must keep this order and these sizes, because Marshal.SizeOf of this layout is
      /// passed as the structure size and the native call writes into it by position.
      /// </summary>
      public int dwOSVersionInfoSize;
      public int dwMajorVersion;
      public int dwMinorVersion;
      public int dwBuildNumber;
      public int dwPlatformId;
			[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 128)]
      public string szCSDVersion;
      public Int16 wServicePackMajor;
      public Int16 wServicePackMinor;
      public Int16 wSuiteMask;
      public byte wProductType;
      public byte wReserved;
    }

		[DllImport("kernel32.dll")]
		public static extern bool GetVersionEx(ref OSVERSIONINFOEX lpVersionInfo);
  }
}
