namespace CydaNia.Attributes
{
  /// <summary>
  /// A named value the device reports to the server (ServerCommunications.Attributes).
  /// </summary>
  public class Attribute
  {
    public string Name { get; set; }

    public string Value { get; set; }
  }
}
