namespace PreInstallCheck.Checks
{
  /// <summary>
  /// Application index given with /applicationindex= (OS.cs: FDE_for_Azure = "16").
  /// </summary>
  public enum AppIndex
  {
    Azure = 16
  }
}
