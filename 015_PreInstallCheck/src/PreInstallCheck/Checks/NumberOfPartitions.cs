namespace PreInstallCheck.Checks
{
  using System;
  using System.Collections;
  using System.Collections.Generic;
  using System.Management;
  using CydaNia;

  /// <summary>
  /// Checks that the system disk does not have too many partitions.
  /// </summary>
  public class NumberOfPartitions : Check
  {
    private readonly string _name = Properties.Resource.NumberOfPartitions__name_Partitions_Count;
    private readonly string _description = Properties.Resource.NumberOfPartitions__description_Checks_that_the_disk_does_not_have_too_many_partitions_;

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

    // an MBR disk holds four primary partitions
    private const int MaxPartitions = 4;

    public override CheckResult RunTest()
    {
      try
      {
        ArrayList props = GetWmiInfo("Win32_DiskPartition", string.Format(" where DiskIndex={0}", Check.SystemPhysicalDrive()));
        if (props.Count > 0)
        {
          int partitions = 0;
          foreach (PropertyData prop in props)
          {
            if (prop.Name == "Index")
              partitions++;
          }
          _result = (1 == Check.IsUEFISystem() || partitions <= MaxPartitions) ? CheckResult.Pass : CheckResult.Fail;
          return _result;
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
