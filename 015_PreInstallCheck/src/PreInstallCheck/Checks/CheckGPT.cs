/*
 * Checks the GPT first usable sector on fixed physical disks. RunTest lists fixed disks through a
 * WMI query, passes each disk's Index to the native CheckGPTFirstUsable test, and folds the
 * answers into one stored result.
 */
namespace PreInstallCheck.Checks
{
  using System;
  using System.Collections;
  using System.Management;
  using System.Collections.Generic;

	public class CheckGPT : Check
	{
    private readonly string _name = Properties.Resource.CheckGPT__name_First_Usable;
    private readonly string _description = Properties.Resource.CheckGPT__description_Checks_GPT_First_Usable;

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
        List<ManagementObject> list = ListFixedDisks();
        _result = CheckResult.Pass;
        // A non-UEFI system starts at Skip, but the disk loop still runs, and any disk returning
        // -1 turns the result into Fail. For example, a non-UEFI system whose second disk returns
        // -1 ends at Fail. With no fixed disks, the result stays Pass or Skip.
        if (1 != Check.IsUEFISystem())
        {
          _result = CheckResult.Skip;
        }

      //check fixed hard disk
        foreach (ManagementObject Value in list)
        {
          // Index must be among the selected columns. A missing or non-numeric value throws, and
          // the catch below ends in Fail.
          int Index = int.Parse(@Value.Properties["Index"].Value.ToString());

          if (-1 == CheckGPTFirstUsable(Index))
          {
            _result = CheckResult.Fail;
            CydaNia.MATrace.WriteLine(CydaNia.MATrace.LogLevel.Engineering, string.Format("Check GPT partition failed: index: {0}, Caption: {1}", Index, Value.Properties["Caption"].Value));
          }
        }
        return _result;
      }
      catch (System.Exception e)
      {
        CydaNia.MATrace.WriteLine(CydaNia.MATrace.LogLevel.Engineering, e.ToString());
      }
      _result = CheckResult.Fail;
      return _result;
    }
    public List<ManagementObject> ListFixedDisks()
    {
      List<ManagementObject> mob = new List<ManagementObject>();
      try
      {
        //here will work when installing, this query most time is faster than "select * from Win32_DiskDrive", but not always.
        string queryString = string.Format("select DeviceID, MediaType, Model, Partitions, Size, Signature, Index, Caption from Win32_DiskDrive where MediaType like '%fixed%' and DeviceID like '%PHYSICALDRIVE%'");
        // Only fixed-media rows whose DeviceID names a physical drive are returned, with just the
        // listed columns, which include the Index and Caption read by RunTest. A failed query
        // yields an empty list.
        ArrayList disks = GetWmiInfoEx(queryString);
        foreach (ManagementObject disk in disks)
        {
          mob.Add(disk);
        }
      }
      catch (Exception ex)
      {
        CydaNia.MATrace.WriteLine(CydaNia.MATrace.LogLevel.Engineering, "An error occurred while querying for WMI data: " + ex.Message);
      }

      return mob;
    }
	}
}
