namespace PreInstallCheck.Checks
{
  using System;
  using System.Collections;
  using System.Collections.Generic;
  using System.Management;
  using CydaNia;

  /// <summary>
  /// Checks that the OS is newer than Windows XP.
  /// </summary>
  public class CheckPSVersion : Check
  {
    private readonly string _name = Properties.Resource.CheckPSVersion_name;
    private readonly string _description = Properties.Resource.CheckPSVersion_description;

    private CheckResult _result;

    public override string TestName
    {
      get
      {
        return _name;
      }
    }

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

    public override CheckResult RunTest()
    {
      try
      {
        OS.OSVERSIONINFOEX OSVer = new OS.OSVERSIONINFOEX();
        OSVer.dwOSVersionInfoSize = System.Runtime.InteropServices.Marshal.SizeOf(OSVer);
        if (OS.GetVersionEx(ref OSVer))
        {
          // Windows XP is 5.1, Vista and later are 6.x and above
          _result = OSVer.dwMajorVersion >= 6 ? CheckResult.Pass : CheckResult.Warn;
          return _result;
        }
      }
      catch (Exception e)
      {
        MATrace.WriteLine(MATrace.LogLevel.Engineering, e.ToString());
      }
      _result = CheckResult.Warn;
      return _result;
    }
  }
}
