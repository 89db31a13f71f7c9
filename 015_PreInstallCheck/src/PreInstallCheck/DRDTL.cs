namespace PreInstallCheck
{
  using System;
  using System.Runtime.InteropServices;
  using CydaNia;

  /// <summary>
  /// The DriveTrust disk library (DRDTL.dll).
  /// </summary>
  public static class DRDTL
  {
    [DllImport("DRDTL.dll", CharSet = CharSet.Ansi)]
    private static extern int NumberOfFDE6ExcludedDriveTrustDisk();

    /// <summary>
    /// Number of DriveTrust drives: -1 when the disks cannot be read, 0 when there is none.
    /// </summary>
    public static int GetNumberOfDriveTrustDrives()
    {
      try
      {
        return NumberOfFDE6ExcludedDriveTrustDisk();
      }
      catch (Exception e)
      {
        MATrace.WriteLine(MATrace.LogLevel.Engineering, e.ToString());
      }
      return -1;
    }
  }
}
