namespace PreInstallCheck.Checks
{
  using System;
  using System.Collections;
  using System.Collections.Generic;
  using System.Management;
  using CydaNia;

  /// <summary>
  /// Checks that no two disks share model and serial number.
  /// </summary>
  public class DuplicatedHardDriveSNModel : Check
  {
    private readonly string _name = Properties.Resource.DuplicatedHdd_name_;
    private readonly string _description = Properties.Resource.DuplicatedHdd_description_;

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
        List<string> seen = new List<string>();
        foreach (ManagementObject disk in GetWmiInfoEx("select Model, SerialNumber from Win32_DiskDrive"))
        {
          string key = Convert.ToString(disk["Model"]) + "/" + Convert.ToString(disk["SerialNumber"]);
          if (seen.Contains(key))
          {
            MATrace.WriteLine(MATrace.LogLevel.Engineering, "Duplicated disk " + key);
            _result = CheckResult.Fail;
            return _result;
          }
          seen.Add(key);
        }
        _result = seen.Count > 0 ? CheckResult.Pass : CheckResult.Fail;
        return _result;
      }
      catch (Exception e)
      {
        MATrace.WriteLine(MATrace.LogLevel.Engineering, e.ToString());
      }
      _result = CheckResult.Fail;
      return _result;
    }
  }
}
