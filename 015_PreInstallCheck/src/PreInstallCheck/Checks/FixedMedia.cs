namespace PreInstallCheck.Checks
{
  using System;
  using System.Collections;
  using System.Collections.Generic;
  using System.Management;
  using CydaNia;

  /// <summary>
  /// Checks that the system disk is a fixed disk.
  /// </summary>
  public class FixedMedia : Check
  {
    private readonly string _name = Properties.Resource.FixedMedia__name_Fixed_Media;
    private readonly string _description = Properties.Resource.FixedMedia__description_Checks_that_the_physical_disk_is_fixed__not_removable__;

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
        ArrayList props = GetWmiInfo("Win32_DiskDrive", string.Format(" where Index={0}", Check.SystemPhysicalDrive()));
        foreach (PropertyData prop in props)
        {
          if (prop.Name == "MediaType" && prop.Value != null)
          {
            _result = prop.Value.ToString().IndexOf("fixed", StringComparison.OrdinalIgnoreCase) >= 0 ? CheckResult.Pass : CheckResult.Fail;
            return _result;
          }
        }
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
