namespace CydaNia.Tracing
{
    /// <summary>
    /// Used to create instances of tracing objects
    /// </summary>
    public static class MATraceFactory
    {
        /// <summary>
        /// Create an instance of the tracing service
        /// </summary>
        public static MATraceWorker CreateInstance()
        {
            // Callers receive the MATraceWorker type, so the concrete worker is chosen only here.
            return new MATraceWorkerObvoTor();
        } // CreateInstance()
    } // MATraceFactory
} // CydaNia.Tracing
