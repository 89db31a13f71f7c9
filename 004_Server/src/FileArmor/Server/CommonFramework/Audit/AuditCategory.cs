namespace CydaNia.Audit
{
    /// <summary>
    /// Audit event categories.
    /// </summary>
    public enum AuditCategory
    {
        LogMessage = 1,
        SecurityViolation = 2,
        Installation = 3,
        PolicyEnforcement = 4,
        SystemLifecycle = 5,
        Smartcard = 6,
        System = 7,
        DrAgentRelated = 8,
        audit_category_hard_disk = 9,
    }
}
