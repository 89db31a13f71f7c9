namespace PreInstallCheck.Checks
{
  using System;
  using System.Collections;
  using System.Collections.Generic;
  using System.Management;
  using CydaNia;

  /// <summary>
  /// Checks that every fixed disk is initialized (has partitions).
  /// </summary>
  public class CheckNotInitializedDisks : Check
  {
    private readonly string _name = Properties.Resource.CheckNotInitializedDisks_name_;
    private readonly string _description = Properties.Resource.CheckNotInitializedDisks_description_;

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
        ArrayList disks = GetWmiInfoEx("select Index, Partitions from Win32_DiskDrive where MediaType like '%fixed%'");
        foreach (ManagementObject disk in disks)
        {
          if (disk["Partitions"] == null || Convert.ToInt32(disk["Partitions"]) == 0)
          {
            MATrace.WriteLine(MATrace.LogLevel.Engineering, "Disk not initialized: " + disk["Index"]);
            _result = CheckResult.Fail;
            return _result;
          }
        }
        _result = disks.Count > 0 ? CheckResult.Pass : CheckResult.Fail;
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
