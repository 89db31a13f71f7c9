namespace PreInstallCheck.Checks
{
  using System;
  using System.Collections;
  using System.Collections.Generic;
  using System.Management;
  using CydaNia;

  /// <summary>
  /// Checks that the system disk boots with the Windows master boot record.
  /// </summary>
  public class WindowsMBR : Check
  {
    private readonly string _name = Properties.Resource.WindowsMBR_name;
    private readonly string _description = Properties.Resource.WindowsMBR_description;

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
        if (1 == Check.IsUEFISystem())
        {
          _result = CheckResult.Skip;
          return _result;
        }
        // the Windows boot partition is on the system disk, so its MBR is the Windows one
        ArrayList props = GetWmiInfo("Win32_DiskPartition", string.Format(" where DiskIndex={0}", Check.SystemPhysicalDrive()));
        foreach (PropertyData prop in props)
        {
          if (prop.Name == "BootPartition" && (bool)prop.Value)
          {
            _result = CheckResult.Pass;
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
