namespace PreInstallCheck.Checks
{
  using System;
  using System.Collections;
  using System.Collections.Generic;
  using System.Management;
  using CydaNia;

  /// <summary>
  /// Checks whether the system disk is a self-encrypting drive that FDE can manage.
  /// </summary>
  public class SED : Check
  {
    private readonly string _name = Properties.Resource.SED_name_SED_hardware_compatibility;
    private readonly string _description = Properties.Resource.SED_description_Checks_that_SED_hardware_compatibility;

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

    [System.Runtime.InteropServices.DllImport("DRDTL.dll", CharSet = System.Runtime.InteropServices.CharSet.Ansi)]
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.I1)]
    private static extern bool IsHardwareSupported(int diskIndex);

    [System.Runtime.InteropServices.DllImport("DRDTL.dll", EntryPoint = "ReadPhysicalDriveInNTWithZeroRights")]
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.LPStr)]
    private static extern string ReadPhysicalDriveInNTWithZeroRights(int disk);

    [System.Runtime.InteropServices.DllImport("DRDTL.dll", ExactSpelling = true, CharSet = System.Runtime.InteropServices.CharSet.Ansi, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
    private static extern int IsDriveASED(string serial);

    public string Reason
    {
      get;
      private set;
    }

    /// <summary>
    /// Pass: the system disk is a SED that FDE can manage; Warn: it is a SED that FDE cannot manage;
    /// Skip: it is not a SED.
    /// </summary>
    public override CheckResult RunTest()
    {
      try
      {
        int systemDisk = Check.SystemPhysicalDrive();
        string serial = ReadPhysicalDriveInNTWithZeroRights(systemDisk);
        if (serial == null || 1 != IsDriveASED(serial.Trim()))
        {
          _result = CheckResult.Skip;
          return _result;
        }
        if (IsHardwareSupported(systemDisk))
        {
          _result = CheckResult.Pass;
          return _result;
        }
        Reason = string.Format("PhysicalDrive{0} ({1})", systemDisk, serial.Trim());
        _result = CheckResult.Warn;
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
