namespace PreInstallCheck.Checks
{
  using System;
  using System.Collections;
  using System.Collections.Generic;
  using System.Management;
  using CydaNia;

  /// <summary>
  /// Checks that the system volume has enough free space.
  /// </summary>
  public class FreeSpace : Check
  {
    private readonly string _name = Properties.Resource.FreeSpace__name_Free_space;
    private readonly string _description = Properties.Resource.FreeSpace__description_Checks_that_the_disk_has_enough_free_space_;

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

    // room for the preboot files and the FDE programs
    private const ulong RequiredFreeSpace = 100UL * 1024 * 1024;

    public override CheckResult RunTest()
    {
      try
      {
        ArrayList props = GetWmiInfo("Win32_LogicalDisk", " where DeviceID=\"C:\"");
        foreach (PropertyData prop in props)
        {
          if (prop.Name == "FreeSpace" && prop.Value != null)
          {
            _result = Convert.ToUInt64(prop.Value) >= RequiredFreeSpace ? CheckResult.Pass : CheckResult.Fail;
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
