namespace FDESetup.PreInstall {
    public enum CheckResult : int {
        Pass = 0,
        Fail = 1,
        Warn = 2,
        Skip = 3,
    }
}
