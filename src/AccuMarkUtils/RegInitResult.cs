namespace Talnonex.AccuMarkUtils
{
    /// <summary>
    /// How AMRegistryKit.InitRegistry ended.
    /// </summary>
    public enum InitRegistryStatus
    {
        NotConfigured,
        WrongPathToRegistryConfig,
        Initialized
    }

    /// <summary>
    /// The outcome of AMRegistryKit.InitRegistry.
    /// </summary>
    public class RegInitResult
    {
        /// <summary>
        /// How the initialisation ended.
        /// </summary>
        public InitRegistryStatus RegistryInitializationStatus { get; set; }

        /// <summary>
        /// The registry config file that was looked for; "" when none is configured.
        /// </summary>
        public string RegistryInitializationMessage { get; set; }
    }
}
