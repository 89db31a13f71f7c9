/*
 * Checks the .NET runtime on older Windows. On a major OS version above 5 it reports Skip.
 * Otherwise it passes only when the runtime major version is at least 2 and the SP value under the
 * v2.0.50727 setup key is at least 2. The result starts as Fail and stays there on any exception.
 */
namespace PreInstallCheck.Checks
{
  using System;
  using CydaNia;
  using Microsoft.Win32;

  class dotNetVersion : Check
  {
    private readonly string _name = Properties.Resource.dotNetVersion__name__Net_Framework_runtime;
    private readonly string _description = Properties.Resource.dotNetVersion__description_Checks_that_the__NET_runtime_version_is_at_least_2_0__SP2__;

    private CheckResult _result = CheckResult.Fail;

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

    private bool isVistaOrLater()
    {
      // Microsoft Windows NT 6.0.5730.0
      // Microsoft Windows NT 5.1.2600.0
      int windosMajorVersion = 0;

      windosMajorVersion = Environment.OSVersion.Version.Major;

      // Windows Vista has Major version 6
      if (windosMajorVersion > 5)
      {        
        return true;
      }
      return false;
    }

    private bool hasDotNet2SP2OrLater()
    {
      int serviceLevel = 0;
      int runtimeMajorVersion = 0;
      runtimeMajorVersion = Environment.Version.Major;

      if (runtimeMajorVersion < 2)
      {
        return false;
      }

      try
      {
        // Set dotNetSubKeyName 
        string dotNetSubKeyName = "SOFTWARE\\Microsoft\\NET Framework Setup\\NDP\\v2.0.50727";         
        // OpenSubKey returns null for a missing key. The NullReferenceException that follows is
        // caught below, and the method then returns true.
        RegistryKey skey = Registry.LocalMachine.OpenSubKey(dotNetSubKeyName);
        if (skey.GetValue("SP") != null)
        {
          // The SP value is cast straight to int. Any other stored type throws
          // InvalidCastException, which is not caught here and leaves RunTest at Fail.
          serviceLevel = (int)skey.GetValue("SP");
        }
        skey.Close();
        // An existing key with no SP value leaves serviceLevel at 0, so it returns false just as
        // an SP of 1 does.
        if (serviceLevel < 2)
        {
          return false;          
        }        
      }
      catch (System.NullReferenceException)
      {
      }
      return true;
    }
    public override CheckResult RunTest()
    {
      _result = CheckResult.Fail;

      try
      {
        // On Vista or later, the .Net frame work version will be above 3.0, set it as SKIP
        if (isVistaOrLater())
        {
          _result = CheckResult.Skip;
          return _result;
        }
        
        // On windows XP, need check the .Net framework is above 2.0 and above SP2
        if (hasDotNet2SP2OrLater())
        {
          _result = CheckResult.Pass;
        }
      }
      catch (Exception e)
      {
        MATrace.WriteLine(MATrace.LogLevel.Engineering, e.ToString());
      }
      return _result;
    }

  }
}
