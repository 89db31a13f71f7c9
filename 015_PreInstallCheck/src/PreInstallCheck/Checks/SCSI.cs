namespace PreInstallCheck.Checks
{
  using System;
  using System.Collections;
  using System.Collections.Generic;
  using System.Management;
  using CydaNia;

  /// <summary>
  /// Checks whether the system disk is a SCSI disk.
  /// </summary>
  public class SCSI : Check
  {
    private readonly string _name = Properties.Resource.SCSI__name_SCSI_disk;
    private readonly string _description = Properties.Resource.SCSI__description_Checks_that_the_disk_is_is_SCSI_or_not_;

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
          if (prop.Name == "InterfaceType" && prop.Value != null)
          {
            _result = prop.Value.ToString() == "SCSI" ? CheckResult.Warn : CheckResult.Pass;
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
