namespace PreInstallCheck.Checks
{
  using System;
  using System.Collections;
  using System.ComponentModel;
  using System.Management;
  using Microsoft.Win32;
  using CydaNia;

  /// <summary>
  /// Checks that the system disk is not using compression.
  /// </summary>
  public class Compression : Check
  {
    private const string _name = "Compression Test";
    private const string _description = "Checks that the disk not using compression.";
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
        string whereClause = string.Format(" where DeviceID=\"\\\\\\\\.\\\\PHYSICALDRIVE{0}\"", Check.SystemPhysicalDrive());

        ArrayList a1 = GetWmiInfo("Win32_DiskDrive", whereClause);

        if ((a1 != null) && (a1.Count > 0))
        {
          //here is only work when checking OS partition
          foreach (PropertyData pD in a1)
          {
            // The first CompressionMethod property decides the result, and null means no
            // compression is reported. A missing property or no matching disk falls through to
            // Fail.
            if (pD.Name == "CompressionMethod")
            {
              if (pD.Value == null)
              {
                _result = CheckResult.Pass;
              }
              else
              {
                _result = CheckResult.Fail;
              }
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
