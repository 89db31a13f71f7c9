namespace PreInstallCheck.Checks
{
  using System;
  using System.Collections;
  using System.Collections.Generic;
  using System.Management;
  using CydaNia;

  /// <summary>
  /// Checks that the FDE preboot is not installed already.
  /// </summary>
  public class EVDABEX_MB : Check
  {
    private readonly string _name = Properties.Resource.FDE_MB_name_FDE_MB;
    private readonly string _description = Properties.Resource.FDE_MB_description_Already_Installed;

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
      // the software preboot keeps its kernel file here once FDE is installed
      if (System.IO.File.Exists(@"C:\MAkernel"))
      {
        MATrace.WriteLine(MATrace.LogLevel.Engineering, "FDE preboot kernel file found");
        _result = CheckResult.Fail;
        return _result;
      }
      _result = CheckResult.Pass;
      return _result;
    }
  }
}
