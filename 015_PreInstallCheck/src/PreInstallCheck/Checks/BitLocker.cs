namespace PreInstallCheck.Checks
{
  using System;
  using System.Collections;
  using System.Collections.Generic;
  using System.Management;
  using CydaNia;

  /// <summary>
  /// Checks that BitLocker does not protect a volume.
  /// </summary>
  public class BitLocker : Check
  {
    private readonly string _name = Properties.Resource.BitLocker_name_BitLocker;
    private readonly string _description = Properties.Resource.BitLocker_description_Checks_that_BitLocker_is_enabled_or_not;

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
        ManagementObjectSearcher searcher = new ManagementObjectSearcher(@"root\CIMV2\Security\MicrosoftVolumeEncryption", "SELECT * FROM Win32_EncryptableVolume");
        foreach (ManagementObject volume in searcher.Get())
        {
          // ProtectionStatus 1: protection on
          if (volume["ProtectionStatus"] != null && Convert.ToUInt32(volume["ProtectionStatus"]) == 1)
          {
            MATrace.WriteLine(MATrace.LogLevel.Engineering, "BitLocker is on for " + volume["DriveLetter"]);
            _result = CheckResult.Fail;
            return _result;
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
