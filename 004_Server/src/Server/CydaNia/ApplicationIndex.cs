namespace CydaNia
{
  /// <summary>
  /// Application a device is installed and managed as; sent to the server as Int32 and kept in the scratch space.
  /// </summary>
  public enum ApplicationIndex
  {
    FDE = 1,
    FDEForBitlocker = 2,
    Disk_Encryption = 3,
    DriveTrustApplication = 4,
    Bitmap = 5,
    SYLATOR = 6,
    LanraLioRecovery = 7,
    SubApp = 8,
    VELNENOR200 = 9,
    ApplicationCENitro = 11
  }
}
