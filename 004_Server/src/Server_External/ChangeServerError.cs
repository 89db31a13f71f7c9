namespace CydaNia
{
    /// <summary>
    /// Reason a change of server failed (see ChangeServerStatus).
    /// </summary>
    public enum ChangeServerError
    {
    }
}
