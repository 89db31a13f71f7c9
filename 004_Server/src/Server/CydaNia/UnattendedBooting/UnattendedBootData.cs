using System;

namespace CydaNia
{
  /// <summary>
  /// DEK is held as raw bytes for as long as any copy of this object, serialized or in memory, is
  /// kept.
  /// </summary>
  [Serializable]
  public class UnattendedBootData
  {
    /// <summary>
    /// ID of respective device that needs to unattended boot
    /// </summary>
    public string DeviceID;

    /// <summary>
    /// Number of boots variable to reduce for every boot
    /// </summary>
    public int NumberOfTimesToBoot;

    /// <summary>
    /// Time variable that triggers if NumberOfTimesToBoot is 0 to kill Unattended Boots on Client
    /// </summary>
    public string ExperationTime;

    /// <summary>
    /// Unencrypted DEK saved temporarily till bag is wiped out.
    /// </summary>
    public byte[] DEK;
  }
}
