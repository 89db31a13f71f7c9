/*
 * Base for each pre-install check: a subclass supplies its name, description and stored result,
 * and RunTest computes that result. The WMI helpers return either flattened property lists or
 * whole objects. They log and swallow query errors, so a failed query shows up as an empty or
 * partial list.
 */
namespace PreInstallCheck
{
  using System;
  using System.Collections;
  using System.ComponentModel;
  using System.Management;
  using CydaNia;
  public abstract class Check
  {
    /// <summary>
    /// These status captions are indexed by the integer value of Result when the report is written,
    /// so their order must match the numeric values of CheckResult.
    /// </summary>
    public readonly string[] ReultStatus = new string[] { Properties.Resource.PreInstallCheck_ResultStatus_Pass,
                                                  Properties.Resource.PreInstallCheck_ResultStatus_Fail, 
                                                  Properties.Resource.PreInstallCheck_ResultStatus_Warn,
                                                  Properties.Resource.PreInstallCheck_ResultStatus_Skip};

    private const string FDEInstallLib = "FDEInstall";
    /// <summary>
    /// Each import binds by entry point name in the FDEInstall library. Callers use
    /// SystemPhysicalDrive as a disk index, compare IsUEFISystem with 1, and treat -1 from
    /// CheckGPTFirstUsable as failure.
    /// </summary>
    [System.Runtime.InteropServices.DllImport(FDEInstallLib, EntryPoint = "SystemPhysicalDrive")]
    protected static extern int SystemPhysicalDrive();
    [System.Runtime.InteropServices.DllImport(FDEInstallLib, EntryPoint = "IsUEFISystem")]
    protected static extern int IsUEFISystem();
    [System.Runtime.InteropServices.DllImport(FDEInstallLib, EntryPoint = "CheckGPTFirstUsable")]
    protected static extern int CheckGPTFirstUsable(int diskIndex);

    public abstract string TestName
    {
      get;
    }
    public abstract CheckResult Result
    {
      get;
    }
    public abstract string Description
    {
      get;
    }
    protected Check()
    {
    }
    public abstract CheckResult RunTest();

    /// <summary>
    /// Properties of every returned object go into one flat list, so callers see name/value pairs
    /// with no boundary between objects and must search by name.
    /// </summary>
    protected ArrayList GetWmiInfo(string queryObject)
    {
      int i = 0;
      ArrayList arrayList = new ArrayList();
      try
      {
        ManagementObjectSearcher searcher = new ManagementObjectSearcher("SELECT * FROM " + queryObject);
        foreach (ManagementObject disk in searcher.Get())
        {
          i++;
          PropertyDataCollection props = disk.Properties;
          foreach (PropertyData prop in props)
            arrayList.Add(prop);
        }
      }
      catch (Exception e)
      {
        MATrace.WriteLine(MATrace.LogLevel.Engineering, e.ToString());
      }
      return arrayList;
    }

    protected ArrayList GetWmiInfo(string queryObject, string whereClause)
    {
      int i = 0;
      ArrayList arrayList = new ArrayList();
      try
      {
        // The where clause is appended after a space exactly as given, so it must carry its own
        // WHERE keyword, as the callers' clauses do.
        ManagementObjectSearcher searcher = new ManagementObjectSearcher("SELECT * FROM " + queryObject + " " + whereClause);
        foreach (ManagementObject disk in searcher.Get())
        {
          i++;
          PropertyDataCollection props = disk.Properties;
          foreach (PropertyData prop in props)
            arrayList.Add(prop);
        }
      }
      catch (Exception e)
      {
        MATrace.WriteLine(MATrace.LogLevel.Engineering, e.ToString());
      }
      return arrayList;
    }

    /// <summary>
    /// New Installer GetWmiInfo()
    /// </summary>
    /// <param name="queryString">Complete WMI query</param>
    /// <returns>The management objects returned by the query</returns>
    protected ArrayList GetWmiInfoEx(string queryString)
    {
      ArrayList arrayList = new ArrayList();
      try
      {
        // Unlike the other overloads, this one uses the query verbatim and keeps whole
        // ManagementObject instances, so callers can read selected columns by name.
        ManagementObjectSearcher searcher = new ManagementObjectSearcher(queryString);
        foreach (ManagementObject disk in searcher.Get())
        {
          arrayList.Add(disk);
        }
      }
      catch (Exception e)
      {
        MATrace.WriteLine(MATrace.LogLevel.Engineering, e.ToString());
      }
      return arrayList;
    }
  }
}
