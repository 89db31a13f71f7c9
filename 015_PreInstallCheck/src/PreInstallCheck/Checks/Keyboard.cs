namespace PreInstallCheck.Checks
{
  using System;
  using System.Collections;
  using System.Collections.Generic;
  using System.Management;
  using CydaNia;

  /// <summary>
  /// Checks that a keyboard is attached for the preboot sign-in.
  /// </summary>
  public class Keyboard : Check
  {
    private readonly string _name = Properties.Resource.Keyboard_name;
    private readonly string _description = Properties.Resource.Keyboard_description;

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
        ArrayList props = GetWmiInfo("Win32_Keyboard");
        _result = props.Count > 0 ? CheckResult.Pass : CheckResult.Warn;
        return _result;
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
