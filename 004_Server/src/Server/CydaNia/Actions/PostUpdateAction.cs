using System;

namespace CydaNia.Actions
{
  /// <summary>
  /// What the service still has to do after an upgrade.
  /// </summary>
  public enum PostUpdateType
  {
    ReAuthorTestSectors,
    InstallSystemDisk
  }

  public static class PostUpdateActionDetails
  {
    public const string ReAuthorTestSectors = "ReAuthorTestSectors";
  }

  /// <summary>
  /// An action left by the upgrader for the service; kept in the saved server data (ServerCommunications.SetActions).
  /// </summary>
  [Serializable]
  public class PostUpdateAction
  {
    public PostUpdateType type;

    public string details;

    public PostUpdateAction(PostUpdateType type, string details)
    {
      this.type = type;
      this.details = details;
    }
  }
}
