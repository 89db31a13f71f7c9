namespace PreUpgradeCheck
{
  using PreInstallCheck;

  /// <summary>
  /// Checks that an installed FDE can be upgraded: the checks of the system, not of the disks, which FDE already holds.
  /// </summary>
  public class PreUpgradeCheck : PreInstallCheck.PreinstallCheck
  {
    protected override void InitChecks()
    {
      ReportTitle = PreInstallCheck.Properties.Resource.PreupgradeCheck_PublishResults_Title;
      _checks.Add(new PreInstallCheck.Checks.OS(strAppIndex));
      _checks.Add(new PreInstallCheck.Checks.dotNetVersion());
      _checks.Add(new PreInstallCheck.Checks.CheckPSVersion());
    }
  }
}
