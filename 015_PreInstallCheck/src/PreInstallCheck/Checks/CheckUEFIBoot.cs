namespace PreInstallCheck.Checks
{
  using System;
  using System.Collections;
  using System.Collections.Generic;
  using System.Management;
  using CydaNia;

  /// <summary>
  /// Checks that no FDE UEFI boot files are left on the EFI system partition.
  /// </summary>
  public class CheckUEFIBoot : Check
  {
    private readonly string _name = Properties.Resource.UEFI_Boot_Exist_name_;
    private readonly string _description = Properties.Resource.UEFI_Boot_Exist_description_;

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

    public string Reason
    {
      get;
      private set;
    }

    /// <summary>
    /// Fails when the FDE UEFI boot files are still in place (a former install was not cleaned up).
    /// </summary>
    public override CheckResult RunTest()
    {
      try
      {
        if (1 != Check.IsUEFISystem())
        {
          _result = CheckResult.Skip;
          return _result;
        }
        foreach (System.IO.DriveInfo drive in System.IO.DriveInfo.GetDrives())
        {
          if (drive.IsReady && System.IO.File.Exists(System.IO.Path.Combine(drive.RootDirectory.FullName, @"EFI\AlmeZo\Preboot.efi")))
          {
            Reason = Properties.Resource.UEFI_Boot_Exist_reason_;
            _result = CheckResult.Fail;
            return _result;
          }
        }
        using (ManagementObjectSearcher searcher = new ManagementObjectSearcher("SELECT DeviceID FROM Win32_Volume WHERE DriveLetter IS NULL"))
        {
          foreach (ManagementObject volume in searcher.Get())
          {
            string root = volume["DeviceID"] as string;
            if (root != null && System.IO.File.Exists(System.IO.Path.Combine(root, @"EFI\AlmeZo\Preboot.efi")))
            {
              Reason = Properties.Resource.UEFI_Boot_Exist_reason_;
              _result = CheckResult.Fail;
              return _result;
            }
          }
        }
        _result = CheckResult.Pass;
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
