namespace PreInstallCheck.Checks
{
  using System;
  using System.Collections;
  using System.Collections.Generic;
  using System.Management;
  using CydaNia;

  /// <summary>
  /// Checks that the device does not have more than one fixed disk.
  /// </summary>
  public class MultipleHdd : Check
  {
    private readonly string _name = Properties.Resource.MultipleHdd_name_;
    private readonly string _description = Properties.Resource.MultipleHdd_description_;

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

    public string Reason
    {
      get;
      private set;
    }

    public override CheckResult RunTest()
    {
      try
      {
        ArrayList disks = GetWmiInfoEx("select Index, Model from Win32_DiskDrive where MediaType like '%fixed%'");
        if (disks.Count > 1)
        {
          Reason = Properties.Resource.MultipleHdd_reason_ + "\r\n";
          foreach (ManagementObject disk in disks)
          {
            Reason += "\t\t" + disk["Index"] + "\t" + disk["Model"] + "\r\n";
          }
          _result = CheckResult.Warn;
          return _result;
        }
        _result = CheckResult.Pass;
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
