namespace PreInstallCheck.Checks
{
  using System;
  using Microsoft.Win32;
  using CydaNia;

  /// <summary>
  /// Checks that no other drive encryption software is installed.
  /// </summary>
  public class IncompatibleSoftware : Check
  {
    private readonly string _name = Properties.Resource.IncompatibleSoftware_name;

    // programs whose disk drivers do not work beside FDE
    private readonly string[] _incompatible = new string[] { "Backup and Recovery", "Drive Encryption" };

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
        return _result == CheckResult.Fail ? Properties.Resource.IncompatibleSoftware_description_fail : Properties.Resource.IncompatibleSoftware_description_pass;
      }
    }

    public override CheckResult RunTest()
    {
      try
      {
        _result = CheckResult.Pass;
        using (RegistryKey uninstall = Registry.LocalMachine.OpenSubKey(@"Software\Microsoft\Windows\CurrentVersion\Uninstall"))
        {
          if (uninstall == null)
            return _result;

          foreach (string subKey in uninstall.GetSubKeyNames())
          {
            using (RegistryKey app = uninstall.OpenSubKey(subKey))
            {
              string displayName = app == null ? null : app.GetValue("DisplayName") as string;
              if (displayName == null)
                continue;
              foreach (string each in _incompatible)
              {
                if (displayName.IndexOf(each, StringComparison.OrdinalIgnoreCase) >= 0)
                {
                  MATrace.WriteLine(MATrace.LogLevel.Engineering, "Incompatible software: " + displayName);
                  _result = CheckResult.Fail;
                }
              }
            }
          }
        }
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
