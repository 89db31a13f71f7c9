/*
 * Four outcome values, numbered 0 to 3 in declared order.
 */
namespace PreInstallCheck
{
    public enum CheckResult
        {
            Pass,
            Fail,
            Warn,
            Skip
        }
}
