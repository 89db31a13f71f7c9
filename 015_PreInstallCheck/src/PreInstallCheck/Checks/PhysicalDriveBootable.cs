namespace PreInstallCheck.Checks
{
  using System;
  using System.Collections;
  using System.ComponentModel;
  using System.Management;
  using Microsoft.Win32;
  using CydaNia;

  /// <summary>
  /// Checks that physical drive is setup with boot partition.
  /// </summary>
  public class PhysicalDriveBootable : Check
  {
    private readonly string _name = Properties.Resource.PhysicalDriveBootablecs__name_PhysicalDrive_is_bootable;
    private readonly string _description = Properties.Resource.PhysicalDriveBootablecs__description_Checks_that_the_PhysicalDisk0_contains_the_boot_partition_;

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
        //since all information about all Partitions will show in WMI, so, find the 'whereClause' first
        string whereClause = string.Format(" where DiskIndex=\"{0}\"", Check.SystemPhysicalDrive());

        ArrayList a1 = GetWmiInfo("Win32_DiskPartition", whereClause);

        if ((a1 != null) && (a1.Count > 0))
        {
          //here is only work when checking OS partition
          foreach (PropertyData pD in a1)
          {
            if (pD.Name == "BootPartition" && ((bool)pD.Value))
            {
              _result = CheckResult.Pass;
              return _result;
            }
          }
        }
      }
      catch (System.Exception e)
      {
        MATrace.WriteLine(MATrace.LogLevel.Engineering, e.ToString());
      }
      _result = CheckResult.Fail;
      return _result;
    }
  }
}
