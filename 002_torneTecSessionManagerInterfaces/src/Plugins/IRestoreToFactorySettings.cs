namespace torneTec.SessionManagerInterfaces.Plugins
{
    /// <summary>
    /// Restoring the InstallationSet to factory settings is a kind of resetting
    /// all functions that should represent the state as shipped with the installer.
    /// An IS can restore its state to factory settings on the user's command.
    /// </summary>
    /// <remarks>
    /// This does not concern the configurations that are done when the InstallationSet
    /// is active or inactive, it is based on the results of installation or updating
    /// of the IS.
    /// Custom InstallationSet might not want to restore to factory settings, and
    /// thus will not implement this interface (this is not true for torneTec Sets).
    /// </remarks>
    public interface IRestoreToFactorySettings
    {
        /// <summary>
        /// Restores the factory settings of the InstallationSet plugin.
        /// </summary>
        void Reset();
    }
}
